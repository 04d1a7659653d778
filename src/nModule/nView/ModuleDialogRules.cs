/*
 * Shows a scrollable rules text chosen by the state's showRulesFor value, and a change to that
 * value also makes the dialog visible. While enabled it counts whole seconds and reports rule
 * enter and exit to analytics with that count.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Server.Generated.Payload;

namespace nModule.nView {
  public class ModuleDialogRules : ModuleVisible<nState.State.View.Dialog.Rules> {
    public Button btnClose;
    public Button btnBgClose;
    public ScrollRect scrollRect;
    public Text txtRules;
    public TweenPopup tweenPopup;

    private int secondsVisible;
    private Coroutine coVisibleTimer;

    protected override void OnRegister () {
      BindState (STATE.VIEW.DIALOG.rules);

      state.showRulesFor.Watch (rulesFor => {
        // "all" and "raffle" have their own keys; any other value, null included, falls to the
        // baccarat rules.
        SetTextLocal (rulesFor == "all" ? "TXT_RULES" : rulesFor == "raffle" ? "TXT_RULES_LUCKYSTARZ" : "TXT_RULES_BACCARAT");
        state.visible.val = true;
      });

      Ready (false);
    }

    private void SetTextLocal (string id) {
      txtRules.text = STATE.localization.actionGetText (id);
      // Each new text starts scrolled to the top; OnShow repeats this for reopened dialogs.
      scrollRect.verticalNormalizedPosition = 1;
    }

    private void Awake () {
      tweenPopup.OnHide.AddListener (HideView);

      tweenPopup.OnShow.AddListener (() => {
        scrollRect.verticalNormalizedPosition = 1;
      });

      btnClose.onClick.AddListener (() => {
        tweenPopup.Hide ();
      });

      btnBgClose.onClick.AddListener (() => {
        tweenPopup.Hide ();
      });
    }

    private void OnEnable () {
      tweenPopup.Show ();
      STATE.deltaDna.Rule.Enter ();
      coVisibleTimer = StartCoroutine (VisibleTimer ());
    }

    private void OnDisable () {
      // Exit is reported only when a timer was started, so it pairs with the Enter in OnEnable.
      if (coVisibleTimer != null) {
        STATE.deltaDna.Rule.Exit (secondsVisible);
        StopCoroutine (coVisibleTimer);
        coVisibleTimer = null;
      }
    }

    /// <summary>
    /// Only whole seconds are counted: closing after 3.7 seconds reports 3.
    /// </summary>
    private IEnumerator VisibleTimer () {
      secondsVisible = 0;
      while (true) {
        yield return new WaitForSeconds (1);
        ++secondsVisible;
      }
    }
  }
}
