/*
 * Event for a winning raffle result. It carries the raffle id, its description and, unlike the
 * losing result, a ContactInfo payload.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class RaffleResultWin : Event
            {
                public string cmd = "Raffle.resultWin";
                public string raffleId;
                public RaffleDescription raffleDescription;
                public ContactInfo contactInfo;
            }
        }
    }
}
