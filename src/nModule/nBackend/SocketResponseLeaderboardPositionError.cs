/*
 * Handles LeaderBoard.getMyPositionError. It clears the player's pending flag and logs the code
 * and text, and leaves item, leagueID and filled as they were.
 */
using Server;
using nState;
using nModule.nBackend;

using static nModule.Game;









namespace nModule.nBackend {
    public class SocketResponseLeaderboardPositionError : SocketResponse<JsonResponseLeaderboardPositionError> {

        //cmd

        public override string Command { get { return "LeaderBoard.getMyPositionError"; } }
        public override void Process(string json) {

			base.Process(json);

			STATE.backend.leaderboard.you.pending = false;

			UnityEngine.Debug.LogWarning("ERROR: " + ResponseData.code + " - " + ResponseData.text);
		}

    }

}
