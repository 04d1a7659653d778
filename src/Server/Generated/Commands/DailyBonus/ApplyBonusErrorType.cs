/*
 * Daily bonus errors define only UnknownError (9999), so zero names no member.
 */
using Newtonsoft.Json;
using Server.Generated.Payload;

namespace Server.Generated.Commands.DailyBonus
{
    public enum ApplyBonusErrorType
    {
        UnknownError = 9999,
    }
}
