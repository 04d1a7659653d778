/*
 * Runs a rename dialog with four popups (warning, error, waiting time, confirm), and HidePopups
 * keeps only one of them visible at a time. On enable it compares the rename end date with the app
 * clock and shows either the warning or a countdown. Proceed reads a name from editor input or a
 * polled touch keyboard. IsValid stores errorMsg and errorChars, and ShowError then displays them.
 * Confirm sends the profile update with nameNew and hides the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModuleDialogRename : nModule.nView.ModuleDialog<nState.State.View.Dialog.Rename> {
  [Header ("Warning")]
  public GameObject popupWarning;
  public Button btnProceed;

  [Header ("Error")]
  public GameObject popupError;
  public Button btnErrorOk;
  public Text txtError;
  public Text txtErrorDetails;

  [Header ("Error days")]
  public GameObject popupErrorDays;
  public Text txtErrorDays;

  [Header ("Confirm")]
  public GameObject popupConfirmAsk;
  public Text txtConfirmName;
  public Button btnConfirmCancel;
  public Button btnConfirmOk;

  private string nameNew;
  private TweenPopup activePopup;
  private string errorMsg = string.Empty;
  private List<string> errorChars = new List<string> ();
  private TouchScreenKeyboard keyboard;
  private Coroutine coTimer;

  private Func<string, string> SetLocal;

  protected override void OnRegister () {
    BindState (STATE.VIEW.DIALOG.rename);

    Ready (false);

    SetLocal = STATE.localization.actionGetText;

    btnProceed.onClick.AddListener (OnRename);
    btnErrorOk.onClick.AddListener (ShowWarning);
    btnConfirmCancel.onClick.AddListener (ShowWarning);
    
    btnConfirmOk.onClick.AddListener (() => {
      SaveName (nameNew);
    });
  }

  protected override void OnEnable () {
    HidePopups ();
    
    // endDate is a unix timestamp; renaming is offered only once it lies in the past.
    if (Utilz.UnixTimeStampToDateTime (state.endDate.val).Ticks < STATE.app.pTimeNow.val.Ticks) {
      ShowWarning ();
    } else {
      ShowErrorTime ();
    }
  }

  private void ShowWarning () {
    HidePopups ();
    popupWarning.SetActive (true);
  }

  private void ShowError () {
    txtError.text = errorMsg;

    if (errorChars.Count > 0) {
      txtErrorDetails.text = string.Join (",", errorChars.ToArray ());
      txtErrorDetails.gameObject.SetActive (true);
    } else {
      txtErrorDetails.gameObject.SetActive (false);
    }

    // ShowErrorTime starts the countdown and then ShowError hides its popup again. The countdown
    // keeps running, and when it ends it calls ShowWarning, which replaces the error popup.
    if (state.endDate.val > 0) {
      ShowErrorTime ();
    }

    HidePopups ();
    popupError.SetActive (true);
  }

  private void ShowErrorTime () {
    state.visible.val = true;
    HidePopups ();

    // Stopping an older countdown keeps a single coroutine writing txtErrorDays. It runs on the
    // coroutinator's MonoBehaviour, not on this dialog.
    if (coTimer != null) {
      STATE.coroutinator.mono.StopCoroutine (coTimer);
      coTimer = null;
    }

    coTimer = STATE.coroutinator.mono.StartCoroutine (CR_UpdateTimer ());
    popupErrorDays.SetActive (true);
  }

  private void ShowConfirmAsk () {
    txtConfirmName.text = nameNew;
    HidePopups ();
    popupConfirmAsk.SetActive (true);
  }

  private void OnRename () {

    // In the editor the confirm popup opens at once with the name hidden. It appears only after
    // valid input that differs from the current name; the same name returns to the warning.
    if (Application.isEditor) {
      popupWarning.SetActive (false);
      popupConfirmAsk.SetActive (true);
      txtConfirmName.gameObject.SetActive (false);

      Utilz.EditorInput (new Vector2 (0, -20), (inpResult) => {
        if (IsValid (inpResult)) {
          if (STATE.CONT.profile.person.Name != inpResult) {
            nameNew = inpResult;
            txtConfirmName.text = nameNew;
            txtConfirmName.gameObject.SetActive (true);
          } else {
            ShowWarning ();
          }
        } else {
          ShowError ();
        }
      });
    } else {
      // The null check stops a second keyboard and polling coroutine from starting while one is
      // open.
      if (keyboard == null) {
        keyboard = TouchScreenKeyboard.Open (STATE.CONT.profile.person.Name, TouchScreenKeyboardType.NamePhonePad);
        STATE.coroutinator.mono.StartCoroutine (GetInput ());
      }
    }
  }

  /// <summary>
  /// Every character that is not a letter, digit or underscore is collected, and spaces are listed
  /// as "space". Length is checked after Trim, and the short and long errors take precedence and
  /// clear the character list. Example: " ab" trims to length 2, giving the short error with no
  /// details; "a!b c" gives the character error "!,space".
  /// </summary>
  private bool IsValid (string name) {
    bool result = false;
    List<string> errorsInName = new List<string> (0);

    foreach (char c in name) {
      if (!Char.IsLetterOrDigit (c) && (c != '_')) {
        if (c == ' ') {
          errorsInName.Add ("space");
        } else {
          errorsInName.Add (c.ToString ());
        }
      }
    }

    name = name.Trim ();

    if (name.Length < 3) {
      errorMsg = SetLocal ("TxtRenameErrorShort") + "\n" + SetLocal ("TxtRenameLimit");
      errorChars.Clear ();
    } else if (name.Length > 15) {
      errorMsg = SetLocal ("TxtRenameErrorLong") + "\n" + SetLocal ("TxtRenameLimit");
      errorChars.Clear ();
    } else if (errorsInName.Count > 0) {
      errorMsg = SetLocal ("TxtRenameErrorChars");
      errorChars = errorsInName;
    } else {
      errorMsg = string.Empty;
      errorChars.Clear ();
      result = true;
    }

    return result;
  }

  /// <summary>
  /// The request uses the nameNew field, not the parameter; the confirm button passes the same
  /// value.
  /// </summary>
  private void SaveName (string name) {
    new nModule.nBackend.SocketRequestPlayerUpdateProfileAsk (nameNew).Send ();
    HideView ();
  }

  private void HidePopups () {
    popupWarning.SetActive (false);
    popupError.SetActive (false);
    popupErrorDays.SetActive (false);
    popupConfirmAsk.SetActive (false);
  }

  private IEnumerator GetInput () {
    while (true) {
      // Polled once per frame. An unchanged name closes the keyboard without changing popups.
      // Clearing keyboard lets OnRename open a new one.
      if (keyboard.done) {
        if (keyboard.text != STATE.CONT.profile.person.Name) {
          string name = keyboard.text;

          if (IsValid (name)) {
            nameNew = name;
            ShowConfirmAsk ();
          } else {
            ShowError ();
          }
        }

        keyboard = null;
        yield break;
      } else if (keyboard.wasCanceled) {
        keyboard = null;
        yield break;
      }

      yield return null;
    }
  }

  /// <summary>
  /// Remaining time is computed once from the clock and then reduced by one second per loop instead
  /// of being re-read. Example: 1 day 5 hours has Days 1, which is not above 1, so it shows "29"
  /// hours.
  /// </summary>
  private IEnumerator CR_UpdateTimer () {
    string timeLeft = string.Empty;
    long ticks = Utilz.UnixTimeStampToDateTime (state.endDate.val).Ticks - STATE.app.pTimeNow.val.Ticks;
    var timer = new TimeSpan (ticks);
    var second = new TimeSpan (0, 0, 1);

    while (timer.TotalSeconds > 0) {
      timeLeft = timer.Days > 1 ? (timer.Days + SetLocal ("TxtMoreDays")) : (timer.TotalHours > 1 ? ((int) timer.TotalHours + " " + SetLocal ("TxtMoreHours")) : SetLocal ("TxtLessHour") + ".");
      txtErrorDays.text = SetLocal ("txtPleaseWait") + " " + timeLeft;
      yield return new WaitForSeconds (1);
      timer -= second;
    }

    // When time runs out the dialog returns to the warning and releases its own coroutine handle.
    txtErrorDays.text = SetLocal ("txtPleaseWait") + ".";
    ShowWarning ();

    if (coTimer != null) {
      STATE.coroutinator.mono.StopCoroutine (coTimer);
      coTimer = null;
    }
  }
}
