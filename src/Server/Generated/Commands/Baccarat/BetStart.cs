/*
 * Event that opens betting for a round. It gives the round id, a text message and a betTime value.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class BetStart : Event
            {
                public string cmd = "Baccarat.betStart";
                public string roundId;
                public string text;
                public long betTime;
            }
        }
    }
}
