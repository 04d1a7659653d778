/*
 * Loads saved player preferences from PlayerPrefs into the shared storage state when the module
 * registers, then keeps the two in step. Most Init steps seed a state value from a key, or from a
 * default when the key is absent, and attach a watcher that writes each later change back and
 * saves at once. OnRegister can wipe every pref first, then runs Init and only after that reports
 * the module ready. Keys carry the prefix field, except CLEAR_PREFS, which is global. The
 * first-session time is the one value written only after server time first arrives.
 */
using DG.Tweening;
using nCore;
using nState;
using UnityEngine;

namespace nModule.nAuth
{
    public class ModuleStorage : ModuleWithState<State.Storage>
    {
        /// <summary>
        /// When set, forces a full PlayerPrefs wipe at registration whatever the stored CLEAR_PREFS
        /// value is.
        /// </summary>
        public bool clearNextSession;
        /// <summary>
        /// Prepended to every key but CLEAR_PREFS; a different prefix reads none of the values
        /// saved under the old one, so all of them fall back to their defaults.
        /// </summary>
        public string prefix = "Baccarat_";

        protected override void OnRegister()
        {
            BindState(STATE.storage);
            gameObject.SetActive(true);

            // A stored CLEAR_PREFS of 1 wipes everything; the key itself is deleted by DeleteAll.
            var clearPrefs = (PlayerPrefs.GetInt("CLEAR_PREFS", 0) == 1) || (clearNextSession);
            if (clearPrefs)
            {
                Debug.Log("<color=blue>Storage data CLEARED</color>");
                PlayerPrefs.DeleteAll();
            }

            // Runs after the optional wipe, so a cleared store yields defaults everywhere.
            Init();
            Ready(true);
        }

        private void Init()
        {
            InitClearPrefs();
            InitSession();
            InitLanguage();
            InitSettings();
            InitShowTerms();
            InitNews();
            InitTutorial();
            InitWelcomeOffer();
            PlayerPrefs.Save();
        }

        private void InitClearPrefs()
        {
            // After a wipe the key is gone and this reads false; a request set later is saved by
            // the watcher, so the wipe happens on the next launch.
            STATE.storage.clearPrefsNextRun.val = PlayerPrefs.HasKey("CLEAR_PREFS") ? PlayerPrefs.GetInt("CLEAR_PREFS") == 1 : false;
            STATE.storage.clearPrefsNextRun.Watch((value) =>
            {
                PlayerPrefs.SetInt("CLEAR_PREFS", value ? 1 : 0);
                PlayerPrefs.Save();
            });
        }

        private void InitSession()
        {
            // The key's presence is what marks a later launch; no key (first run or after a wipe)
            // means first session.
            if (PlayerPrefs.HasKey(prefix + "FIRST_SESSION_TIME"))
            {
                STATE.storage.isFirstSession = false;
                STATE.storage.firstSessionTime = PlayerPrefs.GetString(prefix + "FIRST_SESSION_TIME");
            }
            else
            {
                STATE.storage.isFirstSession = true;
                // The callback's argument is unused and the stored value is
                // STATE.app.startTimestamp; this write has no Save of its own and reaches disk
                // with the next Save call.
                STATE.app.serverUnixTime.WatchOneTime((time) =>
                {
                    STATE.storage.firstSessionTime = STATE.app.startTimestamp;
                    PlayerPrefs.SetString(prefix + "FIRST_SESSION_TIME", STATE.storage.firstSessionTime);
                });
            }

            // An empty string means no session has been stored.
            STATE.storage.sessionID.val = PlayerPrefs.HasKey(prefix + "SESSION_ID") ? PlayerPrefs.GetString(prefix + "SESSION_ID") : string.Empty;
            STATE.storage.sessionID.Watch((id) =>
            {
                PlayerPrefs.SetString(prefix + "SESSION_ID", id);
                PlayerPrefs.Save();
            });
        }

        private void InitLanguage()
        {
            // Stored as the enum's name string and parsed back; defaults to en when absent.
            STATE.storage.languageID.val = PlayerPrefs.HasKey(prefix + "LANGUAGE_ID") ? Utilz.StringToEnum<Server.Generated.Payload.LangCode>(PlayerPrefs.GetString(prefix + "LANGUAGE_ID")) : Server.Generated.Payload.LangCode.en;
            STATE.storage.languageID.Watch((lang) =>
            {
                PlayerPrefs.SetString(prefix + "LANGUAGE_ID", lang.ToString());
                PlayerPrefs.Save();
            });
        }

        private void InitSettings()
        {
            // Booleans are stored as 0/1 ints; any stored value other than 1 reads false, and a
            // missing key gives true.
            STATE.storage.settingsSound.val = PlayerPrefs.HasKey(prefix + "SETTINGS_SOUND") ? PlayerPrefs.GetInt(prefix + "SETTINGS_SOUND") == 1 : true;
            STATE.storage.settingsSound.Watch((value) =>
            {
                PlayerPrefs.SetInt(prefix + "SETTINGS_SOUND", value ? 1 : 0);
                PlayerPrefs.Save();
            });

            STATE.storage.settingsVibration.val = PlayerPrefs.HasKey(prefix + "SETTINGS_VIBRATION") ? PlayerPrefs.GetInt(prefix + "SETTINGS_VIBRATION") == 1 : true;
            STATE.storage.settingsVibration.Watch((value) =>
            {
                PlayerPrefs.SetInt(prefix + "SETTINGS_VIBRATION", value ? 1 : 0);
                PlayerPrefs.Save();
            });
        }

        private void InitShowTerms()
        {
            STATE.storage.showTerms.val = PlayerPrefs.HasKey(prefix + "SHOW_TERMS") ? PlayerPrefs.GetInt(prefix + "SHOW_TERMS") == 1 : true;
            STATE.storage.showTerms.Watch((value) =>
            {
                PlayerPrefs.SetInt(prefix + "SHOW_TERMS", value ? 1 : 0);
                PlayerPrefs.Save();
            });
        }

        private void InitNews()
        {
            STATE.storage.news.val = PlayerPrefs.HasKey(prefix + "NEWS") ? PlayerPrefs.GetString(prefix + "NEWS") : string.Empty;
            STATE.storage.news.Watch((news) =>
            {
                PlayerPrefs.SetString(prefix + "NEWS", news);
                PlayerPrefs.Save();
            });
        }

        private void InitTutorial()
        {
            // Stored as the raw int of the tutorial state; NotStarted when absent.
            STATE.storage.tutorial.val = PlayerPrefs.HasKey(prefix + "TUTORIAL") ? PlayerPrefs.GetInt(prefix + "TUTORIAL") : (int)Game.TutorialState.NotStarted;
            STATE.storage.tutorial.Watch((t) =>
            {
                PlayerPrefs.SetInt(prefix + "TUTORIAL", t);
                PlayerPrefs.Save();
            });
        }

        private void InitWelcomeOffer()
        {
            // Uses GetInt's default 0 instead of HasKey, so a missing key reads false.
            STATE.storage.welcomeOfferDone.val = PlayerPrefs.GetInt(prefix + "WELCOME", 0) == 1 ? true : false;
            STATE.storage.welcomeOfferDone.Watch((t) =>
            {
                PlayerPrefs.SetInt(prefix + "WELCOME", t ? 1 : 0);
                PlayerPrefs.Save();
            });
        }
    }
}
