/*
 * Handles Baccarat.betResult: applies the purse sent with the round result to the local profile,
 * then records the round's win in the Baccarat room stats.
 */
namespace nModule.nBackend
{
    public class JsonEventBaccaratBetResult : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string roundId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Payload.BetState bet { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Payload.BetResult betResult { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Payload.Purse playerPurse { get; set; }
    }

    public class SocketEventBaccaratBetResult : SocketResponse<JsonEventBaccaratBetResult>
    {
        public override string Command => "Baccarat.betResult";

        public override void Process(string json)
        {
            base.Process(json);

            Game.STATE.CONT.profile.person.UpdatePurse(ResponseData.playerPurse, false);
            // Stores betResult.win as LastWinAmount; an int left out of the JSON reads as 0.
            Game.Stats.RoomBaccarat.LastWinAmount = ResponseData.betResult.win;
        }
    }
}
