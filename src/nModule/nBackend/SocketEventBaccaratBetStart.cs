/*
 * Handles Baccarat.betStart by opening the betting phase: optional vibration, bet controls on, a
 * timer message built from betTime, and the bet results panel switched to betting.
 */
using UnityEngine;
using nModule.nView;

namespace nModule.nBackend
{
    public class JsonEventBaccaratBetStart : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string roundId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public int betTime { get; set; }
    }

    public class SocketEventBaccaratBetStart : SocketResponse<JsonEventBaccaratBetStart>
    {
        public override string Command
        {
            get
            {
                return "Baccarat.betStart";
            }
        }

        public override void Process(string json)
        {
            base.Process(json);

            // Vibrates only when the stored vibration setting is on.
            if (Game.STATE.storage.settingsVibration.val)
            {
                Handheld.Vibrate();
            }

            Game.STATE.VIEW.PANEL.baccaratApi.actionBetsActive(true);
            // betTime is passed through unchanged; ShowBetTimerMessage interprets its unit.
            Game.STATE.VIEW.PANEL.baccaratApi.panelMessages.ShowBetTimerMessage(ResponseData.betTime);
            Game.STATE.VIEW.PANEL.baccaratApi.panelBetResults.StartBetting();
        }
    }
}
