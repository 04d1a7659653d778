/*
 * Runs the settings dialog: sound, vibration and language cycling, login and logout buttons, store
 * rating, terms and the version label. The toggles write persisted storage values and then relabel
 * their buttons with localized On/Off text. Login and logout clicks go through this state's
 * triggers, which forward to the login/logout dialog. Every close runs through the popup's hide
 * tween, whose OnHide calls HideView.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Server.Generated.Payload;

namespace nModule.nView {
  public class ModuleDialogSettings : ModuleVisible<nState.State.View.Dialog.Settings> {
    public Button btnClose;
    public Button btnBgClose;
    public Button btnSoundLeft;
    public Button btnSoundRight;
    public Text txtSound;
    public Button btnVibrationLeft;
    public Button btnVibrationRight;
    public Text txtVibration;
    public Button btnLangLeft;
    public Button btnLangRight;
    public Image imgFlag;
    public Sprite[] flags;
    public Text txtLang;
    public Button btnLogin;
    public Button btnFBLogin;
    public Button btnLogoutFB;
    public Button btnLogoutWC;
    public Button btnRate;
    public Button btnTerms;
    public Text txtVersion;
    public TweenPopup tweenPopup;

    private bool WillChangeToNextLanguage;

    protected override void OnRegister () {
      BindState (STATE.VIEW.DIALOG.settings);

      Ready (false);

      state.visible.Watch (b => {
        if (b) {
          tweenPopup.Show ();
        }
      });

      // These triggers only forward to the login/logout dialog, which owns the actual flow.
      state.clickLogin.Watch (() => {
        STATE.VIEW.DIALOG.loginLogout.showLogin.Trigger ();
      });

      state.clickLogout.Watch (() => {
        STATE.VIEW.DIALOG.loginLogout.showLogout.Trigger ();
      });

      // A confirmed logout closes the settings too, leaving the login window alone on screen.
      STATE.VIEW.DIALOG.loginLogout.clickLogout.Watch (tweenPopup.Hide);
    }

    private void Awake () {
      tweenPopup.OnHide.AddListener (() => {
        HideView ();
      });

      btnSoundLeft.onClick.AddListener (ChangeSoundFxState);
      btnSoundRight.onClick.AddListener (ChangeSoundFxState);

      btnVibrationLeft.onClick.AddListener (ChangeVibrationState);
      btnVibrationRight.onClick.AddListener (ChangeVibrationState);

      btnLangLeft.onClick.AddListener (() => {
        WillChangeToNextLanguage = false;
        ChangeLanguage ();
      });

      btnLangRight.onClick.AddListener (() => {
        WillChangeToNextLanguage = true;
        ChangeLanguage ();
      });

      btnLogin.onClick.AddListener (() => {
        state.clickLogin.Trigger ();
      });

      btnFBLogin.onClick.AddListener (() => {
        STATE.VIEW.DIALOG.loginLogout.clickLoginFB.Trigger ();
      });

      btnLogoutFB.onClick.AddListener (() => {
        state.clickLogout.Trigger ();
      });

      btnLogoutWC.onClick.AddListener (() => {
        state.clickLogout.Trigger ();
      });

      btnRate.onClick.AddListener (() => {

        // On platforms other than Android and iOS the rate button does nothing.
        if (Application.platform == RuntimePlatform.Android) {
          Application.OpenURL ("http://play.google.com/store/apps/details?id=com.example.baccarat");
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
          Application.OpenURL ("http://itunes.apple.com/app/example-live-baccarat/id0000000000?mt=8");
        }

      });

      // The terms popup is opened before the settings popup starts hiding.
      btnTerms.onClick.AddListener (() => {
        nView.nPopups.PopupApi.ShowTermsConditionsBaccarat (true);
        tweenPopup.Hide ();
      });

      txtVersion.text = STATE.app.version;
    }

    private void OnEnable () {
      tweenPopup.Show ();

      // On iOS a disconnected player sees the login button when WeChat is installed and the
      // Facebook login otherwise; elsewhere only the login button can appear. The logout buttons
      // follow the account type alone.
      if (Utilz.GetPlatform () == GamePlatform.IOS) {
        btnLogin.gameObject.SetActive (!STATE.CONT.profile.person.IsConnected && STATE.wechat.module.isInstalled);
        btnFBLogin.gameObject.SetActive (!STATE.CONT.profile.person.IsConnected && !STATE.wechat.module.isInstalled);
      } else {
        btnLogin.gameObject.SetActive (!STATE.CONT.profile.person.IsConnected);
        btnFBLogin.gameObject.SetActive (false);
      }

      btnLogoutFB.gameObject.SetActive (STATE.CONT.profile.person.IsFacebook);
      btnLogoutWC.gameObject.SetActive (STATE.CONT.profile.person.IsWeChat);
      UpdateSoundBtnState ();
      UpdateVibrationBtnState ();
      UpdateLanguageStateView ();
    }

    private void ChangeSoundFxState () {
      STATE.storage.settingsSound.val = !STATE.storage.settingsSound.val;
      // Music is rechecked right after the stored value flips so playback follows the new setting.
      STATE.sound.checkMusic.Trigger ();
      UpdateSoundBtnState ();
    }

    private void UpdateSoundBtnState () {
      txtSound.text = STATE.localization.actionGetText (STATE.storage.settingsSound.val ? "On" : "Off");
    }

    private void ChangeVibrationState () {
      STATE.storage.settingsVibration.val = !STATE.storage.settingsVibration.val;
      UpdateVibrationBtnState ();
    }

    private void UpdateVibrationBtnState () {
      txtVibration.text = STATE.localization.actionGetText (STATE.storage.settingsVibration.val ? "On" : "Off");
    }

    /// <summary>
    /// Cycles languages by their integer value. The last reachable one equals the enum's member
    /// count minus three, and members above it are never selected. Example with 8 members: the last
    /// is 5; right from 5 wraps to en, and left from 0 goes to 5.
    /// </summary>
    private void ChangeLanguage () {
      var localization = STATE.localization;
      int lastLangCode = Enum.GetValues (typeof (LangCode)).Length - 3;

      if (WillChangeToNextLanguage) {
        if ((int) localization.lang.val == lastLangCode) {
          localization.lang.val = LangCode.en;
        } else {
          localization.lang.val = (LangCode) ((int) localization.lang.val + 1);
        }
      } else {
        if ((int) localization.lang.val == 0) {
          localization.lang.val = (LangCode) lastLangCode;
        } else {
          localization.lang.val = (LangCode) ((int) localization.lang.val - 1);
        }
      }

      // The On/Off labels are localized, so they are refreshed for the new language.
      UpdateSoundBtnState ();
      UpdateVibrationBtnState ();
      UpdateLanguageStateView ();
    }

    private void UpdateLanguageStateView () {
      var langCode = STATE.localization.lang.val;

      txtLang.text = langCode.ToString ().ToUpper ();
      // The flag is indexed by the language's integer value, so the flags array must follow the
      // enum order.
      imgFlag.sprite = flags[(int) langCode];
    }
  }
}
