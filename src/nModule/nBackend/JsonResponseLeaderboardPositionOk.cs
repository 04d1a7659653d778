/*
 * Body of LeaderBoard.getMyPositionOk: every league's info, the player's entry and league id, the
 * top entries of that league and a range of bet values. The handler accepts a null me and an empty
 * myLeagueId, and it does not read betRange.
 */
using Server;
using nState;
using nModule.nBackend;








namespace nModule.nBackend {
    public class JsonResponseLeaderboardPositionOk : JsonResponse {

        //param

        [Newtonsoft.Json.JsonProperty]
        public Payload.LeaderBoardLeague[] leagues { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Payload.LeaderBoardEntry me { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string myLeagueId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Payload.LeaderBoardEntry[] top { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public int[] betRange { get; set; }
    }

}
