/*
 * Handles LeaderBoard.getMyPositionOk. It sorts the leagues, replaces leaderboard.leagues with new
 * League objects, stores the top entries in the player's league, passes the score to the profile
 * module, and finally fills the player's entry.
 */
using Server;
using nState;
using System;
using nModule.nBackend;

using static nModule.Game;








namespace nModule.nBackend {

    public class SocketResponseLeaderboardPositionOk : SocketResponse<JsonResponseLeaderboardPositionOk> {

        //cmd

        public override string Command { get { return "LeaderBoard.getMyPositionOk"; } }
        public override void Process(string json) {

			base.Process(json);

			// The comparison is negated, so the highest minScore comes first. For example,
			// minScores 0, 500 and 100 end up as 500, 100, 0.
			Array.Sort( ResponseData.leagues, (a, b) => { return (-a.minScore.CompareTo(b.minScore)); });

			var leagues = new State.Backend.Leaderboard.League[ResponseData.leagues.Length];

			for( int i = 0; i < ResponseData.leagues.Length; i++) {
				leagues[i] = new State.Backend.Leaderboard.League();
				leagues[i].info = ResponseData.leagues[i];
			}

			// The whole array is replaced, so items, pending and filled from earlier league
			// requests are dropped. GetLeague below already searches the new array.
			STATE.backend.leaderboard.leagues = leagues;

			if( !string.IsNullOrEmpty(ResponseData.myLeagueId) ) {
				State.Backend.Leaderboard.League league = STATE.backend.api.leaderboard.GetLeague(ResponseData.myLeagueId);
				// An id that matches no league in the response leaves every league without items.
				if( league != null ) {
					league.items = ResponseData.top;
				}
			}

            // A missing entry counts as score 0. The league id is passed as received, even when
            // empty.
            long score = ResponseData.me != null ? ResponseData.me.score : 0;

            STATE.CONT.profile.module.UpdateLeagueScore(ResponseData.myLeagueId, score);

            var you = STATE.backend.leaderboard.you;
			you.item = ResponseData.me;
			you.leagueID = ResponseData.myLeagueId;
			you.pending = false;
			// filled is set after item, leagueID and pending, so its watchers see the complete
			// entry.
			you.filled.val = true;
		}

    }

}
