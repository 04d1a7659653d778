/*
 * Success reply to a ticket purchase. It carries the raffle, newTickets and myTickets as separate
 * arrays, the diamond cost and the player's purse.
 */
using Server.Generated.Payload;
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class PurchaseTicketsOk : Response
            {
                public string cmd = "Raffle.purchaseTicketsOk";
                public Raffle raffle;
                public long[] newTickets;
                public long[] myTickets;
                public long costInDiamonds;

                public Purse purse;
            }
        }
    }
}
