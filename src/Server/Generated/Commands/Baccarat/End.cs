/*
 * Event marking the end of a round. It carries only the round id and a text message.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class End : Event
            {
                public string cmd = "Baccarat.end";
                public string roundId;
                public string text;
            }
        }
    }
}
