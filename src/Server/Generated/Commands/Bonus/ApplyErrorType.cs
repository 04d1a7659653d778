/*
 * NotAvailable is 1 and UnknownError is 9999, so a default value of 0 matches neither member.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.Bonus
{
    public enum ApplyErrorType
    {
        UnknownError = 9999,
		NotAvailable = 1,
    }
}
