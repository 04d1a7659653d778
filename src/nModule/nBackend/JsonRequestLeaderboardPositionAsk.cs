/*
 * Body of the LeaderBoard.getMyPositionAsk request; topCount limits how many top entries come
 * back.
 */
using Server;
using nState;
using nModule.nBackend;





namespace nModule.nBackend {
    public class JsonRequestLeaderboardPositionAsk : JsonRequest {

        //param

        [Newtonsoft.Json.JsonProperty]
        public int topCount { get; set; }
    }

}
