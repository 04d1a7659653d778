/*
 * Event announcing a raffle. It carries the raffle payload and a startAt value.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class RaffleStart : Event
            {
                public string cmd = "Raffle.start";
                public Raffle raffle;
                public long startAt;
            }
        }
    }
}
