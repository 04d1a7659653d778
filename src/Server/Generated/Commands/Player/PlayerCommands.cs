/*
 * Player request error codes, each with UnknownError at 9999. DealerSubscriptionType carries the
 * same two members and values as DealerStatusErrorType, so casting between them keeps their
 * meaning.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Player
{
    public enum DealerStatusErrorType
    {
        UnknownError = 9999,
		DealerNotFound = 1,
    }
}

namespace Server.Generated.Commands.Player
{
    public enum DealerSubscriptionType
    {
        UnknownError = 9999,
		DealerNotFound = 1,
    }
}

namespace Server.Generated.Commands.Player
{
    public enum GetProfileErrorType
    {
        UnknownError = 9999,
		ProfileNotFound = 1,
    }
}

namespace Server.Generated.Commands.Player
{
    /// <summary>
    /// Profile update failures take codes 1 to 3 in declaration order.
    /// </summary>
    public enum UpdateProfileErrorType
    {
        UnknownError = 9999,
		UserNotExists = 1,
		RecentUpdateLimit = 2,
		EmptyInputData = 3,
    }
}
