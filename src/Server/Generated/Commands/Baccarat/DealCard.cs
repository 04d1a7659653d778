/*
 * Event for one dealt card. It gives the side it is dealt to, the card code and the resulting
 * hands state, with the round id and text.
 */
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class DealCard : Event
            {
                public string cmd = "Baccarat.dealCard";
                public string roundId;
                public string text;
                public DealToType dealTo;
                public string cardCode;

                public HandsState hands;
            }
        }
    }
}
