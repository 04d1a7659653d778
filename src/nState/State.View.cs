/*
 * Models the whole UI as State.VIEW: the current and previous scene, triggers that show each
 * scene, and three groups of screens. WINDOW holds full screens, DIALOG holds dialogs and PANEL
 * holds parts of a room. Every screen derives from VISIBLE, so each carries a visible flag and its
 * own Meta. Many nested classes reuse outer names such as Room, Profile, Store and Broadcaster, so
 * which type a name means depends on the class it is written in.
 */
using nModule.nBackend;
using static nModule.nBackend.Payload;
using nModule.nView;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace nState
{
    public partial class State
    {
        /// <summary>
        /// Each value from login to terms has a show member below; room takes a Room kind instead
        /// of a plain trigger.
        /// </summary>
        public enum Scene { none, login, lobby, room, block, terms }
        /// <summary>
        /// The login window's phase starts at LOADING.
        /// </summary>
        public enum LoginPhase { LOADING, LOGIN, CONNECTING_RETRY }

        public class View : MODULE
        {
            /// <summary>
            /// Has no initializer and is null until assigned.
            /// </summary>
            public Canvas canvas;
            public Popups popups = new Popups();

            /// <summary>
            /// Both start at none, so before any change the previous scene equals the current one.
            /// </summary>
            public Prop<Scene> scene = Scene.none;
            public Prop<Scene> scenePrevious = Scene.none;

            public PropTrig hideAll = e;

            public Prop<bool> blockControlls = e;

            public PropTrig showLogin = e;
            public PropTrig showLobby = e;
            public PropTrig showBlock = e;
            public PropTrig showTerms = e;
            /// <summary>
            /// Room here is the State.Room enum, since View itself declares no Room type; inside
            /// Window the same name means Window.Room.
            /// </summary>
            public Prop<Room> showRoom = e;

            /// <summary>
            /// These three are plain containers, not MODULEs. Building them builds every screen
            /// object, so each screen's state is non-null from construction.
            /// </summary>
            public Window WINDOW = new Window();
            public Dialog DIALOG = new Dialog();
            public Panel PANEL = new Panel();

            /// <summary>
            /// Abstract base for every screen: a MODULE with a visible flag that starts false, so
            /// each screen starts hidden and carries its own Meta.
            /// </summary>
            public abstract class VISIBLE : MODULE
            {
                public Prop<bool> visible = false;
            }

            public class Window
            {
                public Block block = new Block();
                public Lobby lobby = new Lobby();
                public Login login = new Login();
                /// <summary>
                /// Five instances of one Room class that differ only by field name, and all of them
                /// share the static roomActive.
                /// </summary>
                public Room room = new Room();
                public Room roomAutodeal = new Room();
                public Room roomPrivate = new Room();
                public Room roomTutorial = new Room();
                public Room roomRaffle = new Room();
                public Terms terms = new Terms();

                public class Block : VISIBLE
                {
                    public Prop<string> showInfo = e;
                    public Prop<string> showUpdate = e;
                }

                public class Lobby : VISIBLE
                {
                    /// <summary>
                    /// Null until a dictionary is assigned; it maps strings to textures.
                    /// </summary>
                    public Dictionary<string, Texture> fanPhotos;
                    public PropTrig clickLogin = e;
                    public PropTrig tweenCollect = e;
                    public Prop<bool> shrinkTopPanel = false;
                    public PropTrig updateRooms = e;
                    public PropTrig saveLastPosition = e;
                }

                /// <summary>
                /// Holds one click trigger per login button: Facebook, WeChat, guest, the two
                /// override choices and retry.
                /// </summary>
                public class Login : VISIBLE
                {
                    public Prop<LoginPhase> phase = LoginPhase.LOADING;
                    public PropTrig clickFacebook = e;
                    public PropTrig clickWeChat = e;
                    public PropTrig clickGuest = e;
                    public PropTrig clickOverrideFacebook = e;
                    public PropTrig clickOverrideGuest = e;
                    public PropTrig clickRetry = e;
                }

                public class Room : VISIBLE
                {
                    /// <summary>
                    /// Static, so a single value is shared by all five Room windows and every State
                    /// instance, unlike every other field here.
                    /// </summary>
                    public static string roomActive;
                }

                public class Terms : VISIBLE { }
            }

            /// <summary>
            /// Building a Dialog creates each dialog's state object, each a VISIBLE with its own
            /// visible flag and Meta.
            /// </summary>
            public class Dialog
            {
                public Broadcaster broadcaster = new Broadcaster();
                public LoginLogout loginLogout = new LoginLogout();
                public Friends friends = new Friends();
                public Leader leader = new Leader();
                public LeaderPromote leaderPromote = new LeaderPromote();
                public LeaderUnlock leaderUnlock = new LeaderUnlock();
                public DialogNews news = new DialogNews();
                public NoRes noRes = new NoRes();
                public DialogPrivateRoom privateRoom = new DialogPrivateRoom();
                public Profile profile = new Profile();
                public BalanceUpdate balanceUpdate = new BalanceUpdate();
                public Rename rename = new Rename();
                public Report report = new Report();
                public Rules rules = new Rules();
                public Settings settings = new Settings();
                /// <summary>
                /// Inside Dialog, Store means Dialog.Store, which shadows State.Store.
                /// </summary>
                public Store store = new Store();
                public Tutorial tutorial = new Tutorial();
                public WelcomeOffer welcomeOffer = new WelcomeOffer();

                /// <summary>
                /// Dealer details are plain fields, with isLoaded and subscribed as Props that
                /// start false.
                /// </summary>
                public class Broadcaster : VISIBLE
                {
                    public Prop<bool> isLoaded = false;
                    public Prop<bool> subscribed = false;
                    public string dealerLang;
                    public string dealerName;
                    public string topGiftUrl;
                    public int topGiftCount;
                    public string lastGiftUrl;
                    public int lastGiftCount;
                    public int diamondsReceived;
                    public int mostChipsWon;
                    public int handDraw;
                    public int totalChipsWon;
                    public bool isLive;
                    public int viewCount;
                    public int dealerNextShiftAt;
                    public string dealerId;
                    public string dealerMainPhotoUrl;
                    public string facebookUrl;
                    public string instagramUrl;
                    public string[] dealerPhotoUrls;
                    /// <summary>
                    /// Both arrays are created with three slots, each null until assigned.
                    /// </summary>
                    public DiamondSpender[] topFans = new DiamondSpender[3];
                    public ChipsWinner[] topWinners = new ChipsWinner[3];
                }

                /// <summary>
                /// Separate show triggers for the login and logout forms, plus click triggers for
                /// Facebook login, WeChat login and logout.
                /// </summary>
                public class LoginLogout : VISIBLE
                {
                    public PropTrig showLogin = e;
                    public PropTrig showLogout = e;
                    public PropTrig clickLoginFB = e;
                    public PropTrig clickLoginWC = e;
                    public PropTrig clickLogout = e;
                }

                /// <summary>
                /// One show trigger for running out of chips and one for running out of diamonds.
                /// </summary>
                public class NoRes : VISIBLE
                {
                    public PropTrig showNoChips = e;
                    public PropTrig showNoDiamonds = e;
                }

                /// <summary>
                /// The three strings start null. ShowJoinRoom and ShowTip are string Props and
                /// carry a value, while ShowBuy, ShowProlong and ShowNewRoom are PropTrig.
                /// </summary>
                public class DialogPrivateRoom : VISIBLE
                {
                    public string privateRoomID = null,
                        playerID = null,
                        playerNickname = null;

                    public PropTrig ShowBuy = e;
                    public PropTrig ShowProlong = e;
                    public PropTrig ShowNewRoom = e;
                    public Prop<string> ShowJoinRoom = e;
                    public Prop<string> ShowTip = e;
                }

                /// <summary>
                /// profileID is a plain string. Both callbacks are null until assigned: one takes
                /// stats with a profile, the other an error string.
                /// </summary>
                public class Profile : VISIBLE
                {
                    public string profileID;
                    /// <summary>
                    /// Payload.Profile is fully qualified because, inside this class, the bare name
                    /// Profile means Dialog.Profile.
                    /// </summary>
                    public Action<BaccaratStats, nModule.nBackend.Payload.Profile> actionSetProfile;
                    public Action<string> actionProfileError;
                    public PropTrig clickLogin = e;
                    public PropTrig clickLogout = e;
                }

                /// <summary>
                /// chips and diamonds are long and start at 0; id starts null.
                /// </summary>
                public class BalanceUpdate : VISIBLE
                {
                    public long chips = 0;
                    public long diamonds = 0;
                    public string id;
                    public PropTrig updateBalance = e;
                }

                public class Rename : VISIBLE
                {
                    public Prop<int> endDate = 0;
                }

                public class Rules : VISIBLE
                {
                    public Prop<string> showRulesFor = e;
                }

                public class Settings : VISIBLE
                {
                    public PropTrig clickLogin = e;
                    public PropTrig clickLogout = e;
                }

                /// <summary>
                /// blockBuyButtons here is separate from WelcomeOffer.blockBuyButtons; each dialog
                /// has its own.
                /// </summary>
                public class Store : VISIBLE
                {
                    public PropTrig showDiamonds = e;
                    public PropTrig showChips = e;
                    public Prop<bool> blockBuyButtons = e;
                }

                /// <summary>
                /// showStep and isTutorialFinished start from the Empty marker, while diamonds
                /// starts at 0.
                /// </summary>
                public class Tutorial : VISIBLE
                {
                    public Prop<int> showStep = e;
                    public Prop<int> diamonds = 0;
                    public Prop<bool> isTutorialFinished = e;
                }

                public class WelcomeOffer : VISIBLE
                {
                    /// <summary>
                    /// didShowAtStart is a plain bool and readyToShow a Prop; both start false.
                    /// </summary>
                    public bool didShowAtStart = false;

                    public Prop<bool> readyToShow = false;
                    public Prop<int> endTime = e;
                    public PropTrig tryShow = e;
                    public PropTrig hideLobbyTimer = e;
                    public Prop<bool> blockBuyButtons = e;
                }
                /// <summary>
                /// unreadCount is an int Prop that starts from the Empty marker.
                /// </summary>
                public class DialogNews : VISIBLE
                {
                    public Prop<int> unreadCount = e;
                }

                /// <summary>
                /// These five dialogs add nothing to VISIBLE beyond its visible flag and Meta.
                /// </summary>
                public class Leader : VISIBLE { }
                public class LeaderPromote : VISIBLE { }
                public class LeaderUnlock : VISIBLE { }
                public class Friends : VISIBLE { }
                public class Report : VISIBLE { }
            }

            /// <summary>
            /// Room-scoped panels. Baccarat, chat, broadcaster and gifts come in several named
            /// copies such as baccaratAutodeal and chatTutorial. baccaratApi and chatApi are single
            /// holders of callbacks and panel references.
            /// </summary>
            public class Panel
            {
                public Baccarat baccarat = new Baccarat();
                public Baccarat baccaratAutodeal = new Baccarat();
                public Baccarat baccaratPrivate = new Baccarat();
                public Baccarat baccaratTutorial = new Baccarat();
                /// <summary>
                /// Not VISIBLE, so it has no visible flag or Meta, only an action and panel
                /// references.
                /// </summary>
                public BaccaratApi baccaratApi = new BaccaratApi();
                public Broadcaster broadcaster = new Broadcaster();
                public Broadcaster broadcasterTutorial = new Broadcaster();
                public Chat chat = new Chat();
                public Chat chatAutodeal = new Chat();
                public Chat chatPrivate = new Chat();
                public Chat chatTutorial = new Chat();
                public ChatApi chatApi = new ChatApi();
                public GiftStack giftStack = new GiftStack();
                public Gifts gifts = new Gifts();
                public Gifts giftsTutorial = new Gifts();
                public Partner partner = new Partner();
                public Profile profile = new Profile();
                public Raffle raffle = new Raffle();
                public Stream stream = new Stream();

                /// <summary>
                /// A separate type from Dialog.Broadcaster despite sharing its name. It holds
                /// display strings, gift fields with hasGift false and giftCount 0, and a setData
                /// trigger.
                /// </summary>
                public class Broadcaster : VISIBLE
                {
                    public Prop<bool> subscribed = e;
                    public string dealerId;
                    public string dealerName;
                    public string diamonds;
                    public string viewers;
                    public string dealerPhotoUrl;
                    public bool hasGift = false;
                    public int giftCount = 0;
                    public string giftPlayerId, giftAvatarUrl, giftLeague, giftNickname;
                    public PropTrig setData = e;
                }

                public class BaccaratApi
                {
                    public Action<bool> actionBetsActive;
                    /// <summary>
                    /// Each panel reference has no initializer and is null until assigned.
                    /// </summary>
                    public PanelGameResults panelGameResult;
                    public PanelCardsContent panelCardsContent;
                    public PanelMessages panelMessages;
                    public PanelBetResults panelBetResults;
                    public PanelBeatPlate panelBeatPlate;
                }

                public class ChatApi
                {
                    /// <summary>
                    /// Each action is null until assigned, so calling one directly while unassigned
                    /// throws NullReferenceException.
                    /// </summary>
                    public Action<ChatMessage, string> actionShowMessage;
                    public Action<ChatMessageData.Purchase> actionShowHugeBuy;
                    public Action<int, string, string> actionShowSendTip;
                    public Action<int, string, string, string> actionShowRecvTip;
                    public Action<ChatMessageData.Bet> actionShowBet;
                    public Action<PlayerGift> actionShowGift;
                    public Action actionWelcomeMessage;
                }

                /// <summary>
                /// Two PlayerGift Props, one for a regular gift and one for a huge gift.
                /// </summary>
                public class GiftStack : VISIBLE
                {
                    public Prop<PlayerGift> ShowGift = e;
                    public Prop<PlayerGift> ShowGiftHuge = e;
                }

                public class Gifts : VISIBLE
                {
                    public Prop<GiftDescription[]> initStorage = e;
                    public Prop<bool> showHideView = e;
                }

                /// <summary>
                /// The in and update callbacks take a payload Profile and a Purse, and out takes
                /// nothing. Profile is fully qualified because Panel declares its own Profile
                /// class.
                /// </summary>
                public class Partner : VISIBLE
                {
                    public Action<nModule.nBackend.Payload.Profile, Purse> actionUpdate;
                    public Action<nModule.nBackend.Payload.Profile, Purse> actionIn;
                    public Action actionOut;

                    public string nickname;
                    public string leagueId;
                }

                /// <summary>
                /// menuVisible and showBtnSale start false; updatePurseFancy is a trigger.
                /// </summary>
                public class Profile : VISIBLE
                {
                    public Prop<bool> menuVisible = false;
                    public PropTrig updatePurseFancy = e;
                    public Prop<bool> showBtnSale = false;
                }

                /// <summary>
                /// Four panels with no fields beyond VISIBLE's.
                /// </summary>
                public class Chat : VISIBLE { }
                public class Stream : VISIBLE { }
                public class Raffle : VISIBLE { }
                public class Baccarat : VISIBLE { }
            }

            /// <summary>
            /// Has no fields of its own and sits directly on View as popups, outside WINDOW, DIALOG
            /// and PANEL.
            /// </summary>
            public class Popups : VISIBLE { }
        }
    }
}
