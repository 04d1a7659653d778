/*
 * Runs the local player's top panel: name, chips, diamonds, league badge and avatar, plus a
 * drop-down menu of room and lobby actions and an animated time-limited sale button. The panel
 * listens to profile change events only while enabled. OnEnable subscribes and redraws everything,
 * and OnDisable removes those same four handlers. Menu buttons perform their action and then close
 * the menu through MenuVisible. Which buttons appear depends on whether the scene is a room and
 * whether the dealer room is shown. The sale button is driven by state.showBtnSale. Its countdown
 * coroutine runs on a shared coroutine host and is stopped when the button is hidden.
 */
using DG.Tweening;
using nModule.nBackend;
using nModule.nView.nPopups;
using nState;
using static nState.State;
using static nState.State.View.Dialog;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using SocketRequestRoomLogoutAsk = nModule.nBackend.SocketRequestRoomLogoutAsk;

namespace nModule.nView
{
    public class ModulePanelProfile : ModuleVisible<nState.State.View.Panel.Profile>
    {
        public Button btnProfile;
        public RawImage rawAvatar, rawLeague;

        public Button btnPlus;
        public Button btnSale;
        public CanvasGroup cgSaleTimer;
        public Text txtSaleTimer;

        public Text txtUserName;
        public Text txtChips, txtDiamonds;

        public TweenDropDown tweenDropdown;

        [Header("Menu")]
        public GameObject menu;
        public Button btnMenuBg, btnMenuShow, btnMenuHide;
        public Button btnExit, btnStandUp, btnSitDown, btnRules;
        public Button btnLeader, btnSettings, btnReport;
        public Button btnSupport, btnTutorial;

        public Texture2D[] leagues;   //  So we can look up each league image
        private Dictionary<string, Texture2D> leaguesMap;
        /// <summary>
        /// Handle to the sale countdown running on STATE.coroutinator.mono. Only
        /// ToggleButtonSale(false) stops it.
        /// </summary>
        private Coroutine coSaleTimer;


        /// <summary>
        /// URL of the avatar currently shown or loading. LoadPhoto compares against it to skip a
        /// repeat download.
        /// </summary>
        private string avatarUrl;


        protected override void OnRegister()
        {
            BindState(STATE.VIEW.PANEL.profile);
            Ready();

            leaguesMap = new Dictionary<string, Texture2D>();
            // Texture asset names are the league id keys. A duplicate name makes Dictionary.Add
            // throw.
            foreach (var l in leagues)
                leaguesMap.Add(l.name, l);

            state.showBtnSale.Watch(ToggleButtonSale);
            state.updatePurseFancy.Watch(UpdatePurseFancy);

            // Show tutorial button only if user completed tutorial
            STATE.storage.tutorial.Watch(tutorial => btnTutorial.gameObject.SetActive(tutorial == (int)Game.TutorialState.Finished));
        }



        void Awake()
        {
            // menuVisible state and the menu buttons both end in MenuVisible, so the menu can be
            // opened or closed from state as well as by clicks.
            state.menuVisible.Watch(MenuVisible);

            btnMenuBg.onClick.AddListener(() => MenuVisible(false));
            btnMenuHide.onClick.AddListener(() => MenuVisible(false));
            btnMenuShow.onClick.AddListener(() => MenuVisible(true));
            btnLeader.onClick.AddListener(() => { STATE.VIEW.DIALOG.leader.visible.val = true; MenuVisible(false); });

            btnExit.onClick.AddListener(() =>
            {
                // Leaving the room happens only after the player confirms in the popup. The menu
                // closes at once either way.
                PopupApi.ShowExitToLobby(() =>
                {
                    new SocketRequestRoomLogoutAsk().Send();
                });
                MenuVisible(false);
            });

            btnRules.onClick.AddListener(() => { ShowRules(); MenuVisible(false); });
            btnSettings.onClick.AddListener(() => { ShowSettings(); MenuVisible(false); });

            btnStandUp.onClick.AddListener(() =>
            {
                // Both seat buttons do nothing outside a baccarat room. Inside one, they swap
                // their own visibility before the request, so the menu offers the opposite action
                // next.
                if (Game.Stats.RoomBaccarat != null)
                {
                    btnStandUp.gameObject.SetActive(false);
                    btnSitDown.gameObject.SetActive(true);
                    Game.Stats.RoomBaccarat.StandUp();
                    MenuVisible(false);
                }
            });

            btnSitDown.onClick.AddListener(() =>
            {
                if (Game.Stats.RoomBaccarat != null)
                {
                    btnStandUp.gameObject.SetActive(true);
                    btnSitDown.gameObject.SetActive(false);
                    Game.Stats.RoomBaccarat.SitDown();
                    MenuVisible(false);
                }
            });

            btnReport.onClick.AddListener(() => {
                STATE.VIEW.DIALOG.report.visible.val = true;
                MenuVisible(false);
            });

            btnProfile.onClick.AddListener(() =>
            {
                // Opens the profile dialog for the logged-in player's own id. The partner panel
                // fills in another player's id instead.
                STATE.VIEW.DIALOG.profile.profileID = STATE.connection.profileId;
                STATE.VIEW.DIALOG.profile.visible.val = true;
                MenuVisible(false);
            });

            btnPlus.onClick.AddListener(() =>
            {
                STATE.VIEW.DIALOG.store.showChips.Trigger();
                MenuVisible(false);
            });

            btnSale.onClick.AddListener(() =>
            {
                // The sale button opens the welcome offer only while it has not been completed.
                // After that it just closes the menu.
                if (!STATE.storage.welcomeOfferDone.val) STATE.VIEW.DIALOG.welcomeOffer.visible.val = true;
                MenuVisible(false);
            });

            btnSupport.onClick.AddListener(() =>
            {
                MenuVisible(false);
                STATE.web.actionSendToSupport.Invoke();
            });

            btnTutorial.onClick.AddListener(() =>
            {
                MenuVisible(false);                
                // SetByForce restarts the tutorial at step 4 even if that step value is already
                // stored.
                STATE.VIEW.DIALOG.tutorial.showStep.SetByForce(4);
            });
        }


        void OnEnable() {
            // These subscriptions are paired one-to-one with the StopWatch calls in OnDisable.
            // Adding a handler here without removing it there would leave it firing while the
            // panel is hidden.
            STATE.CONT.profile.nameChanged.Watch(UpdateNickname);
            STATE.CONT.profile.leagueChanged.Watch(UpdateLeague);
            STATE.CONT.profile.purseChanged.Watch(UpdatePurse);
            STATE.CONT.profile.personChanged.Watch(UpdateAll);

            // A full redraw is needed because change events fired while the panel was disabled
            // were not received.
            UpdateAll();

            // enable/disable 'Exit' to lobby button
            if (STATE.VIEW.scene.val == Scene.room) {
                btnExit.gameObject.SetActive(true);
                btnReport.gameObject.SetActive(true);
                btnLeader.gameObject.SetActive(true);
                btnTutorial.gameObject.SetActive(false);

                // Show (Stand Up/Sit Down) btns if in Room Baccarat only
                if (Game.STATE.VIEW.showRoom.val == Room.Dealer) {
                    // In the dealer room exactly one seat button is visible, chosen by whether the
                    // player is seated, e.g. seated shows Stand Up only.
                    btnStandUp.gameObject.SetActive(Game.Stats.RoomBaccarat.IsPlayerSitDown);
                    btnSitDown.gameObject.SetActive(!Game.Stats.RoomBaccarat.IsPlayerSitDown);
                }
                else {
                    btnStandUp.gameObject.SetActive(false);
                    btnSitDown.gameObject.SetActive(false);
                }
            }
            else {
                // Outside a room the tutorial button follows the stored tutorial state, matching
                // the watcher set up in OnRegister.
                btnTutorial.gameObject.SetActive(Game.STATE.storage.tutorial.val == (int)Game.TutorialState.Finished);
                btnExit.gameObject.SetActive(false);

                btnStandUp.gameObject.SetActive(false);
                btnSitDown.gameObject.SetActive(false);
                btnLeader.gameObject.SetActive(false);
                btnReport.gameObject.SetActive(false);
            }
        }


        void OnDisable() {
            STATE.CONT.profile.nameChanged.StopWatch(UpdateNickname);
            STATE.CONT.profile.leagueChanged.StopWatch(UpdateLeague);
            STATE.CONT.profile.purseChanged.StopWatch(UpdatePurse);
            STATE.CONT.profile.personChanged.StopWatch(UpdateAll);
        }


        void ShowRules() {
            var room = nState.State.View.Window.Room.roomActive;
            // An empty active room means the player is not in a room, so the rules dialog is asked
            // for all games.
            STATE.VIEW.DIALOG.rules.showRulesFor.SetByForce(room == String.Empty ? "all" : room);
        }


        void ShowSettings() {
            STATE.VIEW.DIALOG.settings.visible.val = true;
        }


        /// <summary>
        /// The background button, show and hide buttons are toggled together, so exactly one of
        /// show or hide is visible and the background catches outside clicks only while open.
        /// </summary>
        void MenuVisible(bool value) {
            if (value)
            {   //showed
                tweenDropdown.Show();
            }
            else
                { 
                //Hided
                tweenDropdown.Hide(false);
            }

                btnMenuBg.gameObject.SetActive(value);
            btnMenuShow.gameObject.SetActive(!value);
            btnMenuHide.gameObject.SetActive(value);

        }


        void UpdatePurse() {
            // Plain redraw without animation, used on purse change events and full redraws.
            txtChips.text = Utilz.ShowStats(STATE.CONT.profile.person.Purse.chips, false);
            txtDiamonds.text = Utilz.ShowStats(STATE.CONT.profile.person.Purse.diamonds, false);
        }


        // show fancy update only if there was some change since last update!
        // fancy counting only if amount updated positively
        void UpdatePurseFancy() {
            var purse0 = STATE.CONT.profile.person.LastPurse;
            var purse1 = STATE.CONT.profile.person.Purse;

            // Both purses must exist to compare. Otherwise nothing is drawn, and LastPurse is not
            // reset.
            if (purse1 != null && purse0 != null) {
                if (purse1.chips > purse0.chips) {
                    // Counts up only on a gain, e.g. chips 100 to 250 animate from 100 to 250. A
                    // drop from 250 to 200 just writes 200.
                    Utilz.ShowStatsFancy(txtChips, purse0.chips, purse1.chips, false);
                }
                else {
                    txtChips.text = Utilz.ShowStats(purse1.chips, false);
                    purse0.chips = purse1.chips;
                }

                if (purse1.diamonds > purse0.diamonds) {
                    Utilz.ShowStatsFancy(txtDiamonds, purse0.diamonds, purse1.diamonds, false);
                }
                else {
                    txtDiamonds.text = Utilz.ShowStats(purse1.diamonds, false);
                }

                // Resets the stored previous purse after comparing, so the next fancy update
                // measures change from this point.
                STATE.CONT.profile.person.ResetLastPurse();
            }
        }


        void UpdateLeague() {
            // Reads the league from profile state, unlike the partner panel, which takes it from
            // the partner profile.
            string leagueId = STATE.CONT.profile.league.Id;

            // Set league image
            rawLeague.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(leagueId)) {
                if (leaguesMap.ContainsKey(leagueId)) {
                    rawLeague.gameObject.SetActive(true);
                    rawLeague.texture = leaguesMap[leagueId];
                    rawLeague.SetNativeSize();
                }
                else {
                    Debug.Log("No such League - '" + leagueId + "'");
                }
            }
        }


        void UpdateAll() {
            UpdateNickname();
            UpdateAvatar();
            UpdateLeague();
            UpdatePurse();
        }


        void UpdateNickname() {
            txtUserName.text = Utilz.Truncate(STATE.CONT.profile.person.Name, 12);
        }


        void UpdateAvatar() {
            // The avatar is hidden until LoadPhoto shows it. With no photo URL it stays hidden.
            rawAvatar.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(STATE.CONT.profile.person.PhotoUrl)) {
                StartCoroutine(LoadPhoto(STATE.CONT.profile.person.PhotoUrl));
            }
        }


        IEnumerator LoadPhoto(string url) {
            // A repeat of the cached URL reuses the texture already on rawAvatar and just shows it
            // again.
            if (avatarUrl == url) {
                rawAvatar.gameObject.SetActive(true);
                yield break;
            }

            if (Utilz.IsValidUrl(url)) {
                // Cached before the download finishes, so a second request for the same URL in the
                // meantime does not download again.
                avatarUrl = url;
                var www = new WWW(url);
                yield return www;

                if (String.IsNullOrEmpty(www.error)) {
                    rawAvatar.texture = www.texture;
                    rawAvatar.gameObject.SetActive(true);

                }
                else {
                    Debug.LogWarning("Can't load Avatar Photo - " + url);
                    Debug.LogWarning("Error: " + www.error);
                }
            }
            else {
                // An invalid URL leaves avatarUrl and the avatar as they were, so the avatar stays
                // hidden.
                Debug.LogWarning("PanelProfile: bad Avatar Photo URL - " + url);
            }
        }


        void ToggleButtonSale(bool show) {
            // Base tween duration in seconds. The fade and scale tweens take half of it.
            float t = 1f;
            // Shrinking the lobby top panel follows the sale button, so the lobby layout makes
            // room while it shows.
            STATE.VIEW.WINDOW.lobby.shrinkTopPanel.val = show;

            // Change the order of all animations here if you need!
            var tweenFadeInUp = cgSaleTimer.DOFade(show ? 1 : 0, t / 2).SetEase(Ease.OutExpo);
            // Shown, the button slides to x 0; hidden, it slides to x -240, keeping y at 18.
            var tweenMove = (btnSale.transform as RectTransform).DOAnchorPos(new Vector2(show ? 0 : -240, 18), t).SetEase(Ease.InOutCubic);
            var tweenFadeOut = txtSaleTimer.rectTransform.parent.DOScale(show ? 1 : 0, t / 2).SetEase(Ease.OutBack);

            Sequence mySequence = DOTween.Sequence();

            if (show) {
                WelcomeOffer offer = STATE.VIEW.DIALOG.welcomeOffer;
                // With no end time the button stays non-interactive and no countdown starts.
                if (offer.endTime != null) {
                    btnSale.interactable = true;
                    // The countdown runs on the shared coroutine host rather than on this panel,
                    // so it keeps running while the panel is disabled until
                    // ToggleButtonSale(false) stops it.
                    coSaleTimer = STATE.coroutinator.mono.StartCoroutine(CR_SaleTimer(Utilz.UnixTimeStampToDateTime(offer.endTime.val)));
                    // Showing plays the slide in first, then the timer scales up.
                    mySequence.Append(tweenMove)
                         .Append(tweenFadeOut);
                }
            }
            else {
                btnSale.interactable = false;
                // Hiding plays the scale out and the slide together, since the move is inserted at
                // time 0.
                mySequence.Append(tweenFadeOut)
                    .Insert(0, tweenMove);
                if (coSaleTimer != null) {
                    STATE.coroutinator.mono.StopCoroutine(coSaleTimer);
                    coSaleTimer = null;
                }
            }
        }


        // update every minute while more than an hour is left, otherwise every second
        IEnumerator CR_SaleTimer(DateTime endTime) {
            var GetLocal = STATE.localization.actionGetText;
            // Ticks are compared against the app clock state, so the loop ends once that clock
            // passes the offer end.
            while (STATE.app.pTimeNow.val.Ticks < endTime.Ticks) {
                var timeDiff = new TimeSpan(endTime.Ticks - STATE.app.pTimeNow.val.Ticks);
                // Example: 1 h 30 min left gives 1, hours suffix, space, 30, minutes suffix. 45 s
                // left gives 45 and the seconds suffix. At exactly 2 h with 0 minutes only the
                // hours part shows.
                var timeLeft = (timeDiff.TotalSeconds <= 60)
                    ? timeDiff.Seconds + GetLocal("TxtShortSeconds")
                    : ((timeDiff.TotalHours >= 1) ? (int)timeDiff.TotalHours + GetLocal("TxtShortHours") + " " : String.Empty) +
                        ((timeDiff.Minutes > 0) ? timeDiff.Minutes + GetLocal("TxtShortMinutes") : String.Empty);

                txtSaleTimer.text = timeLeft;

                // In the final second the timer badge scales away before the loop ends.
                if (timeDiff.TotalSeconds <= 1) {
                    txtSaleTimer.rectTransform.parent.DOScale(0, 0.25f).SetEase(Ease.OutBack);
                }

                // Above one hour left the text is refreshed each minute. From one hour down it is
                // refreshed each second, so the minute and then second values stay current.
                float updateRate = (timeDiff.TotalHours > 1) ? 60 : 1;
                yield return new WaitForSeconds(updateRate);
            }

            // On expiry the sale button is hidden and the offer is stored as done. After that the
            // sale button click no longer opens the offer.
            ToggleButtonSale(false);
            STATE.storage.welcomeOfferDone.val = true;
        }

    }
}
