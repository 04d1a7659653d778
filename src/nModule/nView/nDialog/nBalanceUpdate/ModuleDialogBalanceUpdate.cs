/*
 * Queues balance-change cards: each updateBalance trigger makes the dialog visible and builds one
 * or two cards from the state's id, chips and diamonds. Only the first queued card is active and
 * later ones wait hidden. A closed card, whether from its own Close or a background tap, is
 * destroyed in OnItemClosed, which then reveals another card or hides the popup when none remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView.nDialog.nBalanceUpdate {
  public class ModuleDialogBalanceUpdate : ModuleVisible<nState.State.View.Dialog.BalanceUpdate> {
    public TweenPopup tweenPopup;
    public Button btnBgClose;

    public GameObject prefabAdd;
    public GameObject prefabReduce;

    /// <summary>
    /// Maps each card to itself, so it works as a set of cards.
    /// </summary>
    private Dictionary<BalanceUpdateItem, BalanceUpdateItem> items;
    private BalanceUpdateItem itemLast;

    protected override void OnRegister() {
      BindState (STATE.VIEW.DIALOG.balanceUpdate);

      Ready (false);

      state.visible.Watch (visible => {
        if (visible) {
          tweenPopup.Show ();
        }
      });

      state.updateBalance.Watch (() => {
        state.visible.val = true;
        UpdateBalance (state.id, state.chips, state.diamonds);
      });
    }

    private void Awake () {
      // Static event: every card of any dialog reports here, until OnDestroy unsubscribes.
      BalanceUpdateItem.OnItemClosed += OnItemClosed;

      tweenPopup.OnHide.AddListener (() => {
        HideView ();
      });
      
      btnBgClose.onClick.AddListener (() => {
        // Background tap closes the card on screen without fading it or sending its viewed
        // confirmation.
        if (itemLast != null) {
          OnItemClosed (itemLast);
        }
      });
    }

    private void UpdateBalance (string id, long chips, long diamonds) {
      if (items == null) {
        items = new Dictionary<BalanceUpdateItem, BalanceUpdateItem> ();
      }

      // Mathf.Sign returns 1 for zero, so 500 and 0 make one card, while -500 and 0 split and
      // build only the chips card. For 300 chips and -2 diamonds the chips card gets an empty id,
      // leaving the diamond card to send the viewed confirmation.
      if (Mathf.Sign (chips) != Mathf.Sign (diamonds)) {
        if (chips != 0) {
          var item = Add (chips > 0 ? prefabAdd : prefabReduce, diamonds == 0 ? id : string.Empty, chips, 0);
          item.gameObject.name = "Item_" + id;
        }

        if (diamonds != 0) {
          var item = Add (diamonds > 0 ? prefabAdd : prefabReduce, id, 0, diamonds);
          item.gameObject.name = "ItemSplit_" + id;
        }
      } else {
        // With both values zero, the reduce prefab is chosen.
        var item = Add (chips > 0 || diamonds > 0 ? prefabAdd : prefabReduce, id, chips, diamonds);
        item.gameObject.name = "Item_" + id;
      }
    }

    private GameObject Add (GameObject prefab, string id, long chips, long diamonds) {
      var itemView = Instantiate (prefab, transform, false).GetComponent<BalanceUpdateItem> ();
      
      // Every card after the first starts inactive until earlier cards close.
      if (items.Count > 0) {
        itemView.gameObject.SetActive (false);
      }

      // Moving the background fade to the first sibling keeps it drawn behind all cards.
      tweenPopup.imgBgFade.transform.SetAsFirstSibling ();
      itemView.SetData (id, chips, diamonds);
      items.Add (itemView, itemView);
      // itemLast is the card on screen, so a hidden card queued behind it does not replace it.
      if (items.Count == 1) {
        itemLast = itemView;
      }
      return itemView.gameObject;
    }

    private void OnItemClosed (BalanceUpdateItem item) {
      Destroy (items[item].gameObject);
      items.Remove (item);
      var arrayItems = System.Linq.Enumerable.ToArray (items);
      
      if (items.Count > 0) {
        // The next visible card is the final entry of the dictionary's enumeration.
        itemLast = items.Count > 0 ? arrayItems[arrayItems.Length - 1].Value : null;
        
        if (itemLast != null) {
          itemLast.gameObject.SetActive (true);
        }
      } else {
        tweenPopup.Hide ();
      }
    }

    private void OnDestroy () {
      BalanceUpdateItem.OnItemClosed -= OnItemClosed;
    }
  }
}
