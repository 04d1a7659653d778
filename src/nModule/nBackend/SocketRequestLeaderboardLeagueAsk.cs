using Server;
using nState;
using nModule.nBackend;




using static nModule.Game;




namespace nModule.nBackend {
    public class SocketRequestLeaderboardLeagueAsk : SocketRequest<JsonRequestLeaderboardLeagueAsk> {
        public SocketRequestLeaderboardLeagueAsk( string leagueID ) : base( "LeaderBoard.getLeagueTopAsk" ) {

            RequestData.topCount = 50;
            RequestData.leagueId = leagueID;

            var league = STATE.backend.api.leaderboard.GetLeague(leagueID);
            league.pending = true;
        }
    }

}
