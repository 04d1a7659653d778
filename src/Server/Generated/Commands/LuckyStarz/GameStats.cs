/*
 * Event with LuckyStarz table statistics. Its fields match the Baccarat GameStats event: dealer,
 * gifted diamonds, player count, largest gift and top diamond spender.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace LuckyStarz
        {
            public class GameStats : Event
            {
                public string cmd = "LuckyStarz.gameStats";
                public Dealer dealer;
                public long currentGiftedDiamonds;
                public long currentPlayersCount;
                public PlayerGift maxGift;
                public DiamondSpender maxDiamondSpender;
            }
        }
    }
}
