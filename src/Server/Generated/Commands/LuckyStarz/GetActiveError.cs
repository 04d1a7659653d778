/*
 * Error reply to the active raffles request. It holds a text message and an error code.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetActiveError : Response
            {
                public string cmd = "Raffle.getActiveError";
                public string text;
                public GetActiveErrorType code;
            }
        }
    }
}
