/*
 * Runs one popup that hosts five private-room panels: buy, prolong, new room, join and tip. State
 * triggers pick a panel through SetActiveDialog, which points the shared TweenPopup at that panel
 * and shows the view. The popup's hide tween then deactivates the panel and hides the view. While
 * enabled, the dialog shows the localized weekly price and watches the profile's private-room
 * timestamp, running a countdown while one is set. The button callbacks send socket requests or
 * start the store purchase, then hide the popup.
 */
using DG.Tweening;
using nModule.nBackend;
using nState;
using static nState.State.View.Dialog;
using nModule.nView.nPopups;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView.nDialog.nPrivateRoom
{
    public class ModuleDialogPrivateRoom : ModuleVisible<DialogPrivateRoom>
    {
        public Button[] btnClose;

        [Header("Buy")]
        public GameObject dialogBuy;
        public Text txtPrice;
        public Button btnBuy;

        [Header("Prolong")]
        public GameObject dialogProlong;
        public Text txtProlongTime;
        public Text txtProlongPrice;
        public Button btnProlong;
        public Button btnProlongCreate;

        [Header("New Room")]
        public GameObject dialogNewRoom;
        public InputField inpNewPwd;
        public Button btnNewCreate;

        [Header("Join Room")]
        public GameObject dialogJoinRoom;
        public Text txtJoinRoomName;
        public InputField inpJoinPwd;
        public Button btnJoin;

        [Header("Tip")]
        public GameObject dialogTip;
        public Text txtTipName;
        public InputField inpTipAmount;
        public Button btnTip;

        [Space]
        public TweenPopup tweenPopup;

        /// <summary>
        /// The panel currently shown, or null when the popup is closed. SetActiveDialog and the
        /// OnHide handler keep it in step.
        /// </summary>
        private GameObject activeDialog;
        /// <summary>
        /// Non-null only while the countdown runs, which stops UpdatePrivateRoom from starting a
        /// second one.
        /// </summary>
        private Coroutine coPrivateRoomTimer;


        protected override void OnRegister()
        {
            BindState(STATE.VIEW.DIALOG.privateRoom);

            Ready(false);

            // buttons
            foreach (var btn in btnClose)
                btn.onClick.AddListener(tweenPopup.Hide);
            // Once the hide tween ends, the panel is deactivated and cleared, so the next
            // SetActiveDialog takes the fresh-open path.
            tweenPopup.OnHide.AddListener(() =>
            {
                activeDialog.SetActive(false);
                activeDialog = null;
                HideView();
            });

            // All panels start hidden; SetActiveDialog activates one at a time.
            dialogBuy.SetActive(false);
            dialogJoinRoom.SetActive(false);
            dialogNewRoom.SetActive(false);
            dialogProlong.SetActive(false);
            dialogTip.SetActive(false);

            state.ShowBuy.Watch(() => SetActiveDialog(dialogBuy));
            state.ShowProlong.Watch(() => SetActiveDialog(dialogProlong));
            state.ShowNewRoom.Watch(() =>
            {
                // The new-room fields reset on each show, and Create stays disabled until the
                // password is long enough.
                btnNewCreate.interactable = false;
                inpNewPwd.text = string.Empty;
                SetActiveDialog(dialogNewRoom);
            });
            state.ShowJoinRoom.Watch(txt =>
            {
                SetActiveDialog(dialogJoinRoom);
                txtJoinRoomName.text = txt;
                btnJoin.interactable = false;
                inpJoinPwd.text = string.Empty;
            });
            state.ShowTip.Watch(txt =>
            {
                SetActiveDialog(dialogTip);
                txtTipName.text = txt;
                inpTipAmount.text = "1000";
            });

            btnBuy.onClick.AddListener(BuyPrivateRoom);
            // Prolonging uses the same store purchase as buying.
            btnProlong.onClick.AddListener(BuyPrivateRoom);
            // From the prolong panel, Create switches the popup to the new-room panel through the
            // same trigger.
            btnProlongCreate.onClick.AddListener(() => state.ShowNewRoom.Trigger());
            btnNewCreate.onClick.AddListener(CreatePrivateRoom);
            btnJoin.onClick.AddListener(JoinPrivateRoom);
            btnTip.onClick.AddListener(AddTips);

            // A password needs at least 5 characters: "abcd" keeps the button disabled and "abcde"
            // enables it.
            inpNewPwd.onValueChanged.AddListener(txt => btnNewCreate.interactable = txt.Length > 4);
            inpJoinPwd.onValueChanged.AddListener(txt => btnJoin.interactable = txt.Length > 4);
            inpTipAmount.onValueChanged.AddListener(txt =>
            {
                int val = 0;
                // Non-numeric text parses to 0, so empty or invalid input disables tipping, as do
                // zero and negative amounts.
                int.TryParse(txt, out val);
                btnTip.interactable = val > 0;
            });
        }

        private void SetActiveDialog(GameObject dialog)
        {
            // prevent race state on send Tips dialog ( hide and show on web socket response before tween hide is complete )
            var wasOpenDialog = activeDialog != null;
            // Switching panels while one is open skips the hide tween and shows the new panel at
            // once, without calling ShowView again.
            if (wasOpenDialog)
            {
                tweenPopup.HideImmediately();
                activeDialog.SetActive(false);
                activeDialog = dialog;
                activeDialog.SetActive(true);
                tweenPopup.content = dialog.transform as RectTransform;
                tweenPopup.cg = dialog.GetComponent<CanvasGroup>();
                tweenPopup.Show();
            }
            else
            {
                activeDialog = dialog;
                activeDialog.SetActive(true);
                tweenPopup.content = dialog.transform as RectTransform;
                tweenPopup.cg = dialog.GetComponent<CanvasGroup>();

                // ShowView runs only on a fresh open; the OnHide handler calls HideView.
                ShowView();
                tweenPopup.Show();
            }
        }

        // because storeProduct can be null on Register
        private void OnEnable()
        {
            // The same text goes on the buy and prolong panels, formed as "<store price> /
            // <localized TxtWeek>".
            var price = Game.STATE.store.module.GetLocalizedPricePrivateRoomString();
            txtPrice.text = txtProlongPrice.text = price + " / " + STATE.localization.actionGetText("TxtWeek");

            // Pairs with StopWatch in OnDisable. The direct call brings the countdown in line with
            // the current timestamp at once.
            STATE.CONT.profile.privateRoomChanged.Watch(UpdatePrivateRoom);
            UpdatePrivateRoom();
        }

        private void OnDisable()
        {
            STATE.CONT.profile.privateRoomChanged.StopWatch(UpdatePrivateRoom);

            if (coPrivateRoomTimer != null)
            {
                StopCoroutine(coPrivateRoomTimer);
                coPrivateRoomTimer = null;
            }
        }

        private void UpdatePrivateRoom()
        {
            // A nonzero timestamp starts the countdown once. When it falls back to 0 while the
            // countdown runs, an open panel other than buy is swapped for buy and the countdown
            // stops.
            if (STATE.CONT.profile.canCreatePrivateRoomTimestamp != 0)
            {
                txtProlongTime.text = string.Empty;

                if (coPrivateRoomTimer == null)
                    coPrivateRoomTimer = StartCoroutine(PrivateRoomTimer());
            }
            else if (coPrivateRoomTimer != null)
            {
                // Toggle dialog here if dialog was shown and prolong time is up
                if (activeDialog != null && activeDialog != dialogBuy)
                {
                    Debug.Log("Time is up. You need to buy again.");
                    SetActiveDialog(dialogBuy);
                }

                StopCoroutine(coPrivateRoomTimer);
                coPrivateRoomTimer = null;
            }
        }

        private IEnumerator PrivateRoomTimer()
        {
            var sb = new StringBuilder();

            while (true)
            {
                // Remaining time is the timestamp's moment minus the app clock, recomputed every
                // frame.
                var span = Utilz.UnixTimeStampToDateTime(STATE.CONT.profile.canCreatePrivateRoomTimestamp) - STATE.app.pTimeNow.val;
                sb.Length = 0;

                // Only positive parts are written: 1 day, 3 hours and 0 minutes gives "1d 3h ",
                // and under a minute the text is empty.
                if (span.Days > 0)
                    sb.Append(span.Days + "d ");

                if (span.Hours > 0)
                    sb.Append(span.Hours + "h ");

                if (span.Minutes > 0)
                    sb.Append(span.Minutes + "m");

                txtProlongTime.text = sb.ToString();

                // At or past zero, the profile module is told to set the timestamp to 0, the value
                // UpdatePrivateRoom treats as the end.
                if (span.TotalSeconds <= 0)
                    STATE.CONT.profile.module.UpdatePrivateRoom(0);

                yield return null;
            }
        }

        #region Button callbacks

        private void BuyPrivateRoom()
        {
            // The popup hides first either way. A store error shows the unavailable popup instead
            // of starting a purchase.
            tweenPopup.Hide();

            if (Game.STATE.store.error.val != State.StoreError.none)
                PopupApi.ShowStoreUnavailable();
            else
                Game.STATE.store.module.BuyPrivateRoom();
        }

        private void CreatePrivateRoom()
        {
            new SocketRequestLobbyCreatePrivateRoomAsk(inpNewPwd.text).Send();
            tweenPopup.Hide();
        }

        private void JoinPrivateRoom()
        {
            // join with ID - because there is no need to display error that room doesn't exist ( room with Password doesn't display in lobby )
            new SocketRequestLobbyRoomEnterAsk(state.privateRoomID, inpJoinPwd.text).Send();
            tweenPopup.Hide();
        }

        private void AddTips()
        {
            int amount = 0;
            // Sends only for a positive parsed amount, repeating the check that gates the button.
            if (int.TryParse(inpTipAmount.text, out amount) && amount > 0)
            {
                new SocketRequestTipSendAsk(state.playerID, amount, state.playerNickname).Send();
                // immediately close dialog; the balance changes with the purse of Tip.sendOk
                tweenPopup.Hide();
            }
        }

        #endregion
    }
}
