/*
 * Handles Baccarat.cancel by dropping the current round: the stored round id is reset, and the
 * card area is hidden with its hands cleared.
 */
using UnityEngine;
using nModule.nView;

namespace nModule.nBackend
{
    public class JsonEventBaccaratCancel : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string roundId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }
    }

    public class SocketEventBaccaratCancel : SocketResponse<JsonEventBaccaratCancel>
    {
        public override string Command
        {
            get
            {
                return "Baccarat.cancel";
            }
        }

        public override void Process(string json)
        {
            base.Process(json);

            // A later Baccarat.start stores a fresh round id through SetRoundId.
            Game.Stats.RoomBaccarat.ResetRoundId();
            Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.Hide();
            Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.ResetHands();
        }
    }
}
