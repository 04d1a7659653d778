/*
 * One row of the welcome offer. It shows the chip and diamond totals with localized suffixes, a
 * doubled "old" price beside the real price, and a buy button bound to the row's store item. The
 * last item is kept so that enabling the row again redraws it with current texts and prices.
 */
using static nModule.Game;
using nModule.nBackend;
using static nModule.nBackend.Payload;
using UnityEngine;
using UnityEngine.UI;

public class ModuleDialogWelcomeOfferItem : MonoBehaviour
{
    public Text txtChips;
    public Text txtDiamonds;
    public Text txtPriceOld;
    public Text txtPrice;
    public Button btnBuy;

    private StoreItem data;

    private void Awake()
    {
        // The texts start blank until SetData supplies an item.
        txtPrice.text = txtPriceOld.text = txtDiamonds.text = txtChips.text = string.Empty;
    }

    private void OnEnable()
    {
        // Re-enabling redraws from the stored item. Before the first SetData there is nothing to
        // draw.
        if (data != null)
        {
            SetData(data);
        }
    }

    public void SetData(StoreItem item)
    {
        var LOC = STATE.localization.actionGetText;

        data = item;
        // The suffix is a leading space plus the localized text minus its last character. For a
        // localized "abc" it becomes " ab".
        var chips = " " + LOC("TxtChips");
        chips = chips.Substring(0, chips.Length - 1);
        var diamonds = " " + LOC("TxtDiamonds");
        diamonds = diamonds.Substring(0, diamonds.Length - 1);
        txtChips.text = Utilz.SetCommas(item.data.chips_total) + chips;
        txtDiamonds.text = Utilz.SetCommas(item.data.diamonds_total) + diamonds;
        txtPriceOld.text = STATE.store.module.GetLocalizedPriceDoubled(item.itemId);
        txtPrice.text = STATE.store.module.GetLocalizedPriceString(item.itemId);

        // Clearing first keeps exactly one buy handler, bound to the current item, across repeated
        // SetData calls.
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(() => { STATE.store.module.Buy(item); });
    }
}
