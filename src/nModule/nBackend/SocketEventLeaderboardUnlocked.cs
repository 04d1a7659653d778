/*
 * Handles the server's LeaderBoard.unlocked event. It stores the league id in
 * leaderboard.unlocked, logs the unlock to DeltaDNA, reports the league to AppsFlyer as a level
 * reached, and then triggers a position request to reload the leaderboard.
 */
using Server;
using nState;
using nModule.nBackend;

using static nModule.Game;





namespace nModule.nBackend {
    public class SocketEventLeaderboardUnlocked : SocketResponse<JsonEventLeaderboardUnlocked> {

        //cmd

        public override string Command { get { return "LeaderBoard.unlocked"; } }

        public override void Process(string json) {

            base.Process(json);

            STATE.backend.leaderboard.unlocked.val = ResponseData.leagueId;

            STATE.deltaDna.Leaderboard.Unlock();

            STATE.appsFlyer.events.SendLevelAchived(ResponseData.leagueId);

            // The position request marks you.pending until its Ok or Error response arrives.
            STATE.backend.leaderboard.getMyPositionAsk.Trigger();
        }

    }

}
