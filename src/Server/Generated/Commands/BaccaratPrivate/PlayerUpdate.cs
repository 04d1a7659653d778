/*
 * Event carrying a private-table player's new profile and purse. Its fields are the same as those
 * of PlayerIn.
 */
using Server.Generated.Payload;

namespace Server.Generated
{
    namespace Commands
    {
        namespace BaccaratPrivate
        {
            public class PlayerUpdate : Event
            {
                public string cmd = "BaccaratPrivate.playerUpdate";
                public Profile profile;
                public Purse purse;
            }
        }
    }
}
