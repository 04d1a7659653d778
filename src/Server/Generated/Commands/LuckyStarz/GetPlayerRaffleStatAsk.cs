/*
 * Request for one player's raffle totals by player id. Its cmd string uses getPlayerStat, and
 * replies map to GetPlayerRaffleStatOk or GetPlayerRaffleStatError.
 */
using Server.Generated.Payload.LuckyStarz;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GetPlayerRaffleStatAsk : Request
            {
                public string cmd = "Raffle.getPlayerStatAsk";
                public string playerId;

                public class onSuccess : GetPlayerRaffleStatOk { }
                public class onError : GetPlayerRaffleStatError { }
            }
        }
    }
}
