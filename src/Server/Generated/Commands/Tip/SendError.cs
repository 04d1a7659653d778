/*
 * Error reply to a tip request. It holds a text message and an error code.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Tip
        {
            public class SendError : Response
            {
                public string cmd = "Tip.sendError";
                public string text;
                public SendErrorType code;
            }
        }
    }
}
