/*
 * Event announcing a bet placed in a round. It carries the player's profile and their bet state,
 * along with the round id and text.
 */
using Server.Generated.Payload;
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class NewBet : Event
            {
                public string cmd = "Baccarat.newBet";
                public string roundId;
                public string text;

                public Profile player;
                public Payload.Baccarat.BetState bet;
            }
        }
    }
}
