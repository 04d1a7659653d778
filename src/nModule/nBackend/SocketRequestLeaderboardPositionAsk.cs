/*
 * Builds the LeaderBoard.getMyPositionAsk request for the top 50 entries. It marks the player's
 * entry pending at construction, before anything is sent.
 */
using Server;
using nState;
using nModule.nBackend;




using static nModule.Game;



namespace nModule.nBackend {
    public class SocketRequestLeaderboardPositionAsk : SocketRequest<JsonRequestLeaderboardPositionAsk> {
        public SocketRequestLeaderboardPositionAsk() : base( "LeaderBoard.getMyPositionAsk" ) {

            RequestData.topCount = 50;
            STATE.backend.leaderboard.you.pending = true;
        }
    }

}
