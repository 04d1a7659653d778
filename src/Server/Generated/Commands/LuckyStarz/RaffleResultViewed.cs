/*
 * Request sent with a raffle id. Unlike the Ask types, it declares no nested reply types.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class RaffleResultViewed : Request
            {
                public string cmd = "Raffle.raffleResultViewed";
                public string raffleId;
            }
        }
    }
}
