/*
 * Reply holding a Baccarat game statistics payload. StatsAsk.onSuccess derives from it.
 */
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class Stats : Response
            {
                public string cmd = "Baccarat.stats";
                public Payload.Baccarat.GameStats gameStats;
            }
        }
    }
}
