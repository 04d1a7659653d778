/*
 * Request to apply the daily bonus. Replies map to ApplyBonusOk or ApplyBonusError.
 */
using Server.Generated.Payload;

namespace Server.Generated.Commands.DailyBonus
{
    public class ApplyBonusAsk : Request
    {
        public string cmd = "DailyBonus.applyBonusAsk";

        public class onSuccess : ApplyBonusOk { }
        public class onError : ApplyBonusError{ }
    }
}
