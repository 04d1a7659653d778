/*
 * Drives the lobby window: a scrolling list of baccarat rooms filtered by language toggles, a
 * daily bonus button with its countdown, a private room timer, login and friends buttons and a
 * news badge. OnRegister wires state watchers and button listeners once. OnEnable asks the server
 * for rooms and bonus status, refreshes from whatever is cached and subscribes to profile and
 * language changes, which OnDisable removes again along with any running coroutines. UpdateRooms
 * buckets, sorts and joins the rooms into sortedRooms and sizes the pool to match. The pool's
 * appear callback, onItemShow, binds each row to sortedRooms by index and records it in items,
 * which the localization and league refreshes walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using nState;
using nModule.nBackend;
using static nModule.nBackend.Payload;
using nModule.nCont;
using Server.Generated.Payload;
using Server.Generated.Payload.LuckyStarz;
using BonusStatus = nModule.nBackend.Payload.BonusStatus;
using static nModule.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace nModule.nView
{
    /// <summary>
    /// Lobby window module; the inherited state field is the lobby view state bound in OnRegister.
    /// </summary>
    public class ModuleWindowLobby : ModuleVisible<State.View.Window.Lobby>
    {
        public Button btnLogin;
        public Button btnFBLogin;
        public Button btnLeader;
        public Button btnNews;
        public Button btnFriends;
        public Button btnBonusCollect;
        public CanvasGroup cgBonusCollect;
        public GameObject bonusTimer;
        public CanvasGroup cgBonusTimer;
        public RectTransform topPanelBg;
        /// <summary>
        /// Handle of the running CheckBonus countdown, or null when none runs, so UpdateBonus and
        /// OnDisable can stop it before a new one starts.
        /// </summary>
        Coroutine coCheckBonus;

        [Space]
        public Text txtNewsCount;
        public Text txtCollectTimer;

        [Space]
        public Button btnPrivateRoom;
        public Text txtPrivateRoomTimer;
        public GameObject privateRoomTimer;

        [Space]
        public Transform container;
        public GameObject animLoading;
        public GameObject prefabItem;
        public Toggle togAll;
        public Toggle togEn;
        public Toggle togCn;
        public Toggle togTw;
        public Toggle togTh;
        public TweenDBCollect tweenDBCollect;
        public ScrollPool pool;
        /// <summary>
        /// Final ordered room list that pool rows index into by dataIndex; UpdateRooms replaces it
        /// whole on every rebuild.
        /// </summary>
        List<BaccaratRoom> sortedRooms = new List<BaccaratRoom>();
        /// <summary>
        /// Rows that have appeared since the last rebuild, so localization and league refreshes can
        /// reach them; UpdateRooms clears it and onItemShow refills it.
        /// </summary>
        List<ModuleWindowLobbyItem> items;
        /// <summary>
        /// Time.time when SetLastPosition saved the scroll offset; UpdateRooms restores the offset
        /// only within 30 seconds of this.
        /// </summary>
        float lastPositionTime;
        float lastPosition;
        /// <summary>
        /// Handle of the PrivateRoomTimer coroutine; null when no private room countdown runs,
        /// which keeps UpdatePrivateRoom from starting a second one.
        /// </summary>
        Coroutine coPrivateRoomTimer;

        /// <summary>
        /// Registers watchers and listeners that stay for the module's lifetime, unlike the
        /// subscriptions in OnEnable that OnDisable removes.
        /// </summary>
        protected override void OnRegister()
        {
            BindState(STATE.VIEW.WINDOW.lobby);

            state.updateRooms.Watch(UpdateRooms);
            state.saveLastPosition.Watch(SetLastPosition);
            Ready(false);

            // The pool reports each row as it appears, and onItemShow is the only place rows get
            // their room data.
            pool.OnItemAppear += onItemShow;

            btnBonusCollect.onClick.AddListener(CollectBonus);
            btnLeader.onClick.AddListener(() => {
                STATE.VIEW.DIALOG.leader.visible.val = true;
            });
            btnFriends.onClick.AddListener(() =>
            {
                STATE.VIEW.DIALOG.friends.visible.val = true;
            });
            
            btnLogin.onClick.AddListener(() =>
            {
                STATE.VIEW.DIALOG.loginLogout.showLogin.Trigger();
            });
            
            btnFBLogin.onClick.AddListener(() =>
            {
                STATE.VIEW.DIALOG.loginLogout.clickLoginFB.Trigger();
            });

            btnNews.onClick.AddListener(() =>
            {
                STATE.VIEW.DIALOG.news.visible.val = true;
            });

            // Slides the top panel background whenever the shrink flag changes.
            state.shrinkTopPanel.Watch((isShrunk) => {
                ShrinkTopPanel(isShrunk);
            });

            // Keeps the news badge in step with the unread count.
            STATE.VIEW.DIALOG.news.unreadCount.Watch(UpdateNewsCount);

            // Each tweenCollect trigger plays the diamond collect tween directly.
            state.tweenCollect.Watch(tweenDBCollect.Show);
            // Both bonus widgets start hidden; UpdateBonus reveals one of them once a non-null
            // status arrives.
            btnBonusCollect.gameObject.SetActive(false);
            bonusTimer.gameObject.SetActive(false);
            STATE.bonus.status.Watch((BonusStatus status) => 
            {
                UpdateBonus(status);
            });
            
            // All five filter toggles share LangChange, which acts only on the toggle turning on,
            // so the off event of the toggle being left does nothing.
            togAll.onValueChanged.AddListener(LangChange);
            togEn.onValueChanged.AddListener(LangChange);
            togCn.onValueChanged.AddListener(LangChange);
            togTw.onValueChanged.AddListener(LangChange);
            togTh.onValueChanged.AddListener(LangChange);
            btnPrivateRoom.onClick.AddListener(CreatePrivateRoom);
        }
        /// <summary>
        /// Starts the filter at All, creates the row list and the fan photo dictionary, and hands
        /// the room container to Utilz.ClearContainer.
        /// </summary>
        void Awake()
        {
            togAll.isOn = true;
            togEn.isOn = false;
            togCn.isOn = false;
            togTw.isOn = false;
            togTh.isOn = false;
            
            items = new List<ModuleWindowLobbyItem>();
            state.fanPhotos = new Dictionary<string, Texture>();
            Utilz.ClearContainer(container);
        }
        /// <summary>
        /// Each time the lobby shows, fresh room and bonus data are requested, and the view is
        /// rebuilt at once from cached data while the replies are pending.
        /// </summary>
        void OnEnable()
        {
            STATE.deltaDna.Session.LobbyStart();
            
            new SocketRequestLobbyRoomListAsk().Send();
            new SocketRequestBonusStatusAsk().Send();
            
            UpdatePrivateRoom();
            UpdateRooms();
            UpdateAll();
            RefreshLeague();
            Stats.RoomsBaccarat.AddChangeListener(UpdateRooms);
            // These three profile watchers and the language watcher are paired with StopWatch
            // calls in OnDisable.
            STATE.CONT.profile.privateRoomChanged.Watch(UpdatePrivateRoom);
            STATE.CONT.profile.personChanged.Watch(UpdateAll);
            STATE.CONT.profile.leagueChanged.Watch(RefreshLeague);
            STATE.backend.leaderboard.getMyPositionAsk.Trigger();
            STATE.localization.lang.Watch(RefreshLocalization);
            // Players who have not started the tutorial get tutorial step 1; others get the
            // welcome offer, tried whenever readyToShow reports true.
            if(STATE.storage.tutorial.val == (int)Game.TutorialState.NotStarted)
            {
                STATE.VIEW.DIALOG.tutorial.showStep.val = 1;
            }
            else
            {
                STATE.VIEW.DIALOG.welcomeOffer.readyToShow.Watch( (ready) => {
                    if(ready) STATE.VIEW.DIALOG.welcomeOffer.tryShow.Trigger();
                });
            }
        }
        /// <summary>
        /// Reverses OnEnable's subscriptions and stops both countdowns, nulling their handles so
        /// the next enable can start them afresh.
        /// </summary>
        void OnDisable()
        {
            STATE.deltaDna.Session.LobbyEnd();
            // The listener is removed only while RoomsBaccarat exists, so disabling also works
            // when it is null.
            if (Stats.RoomsBaccarat != null)
                Stats.RoomsBaccarat.RemoveChangeListener(UpdateRooms);
            STATE.CONT.profile.privateRoomChanged.StopWatch(UpdatePrivateRoom);
            STATE.CONT.profile.personChanged.StopWatch(UpdateAll);
            STATE.CONT.profile.leagueChanged.StopWatch(RefreshLeague);
            STATE.localization.lang.StopWatch(RefreshLocalization);
            if (coCheckBonus != null)
            {
                StopCoroutine(coCheckBonus);
                coCheckBonus = null;
            }
            
            if (coPrivateRoomTimer != null)
            {
                StopCoroutine(coPrivateRoomTimer);
                coPrivateRoomTimer = null;
            }
        }
        /// <summary>
        /// Stores the pool's horizontal scroll offset and the time, for UpdateRooms to restore
        /// after a rebuild.
        /// </summary>
        void SetLastPosition()
        {
            lastPosition = pool.content.anchoredPosition.x;
            lastPositionTime = Time.time;
        }
        /// <summary>
        /// A nonzero timestamp means the player already has a private room period, so the prolong
        /// dialog opens; zero opens the buy dialog.
        /// </summary>
        void CreatePrivateRoom()
        {
            var prolong = STATE.CONT.profile.canCreatePrivateRoomTimestamp != 0;
            if(prolong)
            {
                STATE.VIEW.DIALOG.privateRoom.ShowProlong.Trigger();
            }
            else
            {
                STATE.VIEW.DIALOG.privateRoom.ShowBuy.Trigger();
            }
            
        } 
        /// <summary>
        /// Nonzero timestamp shows the timer and starts one countdown unless one already runs; zero
        /// hides it and stops the countdown.
        /// </summary>
        void UpdatePrivateRoom()
        {
            var active = STATE.CONT.profile.canCreatePrivateRoomTimestamp != 0;
            if(active)
            {
                txtPrivateRoomTimer.gameObject.SetActive(true);
                // Cleared so no stale text shows before the coroutine's first pass.
                txtPrivateRoomTimer.text = string.Empty;
                privateRoomTimer.SetActive(true);
                if(coPrivateRoomTimer == null)
                    coPrivateRoomTimer = StartCoroutine(PrivateRoomTimer());
            }
            else
            {
                txtPrivateRoomTimer.gameObject.SetActive(false);
                privateRoomTimer.SetActive(false);
                if(coPrivateRoomTimer != null)
                {
                    StopCoroutine(coPrivateRoomTimer);
                    coPrivateRoomTimer = null;
                }
            }
        }
        /// <summary>
        /// Recomputes each frame the time left until the profile's private room timestamp, measured
        /// against the app's current time, and reuses one StringBuilder. Example: 1 day 2 hours 0
        /// minutes 30 seconds shows "1d 2h " because zero parts are skipped and seconds are never
        /// shown; under a minute shows empty text. At or past zero it sets the profile's private
        /// room value to 0. The loop has no exit of its own and ends only through StopCoroutine in
        /// UpdatePrivateRoom or OnDisable.
        /// </summary>
        IEnumerator PrivateRoomTimer()
        {
            var sb = new StringBuilder();
            while(true)
            {
                TimeSpan t = Utilz.UnixTimeStampToDateTime(STATE.CONT.profile.canCreatePrivateRoomTimestamp) - STATE.app.pTimeNow.val;
                sb.Length = 0;
                if(t.Days > 0)
                    sb.Append(t.Days+"d ");
                if(t.Hours > 0)
                    sb.Append(t.Hours+"h ");
                if(t.Minutes > 0)
                    sb.Append(t.Minutes+"m"); 
                txtPrivateRoomTimer.text = sb.ToString();
                
                if(t.TotalSeconds <= 0)
                {
                    STATE.CONT.profile.module.UpdatePrivateRoom(0);
                }
                yield return null;
            }
        }
        /// <summary>
        /// The count is written even when zero, but the badge's parent is shown only for counts
        /// above zero.
        /// </summary>
        void UpdateNewsCount(int count)
        {
            var showCount = count > 0;
            txtNewsCount.text = count.ToString();
            txtNewsCount.transform.parent.gameObject.SetActive(showCount);
        }
        /// <summary>
        /// On iOS a player who is not connected sees exactly one login button: the generic one when
        /// WeChat is installed, the Facebook one otherwise. Other platforms never show the Facebook
        /// button. Friends shows only for Facebook players.
        /// </summary>
        void UpdateAll()
        {
            UpdatePrivateRoom();
            RefreshLeague();
            if (Utilz.GetPlatform() == GamePlatform.IOS)
            {
                btnLogin.gameObject.SetActive(!STATE.CONT.profile.person.IsConnected && STATE.wechat.module.isInstalled);
                btnFBLogin.gameObject.SetActive(!STATE.CONT.profile.person.IsConnected && !STATE.wechat.module.isInstalled);
            }
            else
            {
                btnLogin.gameObject.SetActive(!STATE.CONT.profile.person.IsConnected);
                btnFBLogin.gameObject.SetActive(false);
            }

            btnFriends.gameObject.SetActive(STATE.CONT.profile.person.PersonType == PlayerPerson.Type.Facebook);
        }
        /// <summary>
        /// The button is disabled first so further clicks do nothing until UpdateBonus sets
        /// interactable again.
        /// </summary>
        public void CollectBonus()
        {
            STATE.sound.playBreak.SetByForce("Collection");
            btnBonusCollect.interactable = false;
            STATE.bonus.collect.Trigger();
        }
        /// <summary>
        /// Null statuses are ignored. The assignment inside the condition makes the button
        /// interactable only when availableUntil is 0; any other value starts a countdown,
        /// replacing one already running.
        /// </summary>
        void UpdateBonus(BonusStatus status)
        {
            if (status == null)
            {
                return;
            }
            if((btnBonusCollect.interactable = status.availableUntil == 0) == false)
            {
                if(coCheckBonus != null)
                {
                    StopCoroutine(coCheckBonus);
                    coCheckBonus = null;
                }
                coCheckBonus = StartCoroutine(CheckBonus(status));
            }
            else
            {
                btnBonusCollect.gameObject.SetActive(true);
                cgBonusCollect.alpha = 1;
                bonusTimer.SetActive(false);
                cgBonusTimer.alpha = 0;
            }
        }
        /// <summary>
        /// Treats availableUntil as seconds left and ticks once per second. The widget swap waits
        /// until the second pass (delay 1), so the collect button stays up for the first second.
        /// Hours come from TotalHours, so 90000 seconds shows 25 hours. Seconds show only when
        /// hours are empty: 3725 seconds gives "In" text, then 1 with the hour suffix, a space, and
        /// 2 with the minute suffix; 65 seconds gives 1 minute and 5 seconds. At zero, or straight
        /// away for a negative value, bonus status is requested again and the handle is cleared.
        /// </summary>
        IEnumerator CheckBonus(BonusStatus status)
        {
            System.TimeSpan second = new System.TimeSpan(0,0,1);
            System.TimeSpan timer = new System.TimeSpan(0,0,status.availableUntil);
            var delay = 0;
            while (timer.TotalSeconds > 0)
            {
                if(delay == 1)
                {
                    btnBonusCollect.gameObject.SetActive(false);
                    cgBonusCollect.DOFade(0, 0.5f);
                    bonusTimer.SetActive(true);
                    cgBonusTimer.DOFade(1, 0.5f);
                }
                float totalHours = (float)timer.TotalHours;
                int hours = Mathf.FloorToInt(totalHours);
                string h = hours > 0 ? hours.ToString() : string.Empty;
                string m = timer.Minutes > 0 ? timer.Minutes.ToString() : string.Empty;
                string s = timer.Seconds > 0 ? timer.Seconds.ToString() : string.Empty;
                Func<string,string> SetLocal = STATE.localization.actionGetText;
                var result = SetLocal("TxtIn") + " ";
                result += h != string.Empty ? h + SetLocal("TxtShortHours") : string.Empty;
                result += m != string.Empty ? (h != string.Empty ? " " : string.Empty) + m + SetLocal("TxtShortMinutes") : string.Empty;
                result += s != string.Empty ? (h == string.Empty ? (m != string.Empty ? " " : string.Empty) + s + SetLocal("TxtShortSeconds") : string.Empty) : string.Empty;
                result.Trim();
                txtCollectTimer.text = result;
                yield return new WaitForSeconds(1f);
                timer -= second;
                delay++;
            }
            new SocketRequestBonusStatusAsk().Send();
            coCheckBonus = null;
        }
        /// <summary>
        /// Only rows already recorded in items are refreshed; later rows get current text through
        /// SetData as they appear.
        /// </summary>
        public void RefreshLocalization(LangCode lang)
        {
            foreach (var item in items)
            {
                item.UpdateText();
            }
        }
        public void RefreshLeague()
        {
            foreach (var item in items)
            {
                item.UpdateLeague();
            }
        }
        /// <summary>
        /// The analytics label follows the toggle order checked; when none of All, English, Chinese
        /// or Thai is on, it is "taiwan".
        /// </summary>
        void LangChange(bool isOn)
        {
            if (isOn == true)
            {
                STATE.sound.play.SetByForce("btn");
                UpdateRooms();
				var lang = togAll.isOn ? "all" : 
				 togEn.isOn ? "english" :
				 togCn.isOn ? "chinese" :
				 togTh.isOn ? "thai" : "taiwan";
                STATE.deltaDna.Session.LanguageFiltered(lang);
            }
        }

        /// <summary>
        /// A null room array means no list has arrived yet, so the loading animation shows instead.
        /// Otherwise each room goes into a language bucket, split by isActive, and the room with
        /// dealerId "autodealer" is kept apart; with several, the last one wins. Each bucket sorts
        /// by SortLogic. The list is then built as active rooms, the auto-dealer room, private
        /// rooms and inactive rooms. Raffle and tutorial entries go in front, the pool is resized
        /// and the scroll offset restored.
        /// </summary>
        void UpdateRooms()
        {
            var rooms = Stats.RoomsBaccarat.rooms;

            if (rooms != null)
            {
                animLoading.SetActive(false);

                BaccaratRoom autodealer = null;
                var roomsUKEN = new List<BaccaratRoom>();
                var roomsCNEN = new List<BaccaratRoom>();
                var roomsOther = new List<BaccaratRoom>();

                var roomsUKFU = new List<BaccaratRoom>();
                var roomsCNFU = new List<BaccaratRoom>();
                var roomsOtherFU = new List<BaccaratRoom>();

                var roomsTWEN = new List<BaccaratRoom>();
                var roomsTWFU = new List<BaccaratRoom>();
                
                var roomsThaiEN = new List<BaccaratRoom>();
                var roomsThaiFU = new List<BaccaratRoom>();

                for (int i = 0; i < rooms.Length; i++)
                {
                    var room = rooms[i];
                    if (room.dealer.dealerId == "autodealer")
                    {
                        autodealer = room;
                    }
                    else
                    {
                        switch (room.dealer.lang)
                        {
                            case "en":
                                if (room.isActive)
                                    roomsUKEN.Add(room);
                                else
                                    roomsUKFU.Add(room);
                                break;
                            case "cn":
                                if (room.isActive)
                                    roomsCNEN.Add(room);
                                else
                                    roomsCNFU.Add(room);
                                break;
                            case "tw":
                                if (room.isActive)
                                    roomsTWEN.Add(room);
                                else
                                    roomsTWFU.Add(room);
                                break;
                            case "th":
                                if (room.isActive)
                                    roomsThaiEN.Add(room);
                                else
                                    roomsThaiFU.Add(room);
                                break;
                            default:
                                if (room.isActive)
                                    roomsOther.Add(room);
                                else
                                    roomsOtherFU.Add(room);
                                break;
                        }
                    }
                }
                roomsUKEN.Sort(SortLogic);
                roomsCNEN.Sort(SortLogic);
                roomsTWEN.Sort(SortLogic);
                roomsThaiEN.Sort(SortLogic);
                roomsOther.Sort(SortLogic);
                roomsUKFU.Sort(SortLogic);
                roomsCNFU.Sort(SortLogic);
                roomsTWFU.Sort(SortLogic);
                roomsThaiFU.Sort(SortLogic);
                roomsOtherFU.Sort(SortLogic);
                var sorted = new List<BaccaratRoom>();
                
                // Under All, an English interface lists the en buckets first and any other
                // interface lists cn first. Each single-language filter also includes rooms of
                // unlisted languages.
                if (togAll.isOn == true)
                {
                    if (Game.STATE.localization.lang.val == LangCode.en)
                    {
                        sorted.AddRange(roomsUKEN);
                        sorted.AddRange(roomsCNEN);
                        sorted.AddRange(roomsTWEN);
                        sorted.AddRange(roomsThaiEN);
                        sorted.AddRange(roomsOther);
                        
                        // Without an auto-dealer room in the list, none is added.
                        if (autodealer != null) sorted.Add(autodealer);
                        InjectPrivateRooms(sorted);
                        sorted.AddRange(roomsUKFU);
                        sorted.AddRange(roomsCNFU);
                        sorted.AddRange(roomsTWFU);
                        sorted.AddRange(roomsThaiFU);
                        sorted.AddRange(roomsOtherFU);
                    }
                    else
                    {
                        sorted.AddRange(roomsCNEN);
                        sorted.AddRange(roomsTWEN);
                        sorted.AddRange(roomsThaiEN);
                        sorted.AddRange(roomsUKEN);
                        sorted.AddRange(roomsOther);

                        if (autodealer != null) sorted.Add(autodealer);
                        InjectPrivateRooms(sorted);
                        sorted.AddRange(roomsCNFU);
                        sorted.AddRange(roomsTWFU);
                        sorted.AddRange(roomsThaiFU);
                        sorted.AddRange(roomsUKFU);
                        sorted.AddRange(roomsOtherFU);
                    }
                }
                else if (togEn.isOn == true)
                {
                    sorted.AddRange(roomsUKEN);
                    sorted.AddRange(roomsOther);
                    
                    if (autodealer != null) sorted.Add(autodealer);
                    InjectPrivateRooms(sorted);
                    sorted.AddRange(roomsUKFU);
                    sorted.AddRange(roomsOtherFU);
                }
                else if (togCn.isOn == true)
                {
                    sorted.AddRange(roomsCNEN);
                    sorted.AddRange(roomsOther);
                    
                    if (autodealer != null) sorted.Add(autodealer);
                    InjectPrivateRooms(sorted);
                    sorted.AddRange(roomsCNFU);
                    sorted.AddRange(roomsOtherFU);
                }
                else if (togTw.isOn == true)
                {
                    sorted.AddRange(roomsTWEN);
                    sorted.AddRange(roomsOther);
                    
                    if (autodealer != null) sorted.Add(autodealer);
                    InjectPrivateRooms(sorted);
                    sorted.AddRange(roomsTWFU);
                    sorted.AddRange(roomsOtherFU);
                }
                else if (togTh.isOn == true)
                {
                    sorted.AddRange(roomsThaiEN);
                    sorted.AddRange(roomsOther);
                    
                    if (autodealer != null) sorted.Add(autodealer);
                    InjectPrivateRooms(sorted);
                    sorted.AddRange(roomsThaiFU);
                    sorted.AddRange(roomsOtherFU);
                }
                // Raffle rooms are inserted at the front before the tutorial room, so the tutorial
                // entry ends up first.
                InjectRaffleRoom(sorted);
                InjectTutorialRoom(sorted);
                // sortedRooms is assigned before rows are added, because onItemShow indexes into
                // it for every row that appears. The pool ends with one row per entry.
                pool.Clear();
                items.Clear();
                sortedRooms = sorted;
                while (pool.totalAmount < sorted.Count)
                    pool.Add();
                while (pool.totalAmount > sorted.Count)
                {
                    pool.Clear();
                    while (pool.totalAmount < sorted.Count)
                        pool.Add();
                }

                // The saved offset is reused only if saved under 30 seconds ago. Saved at 100 and
                // rebuilt at 125, it is kept; rebuilt at 140, the list returns to 0.
                lastPosition = Time.time-lastPositionTime < 30 ? lastPosition : 0;
                pool.content.anchoredPosition = new Vector2(lastPosition, pool.content.anchoredPosition.y);
            }
            else
            {
                animLoading.SetActive(true);
            }
        }
        
        /// <summary>
        /// Adds a placeholder room with dealer name "Tutorial" while the tutorial is unfinished
        /// both in the dialog state and in storage. onItemShow recognizes it by the resulting row
        /// name "RoomTutorial".
        /// </summary>
        void InjectTutorialRoom(List<BaccaratRoom> sorted)
        {
            if(!STATE.VIEW.DIALOG.tutorial.isTutorialFinished.val && STATE.storage.tutorial.val < (int)Game.TutorialState.Finished)
            {
                var tutRoom = new BaccaratRoom();
                tutRoom.roomId = "tutorial";
                var tutRoomDealer = new BaccaratDealer();
                tutRoomDealer.name = "Tutorial";
                tutRoomDealer.dealerId = "tutorial";
                tutRoom.dealer = tutRoomDealer;
                sorted.Insert(0, tutRoom);
            }
        }
        /// <summary>
        /// Sorts the shared roomsPrivate array in place by privateRoomId and appends a short entry
        /// for each. The entry is marked active, has dealerId "private" and uses the id as its
        /// dealer name.
        /// </summary>
        void InjectPrivateRooms(List<BaccaratRoom> sorted)
        {
            var privateRooms = Stats.RoomsBaccarat.roomsPrivate;
            Array.Sort(privateRooms, (a, b) => a.privateRoomId.CompareTo(b.privateRoomId));
            for (int i = 0; i < privateRooms.Length; i++)
            {
                var privateRoom = privateRooms[i];
                var privateRoomShort = new BaccaratRoom {
                roomId = privateRoom.roomId,
                isActive = true,
                dealer = new BaccaratDealer {
                        dealerId = "private",
                        name = privateRoom.privateRoomId.ToString()}};
                sorted.Add(privateRoomShort);
            }
        }
        /// <summary>
        /// Converts each lucky-star room into a BaccaratRoom of type LuckyStarz. Only the en, cn,
        /// ru and tw descriptions are copied, and start and end times are cast to int. The array is
        /// sorted ascending by roomId, but each Insert(0) puts its room first, so ids A, B, C end
        /// up in the list as C, B, A.
        /// </summary>
        void InjectRaffleRoom(List<BaccaratRoom> sorted)
        {
            if (Stats.RoomsBaccarat.roomsLuckyStarz == null) return;
            if (Stats.RoomsBaccarat.roomsLuckyStarz.Any())
            {
                var rafRooms = Stats.RoomsBaccarat.roomsLuckyStarz;
                Array.Sort(rafRooms, (a, b) => a.roomId.CompareTo(b.roomId));
                foreach (var raffleRoom in rafRooms)
                {
                    sorted.Insert(0, new BaccaratRoom
                    {
                        roomType = RoomTypes.LuckyStarz,
                        roomId = raffleRoom.roomId,
                        isActive = raffleRoom.isActive,
                        streamUrl = raffleRoom.streamUrl,
                        startTime = (int) raffleRoom.startTime,
                        endTime = (int) raffleRoom.endTime,
                        dealer = new BaccaratDealer
                        {
                            dealerId = raffleRoom.dealer.dealerId,
                            name = raffleRoom.dealer.name,
                            lang = raffleRoom.dealer.lang,
                            photoUrl = raffleRoom.dealer.photoUrl,
                            thumbnailUrl = raffleRoom.dealer.thumbnailUrl,
                            facebookUrl = raffleRoom.dealer.facebookUrl,
                            instagramUrl = raffleRoom.dealer.instagramUrl,
                            description = new Dictionary<string, string>
                            {
                                {"en", raffleRoom.dealer.description.en},
                                {"cn", raffleRoom.dealer.description.cn},
                                {"ru", raffleRoom.dealer.description.ru},
                                {"tw", raffleRoom.dealer.description.tw}
                            },
                        },
                        topFans = raffleRoom.topFans.Select(tf => new nModule.nBackend.Payload.DealerFan { playerId = tf.playerId, avatarUrl = tf.avatarUrl }).ToArray()
                    });
                }
            }
        }

        /// <summary>
        /// Binds a row to sortedRooms at dataIndex and names it "Room" plus the dealer name. The
        /// tutorial row also gets the diamond prize text. Each call appends the row to items.
        /// </summary>
        void onItemShow(RectTransform item, int dataIndex, bool isHead)
        {
            var roomItem = item.GetComponent<ModuleWindowLobbyItem>();
            roomItem.SetData(sortedRooms[dataIndex]);
            item.name = "Room"+sortedRooms[dataIndex].dealer.name;
            if(item.name == "RoomTutorial")
            {
                item.GetComponent<ModuleWindowLobbyItem>().txtTutorialPrize.text = "+"+STATE.VIEW.DIALOG.tutorial.diamonds.val.ToString();
            }
            items.Add(roomItem);
        }
        

        /// <summary>
        /// Earlier startTime sorts first; ties go to string.Compare on dealer names, so with equal
        /// start times "Anna" sorts before "Bella".
        /// </summary>
        int SortLogic(BaccaratRoom a, BaccaratRoom b)
        {
            var byTime = a.startTime.CompareTo(b.startTime);
            if (byTime != 0) return byTime;
            var byName = string.Compare(a.dealer.name, b.dealer.name);
            return byName;
        }

        /// <summary>
        /// Moves the panel background 190 units right when shrunk and back to 0 otherwise, over one
        /// second with a cubic ease.
        /// </summary>
        void ShrinkTopPanel(bool isShrunk)
        {
            float duration = 1;
            topPanelBg.DOAnchorPos(new Vector2((isShrunk ? 190 : 0), 0), duration).SetEase(Ease.InOutCubic);
        }
    }
}
