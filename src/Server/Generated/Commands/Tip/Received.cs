/*
 * Event for a received tip. It carries the chip amount, the sender's profile and a purse.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Tip
        {
            public class Received : Event
            {
                public string cmd = "Tip.received";
                public long chips;
                public Profile from;
                public Purse purse;
            }
        }
    }
}
