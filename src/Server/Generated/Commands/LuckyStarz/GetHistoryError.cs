/*
 * Error reply to the raffle history request. It holds a text message and an error code.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetHistoryError : Response
            {
                public string cmd = "Raffle.getHistoryError";
                public string text;
                public GetHistoryErrorType code;
            }
        }
    }
}
