/*
 * Request a client sends with a round id and a bet state. Its nested onSuccess and onError types
 * map the reply to BetState or BetError.
 */
using Server.Generated.Commands.Baccarat;
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class BetAsk : Request
            {
                public string cmd = "Baccarat.betAsk";
                public string roundId;
                public Payload.Baccarat.BetState bet;
                public class onSuccess : BetState { }
                public class onError : BetError { }
            }
        }
    }
}
