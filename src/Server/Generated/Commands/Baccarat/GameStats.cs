/*
 * Event with Baccarat table statistics. It gives the dealer, the current gifted diamonds total,
 * the current player count, the largest gift and the top diamond spender.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace Baccarat
        {
            public class GameStats : Event
            {
                public string cmd = "Baccarat.gameStats";
                public Dealer dealer;
                public long currentGiftedDiamonds;
                public long currentPlayersCount;
                public PlayerGift maxGift;
                public DiamondSpender maxDiamondSpender;
            }
        }
    }
}
