/*
 * Event for a losing raffle result. It carries the raffle id and the raffle's description.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class RaffleResultLose : Event
            {
                public string cmd = "Raffle.resultLose";
                public string raffleId;
                public RaffleDescription raffleDescription;
            }
        }
    }
}
