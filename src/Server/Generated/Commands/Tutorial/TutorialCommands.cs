/*
 * Tutorial error codes. Both enums fix UnknownError at 9999, and NotSupported is 2 in one enum but
 * 1 in the other.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Tutorial
{
	public enum FinishTutorialErrorType
	{
		UnknownError = 9999,
		AlreadyFinished = 1,
		NotSupported = 2,
	}
}

namespace Server.Generated.Commands.Tutorial
{
	public enum GetPrizeErrorType
	{
		UnknownError = 9999,
		NotSupported = 1,
	}
}
