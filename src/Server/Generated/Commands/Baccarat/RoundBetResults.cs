/*
 * Event listing each player's bet result for a round as an array, together with the winner, the
 * round id and a text message.
 */
using Server.Generated.Payload.Baccarat;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class RoundBetResults : Event
            {
                public string cmd = "Baccarat.roundBetResults";
                public string roundId;
                public string text;
                public WinnerType winner;

                public PlayerBetResult[] betResults;
            }
        }
    }
}
