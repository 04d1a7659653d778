/*
 * Fills one store entry in the dialog: localized labels, a currency icon picked by position, the
 * special-offer and bonus displays, the localized price, and a buy action. The amount shown
 * depends on bonus_percent. With a bonus, both the base purse amount and the total are shown, and
 * without one only the base amount appears in a separate text.
 */
namespace nModule.nView
{
  using UnityEngine;
  using UnityEngine.UI;

  public class ModuleDialogStoreItem : MonoBehaviour
  {
    public Text txtValue;
    public Text txtValueBonus;
    public Text txtValueNoBonus;
    public Text txtBonus;
    public Text txtPrice;
    public GameObject specialOffer;
    public GameObject animSpecialBtnBuy;
    public GameObject bonusRibbon;
    public Text txtBest;
    public Text txtPopular;
    public Button btnBuy;
    public GameObject[] icoChips;
    public GameObject[] icoDiamonds;

    public void SetData(nBackend.Payload.StoreItem storeItem, bool isChips, int index)
    {
      txtBest.text = Game.STATE.localization.actionGetText("txtBestValue");
      txtPopular.text = Game.STATE.localization.actionGetText("txtMostPopular");
      // Only the icon at index in the array for the item's currency is activated, and all icons in
      // the other array are turned off. For a chips item with index 1, only icoChips[1] is shown.
      // If index is past the array's end, no icon shows.
      for (int i = 0; i < icoChips.Length; i++)
      {
        icoChips[i].SetActive(isChips ? i == index : false);
      }
      for (int i = 0; i < icoDiamonds.Length; i++)
      {
        icoDiamonds[i].SetActive(isChips ? false : i == index);
      }

      // txtBest and txtPopular are set only in this branch. When neither flag is true, their own
      // active state is left as it was.
      if (storeItem.data.best_value || storeItem.data.most_popular)
      {
        specialOffer.SetActive(true);
        animSpecialBtnBuy.SetActive(true);
        txtBest.gameObject.SetActive(storeItem.data.best_value);
        txtPopular.gameObject.SetActive(storeItem.data.most_popular);
      }
      else
      {
        specialOffer.SetActive(false);
        animSpecialBtnBuy.SetActive(false);
      }

      // With bonus_percent 20, the ribbon reads "+20%". txtValue shows the purse amount and
      // txtValueBonus shows chips_total or diamonds_total. A value of 0 or below uses the single
      // no-bonus text instead.
      if (storeItem.data.bonus_percent > 0)
      {
        bonusRibbon.SetActive(true);
        txtBonus.text = "+" + storeItem.data.bonus_percent + "%";
        txtValueNoBonus.gameObject.SetActive(false);
        txtValue.gameObject.SetActive(true);
        txtValue.text = isChips ? Utilz.SetCommas(storeItem.purse.chips) : Utilz.SetCommas(storeItem.purse.diamonds);
        txtValueBonus.gameObject.SetActive(true);
        txtValueBonus.text = isChips ? Utilz.SetCommas(storeItem.data.chips_total) : Utilz.SetCommas(storeItem.data.diamonds_total);
      }
      else
      {
        bonusRibbon.SetActive(false);
        txtValue.gameObject.SetActive(false);
        txtValueBonus.gameObject.SetActive(false);
        txtValueNoBonus.gameObject.SetActive(true);
        txtValueNoBonus.text = isChips ? Utilz.SetCommas(storeItem.purse.chips) : Utilz.SetCommas(storeItem.purse.diamonds);
      }

      txtPrice.text = Game.STATE.store.module.GetLocalizedPriceString(storeItem.itemId);

      // The closure captures this storeItem, so a click buys the entry this item was built from.
      btnBuy.onClick.AddListener(() =>
      {
        Game.STATE.store.module.Buy(storeItem);
      });
    }
  }
}
