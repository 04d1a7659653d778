/*
 * Error reply to a ticket purchase. It echoes the raffle id, ticket count and cost, and also
 * returns the raffle, the player's tickets in myTickets, the purse, a text message and an error
 * code.
 */
using Server.Generated.Payload;
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class PurchaseTicketsError : Response
            {
                public string cmd = "Raffle.purchaseTicketsError";
                public string raffleId;
                public Raffle raffle;
                public long[] myTickets;
                public long tickets;
                public long costInDiamonds;

                public string text;
                public PurchaseTicketsErrorType code;
                public Purse purse;
            }
        }
    }
}
