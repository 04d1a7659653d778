/*
 * Body of LeaderBoard.getLeagueTopOk. top replaces the stored entries of the league named by
 * leagueId.
 */
using Server;
using nState;
using nModule.nBackend;








namespace nModule.nBackend {
    public class JsonResponseLeaderboardLeagueOk : JsonResponse {

        //param

        [Newtonsoft.Json.JsonProperty]
        public string leagueId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public Payload.LeaderBoardEntry[] top { get; set; }
    }

}
