/*
 * Shows a popup in login or logout mode: the showLogin and showLogout signals choose the area, and
 * the buttons raise click triggers on the bound state. While the login area is active, enabling
 * and disabling the component report how long the panel was open.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace nModule.nView {
    public class ModuleDialogLoginLogout : ModuleVisible<nState.State.View.Dialog.LoginLogout> {
        public Button btnClose;
        public Button btnBgClose;
        public UnityEngine.GameObject areaLogin;
        public UnityEngine.GameObject areaLogout;
        public Button btnLoginFB;
        public Button btnLoginWC;
        public Button btnLogout;
        public Button btnCancel;
        public TweenPopup tweenPopup;
        
        DateTime visibleTimestamp;

        public ModuleDialogLoginLogout() {}


        protected override void OnRegister() {
            BindState(STATE.VIEW.DIALOG.loginLogout);
            Ready(false);
            state.showLogin.Watch(() => Show(true));
            state.showLogout.Watch(() => Show(false));
        }


        private void Awake() {
            // Close, background and Cancel go through the hide tween, whose OnHide then calls
            // HideView; the action buttons call HideView directly, with no tween.
            btnBgClose.onClick.AddListener(() => tweenPopup.Hide());
            btnClose.onClick.AddListener(() => tweenPopup.Hide());
            tweenPopup.OnHide.AddListener(()=>HideView());
            btnLoginFB.onClick.AddListener(()=> {
                HideView();
                state.clickLoginFB.Trigger();
            });
            btnLoginWC.onClick.AddListener(()=> {
                HideView();
                state.clickLoginWC.Trigger();
            });
            btnLogout.onClick.AddListener(() => {
                // Like the login buttons, the popup closes before the trigger.
                HideView();
                state.clickLogout.Trigger();
            });
            btnCancel.onClick.AddListener(() => tweenPopup.Hide());
        }

        void OnEnable()
        {
            // Only login-mode openings are timed; this timestamp pairs with the seconds reported
            // from OnDisable.
            if (areaLogin.activeSelf)
            {
                visibleTimestamp = STATE.app.pTimeNow.val;
                STATE.deltaDna.Facebook.JoinPanelShow();
            }
        }

        void OnDisable()
        {
            if (areaLogin.activeSelf)
            {
                // The cast truncates, so 12.8 s is reported as 12.
                var timeOpened = (int) (STATE.app.pTimeNow.val - visibleTimestamp).TotalSeconds;
                STATE.deltaDna.Facebook.JoinPanelHide(timeOpened);
            }
        }

        /// <summary>
        /// Sets both areas before showing the view, so only the requested one is visible.
        /// </summary>
        private void Show(bool isLogin) {
            areaLogin.SetActive(isLogin);
            areaLogout.SetActive(!isLogin);
            ShowView();
            tweenPopup.Show();
        }
    }
}
