/*
 * Event reporting a round cancel. It carries only the round id and a text message.
 */
namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class Cancel : Event
            {
                public string cmd = "Baccarat.cancel";
                public string roundId;
                public string text;
            }
        }
    }
}
