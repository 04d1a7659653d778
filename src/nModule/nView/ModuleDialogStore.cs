/*
 * Runs the store dialog with two tabs, one for chips and one for diamonds. The showChips and
 * showDiamonds state events pick the tab and call ShowView. Once the store module reports
 * initialized, SetData builds one item per store entry for each currency into two containers and
 * collects their buy buttons, which the blockBuyButtons state then enables or disables together.
 * On enable the popup plays, a per-second timer starts, and the dialog shows the chosen tab, the
 * store error message or the loading animation. Closing goes through the popup's Hide, which
 * triggers a purse update before hiding and calls HideView afterwards.
 */
namespace nModule.nView
{
  using DG.Tweening;
  using StoreError = nState.State.StoreError;
  using static nState.State.View.Dialog;
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;

  public class ModuleDialogStore : ModuleVisible<Store>
  {
    public Button btnClose;
    public Button btnBgClose;
    public Button btnDiamonds;
    public Button btnChips;
    public Text txtRibbon;
    public GameObject animLoading;
    public GameObject info;
    public Text infoText;
    public Transform containerChips;
    public Transform containerDiamonds;
    public GameObject itemPrefab;
    public TweenPopup tweenPopup;
    /// <summary>
    /// Holds the buy buttons from the current SetData build, so the blockBuyButtons watcher reaches
    /// only items that still exist.
    /// </summary>
    private List<Button> buyButtons;
    private bool isShowChips;
    /// <summary>
    /// The ribbon's original colour with full alpha. FadeText fades back to it after each text
    /// swap.
    /// </summary>
    private Color ribbonTxtColor;
    private int secondsVisible;
    private Coroutine coVisibleTimer;

    protected override void OnRegister()
    {
      BindState(STATE.VIEW.DIALOG.store);
      Ready(false);
      state.showChips.Watch(() =>
      {
        isShowChips = true;
        ShowView();
      });
      state.showDiamonds.Watch(() =>
      {
        isShowChips = false;
        ShowView();
      });
      // The colour is saved before alpha is set to 0, so the ribbon stays invisible until the
      // first FadeText brings it back.
      ribbonTxtColor = txtRibbon.color;
      txtRibbon.color = new Color(txtRibbon.color.r, txtRibbon.color.g, txtRibbon.color.b, 0);
    }

    void Awake()
    {
      tweenPopup.OnHideBefore.AddListener(() =>
      {
        STATE.VIEW.PANEL.profile.updatePurseFancy.Trigger();
      });
      tweenPopup.OnHide.AddListener(HideView);
      btnClose.onClick.AddListener(tweenPopup.Hide);
      btnBgClose.onClick.AddListener(tweenPopup.Hide);
      btnChips.onClick.AddListener(ShowStoreChips);
      btnDiamonds.onClick.AddListener(ShowStoreDiamonds);

      Utilz.ClearContainer(containerChips.transform);
      Utilz.ClearContainer(containerDiamonds.transform);

      buyButtons = new List<Button>();

      // SetData fills buyButtons later, so the watcher loops over whatever list is current when
      // the block value changes.
      state.blockBuyButtons.Watch((block) =>
      {
        foreach (var btnBuy in buyButtons)
        {
          btnBuy.interactable = !block;
        }
      });
      STATE.store.isInitialized.Watch(true, (isInitialized) =>
      {
        if (isInitialized)
        {
          SetData();
        }
      });
      STATE.store.error.WatchOneTime(ShowError);
    }

    void OnEnable()
    {
      tweenPopup.Show();
      // The coroutine handle is kept so that OnDisable can tell whether a timer is running before
      // it reports the visible time.
      coVisibleTimer = StartCoroutine(VisibleTimer());
      STATE.deltaDna.Store.PanelShow();

      info.SetActive(false);
      animLoading.SetActive(false);
      containerChips.gameObject.SetActive(false);
      containerDiamonds.gameObject.SetActive(false);
      // Exactly one display path is chosen: an initialized store shows the last requested tab, a
      // known error shows the message, and otherwise the loading animation shows until SetData or
      // ShowError replaces it.
      if (STATE.store.isInitialized.val)
      {
        if (isShowChips)
        {
          ShowStoreChips();
        }
        else
        {
          ShowStoreDiamonds();
        }
      }
      else if (STATE.store.error.val != StoreError.none)
      {
        ShowError(STATE.store.error.val);
      }
      else
      {
        animLoading.SetActive(true);
      }
    }

    void OnDisable()
    {
      // A null check means PanelHide is reported only once per enable, with secondsVisible counted
      // in whole seconds. For example, 2.7 seconds on screen reports 2.
      if (coVisibleTimer != null)
      {
        STATE.deltaDna.Store.PanelHide(secondsVisible);
        StopCoroutine(coVisibleTimer);
        coVisibleTimer = null;
      }
    }

    private void SetData()
    {
      // Both containers and the button list are cleared first, so a repeated initialization
      // rebuilds the items instead of appending duplicates.
      buyButtons.Clear();
      Utilz.ClearContainer(containerChips.transform);
      Utilz.ClearContainer(containerDiamonds.transform);
      // The loop index goes to the item, which uses it to pick its icon. The third chips entry,
      // for example, gets i = 2.
      var chipsItems = STATE.store.module.GetStoreItemArray(true);
      for (var i = 0; i < chipsItems.Length; i++)
      {
        var go = Instantiate(itemPrefab);
        go.transform.SetParent(containerChips);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        var item = go.GetComponent<ModuleDialogStoreItem>();
        item.SetData(chipsItems[i], true, i);
        buyButtons.Add(item.btnBuy);
      }
      var diamondsItems = STATE.store.module.GetStoreItemArray(false);
      for (var i = 0; i < diamondsItems.Length; i++)
      {
        var go = Instantiate(itemPrefab);
        go.transform.SetParent(containerDiamonds);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        var item = go.GetComponent<ModuleDialogStoreItem>();
        item.SetData(diamondsItems[i], false, i);
        buyButtons.Add(item.btnBuy);
      }
      if (isShowChips)
      {
        ShowStoreChips();
      }
      else
      {
        ShowStoreDiamonds();
      }
    }

    private void ShowError(StoreError error)
    {
      info.SetActive(true);
      animLoading.SetActive(false);
      // The message depends only on the platform: Android uses the Google Play text and every
      // other platform uses the App Store text.
      var txtId = Utilz.GetPlatform() == GamePlatform.ANDROID ? "txtUnavailableGooglePlay" : "txtUnavailableAppStore";
      infoText.text = STATE.localization.actionGetText(txtId);
      switch (error)
      {
        case StoreError.AppNotKnown:
        case StoreError.NoProductsAvailable:
          break;
        case StoreError.PurchasingUnavailable:
          break;
      }
    }

    private IEnumerator VisibleTimer()
    {
      secondsVisible = 0;
      while (true)
      {
        // The counter rises once per full second. It runs until OnDisable stops it, and the next
        // enable resets it to 0.
        yield return new WaitForSeconds(1);
        secondsVisible++;
      }
    }

    private void ShowStoreDiamonds()
    {
      btnChips.interactable = true;
      btnDiamonds.interactable = false;
      containerChips.gameObject.SetActive(false);
      containerDiamonds.gameObject.SetActive(true);
      animLoading.SetActive(false);
      FadeText(txtRibbon, STATE.localization.actionGetText("TxtPaywallRibbon"), .5f);
      RefreshButtonStates();
    }

    private void ShowStoreChips()
    {
      btnChips.interactable = false;
      btnDiamonds.interactable = true;
      containerChips.gameObject.SetActive(true);
      containerDiamonds.gameObject.SetActive(false);
      animLoading.SetActive(false);
      FadeText(txtRibbon, STATE.localization.actionGetText("TxtStoreMoreChips"), .5f);
      RefreshButtonStates();
    }

    /// <summary>
    /// Each tab button's GameObject is switched off and on again in the same call, which reruns the
    /// Unity disable and enable callbacks of its components after the interactable change.
    /// </summary>
    private void RefreshButtonStates()
    {
      btnChips.gameObject.SetActive(false);
      btnChips.gameObject.SetActive(true);
      btnDiamonds.gameObject.SetActive(false);
      btnDiamonds.gameObject.SetActive(true);
    }

    private void FadeText(Text txtItem, string txt, float duration)
    {
      // The ribbon fades to alpha 0 over the duration, and its text is swapped only when the
      // fade-out ends. It then tweens back to ribbonTxtColor in half the time, so .5 gives 0.5s
      // out and 0.25s in.
      DG.Tweening.DOTween.Sequence()
        .Append(txtItem.DOFade(0, duration).OnComplete(() => txtItem.text = txt))
        .Append(txtItem.DOColor(ribbonTxtColor, duration / 2));
    }
  }
}
