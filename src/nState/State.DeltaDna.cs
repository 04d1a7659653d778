/*
 * Holds DeltaDNA analytics settings as State.deltaDna. It has a provider for the user ID, device
 * and locale strings that start null, and a trace flag off by default. There is also one event
 * helper per area of the game and the environment choice.
 */
using nModule.nDeltaDna;
using System;

namespace nState
{
    public partial class State
    {
        public class DeltaDna : MODULE
        {
            public PropProv<string> pUserID = e;

            public string deviceName = null;
            public string operatingSystem = null;
            public string operatingSystemVersion = null;
            public string userLocale = null;
            public bool trace = false;

            public DnaEventTutorial tutorial;
            public DnaEventWelcomeOffer welcomeOffer;
            public DnaEventDailyBonus DailyBonus;
            public DnaEventFacebook Facebook;
            public DnaEventRoom Room;
            public DnaEventRoomPrivate RoomPrivate;
            public DnaEventRule Rule;
            public DnaEventSession Session;
            public DnaEventStore Store;
            public DnaEventUser User;
            public DnaEventLeaderboard Leaderboard;

            /// <summary>
            /// The Environment type is declared on ModuleDeltaDna, not in State.
            /// </summary>
            public ModuleDeltaDna.Environment env;

        }
    }
}
