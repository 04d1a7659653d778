/*
 * Handles Baccarat.start by clearing the previous round's stats, sending a stats request and
 * storing the new round id. It then prepares the table either for play or for a
 * wait-for-next-round message, depending on whether the player can play.
 */
using nModule.nView;

namespace nModule.nBackend
{
    public class JsonEventBaccaratStart : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string roundId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }
    }

    public class SocketEventBaccaratStart : SocketResponse<JsonEventBaccaratStart>
    {
        public override string Command
        {
            get
            {
                return "Baccarat.start";
            }
        }

        public override void Process(string json)
        {
            base.Process(json);

            // The three resets run before SetRoundId, so nothing from the previous round carries
            // into the new one.
            Game.Stats.RoomBaccarat.ResetRoundId();
            Game.Stats.RoomBaccarat.ResetCurentBetState();
            Game.Stats.RoomBaccarat.ResetWinBet();
            // Sends a stats request with 15 before the new round id is stored.
            new SocketRequestBaccaratStatsAsk(15).Send();
            Game.Stats.RoomBaccarat.SetRoundId(ResponseData.roundId);

            if (Game.Stats.RoomBaccarat.IsPlayerCanPlay == true)
            {
                Game.STATE.VIEW.PANEL.baccaratApi.panelGameResult.ResetPoints();
                Game.STATE.VIEW.PANEL.baccaratApi.actionBetsActive(true);
                Game.STATE.VIEW.PANEL.baccaratApi.panelMessages.gameObject.SetActive(true);
                // After ResetHands clears the hands, updating with a fresh HandsState draws both
                // hands empty with 0 points.
                var reset = new Payload.HandsState();
                Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.ResetHands();
                Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.UpdateHands(reset);
                Game.STATE.VIEW.PANEL.baccaratApi.panelBetResults.Reset();
            }
            else
            {
                // A player who cannot play gets disabled bets, a hidden card area and the wait
                // message instead.
                Game.STATE.VIEW.PANEL.baccaratApi.actionBetsActive(false);
                Game.STATE.VIEW.PANEL.baccaratApi.panelGameResult.ResetPoints();
                Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.ResetHands();
                Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.Hide();
                Game.STATE.VIEW.PANEL.baccaratApi.panelBetResults.Reset();
                Game.STATE.VIEW.PANEL.baccaratApi.panelMessages.ShowMessage(MessageItemModel.Types.WAIT_FOR_NEXT_ROUND);
            }
        }
    }
}
