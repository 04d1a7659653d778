/*
 * Event for a player leaving a private Baccarat table. The player is identified only by player id.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace BaccaratPrivate
        {
            public class PlayerOut : Event
            {
                public string cmd = "BaccaratPrivate.playerOut";
                public string playerId;
            }
        }
    }
}
