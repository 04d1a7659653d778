/*
 * Request with no parameters for the current round status. The nested onSuccess type maps the
 * reply to Status.
 */
using Server.Generated.Commands.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class StatusAsk : Request
            {
                public string cmd = "Baccarat.statusAsk";

                public class onSuccess : Status { }
            }
        }
    }
}
