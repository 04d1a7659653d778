/*
 * Body of the server's LeaderBoard.unlocked event; Newtonsoft.Json fills leagueId from it.
 */
using Server;
using nState;
using nModule.nBackend;





namespace nModule.nBackend {
    public class JsonEventLeaderboardUnlocked : JsonResponse {

   
        [Newtonsoft.Json.JsonProperty]
        public string leagueId { get; set; }
    }

}
