/*
 * Event carrying a raffle's current payload after a raffle update.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class RaffleUpdated : Event
            {
                public string cmd = "Raffle.updated";
                public Raffle raffle;
            }
        }
    }
}
