/*
 * Body of LeaderBoard.getLeagueTopError. leagueId tells the handler which league to clear as no
 * longer pending, and code and text are logged.
 */
using Server;
using nState;
using nModule.nBackend;










namespace nModule.nBackend {
    public class JsonResponseLeaderboardLeagueError : JsonResponse {



        [Newtonsoft.Json.JsonProperty]
        public string leagueId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public int code { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }
    }

}
