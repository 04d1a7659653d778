/*
 * Error reply for the daily bonus. It carries the purse, the daily bonus status, a text message
 * and an error code.
 */
using Server.Generated.Payload;

namespace Server.Generated.Commands.DailyBonus
{
    public class ApplyBonusError : Response
    {
        public string cmd = "DailyBonus.applyBonusError";
        public Purse purse;
        public DailyBonusStatus status;
        public string text;
        public ApplyBonusErrorType code;
    }
}
