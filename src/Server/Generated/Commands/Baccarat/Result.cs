/*
 * Event with a round's outcome. It gives the winning side and the hands state, plus the round id
 * and a text message.
 */
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class Result : Event
            {
                public string cmd = "Baccarat.result";
                public string roundId;
                public string text;
                public WinnerType winner;

                public HandsState hands;
            }
        }
    }
}
