/*
 * The baccarat table panel. The variant selects one of four view states, and the panel publishes
 * its sub-panels and BetsActive through the baccaratApi state for other code to drive. Slider and
 * button input become bets on Game.Stats.RoomBaccarat. When the room reports a winning side, a
 * coroutine plays out the round: it shows the winning hand and animation, writes payout, "Lost" or
 * "Pushed" per side, and counts up the win. It then requests new stats, collects the cards, and
 * shows the shuffling message. Room listeners are added in OnEnable and removed in OnDisable.
 */
using nModule.nBackend;
using nModule.nStats;
using nState;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace nModule.nView
{
    public class ModulePanelBaccarat : ModuleVisible<State.View.Panel.Baccarat>
    {
        [Header("Bets")]
        public GameObject bets;
        public Slider slider;
        public Image sliderInfo;
        public Button btnBetPlus;
        public Button btnBetMinus;
        public Button btnPlayer;
        public Button btnTie;
        public Button btnBanker;
        public Text txtPlayerBtn;
        public Text txtTieBtn;
        public Text txtBankerBtn;        
        public Text txtChips;
        public Text txtChipsInfo;

        [Header("Bets")]
        public CanvasGroup tieBetCg;
        public Text txtTie;
        public CanvasGroup playerBetCg;
        public Text txtPlayer;
        public CanvasGroup bankerBetCg;
        public Text txtBanker;


        [Header("Game")]
        public PanelGameResults panelGameResult;
        public PanelCardsContent panelCardsContent;
        public PanelMessages panelMessages;
        public PanelBetResults panelBetResults;                
        public PanelBeatPlate panelBeatPlate;

        [Header("Anim")]
        public GameObject animWinPlayer;
        public GameObject animWinTie;
        public GameObject animWinBanker;
        public GameObject animWinYou;
        public Text txtAnimWinYou;
        public GameObject animHugeWin;
        public Text txtAnimHugeWin;

        /// <summary>
        /// White at 30% alpha, used for the bet button labels while betting is off.
        /// </summary>
        private readonly Color faded = new Color(1, 1, 1, 0.3f);

        /// <summary>
        /// Raised when the lobby window becomes visible. OnEnable then clears the beat plate.
        /// </summary>
        private bool resetDots;

        protected override void OnRegister()
        {
            // An unknown or empty variant falls back to the main baccarat state.
            switch (variant)
            {
                case "autodeal":
                    BindState(STATE.VIEW.PANEL.baccaratAutodeal);
                    break;
                case "private":
                    BindState(STATE.VIEW.PANEL.baccaratPrivate);
                    break;
                case "tutorial":
                    BindState(STATE.VIEW.PANEL.baccaratTutorial);
                    break;
                default:
                    BindState(STATE.VIEW.PANEL.baccarat);
                    break;
            }

            // The sub-panels stay hidden until the panel itself is enabled.
            panelGameResult.gameObject.SetActive(false);
            panelMessages.gameObject.SetActive(false);
            panelBetResults.gameObject.SetActive(false);
                        
            panelBeatPlate.gameObject.SetActive(false);

            panelCardsContent.Hide();

            Ready(false);
        }

        private void Awake()
        {
            slider.onValueChanged.AddListener(ChangeBetValue);

            btnPlayer.onClick.AddListener(() => { BetOn(BetType.WIN_PLAYER); });
            btnBanker.onClick.AddListener(() => { BetOn(BetType.WIN_BANKER); });
            btnTie.onClick.AddListener(() => { BetOn(BetType.TIE); });

            // The buttons step by slider.minValue, which UpdateSliderValues sets to the league
            // MinBet. Unity's Slider clamps the value to its range, so with MinBet 100 and MaxBet
            // 1000, a press at 1000 stays at 1000.
            btnBetPlus.onClick.AddListener(() => { slider.value += slider.minValue; });
            btnBetMinus.onClick.AddListener(() => { slider.value -= slider.minValue; });

            // This listener is registered once in Awake and is never removed in the shown code.
            STATE.VIEW.WINDOW.lobby.visible.Watch((visible) =>
            {
                if (visible)
                {
                    resetDots = true;
                }
            });
        }

        private void OnEnable()
        {
            // Other code reaches the sub-panels and the betting switch through this shared state,
            // so these references must be set before a round is driven.
            var apiState = STATE.VIEW.PANEL.baccaratApi;
            apiState.actionBetsActive = BetsActive;
            apiState.panelGameResult = panelGameResult;
            apiState.panelCardsContent = panelCardsContent;
            apiState.panelMessages = panelMessages;
            apiState.panelBetResults = panelBetResults;
            apiState.panelBeatPlate = panelBeatPlate;

            panelGameResult.gameObject.SetActive(true);
            panelMessages.gameObject.SetActive(true);
            panelBetResults.gameObject.SetActive(true);
            
            panelBeatPlate.gameObject.SetActive(true);
            animWinYou.SetActive(false);
            animHugeWin.SetActive(false);

            panelCardsContent.Show();
            
            // Added on every enable and removed in OnDisable, so each listener is registered once
            // while the panel is shown.
            Game.Stats.RoomBaccarat.AddSetWinBetListener(SetWinBetCallback);
            Game.Stats.RoomBaccarat.AddBetCancelListener(BetCanceledHandler);

            // The panel starts with betting off. This also resets the slider to MinBet and
            // restores full alpha on the bet areas.
            BetsActive(false);
            
            // Scores, hands, cards and bet slots are reset so a new visit starts with an empty
            // table.
            panelGameResult.ResetPoints();
            panelCardsContent.ResetHands();
            panelCardsContent.Hide();
            panelBetResults.Reset();

            panelMessages.ShowMessage(MessageItemModel.Types.WAIT_FOR_NEXT_ROUND);

            if (resetDots)
            {
                // This goes through the api reference, which was pointed at panelBeatPlate above.
                STATE.VIEW.PANEL.baccaratApi.panelBeatPlate.ClearData();
            }
        }

        private void OnDisable()
        {
            panelGameResult.gameObject.SetActive(false);
            panelMessages.gameObject.SetActive(false);
            panelBetResults.gameObject.SetActive(false);

            panelBeatPlate.gameObject.SetActive(false);

            panelCardsContent.Hide();
            panelMessages.Hide();

            // The listeners are removed only while the room object still exists.
            if (Game.Stats.RoomBaccarat != null)
            {
                Game.Stats.RoomBaccarat.RemoveSetWinBetListener(SetWinBetCallback);
                Game.Stats.RoomBaccarat.RemoveBetCancelListener(BetCanceledHandler);
            }            
        }

        /// <summary>
        /// SliderDown fades the bet info overlay in over 0.15 seconds, ignoring time scale, and
        /// SliderUp fades it back out.
        /// </summary>
        private void SliderDown(BaseEventData e)
        {
            sliderInfo.CrossFadeAlpha(1, 0.15f, true);
            txtChipsInfo.CrossFadeAlpha(1, 0.15f, true);
        }

        private void SliderUp(BaseEventData e)
        {
            sliderInfo.CrossFadeAlpha(0, 0.15f, true);
            txtChipsInfo.CrossFadeAlpha(0, 0.15f, true);
        }

        private void SetWinBetCallback(BetType betType)
        {
            // Each win report starts its own result coroutine.
            StartCoroutine(WinLogicEnumerator(betType));
        }

        /// <summary>
        /// Timeline: 2 s pause, winning animation, 4 s, result texts, stats request, 4 s, card
        /// collection, then collectDuration more before the shuffling message. A round takes at
        /// least 10 s plus collectDuration.
        /// </summary>
        private IEnumerator WinLogicEnumerator(BetType betType)
        {
            yield return new WaitForSeconds(2f);

            // The stake per side is read after the first pause. The fields playerWin, bankerWin
            // and tie hold the amount bet on each side.
            var betState = Game.Stats.RoomBaccarat.CurrentBetState;

            switch (betType)
            {
                case BetType.WIN_PLAYER:
                    panelCardsContent.SetWinHand(BetType.WIN_PLAYER);

                    STATE.sound.play.SetByForce("winning");
                    animWinPlayer.SetActive(true);
                    yield return new WaitForSeconds(4f);

                    // The sides that did not win are dimmed to half alpha. BetsActive restores
                    // them.
                    bankerBetCg.alpha = 0.5f;
                    tieBetCg.alpha = 0.5f;

                    if (betState.playerWin > 0)
                    {
                        // A player win shows twice the stake, so a 100 bet shows 200.
                        txtPlayer.text = Utilz.ParseBetText(betState.playerWin * 2);
                        txtBanker.text = string.Empty;
                        txtTie.text = betState.tie > 0 ? "Lost" : string.Empty;

                        STATE.sound.play.SetByForce("you_won");

                        STATE.deltaDna.Room.RoundWin(betType);

                        PlayAnimYouOrHugeWin();
                    }
                    else if (betState.tie > 0 || betState.bankerWin > 0)
                    {
                        // No player bet, but a banker or tie bet was placed: those are shown as
                        // lost.
                        txtPlayer.text = string.Empty;
                        txtBanker.text = betState.bankerWin > 0 ? "Lost" : string.Empty;
                        txtTie.text = betState.tie > 0 ? "Lost" : string.Empty;

                        STATE.sound.play.SetByForce("lose");
                        STATE.deltaDna.Room.RoundLost();
                    }
                    else
                    {
                        // No bets at all leave every side blank.
                        txtPlayer.text = string.Empty;
                        txtBanker.text = string.Empty;
                        txtTie.text = string.Empty;
                    }

                    break;
                case BetType.WIN_BANKER:
                    panelCardsContent.SetWinHand(BetType.WIN_BANKER);

                    STATE.sound.play.SetByForce("winning");
                    animWinBanker.SetActive(true);
                    yield return new WaitForSeconds(4f);

                    playerBetCg.alpha = 0.5f;
                    tieBetCg.alpha = 0.5f;


                    if (betState.bankerWin > 0)
                    {
                        txtPlayer.text = string.Empty;
                        // A banker win shows 1.9 times the stake, so a 100 bet shows 190.
                        txtBanker.text = Utilz.ParseBetText(betState.bankerWin * 1.9f);
                        txtTie.text = betState.tie > 0 ? "Lost" : string.Empty;

                        STATE.sound.play.SetByForce("you_won");

                        STATE.deltaDna.Room.RoundWin(betType);

                        PlayAnimYouOrHugeWin();
                    }
                    else if (betState.tie > 0 || betState.playerWin > 0)
                    {
                        txtPlayer.text = betState.playerWin > 0 ? "Lost" : string.Empty;
                        txtBanker.text = string.Empty;
                        txtTie.text = betState.tie > 0 ? "Lost" : string.Empty;

                        STATE.sound.play.SetByForce("lose");
                        STATE.deltaDna.Room.RoundLost();
                    }
                    else
                    {
                        txtPlayer.text = string.Empty;
                        txtBanker.text = string.Empty;
                        txtTie.text = string.Empty;
                    }

                    break;
                case BetType.TIE:
                    // On a tie no winning hand is highlighted. Only the tie animation plays.
                    STATE.sound.play.SetByForce("winning");
                    animWinTie.SetActive(true);
                    yield return new WaitForSeconds(4f);

                    playerBetCg.alpha = 0.5f;
                    bankerBetCg.alpha = 0.5f;

                    if (betState.tie > 0)
                    {
                        // On a tie, player and banker stakes are shown as pushed beside the tie
                        // payout.
                        txtPlayer.text = betState.playerWin > 0 ? "Pushed" : string.Empty;
                        txtBanker.text = betState.bankerWin > 0 ? "Pushed" : string.Empty;
                        // A tie shows eight times the stake, so a 50 bet shows 400.
                        txtTie.text = Utilz.ParseBetText(betState.tie * 8);

                        STATE.sound.play.SetByForce("you_won");

                        STATE.deltaDna.Room.RoundWin(betType);

                        PlayAnimYouOrHugeWin();
                    }
                    else if (betState.playerWin > 0 || betState.bankerWin > 0)
                    {
                        // Without a tie bet the player and banker bets are only returned: a push,
                        // not a loss.
                        txtPlayer.text = betState.playerWin > 0 ? "Pushed" : string.Empty;
                        txtBanker.text = betState.bankerWin > 0 ? "Pushed" : string.Empty;
                        txtTie.text = string.Empty;
                    }
                    else
                    {
                        txtPlayer.text = string.Empty;
                        txtBanker.text = string.Empty;
                        txtTie.text = string.Empty;
                    }

                    break;
                default:
                    break;
            }

            // The beat plate data is refreshed after every round with the same request
            // PanelBeatPlate sends in Awake.
            new SocketRequestBaccaratStatsAsk(15).Send();

            yield return new WaitForSeconds(4f);

            panelCardsContent.CollectCardsToDeck();

            // The wait matches the cards' collectDuration, so the cards are hidden only after
            // collection.
            yield return new WaitForSeconds(panelCardsContent.collectDuration);
            panelCardsContent.Hide();
            panelMessages.Show();
            panelMessages.ShowMessage(MessageItemModel.Types.SHUFFLING_CARDS);
        }

        private void PlayAnimYouOrHugeWin()
        {
            // A win counts as huge at 70% of MaxBet times 8 or more. With MaxBet 1000 the cut-off
            // is 5600, so 5600 plays the huge-win animation and 5599 the normal one.
            var chips = STATE.CONT.profile.league.MaxBet * 8;
            var amount = Game.Stats.RoomBaccarat.LastWinAmount;
            // The animations are still hidden here, so their buttons are looked up among inactive
            // children.

            if (amount >= chips * 0.7f)
            {
                STATE.sound.playBreak.SetByForce("Huge_win");
                animHugeWin.GetComponentInChildren<Button>(true).interactable = true;
                StartCoroutine(CR_CountWinAmount(txtAnimHugeWin, amount, 10, 0.05f));
                // The counter runs on this panel, so it starts before the animation object is
                // activated.
                animHugeWin.SetActive(true);
            }
            else
            {
                STATE.sound.playBreak.SetByForce("you_win");
                animWinYou.GetComponentInChildren<Button>(true).interactable = true;
                StartCoroutine(CR_CountWinAmount(txtAnimWinYou, amount, 10, 0.05f));
                animWinYou.SetActive(true);
            }
        }

        /// <summary>
        /// Counts up in steps of endValue / steps (at least 1), then sets the exact value. Integer
        /// division drops the remainder, and the final line covers it.
        /// </summary>
        private IEnumerator CR_CountWinAmount(Text txt, int endValue, int steps, float updateRate)
        {
            var result = 0;

            while (result < endValue)
            {
                // For 1000 in 10 steps the text shows 100, 200 … 1000 at 0.05 s intervals. For an
                // amount below 10 the step is 1. For zero or less the loop is skipped and only the
                // final line runs.
                result += Mathf.Max(1, endValue / steps);
                txt.text = result.ToString();
                yield return new WaitForSeconds(updateRate);
            }

            txt.text = endValue.ToString();
        }


        private void BetsActive(bool value)
        {
            // Full alpha undoes the dimming left by the previous round's results.
            tieBetCg.alpha = 1;
            playerBetCg.alpha = 1;
            bankerBetCg.alpha = 1;


            // The slider goes back to MinBet and all three bet buttons are re-enabled before the
            // interactable state below is applied.
            UpdateSliderValues();
            RestoreStateBtns();

            btnPlayer.interactable = value;
            btnTie.interactable = value;
            btnBanker.interactable = value;

            txtPlayerBtn.color = value ? Color.white : faded;
            txtTieBtn.color = value ? Color.white : faded;
            txtBankerBtn.color = value ? Color.white : faded;

            // When betting is off the slider is hidden and the info overlays turn transparent at
            // once, with zero fade time.
            slider.gameObject.SetActive(value);
            sliderInfo.CrossFadeAlpha(0, 0, true);
            txtChipsInfo.CrossFadeAlpha(0, 0, true);
        }

        private void UpdateSliderValues()
        {
            slider.maxValue = STATE.CONT.profile.league.MaxBet;
            slider.minValue = STATE.CONT.profile.league.MinBet;

            // Moving the value to MinBet fires onValueChanged when it changes, so ChangeBetValue
            // refreshes both chip texts.
            slider.value = STATE.CONT.profile.league.MinBet;
        }

        private void BetOn(BetType bet)
        {
            // This checks the purse only against MinBet, not against the slider amount.
            if (IsPlayerCanBet())
            {
                var bettingAmount = Utilz.ParseBet(slider.value);
                Game.Stats.RoomBaccarat.UpdateBetState(bettingAmount, bet);
                // A player bet locks the banker button and a banker bet locks the player button.
                // The tie button stays open for either side.
                switch (bet)
                {
                    case BetType.WIN_PLAYER:
                        btnBanker.interactable = false;
                        break;
                    case BetType.WIN_BANKER:
                        btnPlayer.interactable = false;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Too few chips opens the no-chips dialog instead of betting.
                STATE.VIEW.DIALOG.noRes.showNoChips.Trigger();
            }
        }

        private void ChangeBetValue(float value)
        {
            var text = Utilz.ParseBetText(value);

            txtChips.text = text;
            txtChipsInfo.text = text;
        }

        private bool IsPlayerCanBet()
        {
            // The check is true when the chips are at least MinBet. With MinBet 100, a purse of
            // 100 can bet and 99 cannot.
            return STATE.CONT.profile.league.MinBet <= STATE.CONT.profile.person.Purse.chips;
        }

        /// <summary>
        /// After a cancel, all buttons are re-enabled and the player/banker lock is rebuilt from
        /// whatever stakes remain.
        /// </summary>
        private void BetCanceledHandler(BetType bet)
        {
            RestoreStateBtns();

            if (Game.Stats.RoomBaccarat.CurrentBetState.playerWin > 0) btnBanker.interactable = false;
            if (Game.Stats.RoomBaccarat.CurrentBetState.bankerWin > 0) btnPlayer.interactable = false;
        }

        private void RestoreStateBtns()
        {
            btnBanker.interactable = true;
            btnPlayer.interactable = true;
            btnTie.interactable = true;
        }

    }
}
