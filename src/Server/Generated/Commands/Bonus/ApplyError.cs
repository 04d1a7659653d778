/*
 * Error reply to a bonus request. It holds a text message, the current bonus status and an error
 * code.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Bonus
        {
            public class ApplyError : Response
            {
                public string cmd = "Bonus.applyError";
                public string text;
                public BonusStatus status;
                public ApplyErrorType code;
            }
        }
    }
}
