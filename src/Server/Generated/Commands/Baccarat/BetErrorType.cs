/*
 * Baccarat bet error codes; only UnknownError, fixed at 9999, is defined.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;
using Server.Generated.Payload.Baccarat;

namespace Server.Generated.Commands.Baccarat
{
	public enum BetErrorType
	{
		UnknownError = 9999,
	}
}
