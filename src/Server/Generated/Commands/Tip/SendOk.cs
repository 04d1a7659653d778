/*
 * Success reply to a tip request. It carries only a purse.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Tip
        {
            public class SendOk : Response
            {
                public string cmd = "Tip.sendOk";
                public Purse purse;
            }
        }
    }
}
