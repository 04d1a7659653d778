/*
 * Error reply to a raffle info request. It echoes the raffle id with a text message and an error
 * code.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetRaffleInfoError : Response
            {
                public string cmd = "Raffle.getInfoError";
                public string raffleId;
                public string text;
                public GetRaffleInfoErrorType code;
            }
        }
    }
}
