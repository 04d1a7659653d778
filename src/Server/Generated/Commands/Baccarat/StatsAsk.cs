/*
 * Request for game statistics that sends a count value. The nested onSuccess type maps a
 * successful reply to Stats.
 */
using Server.Generated.Commands.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class StatsAsk : Request
            {
                public string cmd = "Baccarat.statsAsk";
                public long count;

                public class onSuccess : Stats { }
            }
        }
    }
}
