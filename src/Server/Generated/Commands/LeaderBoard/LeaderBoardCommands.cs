/*
 * Leaderboard error codes for three requests. Each enum pins UnknownError at 9999 and numbers its
 * specific failures from 1, declared out of numeric order.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.LeaderBoard
{
    public enum GetLeagueTopErrorType
    {
        UnknownError = 9999,
		EntryNotFoundInLeaderBoard = 2,
		LeagueNotFound = 1,
    }
}

namespace Server.Generated.Commands.LeaderBoard
{
	/// <summary>
	/// Only the catch-all code is defined for this request.
	/// </summary>
	public enum GetMyPositionErrorType
	{
		UnknownError = 9999,
	}
}

namespace Server.Generated.Commands.LeaderBoard
{
    public enum ListLeaguesErrorType
    {
        UnknownError = 9999,
		CanNotGetLeaderBoardLeagues = 1,
    }
}
