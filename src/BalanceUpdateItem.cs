/*
 * Shows one balance-change card: it fades and scales in when enabled and fades out on Close.
 * SetData picks which text and icon groups are visible from the signs of the chips and diamonds
 * values. Close sends the viewed confirmation as the fade starts and raises the static
 * OnItemClosed event when it ends. The card never destroys itself; whoever listens to the event
 * removes it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BalanceUpdateItem : MonoBehaviour {
  public CanvasGroup cg;
  public RectTransform transform;
  public AnimationCurve curveFadeBg;

  [Space]
  [Header ("Add")]
  public Text txtValueSingle;
  public GameObject valueDouble;
  public Text txtChips;
  public Text txtDiamonds;
  public Image imgValue;
  public Sprite sprChips;
  public Sprite sprDiamonds;
  public Sprite sprChipsDiamonds;
  
  [Space]
  [Header ("Reduce")]
  public GameObject gChips;
  public GameObject gSpacer;
  public GameObject gDiamonds;

  private string id;
  public static event Action<BalanceUpdateItem> OnItemClosed;
  public float durationFade = .2f;
  
  private void OnEnable () {
    Show ();
  }

  private void Show () {
    // Fade in
    cg.DOFade (1, durationFade).SetEase (curveFadeBg);

    // Scale in
    transform.localScale = Vector2.zero;
    transform.DOScale (Vector3.one, durationFade).SetEase (Ease.OutQuad);
  }
  
  /// <summary>
  /// Close only fades; the OnItemClosed listener is expected to destroy the object.
  /// </summary>
  public void Close () {
    cg.DOFade (0, durationFade)
    .OnStart (() => {
      // Send feedback command
      ViewBalance ();
    })
    .OnComplete (() => {
      if (OnItemClosed != null) {
        OnItemClosed (this);
      }
    });
  }

  public void SetData (string id, long chips, long diamonds) {
    this.id = id;
    var SetLocal = nModule.Game.STATE.localization.actionGetText;

    // Any negative value marks a reduce card. Example: chips -500, diamonds -3 gives both flags
    // true and shows all three reduce groups; chips 200, diamonds 0 gives both false and takes the
    // single-value branch.
    bool isTypeDouble = chips < 0 || diamonds < 0;
    bool isValueDouble = isTypeDouble ? (chips < 0 && diamonds < 0) : (chips > 0 && diamonds > 0);

    // With chips 0 or negative, the single value and currency label fall back to diamonds.
    long valueSingle = chips > 0 ? chips : diamonds;
    string currency = chips > 0 ? SetLocal("TxtChips") : SetLocal("TxtDiamonds");

    if (txtValueSingle != null) {
      txtValueSingle.gameObject.SetActive (!isValueDouble);
    }

    valueDouble.SetActive (isValueDouble);

    if (imgValue != null) {
      imgValue.sprite = isValueDouble ? sprChipsDiamonds : (chips > 0 ? sprChips : sprDiamonds);
    }

    txtChips.text = Utilz.SetCommas (Math.Abs (chips));
    txtDiamonds.text = Utilz.SetCommas (Math.Abs (diamonds));

    if (isValueDouble) {
      if (isTypeDouble) {
        gChips.SetActive (true);
        gSpacer.SetActive (true);
        gDiamonds.SetActive (true);
      }
    } else {
      if (isTypeDouble) {
        valueDouble.SetActive (true);
        gChips.SetActive (chips != 0);
        gDiamonds.SetActive (diamonds != 0);
        gSpacer.SetActive (chips != 0 && diamonds != 0);
      } else {
        // Drops the last character of the localized currency label before it is appended to the
        // formatted value.
        currency = currency.Substring (0, (currency.Length - 1));
        txtValueSingle.text = Utilz.SetCommas (valueSingle)+ " " + currency;
      }
    }
  }
  
  /// <summary>
  /// An empty id sends nothing, so a card created with an empty id never confirms a view.
  /// </summary>
  public void ViewBalance () {
    if (!string.IsNullOrEmpty (id)) {
      // Send feedback command
      new nModule.nBackend.SocketRequestBalanceUpdateViewed (id).Send ();
    }
  }
}
