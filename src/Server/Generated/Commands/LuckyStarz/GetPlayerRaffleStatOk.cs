/*
 * Successful reply with a player's total raffle statistics. It is keyed by the player id that the
 * request named.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetPlayerRaffleStatOk : Response
            {
                public string cmd = "Raffle.getPlayerStatOk";
                public string playerId;
                public PlayerTotalRafflingStat stat;
            }
        }
    }
}
