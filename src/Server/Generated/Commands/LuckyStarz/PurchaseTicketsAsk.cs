/*
 * Request to buy tickets in a raffle. It sends the raffle id, the ticket count and a diamond cost,
 * and replies map to PurchaseTicketsOk or PurchaseTicketsError.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class PurchaseTicketsAsk : Request
            {
                public string cmd = "Raffle.purchaseTicketsAsk";
                public string raffleId;
                public long tickets;
                public long costInDiamonds;

                public class onSuccess : PurchaseTicketsOk { }
                public class onError : PurchaseTicketsError { }
            }
        }
    }
}
