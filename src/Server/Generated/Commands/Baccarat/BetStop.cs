/*
 * Event marking the stop of betting for a round, with its id and a text message.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class BetStop : Event
            {
                public string cmd = "Baccarat.betStop";
                public string roundId;
                public string text;
            }
        }
    }
}
