/*
 * Mirrors stored settings and session facts as State.storage, mostly as Props initialized from the
 * Empty marker. It also declares the Room enum that View.showRoom uses.
 */
using Server.Generated.Payload;

namespace nState
{
    public partial class State
    {
        /// <summary>
        /// Five values; View.Window likewise declares five Room windows.
        /// </summary>
        public enum Room { Dealer, Autodeal, Private, Tutorial, Raffle }

        public class Storage : MODULE
        {
            public bool isFirstSession = false;

            public string firstSessionTime;

            public Prop<string> sessionID = e;

            public Prop<LangCode> languageID = e;

            public Prop<bool> clearPrefsNextRun = e;

            public Prop<bool> settingsSound = e;

            public Prop<bool> settingsVibration = e;

            public Prop<bool> showTerms = e;

            public Prop<string> news = e;

            public Prop<int> tutorial = e;

            public Prop<bool> welcomeOfferDone = e;
        }
    }
}
