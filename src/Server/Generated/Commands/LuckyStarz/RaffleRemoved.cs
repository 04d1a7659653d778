/*
 * Event naming a removed raffle by its id only.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class RaffleRemoved : Event
            {
                public string cmd = "Raffle.removed";
                public string raffleId;
            }
        }
    }
}
