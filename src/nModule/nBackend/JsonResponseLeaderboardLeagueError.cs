using Server;
using nState;
using nModule.nBackend;







using Server.Generated.Payload;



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
