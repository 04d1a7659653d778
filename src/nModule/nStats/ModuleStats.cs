/*
 * Collects per-session client statistics and holds the live baccarat betting state. ModuleStats
 * registers itself as Game.Stats and owns one tracker per area: the room list, the current
 * baccarat room, the daily bonus and Facebook. Each tracker is created by an enter or login call
 * and dropped by the matching exit, and CleanUp ends any that are open. A room tracker goes
 * through an AskForEnter call, then RoomBaccaratEnter or RoomBaccaratError, and is closed by
 * BeforeRoomExit. Nested request records stamp request and response times, and on success add to
 * the counters of Game.Stats.RoomBaccarat.
 */
using nModule.nBackend;
using static nModule.nBackend.Payload;
using nModule.nCont;
using nState;
using Server.Generated.Payload.LuckyStarz;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace nModule.nStats
{
    public class ModuleStats : nCore.ModuleWithState<State.Stats>
    {

        public ModuleStats()
        {

        }

        public StatsDailyBonus DailyBonus { get; private set; }
        public StatsFacebook Facebook { get; private set; }
        public StatsRoomsBaccarat RoomsBaccarat { get; private set; }
        public StatsRoomBaccarat RoomBaccarat { get; private set; }

        protected override void OnRegister()
        {
            BindState(STATE.stats);
            // Nested records such as RoundId, BetAsk and GiftSendAsk reach the current room
            // tracker through this static reference.
            Game.Stats = this;
            Ready(true);
        }

        public void Login()
        {
            // Each login gets a fresh room-list tracker whose lists stay null until its Update
            // runs.
            RoomsBaccarat = new StatsRoomsBaccarat();
        }

        public void CleanUp()
        {
            if (RoomBaccarat != null)
            {
                // BeforeRoomExit runs before the reference is dropped, so exit time is recorded
                // and the visibility watch removed while the tracker is still reachable.
                RoomBaccarat.BeforeRoomExit();
                BaccaratRoomExit();
            }

            if (DailyBonus != null)
                DailyBonusExit();

            if (Facebook != null)
                FacebookLogout();
        }

        //**************************************
        //  ROOM BACCARAT
        //**************************************
        public void BaccaratRoomAskForEnter(BaccaratRoom room)
        {
            // The new tracker stays in WAITING until BaccaratRoomEnter or BaccaratRoomError
            // reports the outcome.
            RoomBaccarat = new StatsRoomBaccarat(room);
        }

        public void BaccaratRaffleRoomAskForEnter(Server.Generated.Payload.LuckyStarz.Room room)
        {
            RoomBaccarat = new StatsRoomBaccarat(room);
        }

        public void BaccaratPrivateRoomAskForEnter(BaccaratPrivateRoom room)
        {
            // A private room is wrapped in an active BaccaratRoom whose dealer id is "private" and
            // whose dealer name is the private room number, so one tracker type serves every room
            // kind.
            RoomBaccarat = new StatsRoomBaccarat(new BaccaratRoom()
            {
                roomId = room.roomId,
                startTime = room.startTime,
                isActive = true,
                dealer = new BaccaratDealer()
                {
                    dealerId = "private",
                    name = room.privateRoomId.ToString()
                }
            });
        }

        public void BaccaratRoomEnter()
        {
            // Requires one of the AskForEnter calls first; otherwise RoomBaccarat is null here.
            RoomBaccarat.RoomBaccaratEnter();
        }

        public void BaccaratRoomError()
        {
            RoomBaccarat.RoomBaccaratError();
        }

        public void BaccaratRoomExit()
        {
            RoomBaccarat = null;
            // Leaving a room also resets the chat person on the profile module.
            STATE.CONT.profile.module.ResetChatPerson();
        }

        //**************************************
        //  DAILY BONUS
        //**************************************
        public void DailyBonusEnter()
        {
            DailyBonus = new StatsDailyBonus();
        }

        public void DailyBonusExit()
        {
            DailyBonus = null;
        }

        //**************************************
        //  FACEBOOK
        //**************************************
        public void FacebookLogin()
        {
            Facebook = new StatsFacebook();
        }

        public void FacebookLogout()
        {
            Facebook = null;
        }
    }

    /// <summary>
    /// Measures how long something stayed open: the start time is taken from the app clock at
    /// construction and the end time when BeforePanelHide runs.
    /// </summary>
    public class StatsBaseTimer
    {
        public readonly DateTime TimeEnter;

        public StatsBaseTimer()
        {
            TimeEnter = Game.STATE.app.pTimeNow.val;
        }

        public DateTime TimeExit { get; private set; }
        public int TimeTotalSeconds { get; private set; }

        public virtual void BeforePanelHide()
        {
            TimeExit = Game.STATE.app.pTimeNow.val;
            // The cast truncates to whole seconds, so a stay of 59.9 s is stored as 59.
            TimeTotalSeconds = (int)(TimeExit - TimeEnter).TotalSeconds;
        }
    }

    //**************************************
    //  ROOM BACCARAT
    //**************************************
    public class StatsRoomBaccarat
    {
        /// <summary>
        /// Winner codes from the server's round history, mapped to BetStateType in SetRoundsStats.
        /// </summary>
        const string KEY_PLAYER_WIN = "PW";
        const string KEY_BANKER_WIN = "BW";
        const string KEY_TIE = "T";
        const string KEY_CANCELED = "C";

        public enum EnterStates
        {
            WAITING,
            ERROR,
            ENTER,
        }

        /// <summary>
        /// Purse snapshot that bets are deducted from; UpdateBetState reads it, so SetRoundId or
        /// UpdateLocalPurse must have run first.
        /// </summary>
        nBackend.Payload.Purse _curentPlayerPurse;
        /// <summary>
        /// True when the player had already stood up before the app was hidden, so becoming visible
        /// again must not seat them.
        /// </summary>
        bool _isPlayerStandUpBefore;

        /// <summary>
        /// A new tracker counts as seated, but cannot play until SetRoundId starts a round.
        /// </summary>
        public StatsRoomBaccarat(BaccaratRoom roomData)
        {
            EnterState = EnterStates.WAITING;
            RoomData = roomData;
            IsPlayerSitDown = true;
            IsPlayerCanPlay = false;
        }

        public StatsRoomBaccarat(Server.Generated.Payload.LuckyStarz.Room roomData)
        {
            EnterState = EnterStates.WAITING;
            // Converts the raffle room payload into the BaccaratRoom shape, narrowing start and
            // end times to int and copying dealer and fan data field by field.
            RoomData = new BaccaratRoom()
            {
                roomId = roomData.roomId,
                streamUrl = roomData.streamUrl,
                isActive = roomData.isActive,
                startTime = (int)roomData.startTime,
                endTime = (int)roomData.endTime,
                dealer = new BaccaratDealer()
                {
                    dealerId = roomData.dealer.dealerId,
                    photoUrl = roomData.dealer.photoUrl,
                    thumbnailUrl = roomData.dealer.thumbnailUrl,
                    name = roomData.dealer.name,
                    facebookUrl = roomData.dealer.facebookUrl,
                    instagramUrl = roomData.dealer.instagramUrl,
                    lang = roomData.dealer.lang,
                    description = new Dictionary<string, string>()
                    {
                        { "en", roomData.dealer.description.en },
                        { "cn", roomData.dealer.description.cn},
                        { "ru", roomData.dealer.description.ru},
                        { "tw", roomData.dealer.description.tw},
                    }
                },
                topFans = roomData.topFans.Select((Server.Generated.Payload.DealerFan f) => { return new nBackend.Payload.DealerFan()
                {
                    playerId = f.playerId,
                    avatarUrl = f.avatarUrl
                };}).ToArray()
            };
            IsPlayerSitDown = true;
            IsPlayerCanPlay = false;
        }

        //**************************************
        //  Properties
        //**************************************
        public EnterStates EnterState { get; private set; }
        public DateTime TimeEnter { get; private set;}
        public DateTime TimeExit { get; private set;}
        public BaccaratRoom RoomData { get; private set; }
        public int TimeTotalSeconds { get; private set; }



        public int ChipAmountBetTotal { get; private set; }
        public long DiamondsSpendTotal { get; private set; }
        public int GamesPlayCount { get; private set; }
        public int LastWinAmount { get; set; }
        public int ChatMessageCount { get; private set; }
        /// <summary>
        /// One entry per round from the latest SetRoundsStats, in the order the server sent them.
        /// </summary>
        public BetStateType[] WinersStats { get; private set; }
        public int BeatPlateItemsCount { get; set; }
        public bool IsPlayerSitDown { get; private set; }
        public bool IsPlayerCanPlay { get; private set; }


        /// <summary>
        /// Starts the stay timer and an empty bet, which the bet methods below rely on, so it must
        /// come before any betting call.
        /// </summary>
        public void RoomBaccaratEnter()
        {
            EnterState = EnterStates.ENTER;
            TimeEnter = Game.STATE.app.pTimeNow.val;
            CurrentBetState = new BetState();

            if (!Application.isEditor)
            {
                // The visibility watch is attached only outside the editor, and BeforeRoomExit
                // removes it under the same condition.
                Game.STATE.app.active.Watch(ApplicationVisibility);
            }
        }

        void ApplicationVisibility(bool visible)
        {
            if (visible)
            {
                ApplicationVisibleCallback();
            }
            else
            {
                ApplicationInvisibleCallback();
            }
        }

        /// <summary>
        /// Hiding the app stands a seated player up and records that they were seated, so
        /// ApplicationVisibleCallback can seat them again.
        /// </summary>
        void ApplicationInvisibleCallback()
        {
            if (IsPlayerSitDown)
            {
                StandUp();
                _isPlayerStandUpBefore = false;
            }
            else
            {
                _isPlayerStandUpBefore = true;
            }
        }

        void ApplicationVisibleCallback()
        {
            // Re-seats only a player who was stood up by hiding the app, not one who had stood up
            // on their own.
            if (!_isPlayerStandUpBefore)
            {
                SitDown();
            }
        }

        public void SitDown()
        {
            // The panel shown depends on the current room kind: autodeal, private and tutorial
            // rooms have their own panels, and any other room uses the default baccarat panel.
            State.View viewState = Game.STATE.VIEW;

            bool autoMode = viewState.showRoom.val == nState.State.Room.Autodeal;
            bool privateMode = viewState.showRoom.val == nState.State.Room.Private;
            bool tutorialMode = viewState.showRoom.val == nState.State.Room.Tutorial;

            State.View.Panel.Baccarat baccaratPanelState =
                autoMode ? viewState.PANEL.baccaratAutodeal :
                privateMode ? viewState.PANEL.baccaratPrivate :
                tutorialMode ? viewState.PANEL.baccaratTutorial :
                viewState.PANEL.baccarat;

            baccaratPanelState.visible.val = true;

            // This class is not a MonoBehaviour, so the delayed step runs on the shared
            // coroutinator object.
            Game.STATE.coroutinator.mono.StartCoroutine(SitDownDelay());
        }

        IEnumerator SitDownDelay()
        {
            // For 0.4 s after sitting down, IsPlayerSitDown is still false, so a round id that
            // arrives in that window leaves IsPlayerCanPlay false.
            yield return new WaitForSeconds(0.4f);
            IsPlayerSitDown = true;
        }

        public void StandUp()
        {
            State.View viewState = Game.STATE.VIEW;

            bool autoMode = viewState.showRoom.val == nState.State.Room.Autodeal;
            bool privateMode = viewState.showRoom.val == nState.State.Room.Private;
            bool tutorialMode = viewState.showRoom.val == nState.State.Room.Tutorial;

            State.View.Panel.Baccarat baccaratPanelState =
                autoMode ? viewState.PANEL.baccaratAutodeal :
                privateMode ? viewState.PANEL.baccaratPrivate :
                tutorialMode ? viewState.PANEL.baccaratTutorial :
                viewState.PANEL.baccarat;

            // Picks the panel the same way as SitDown and hides it.
            baccaratPanelState.visible.val = false;

            State.View.Panel.BaccaratApi BaccaratApiState = Game.STATE.VIEW.PANEL.baccaratApi;

            if (BaccaratApiState != null)
            {
                if (BaccaratApiState.actionBetsActive != null)
                {
                    // A failing bets callback is only logged, so the wait message and the flag
                    // changes below still run.
                    try
                    {
                        BaccaratApiState.actionBetsActive(false);
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogException(ex);
                    }
                }

                if (BaccaratApiState.panelMessages != null)
                    BaccaratApiState.panelMessages.ShowMessage(nView.MessageItemModel.Types.WAIT_FOR_NEXT_ROUND);
            }

            // Standing clears both flags at once, so play stops within the current round.
            IsPlayerSitDown = false;
            IsPlayerCanPlay = false;
        }

        public void RoomBaccaratError()
        {
            EnterState = EnterStates.ERROR;
        }

        public RoundId LastRoundId { get; private set; }

        public void UpdateLocalPurse(Purse purse)
        {
            _curentPlayerPurse = purse;
        }

        /// <summary>
        /// Each new round takes a fresh purse snapshot and allows play only if the player is seated
        /// at that moment.
        /// </summary>
        public void SetRoundId(string id)
        {
            _curentPlayerPurse = Game.STATE.CONT.profile.person.Purse;
            IsPlayerCanPlay = IsPlayerSitDown;
            LastRoundId = new RoundId(id);
        }

        /// <summary>
        /// Static, so it holds the id of the latest RoundId built by any tracker.
        /// </summary>
        public static string roundID;

        public void ResetRoundId()
        {
            LastRoundId = null;
        }

        public void SetBeatPlateItemsCount(int count)
        {
            BeatPlateItemsCount = count;
        }

        public void BeforeRoomExit()
        {
            TimeExit = Game.STATE.app.pTimeNow.val;
            // Truncated to whole seconds, as in StatsBaseTimer.
            TimeTotalSeconds = (int)(TimeExit - TimeEnter).TotalSeconds;

            if (!Application.isEditor)
            {
                Game.STATE.app.active.StopWatch(ApplicationVisibility);
            }
        }

        public void IncreaseChatMessageCount()
        {
            ChatMessageCount++;
        }

        /// <summary>
        /// Rebuilds WinersStats from the server's round list, one BetStateType per round.
        /// </summary>
        public void SetRoundsStats(GameStats stats)
        {
            if (stats != null)
            {
                WinersStats = new BetStateType[stats.rounds.Length];
                for (int i = 0; i < stats.rounds.Length; i++)
                {
                    var winItem = stats.rounds[i];
                    // Starts as CANCELED, so both the cancel code and unknown codes are stored as
                    // CANCELED.
                    BetStateType winType = BetStateType.CANCELED;
                    switch (winItem.winner)
                    {
                        case KEY_PLAYER_WIN: winType = BetStateType.WIN_PLAYER; break;
                        case KEY_BANKER_WIN: winType = BetStateType.WIN_BANKER; break;
                        case KEY_TIE: winType = BetStateType.TIE; break;
                        case KEY_CANCELED: break;
                        default: Debug.LogError("Unknow BetStateType"); break;
                    }
                    WinersStats[i] = winType;
                }
            }
            else
            {
                // With null stats the previous WinersStats are kept.
                Debug.LogWarning("SystemStatsRoomBaccarat::The game stats are empty!");
            }
        }


        //**************************************
        //  LOCAL BET ASK
        //**************************************
        public BetAsk LastBetAsk { get; private set; }

        public void CreateBetAsk()
        {
            // Only the player, banker and tie amounts count, so a bet holding only pair amounts
            // sends nothing.
            if (CurrentBetState.tie != 0 || CurrentBetState.playerWin != 0 || CurrentBetState.bankerWin != 0)
            {
                LastBetAsk = new BetAsk(CurrentBetState);
                // The ask record is kept before sending so its BetAsk.Process can later time the
                // response.
                new SocketRequestBaccaratBetAsk(CurrentBetState).Send();
            }
        }

        public void ResetLastBetAsk()
        {
            LastBetAsk = null;
        }

        //**************************************
        //  BET STATE
        //**************************************
        public BetState CurrentBetState { get; private set; }
        /// <summary>
        /// Null when no winner is set for the current round.
        /// </summary>
        public BetType? WinBet { get; private set; }

        
        event Action OnBetStateChange;
        event Action<BetType> OnBetCanceled;
        event Action<BetType> OnSetWinBet;

        /// <summary>
        /// Deducts the whole new bet from the stored snapshot, not from the last shown purse. For
        /// example, with 1000 chips stored, a 100 bet shows 900, and raising it to 300 shows 700,
        /// because each call subtracts the full total from the same 1000.
        /// </summary>
        public void UpdateBetState(BetState value)
        {
            var localPurse = new Purse()
            {
                chips = _curentPlayerPurse.chips - value.playerWin - value.bankerWin - value.tie,
                diamonds = _curentPlayerPurse.diamonds,
            };

            if (localPurse.chips < 0)
            {
                // If the bet would cost more chips than the purse holds, the no-chips dialog opens
                // and both the bet and the purse stay as they were.
                Game.STATE.VIEW.DIALOG.noRes.showNoChips.Trigger();
                return;
            }

            CurrentBetState = value;
            Game.STATE.CONT.profile.module.UpdatePurse(localPurse, true);

            // Listeners run only after an accepted change.
            if (OnBetStateChange != null)
                OnBetStateChange();
        }

        /// <summary>
        /// Adds chips to one bet type while keeping player, banker and tie together within the
        /// league's max bet. For example, with max 1000, player 300, banker 500 and 400 added to
        /// tie, the sum 800 plus 400 exceeds 1000, so only 200 is added and tie becomes 200.
        /// </summary>
        public void UpdateBetState(int chips, BetType type)
        {
            BetState betState = new BetState()
            {
                bankerPair = CurrentBetState.bankerPair,
                bankerWin = CurrentBetState.bankerWin,
                playerPair = CurrentBetState.playerPair,
                playerWin = CurrentBetState.playerWin,
                tie = CurrentBetState.tie
            };

            // The pair amounts are copied but do not count toward the max bet.
            int currentBetSum = betState.playerWin + betState.bankerWin + betState.tie;
            int maxBet = Game.STATE.CONT.profile.league.MaxBet;

            switch (type)
            {
                case BetType.WIN_PLAYER:
                    {
                        // Zero clears that bet type only; CancelBet relies on this.
                        if (chips == 0)
                        {
                            betState.playerWin = 0;
                        }
                        else
                        {
                            if ((currentBetSum + chips) > maxBet)
                                chips = maxBet - currentBetSum;

                            betState.playerWin += chips;

                            if (betState.playerWin > maxBet)
                                betState.playerWin = maxBet;
                        }
                        break;
                    }
                case BetType.WIN_BANKER:
                    {
                        if (chips == 0)
                        {
                            betState.bankerWin = 0;
                        }
                        else
                        {
                            if ((currentBetSum + chips) > maxBet)
                                chips = maxBet - currentBetSum;

                            betState.bankerWin += chips;

                            if (betState.bankerWin > maxBet)
                                betState.bankerWin = maxBet;
                        }
                        break;
                    }
                case BetType.TIE:
                    {
                        if (chips == 0)
                        {
                            betState.tie = 0;
                        }
                        else
                        {
                            if ((currentBetSum + chips) > maxBet)
                                chips = maxBet - currentBetSum;

                            betState.tie += chips;

                            if (betState.tie > maxBet)
                                betState.tie = maxBet;
                        }

                        break;
                    }
            }
            UpdateBetState(betState);
        }

        public void AddSetWinBetListener(Action<BetType> callback)
        {
            OnSetWinBet += callback;
        }

        public void RemoveSetWinBetListener(Action<BetType> callback)
        {
            if (OnSetWinBet != null)
                OnSetWinBet -= callback;
        }

        /// <summary>
        /// Listeners run before WinBet is assigned, so a listener that reads WinBet still sees the
        /// previous value.
        /// </summary>
        public void SetWinBet(BetType type)
        {
            if (OnSetWinBet != null)
                OnSetWinBet(type);

            WinBet = type;
        }

        public void ResetWinBet()
        {
            WinBet = null;
        }

        public void CancelBet(BetType type)
        {
            // Cancel listeners run even when UpdateBetState stopped at the no-chips check.
            UpdateBetState(0, type);

            if (OnBetCanceled != null)
                OnBetCanceled(type);
        }

        public void AddBetCancelListener(Action<BetType> callback)
        {
            OnBetCanceled += callback;
        }

        public void RemoveBetCancelListener(Action<BetType> callback)
        {
            if (OnBetCanceled != null)
                OnBetCanceled -= callback;
        }

        public void AddBetStateChangeListener(Action callback)
        {
            OnBetStateChange += callback;
        }

        public void RemoveBetStateChangeListener(Action callback)
        {
            if (OnBetStateChange != null)
                OnBetStateChange -= callback;
        }

        /// <summary>
        /// Clears all bet amounts without touching the purse or notifying listeners.
        /// </summary>
        public void ResetCurentBetState()
        {
            CurrentBetState = new BetState();
        }

        //**************************************
        //  GIFT SEND ASK
        //**************************************
        public GiftSendAsk LastGiftSendAsk { get; private set; }

        public void CreateGiftSendAsk(string id, int giftCount, long diamonds)
        {
            // Only the latest gift request is kept; a new call replaces the previous one.
            LastGiftSendAsk = new GiftSendAsk(id, giftCount, diamonds);
        }

        public void ResetLastGiftSendAsk()
        {
            LastGiftSendAsk = null;
        }

        //**************************************
        //  ROUND ID
        //**************************************
        public class RoundId
        {
            public string Id;
            public bool PlayerBet;

            public RoundId(string id)
            {
                // Every new round also writes its id into the static roundID.
                roundID = id;
                Id = id;
                PlayerBet = false;
            }

            /// <summary>
            /// Counts a round as played only once, however many bets succeed in it, and adds to the
            /// tracker held by Game.Stats rather than to a stored reference.
            /// </summary>
            public void PlayerBetTrue()
            {
                if (!PlayerBet)
                {
                    PlayerBet = true;
                    Game.Stats.RoomBaccarat.GamesPlayCount++;
                }
            }
        }

        //**************************************
        //  BET ASK
        //**************************************
        public class BetAsk
        {
            public readonly DateTime TimeRequest;
            public readonly BetState BetSate;

            /// <summary>
            /// TotalSeconds starts at -1, which IsProcessed reads as a response not yet received.
            /// </summary>
            public BetAsk(BetState betState)
            {
                TimeRequest = Game.STATE.app.pTimeNow.val;
                BetSate = betState;
                TotalSeconds = -1;
            }

            public bool IsProcessed { get { return TotalSeconds != -1; } }
            public DateTime TimeResponse { get; private set; }
            public int TotalSeconds { get; private set; }
            public string Error { get; private set; }

            /// <summary>
            /// A null or empty error counts as success: the bet total is added and the round is
            /// marked as bet, which requires LastRoundId to be set.
            /// </summary>
            public void Process(string error = null)
            {
                TimeResponse = Game.STATE.app.pTimeNow.val;
                TotalSeconds = (int)(TimeResponse - TimeRequest).TotalSeconds;
                Error = error;

                if (string.IsNullOrEmpty(Error))
                {
                    Game.Stats.RoomBaccarat.ChipAmountBetTotal += (BetSate.playerWin + BetSate.bankerWin + BetSate.tie);
                    Game.Stats.RoomBaccarat.LastRoundId.PlayerBetTrue();
                }
            }
        }

        //**************************************
        //  GIFT SEND ASK
        //**************************************
        public class GiftSendAsk
        {
            public readonly string Id;
            public readonly int GiftCount;
            public readonly long DiamondAmount;

            public GiftSendAsk(string id, int giftCount, long diamonds)
            {
                Id = id;
                GiftCount = giftCount;
                DiamondAmount = diamonds;
            }

            /// <summary>
            /// Only a successful send adds the gift's diamond cost to the room's spend total.
            /// </summary>
            public void Process(bool error)
            {
                if (!error)
                {
                    Game.Stats.RoomBaccarat.DiamondsSpendTotal += DiamondAmount;
                }
            }
        }
    }

    //**************************************
    //  ROOMS BACCARAT
    //**************************************
    public class StatsRoomsBaccarat
    {
        /// <summary>
        /// Starts as an empty delegate, so Update can invoke it without a null check even after
        /// every added listener has been removed.
        /// </summary>
        System.Action changeListeners = () => { };

        public StatsRoomsBaccarat()
        {

        }

        public BaccaratRoom[] rooms { get; private set; }
        public BaccaratPrivateRoom[] roomsPrivate { get; private set; }
        public Room[] roomsLuckyStarz { get; private set; } 

        /// <summary>
        /// Replaces all three lists from one server list and then notifies listeners.
        /// </summary>
        public void Update(RoomList roomList)
        {
            rooms = roomList.baccarat;
            roomsPrivate = roomList.baccaratPrivate;
            roomsLuckyStarz = roomList.luckyStarz;
            changeListeners();
        }

        public void AddChangeListener(System.Action callback)
        {
            changeListeners += callback;
        }

        public void RemoveChangeListener(System.Action callback)
        {
            changeListeners -= callback;
        }

        /// <summary>
        /// Returns null when no room matches; unlike GetRaffleRoomById, it does not check the list
        /// for null, so it depends on Update having run.
        /// </summary>
        public BaccaratRoom GetRoomById(string id)
        {
            return rooms.FirstOrDefault((BaccaratRoom x) => { return x.roomId.Equals(id); });
        }

        public BaccaratPrivateRoom GetPrivateRoomById(string id)
        {
            return roomsPrivate.FirstOrDefault((BaccaratPrivateRoom x) => { return x.roomId.Equals(id); });
        }

        public Room GetRaffleRoomById(string id)
        {

            // Empty ids and missing or empty lists return null before searching.
            if (string.IsNullOrEmpty(id))
                return null;

            if (roomsLuckyStarz == null)
                return null;

            if (roomsLuckyStarz.Any() == false)
                return null;

            return roomsLuckyStarz.FirstOrDefault((Room x) => { return x.roomId.Equals(id); });
        }
    }

    //**************************************
    //  FACEBOOK
    //**************************************
    public class StatsFacebook
    {
        public StatsFacebook()
        {
        }

        public SystemStatsFacebookPanel GuiPanel { get; private set; }

        /// <summary>
        /// Raised by SetReadyFacebookFriendList when the friend list has arrived.
        /// </summary>
        event System.Action OnFacebookFriendListReady;

        public void AddOnFacebookFriendListReadyListener(System.Action action)
        {
            OnFacebookFriendListReady += action;
        }

        public void RemoveOnFacebookFriendListReadyListener(System.Action action)
        {
            if (OnFacebookFriendListReady != null)
                OnFacebookFriendListReady -= action;
        }

        public void SetReadyFacebookFriendList()
        {
            if (OnFacebookFriendListReady != null)
                OnFacebookFriendListReady();
        }

        public void GuiPanelEnter()
        {
            // Each entry starts a new panel timer and drops the friend data of any earlier panel.
            GuiPanel = new SystemStatsFacebookPanel();
        }

        public void GuiPanelExit()
        {
            GuiPanel = null;
        }

        /// <summary>
        /// Panel-open timer extended with the friend lists and invitation count gathered while the
        /// Facebook panel is shown.
        /// </summary>
        public class SystemStatsFacebookPanel : StatsBaseTimer
        {
            public SystemStatsFacebookPanel() : base()
            {

            }

            //**************************************
            //  PROPERTIES
            //**************************************
            public bool IsInitedFriends { get; private set; }
            public PlayerPerson[] Friends { get; private set; }
            public PlayerPerson[] InvitableFriends { get; private set; }
            public int InvitationFriendCount { get; private set; }

            public void InitedFriends()
            {
                IsInitedFriends = true;
            }

            public void SetFriends(PlayerPerson[] value)
            {
                Friends = value;
            }

            /// <summary>
            /// Returns an empty array while Friends is null.
            /// </summary>
            public string[] GetFriendsIds()
            {
                List<string> ids = new List<string>();
                if (Friends != null)
                {
                    ids.AddRange(Friends.Select((PlayerPerson facebookPerson) => { return facebookPerson.Id; }));
                }
                return ids.ToArray();
            }

            public void UpdateFriendsPurce(Dictionary<string, Purse> friendDictionary)
            {
                if (friendDictionary == null)
                    return;
                
                foreach (var item in friendDictionary)
                {
                    UpdateFriendPurce(item.Key, item.Value);
                }
            }

            /// <summary>
            /// Scans the whole friend list and updates every entry with a matching id; unknown ids
            /// and a null list change nothing.
            /// </summary>
            public void UpdateFriendPurce(string id, Purse purce)
            {
                if (Friends != null)
                {
                    foreach (var item in Friends)
                    {
                        if (item.Id.Equals(id))
                            item.UpdatePurse(purce, false);
                    }
                }
            }

            public void SetInvitableFriends(PlayerPerson[] value)
            {
                InvitableFriends = value;
            }

            public void IncreaseInvitationFriend(int count)
            {
                // Adds counts up over the panel's lifetime.
                InvitationFriendCount += count;
            }
        }
    }

    //**************************************
    //  DAILY BONUS
    //**************************************
    public class StatsDailyBonus : StatsBaseTimer
    {
        public StatsDailyBonus()
            : base()
        {
        }

        public DailyBonusAsk LastDailyBonusAsk { get; private set; }
        public BonusStatus Status { get; private set; }

        /// <summary>
        /// Raised by UpdateStatus after each status change.
        /// </summary>
        event System.Action _bonusChangeListeners;

        public void UpdateStatus(BonusStatus status)
        {
            Status = status;

            if (_bonusChangeListeners != null)
                _bonusChangeListeners();
        }


        public void AddBonusChangeListener(System.Action callback)
        {
            _bonusChangeListeners += callback;
        }

        public void RemoveBonusChangeListener(System.Action callback)
        {
            _bonusChangeListeners -= callback;
        }

        /// <summary>
        /// Removes from the same event as RemoveBonusChangeListener, with a null check.
        /// </summary>
        public void RemovePurseChangeListener(System.Action callback)
        {
            if (_bonusChangeListeners != null)
                _bonusChangeListeners -= callback;
        }

        public void CreateDailyBonusAsk()
        {
            LastDailyBonusAsk = new DailyBonusAsk();
        }

        public void ResetLastDailyBonusAsk()
        {
            LastDailyBonusAsk = null;
        }

        public class DailyBonusAsk
        {
            public readonly DateTime TimeRequest;

            /// <summary>
            /// TotalSeconds starts at -1, which IsProcessed reads as a response not yet received.
            /// </summary>
            public DailyBonusAsk()
            {
                TimeRequest = Game.STATE.app.pTimeNow.val;
                TotalSeconds = -1;
            }

            public int AdditionalChipAmount { get; private set; }
            public int AdditionalDiamondAmount { get; private set; }
            public int DailyChipAmount { get; private set; }
            public int DailyDiamondAmount { get; private set; }

            public int TotalSeconds { get; private set; }
            public string Error { get; private set; }

            public bool IsProcessed { get { return TotalSeconds != -1; } }

            public DateTime TimeResponse { get; private set; }

            /// <summary>
            /// Records the response time and the error text.
            /// </summary>
            public void Process(string error)
            {
                TimeResponse = Game.STATE.app.pTimeNow.val;
                TotalSeconds = (int)(TimeResponse - TimeRequest).TotalSeconds;
                Error = error;
            }

            /// <summary>
            /// Records only the response time.
            /// </summary>
            public void Process(DailyBonus bonus)
            {
                TimeResponse = Game.STATE.app.pTimeNow.val;
                TotalSeconds = (int)(TimeResponse - TimeRequest).TotalSeconds;
            }
        }
    }

    //**************************************
    //  RULE
    //**************************************
    public class StatsRule
    {
        /// <summary>
        /// Times how long the rules stay open and which page was viewed last, with its own time on
        /// that page.
        /// </summary>
        public StatsRule()
        {
            TimeEnter = Game.STATE.app.pTimeNow.val;
        }

        public DateTime TimeExit { get; private set; }
        public readonly DateTime TimeEnter;
        public int TimeTotalSeconds { get; private set; }

        public void BeforeRuleExit()
        {
            TimeExit = Game.STATE.app.pTimeNow.val;
            TimeTotalSeconds = (int)(TimeExit - TimeEnter).TotalSeconds;
        }

        public PageAsk LastPageAsk { get; private set; }

        public void CreatePageAsk(int id)
        {
            LastPageAsk = new PageAsk(id);
        }

        public void ResetLastPageAsk()
        {
            LastPageAsk = null;
        }

        public class PageAsk
        {
            public readonly int Id;
            readonly DateTime _timeEnter;
            DateTime _timeExit;

            /// <summary>
            /// The page timer starts at creation; PageExit stores the whole seconds since then.
            /// </summary>
            public PageAsk(int id)
            {
                Id = id;
                _timeEnter = Game.STATE.app.pTimeNow.val;
            }

            public int TotalSeconds { get; private set; }

            public void PageExit()
            {
                _timeExit = Game.STATE.app.pTimeNow.val;
                TotalSeconds = (int)(_timeExit - _timeEnter).TotalSeconds;
            }
        }
    }
}
