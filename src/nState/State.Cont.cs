/*
 * Groups content state under State.CONT: an empty baccarat module, the selected gift, and the
 * player profile with its person, league and change triggers.
 */
using UnityEngine;
using static nModule.nBackend.Payload;
using nModule.nCont;

namespace nState
{
    public partial class State
    {
        public class Cont : MODULE
        {
            public Baccarat baccarat = new Baccarat();
            public Gifts gifts = new Gifts();
            public Profile profile = new Profile();

            public class Baccarat : MODULE
            {
            }

            public class Gifts : MODULE
            {
                public Prop<int> selectedGift = e;
            }

            public class Profile : MODULE
            {
                /// <summary>
                /// Has no initializer and stays null until assigned; person and league, by
                /// contrast, are created along with the profile.
                /// </summary>
                public ChatPerson chatPerson;

                public PlayerPerson person = new PlayerPerson();

                public PlayerLeague league = new PlayerLeague();

                public int canCreatePrivateRoomTimestamp;

                public ModuleContProfile module;
                /// <summary>
                /// Each kind of change has its own PropTrig, so a watcher of one, such as the
                /// purse, is separate from the others.
                /// </summary>
                public PropTrig personChanged = e;
                public PropTrig purseChanged = e;
                public PropTrig leagueChanged = e;
                public PropTrig nameChanged = e;
                public PropTrig privateRoomChanged = e;
            }
        }
    }
}
