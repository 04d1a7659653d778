/*
 * Request with no parameters for the bonus status. The nested onSuccess type maps the reply to
 * Bonus.Status.
 */
using Server.Generated.Commands.Bonus;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Bonus
        {
            public class StatusAsk : Request
            {
                public string cmd = "Bonus.statusAsk";

                public class onSuccess : Status { }
            }
        }
    }
}
