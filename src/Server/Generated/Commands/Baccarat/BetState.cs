/*
 * Reply describing a bet's state for a round, with the player's purse and a text message.
 * BetAsk.onSuccess derives from it.
 */
using Server.Generated.Payload;
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class BetState : Response
            {
                public string cmd = "Baccarat.betState";
                public string roundId;
                public string text;

                public Payload.Baccarat.BetState bet;
                public Purse playerPurse;
            }
        }
    }
}
