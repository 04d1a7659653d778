/*
 * Root of the game state: one object per module, each created with the State, plus a root Meta,
 * the shared Empty marker, and the MODULE and Req base classes.
 */
using DeltaDNA;
using nModule.nAppsFlyer;
using nModule.nBackend;
using nModule.nCont;
using nModule.nDeltaDna;
using nModule.nFacebook;
using nModule.nStore;
using nModule.nView;
using nModule.nWeChat;
using Server.Generated.Payload;
using UnityEngine;

namespace nState
{
    public partial class State
    {
        public Meta _meta = new Meta();
        public App app = new App();
        public AppsFlyer appsFlyer = new AppsFlyer();
        public Backend backend = new Backend();
        public Bonus bonus = new Bonus();
        public Cont CONT = new Cont();
        public Connection connection = new Connection();
        public Coroutinator coroutinator = new Coroutinator();
        public DeltaDna deltaDna = new DeltaDna();
        public Facebook facebook = new Facebook();
        public Localization localization = new Localization();
        public Logger logger = new Logger();
        public Sound sound = new Sound();
        public Stats stats = new Stats();
        public Storage storage = new Storage();
        public Store store = new Store();
        public View VIEW = new View();
        public Wechat wechat = new Wechat();
        public Web web = new Web();

        /// <summary>
        /// The single shared Empty instance. Fields across the nested classes are initialized from
        /// it instead of from a value of their own type.
        /// </summary>
        static readonly Empty e = new Empty();
        public sealed class Empty { }

        /// <summary>
        /// Gives each module's state its own Meta, separate from the root _meta.
        /// </summary>
        public abstract class MODULE
        {
            public Meta _meta = new Meta();
        }

        /// <summary>
        /// Adds a plain pending flag and a filled Prop that starts false; Backend.Leaderboard.You
        /// and League derive from it.
        /// </summary>
        public abstract class Req
        {
            public bool pending;
            public Prop<bool> filled = false;
        }
    }
}
