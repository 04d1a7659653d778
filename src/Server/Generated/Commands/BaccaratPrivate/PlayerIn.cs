/*
 * Event for a player entering a private Baccarat table. It carries their profile and purse.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace BaccaratPrivate
        {
            public class PlayerIn : Event
            {
                public string cmd = "BaccaratPrivate.playerIn";
                public Profile profile;
                public Purse purse;
            }
        }
    }
}
