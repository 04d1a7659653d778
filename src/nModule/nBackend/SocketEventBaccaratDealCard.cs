/*
 * Handles Baccarat.dealCard by redrawing both hands from the full hands snapshot carried in each
 * event and showing each side's points.
 */
namespace nModule.nBackend
{
    public class JsonEventBaccaratDealCard : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string roundId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string dealTo { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string cardCode { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Payload.HandsState hands { get; set; }
    }

    public class SocketEventBaccaratDealCard : SocketResponse<JsonEventBaccaratDealCard>
    {
        public override string Command
        {
            get
            {
                return "Baccarat.dealCard";
            }
        }

        public override void Process(string json)
        {
            base.Process(json);

            // When the JSON has no hands, this falls back to a new HandsState, so both hands exist
            // with points 0 and null cards and the panels reset instead of throwing.
            var handsState = ResponseData.hands != null ? ResponseData.hands : new Payload.HandsState();

            // Any pending message, such as the bet timer, is hidden once dealing starts.
            Game.STATE.VIEW.PANEL.baccaratApi.panelMessages.Hide();
            Game.STATE.VIEW.PANEL.baccaratApi.panelCardsContent.UpdateHands(handsState);
            Game.STATE.VIEW.PANEL.baccaratApi.panelGameResult.SetBankerPoints(handsState.banker.points);
            Game.STATE.VIEW.PANEL.baccaratApi.panelGameResult.SetPlayerPoints(handsState.player.points);
        }
    }
}
