/*
 * Error reply to a bet request. It carries the round id, a text message, the bet, the player's
 * purse, the allowed bet range and an error code.
 */
using Server.Generated.Payload;
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class BetError : Response
            {
                public string cmd = "Baccarat.betError";
                public string roundId;
                public string text;

                public Payload.Baccarat.BetState bet;
                public Purse playerPurse;
                public BetRange betRange;

                public BetErrorType code;
            }
        }
    }
}
