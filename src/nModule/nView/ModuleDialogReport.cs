/*
 * Opening the report dialog plays the popup tween, hides the profile menu and shows the dealer
 * button only in the dealer room. A chat or dealer choice fires the matching backend trigger,
 * closes the popup and shows a thanks popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView {
  public class ModuleDialogReport : ModuleVisible<nState.State.View.Dialog.Report> {
    public Button btnClose;
    public Button btnBgClose;
    public TweenPopup tweenPopup;

    public Button btnReportChat;
    public Button btnReportDealer;

    protected override void OnRegister () {
      BindState (STATE.VIEW.DIALOG.report);

      Ready (false);

      // Close buttons only start the hide tween; HideView runs once that tween reports it is
      // hidden.
      tweenPopup.OnHide.AddListener (HideView);
      btnClose.onClick.AddListener (tweenPopup.Hide);
      btnBgClose.onClick.AddListener (tweenPopup.Hide);
    }

    private void Awake () {

      btnReportChat.onClick.AddListener (() => {
        SendReport (true);
      });
      btnReportDealer.onClick.AddListener (() => {
        SendReport (false);
      });
    }

    private void OnEnable () {
      // The dealer report exists only in the dealer room; the room is read at each opening.
      btnReportDealer.gameObject.SetActive (STATE.VIEW.showRoom.val == nState.State.Room.Dealer);
      tweenPopup.Show ();
      STATE.VIEW.PANEL.profile.menuVisible.val = false;
    }

    private void SendReport (bool isChat) {

      if (isChat) {
        STATE.backend.reportChat.Trigger ();
      } else {
        STATE.backend.reportDealer.Trigger ();
      }

      // The popup is closed before the thanks popup appears, so the two do not overlap.
      tweenPopup.Hide ();
      nPopups.PopupApi.ShowThanksForReport ();
    }
  }
}
