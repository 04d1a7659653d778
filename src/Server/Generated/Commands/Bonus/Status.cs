/*
 * Reply carrying a bonus status. StatusAsk.onSuccess in the Bonus namespace derives from it.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Bonus
        {
            public class Status : Response
            {
                public string cmd = "Bonus.status";
                public BonusStatus status;
            }
        }
    }
}
