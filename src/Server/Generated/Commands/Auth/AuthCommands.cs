/*
 * Declares the auth error codes and logout reasons. Both error enums define only UnknownError,
 * pinned at 9999, so a zero value names no member. LogoutReasonEnum numbers its members from 0.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Auth
{
	public enum ErrorType
	{
		UnknownError = 9999,
	}
}

namespace Server.Generated.Commands.Auth
{
	//////////////////////////////////////////////////////////////////////////////////
	// Выход из игры																//
	//////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Логаут
	/// </summary>
	public enum LogoutReasonEnum

	{
		Unknown = 0,
		OtherSessionCreated = 1 // другая сессия инициирована (перелогин)
	}
}

namespace Server.Generated.Commands.Auth
{
	/// <summary>
	/// As with ErrorType above, the only defined code is the catch-all 9999.
	/// </summary>
	public enum LoginErrorType
	{
		UnknownError = 9999,
	}
}
