/*
 * Event with one bet's outcome for a round. It carries the bet, its result payload, the player's
 * purse and a text message, tagged Baccarat.betResult.
 */
using Server.Generated.Payload;
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class BetResult : Event
            {
                public string cmd = "Baccarat.betResult";
                public string roundId;
                public string text;

                public Payload.Baccarat.BetState bet;
                public Payload.Baccarat.BetResult betResult;
                public Purse playerPurse;
            }
        }
    }
}
