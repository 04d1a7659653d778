/*
 * Event with a round's current state: its id, whether betting is open, betTime, betTimeLeft and
 * the hands. StatusAsk.onSuccess derives from it.
 */
using Server.Generated.Payload;
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class Status : Event
            {
                public string cmd = "Baccarat.status";
                public string roundId;
                public bool inBetting;
                public long betTime;
                public long betTimeLeft;

                public HandsState hands;
            }
        }
    }
}
