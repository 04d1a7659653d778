/*
 * Reads leaderboard data held in State.Backend.Leaderboard and links the getMyPositionAsk trigger
 * to the server request. Leagues are found by a linear search on info.id. Every lookup returns
 * null rather than throwing when nothing matches.
 */
using nState;
using Server;
using System.Linq;

namespace nModule.nBackend {
    public class BackendApiLeaderboard {

        State.Backend.Leaderboard state;

        public BackendApiLeaderboard( State.Backend.Leaderboard state ) {
            this.state = state;

            // Each trigger sends a fresh position request, and that request marks you.pending as
            // soon as it is built.
            state.getMyPositionAsk.Watch(() => new SocketRequestLeaderboardPositionAsk().Send() );

        }

        public State.Backend.Leaderboard.League GetLeague( string leagueID ) {
            // Searches whatever array the last position response stored. It returns the first
            // league whose id matches, or null.
            return state.leagues.Where(item => item.info.id == leagueID).FirstOrDefault();
        }

        public Payload.LeaderBoardLeague GetLeagueInfo( string leagueID ) {
            if (string.IsNullOrEmpty(leagueID)) {
                return null;
            }
            return GetLeague(leagueID)?.info;
        }

        public Payload.LeaderBoardEntry GetYourData() {
            // The player's entry is returned only once a league id is set. Until then the result
            // is null even if an item is stored.
            if (string.IsNullOrEmpty(state.you.leagueID)) {
                return null;
            }
            return state.you.item;
        }

    }

}
