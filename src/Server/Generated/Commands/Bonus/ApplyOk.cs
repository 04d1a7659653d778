/*
 * Successful reply to a bonus request. It carries the resulting bonus status and the player's
 * purse.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Bonus
        {
            public class ApplyOk : Response
            {
                public string cmd = "Bonus.applyOk";
                public BonusStatus status;
                public Purse purse;
            }
        }
    }
}
