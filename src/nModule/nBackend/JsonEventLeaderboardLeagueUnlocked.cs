/*
 * Body of the server's LeaderBoard.leagueUnlocked event; Newtonsoft.Json fills leagueId from it.
 */
using Server;
using nState;
using nModule.nBackend;





namespace nModule.nBackend {
    public class JsonEventLeaderboardLeagueUnlocked : JsonResponse {


        [Newtonsoft.Json.JsonProperty]
        public string leagueId { get; set; }
    }

}
