/*
 * Handles LeaderBoard.getLeagueTopError by clearing the named league's pending flag and logging
 * the code and text.
 */
using Server;
using nState;
using nModule.nBackend;

using static nModule.Game;









namespace nModule.nBackend {
    public class SocketResponseLeaderboardLeagueError : SocketResponse<JsonResponseLeaderboardLeagueError> {

        //cmd

        public override string Command { get { return "LeaderBoard.getLeagueTopError"; } }
        public override void Process(string json) {

			base.Process(json);

			// The named league must be among the loaded leagues, or GetLeague returns null. The
			// league's items and filled flag stay as they were.
			STATE.backend.api.leaderboard.GetLeague(ResponseData.leagueId).pending = false;

			UnityEngine.Debug.LogWarning("ERROR: " + ResponseData.code + " - " + ResponseData.text);
		}

    }

}
