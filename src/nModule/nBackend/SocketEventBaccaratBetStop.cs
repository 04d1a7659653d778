/*
 * Handles Baccarat.betStop by closing betting and moving the table to the deal: bets off, card
 * area shown with four cards dealt, bet results stopped, then a bet request created in the room
 * stats.
 */
using UnityEngine;
using nModule.nView;

namespace nModule.nBackend
{
    public class JsonEventBaccaratBetStop : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string roundId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }
    }

    public class SocketEventBaccaratBetStop : SocketResponse<JsonEventBaccaratBetStop>
    {
        public override string Command
        {
            get
            {
                return "Baccarat.betStop";
            }
        }

        public override void Process(string json)
        {
            base.Process(json);

            Game.STATE.VIEW.PANEL.baccaratApi.actionBetsActive(false);
            // The card panel is shown before DealFourCards so the deal runs on a visible panel.
            Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.Show();
            Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.DealFourCards();
            Game.STATE.VIEW.PANEL.baccaratApi.panelBetResults.StopBetting();
            Game.Stats.RoomBaccarat.CreateBetAsk();
        }
    }
}
