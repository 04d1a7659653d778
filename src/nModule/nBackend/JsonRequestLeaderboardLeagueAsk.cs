/*
 * Body of the LeaderBoard.getLeagueTopAsk request: how many top entries to return, which league,
 * and a range of bet values. The sender shown here leaves betRange unset.
 */
using Server;
using nState;
using nModule.nBackend;





namespace nModule.nBackend {
    public class JsonRequestLeaderboardLeagueAsk : JsonRequest {

        //param

        [Newtonsoft.Json.JsonProperty]
        public int topCount { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string leagueId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public int[] betRange { get; set; }
    }

}
