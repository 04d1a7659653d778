/*
 * Success reply for the daily bonus. It carries the purse and the daily bonus status.
 */
using Server.Generated.Payload;

namespace Server.Generated.Commands.DailyBonus
{
    public class ApplyBonusOk : Response
    {
        public string cmd = "DailyBonus.applyBonusOk";
        public Purse purse;
        public DailyBonusStatus status;
    }
}
