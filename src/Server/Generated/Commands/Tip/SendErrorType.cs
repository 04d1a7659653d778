/*
 * Tip send errors take codes 1 to 3 in declaration order, plus UnknownError at 9999.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Tip
{
	public enum SendErrorType
	{
		UnknownError = 9999,
		RaffleNotFound = 1,
		NoRequested = 2,
		IncorrectData = 3,
	}
}
