/*
 * Error reply to the player raffle statistics request. It echoes the player id with a text message
 * and an error code.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetPlayerRaffleStatError : Response
            {
                public string cmd = "Raffle.getPlayerStatError";
                public string playerId;
                public string text;
                public GetPlayerRaffleStatErrorType code;
            }
        }
    }
}
