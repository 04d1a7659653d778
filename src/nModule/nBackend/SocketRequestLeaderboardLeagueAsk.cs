/*
 * Builds a LeaderBoard.getLeagueTopAsk request for one league and marks that league pending as
 * soon as the request is built.
 */
using Server;
using nState;
using nModule.nBackend;




using static nModule.Game;




namespace nModule.nBackend {
    public class SocketRequestLeaderboardLeagueAsk : SocketRequest<JsonRequestLeaderboardLeagueAsk> {
        public SocketRequestLeaderboardLeagueAsk( string leagueID ) : base( "LeaderBoard.getLeagueTopAsk" ) {

            RequestData.topCount = 50;
            RequestData.leagueId = leagueID;

            // The league must already be in leaderboard.leagues, loaded by a position response,
            // because GetLeague returns null for an unknown id.
            STATE.backend.api.leaderboard.GetLeague(leagueID).pending = true;
        }
    }

}
