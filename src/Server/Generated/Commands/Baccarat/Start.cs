/*
 * Event marking the start of a round. It carries only the round id and a text message.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class Start : Event
            {
                public string cmd = "Baccarat.start";
                public string roundId;
                public string text;
            }
        }
    }
}
