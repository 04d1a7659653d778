/*
 * Reply with one raffle's details. It also returns the player's tickets as the array of long
 * values in myTickets.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetRaffleInfoOk : Response
            {
                public string cmd = "Raffle.getInfoOk";
                public Raffle raffle;
                public long[] myTickets;
            }
        }
    }
}
