/*
 * Handles the server's LeaderBoard.leagueUnlocked event. It stores the league id in
 * leaderboard.promoted, reports it to AppsFlyer as a level reached, and then triggers a position
 * request so the leagues and the player's entry are loaded again.
 */
using Server;
using nState;
using nModule.nBackend;

using static nModule.Game;





namespace nModule.nBackend {
    public class SocketEventLeaderboardLeagueUnlocked : SocketResponse<JsonEventLeaderboardLeagueUnlocked> {

        //cmd

        public override string Command { get { return "LeaderBoard.leagueUnlocked"; } }
        public override void Process(string json) {

            base.Process(json);

			// ResponseData is read only after base.Process(json) has handled the message.
			STATE.backend.leaderboard.promoted.val = ResponseData.leagueId;
	
			STATE.appsFlyer.events.SendLevelAchived(ResponseData.leagueId);

			STATE.backend.leaderboard.getMyPositionAsk.Trigger();
		}

    }

}
