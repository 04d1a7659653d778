/*
 * Handles LeaderBoard.getLeagueTopOk by storing the league's top entries and clearing its pending
 * flag.
 */
using Server;
using nState;
using nModule.nBackend;

using static nModule.Game;








namespace nModule.nBackend {
    public class SocketResponseLeaderboardLeagueOk : SocketResponse<JsonResponseLeaderboardLeagueOk> {

        //cmd

        public override string Command { get { return "LeaderBoard.getLeagueTopOk"; } }

        public override void Process(string json) {

			base.Process(json);

			var league = STATE.backend.api.leaderboard.GetLeague(ResponseData.leagueId);
			league.items = ResponseData.top;
			league.pending = false;
			// filled is set last, so anything watching it finds items already stored and pending
			// already cleared.
			league.filled.val = true;
		}

    }

}
