/*
 * Reports store panel visits, purchase outcomes and completed purchases to DeltaDNA. Purchase
 * success, failure and cancel share a builder that attaches the converted real-money cost,
 * currency, item id and bonus percent, plus room and dealer when a baccarat room is open.
 * Transaction turns a completed purchase into a DeltaDNA Transaction. It first decides what was
 * bought: a private-room key, a chips-and-diamonds bundle or a single currency. It then adds the
 * real-currency side, a fixed USD price looked up by SKU and any bonus amounts, and finally the
 * store receipt in the form each platform expects.
 */
using System.Collections.Generic;
using DeltaDNA;
using static nModule.nBackend.Payload;
using nModule.nStore;
using UnityEngine;
using UnityEngine.Purchasing;
using Product = UnityEngine.Purchasing.Product;

namespace nModule.nDeltaDna
{
    public class DnaEventStore : DnaEvent
    {
        public void PanelHide(int panelVisibleSeconds)
        {
            Send(new GameEvent("storePanelHide")
                .AddParam("totalSeconds", panelVisibleSeconds));
        }

        public void PanelShow()
        {
            Send(new GameEvent("storePanelShow"));
        }

        public void PurchaseSuccess(StoreItem item, Product product)
        {
            // Success reports the bought totals. Failure and cancel report the same totals under
            // chipFailedAmount and diamondFailedAmount, and failure also adds the error text.
            Send(Purchase("storePurchaseSuccess", item, product)
                .AddParam("chipBoughtAmount", item.data.chips_total)
                .AddParam("diamondBoughtAmount", item.data.diamonds_total));
        }

        public void PurchaseFail(StoreItem item, Product product, string error)
        {
            Send(Purchase("storePurchaseFail", item, product)
                .AddParam("chipFailedAmount", item.data.chips_total)
                .AddParam("diamondFailedAmount", item.data.diamonds_total)
                .AddParam("error", error));
        }

        public void PurchaseCancel(StoreItem item, Product product)
        {
            Send(Purchase("storePurchaseCancel", item, product)
                .AddParam("chipFailedAmount", item.data.chips_total)
                .AddParam("diamondFailedAmount", item.data.diamonds_total));
        }

        private GameEvent Purchase(string name, StoreItem item, Product product)
        {
            // The store's localized price is converted with DeltaDNA's ConvertCurrency for the
            // product's ISO currency code and sent as costInt.
            var realCurrencyAmount = DeltaDNA.Product<DeltaDNA.Product>.ConvertCurrency(product.metadata.isoCurrencyCode,
                product.metadata.localizedPrice);
            GameEvent gameEvent = new GameEvent(name)
                .AddParam("costInt", realCurrencyAmount)
                .AddParam("currency", product.metadata.isoCurrencyCode)
                .AddParam("itemId", item.itemId)
                .AddParam("percent", item.data.bonus_percent);
            
            // Room fields are added only when a room and its data exist, so purchases made outside
            // a room are still reported.
            if (Game.Stats.RoomBaccarat != null && Game.Stats.RoomBaccarat.RoomData != null)
            {
                gameEvent.AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                    .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId);
            }
            
            return gameEvent;
        }
        
        private static Dictionary<string, int> po;

    /// <summary>
    /// isPrivateRoom takes precedence over isItemSpecial; only when neither is set does the item's
    /// own currency decide the type.
    /// </summary>
    public void Transaction(StoreItem item, Product product, bool isPrivateRoom, bool isItemSpecial)
        {
            int amount = 0;
            string currencyType = string.Empty;
            DeltaDNA.Product item_base;
            if (isPrivateRoom)
            {
                // A private-room purchase is recorded as one "private key" item of type KEYS,
                // whatever the store item contains.
                currencyType = "KEYS";
                amount = 1;
    
                item_base = new DeltaDNA.Product()
                    .AddItem("private key", "KEYS", 1);
            }
            else if(isItemSpecial)
            {
                // A special item grants both currencies, so both chips_total and diamonds_total
                // are added and amount stays 0; the BOTH branch below reads the totals directly.
                currencyType = "BOTH";

                item_base = new DeltaDNA.Product()
                    .AddVirtualCurrency("CHIPS", "PREMIUM", item.data.chips_total);
                item_base.AddVirtualCurrency("DIAMONDS", "PREMIUM", item.data.diamonds_total);
            }
            else
            {
                // Chips are chosen when chips_total is positive; otherwise the item is treated as
                // diamonds. For example, chips_total 0 and diamonds_total 5000 gives DIAMONDS with
                // amount 5000.
                currencyType = item.data.chips_total > 0 ? "CHIPS" : "DIAMONDS";
                amount = item.data.chips_total > 0 ? item.data.chips_total : item.data.diamonds_total;
 
                item_base = new DeltaDNA.Product()
                    .AddVirtualCurrency(currencyType, "PREMIUM", amount);
            }

            var realCurrencyAmount = DeltaDNA.Product<DeltaDNA.Product>.ConvertCurrency(product.metadata.isoCurrencyCode,
                product.metadata.localizedPrice);
            DeltaDNA.Product realCurrency =
                new DeltaDNA.Product().SetRealCurrency(product.metadata.isoCurrencyCode, realCurrencyAmount);

            // The transaction name joins the currency type, e.g. "BUYING CHIPS" or "BUYING BOTH".
            // item_base is passed as what was received and the real-currency product as what was
            // spent.
            DeltaDNA.Transaction transaction =
                new DeltaDNA.Transaction("BUYING " + currencyType, "PURCHASE", item_base, realCurrency);
            transaction.SetTransactionId(product.transactionID);
            transaction.SetProductId(item.data.sku);
            transaction.SetServer(Game.STATE.app.store);
            transaction.AddParam("paymentCountry", Game.STATE.app.storeCountry);

            // fixedUsdPrice is a fixed price per SKU, independent of the store's localized price.
            // A private room is always 99.99, and an SKU not listed below stays at 0.
            float fixedUsdPrice = 0f;
            if (isPrivateRoom)
            {
                fixedUsdPrice = 99.99f;
            }
            else
            {
                switch (item.data.sku)
                {
                    case "1000_diamond":
                        fixedUsdPrice = 0.99f;
                        break;
                    case "10000_chip":
                        fixedUsdPrice = 0.99f;
                        break;
                    case "5000_diamond":
                        fixedUsdPrice = 4.99f;
                        break;
                    case "50000_chip":
                        fixedUsdPrice = 4.99f;
                        break;
                    case "10000_diamond":
                        fixedUsdPrice = 9.99f;
                        break;
                    case "100000_chip":
                        fixedUsdPrice = 9.99f;
                        break;
                    case "25000_diamond":
                        fixedUsdPrice = 24.99f;
                        break;
                    case "250000_chip":
                        fixedUsdPrice = 24.99f;
                        break;
                    case "50000_diamond":
                        fixedUsdPrice = 49.99f;
                        break;
                    case "500000_chip":
                        fixedUsdPrice = 49.99f;
                        break;
                    case "100000_diamond":
                        fixedUsdPrice = 99.99f;
                        break;
                    case "1000000_chip":
                        fixedUsdPrice = 99.99f;
                        break;
                    case "welcomeoffer_small_package":
                        fixedUsdPrice = 4.99f;
                        break;
                    case "welcomeoffer_medium_package":
                        fixedUsdPrice = 9.99f;
                        break;
                    case "welcomeoffer_big_package":
                        fixedUsdPrice = 24.99f;
                        break;
                }
            }

            transaction.AddParam("fixedUsdPrice", fixedUsdPrice);

            // Price and amounts are attached per currency type; a KEYS purchase gets only
            // fixedUsdPrice.
            if (currencyType == "BOTH")
            {
                transaction.AddParam("fixedChipUsdPrice", fixedUsdPrice);
                transaction.AddParam("purchasedChipAmount", item.data.chips_total);
                transaction.AddParam("purchasedDiamondAmount", item.data.diamonds_total);
                if (item.data.bonus_percent > 0)
                {
                    // The bonus is the total minus the purse amount, e.g. chips_total 11000 with
                    // purse.chips 10000 gives 1000; it is added only when bonus_percent is
                    // positive.
                    long chipBonus = item.data.chips_total - item.purse.chips;
                    transaction.AddParam("purchasedBonusChipAmount", chipBonus);

                    long diamondBonus = item.data.diamonds_total - item.purse.diamonds;
                    transaction.AddParam("purchasedBonusDiamondAmount", diamondBonus);
                }
            }
            else if (currencyType == "CHIPS")
            {
                // Single-currency purchases report the fixed price under the currency's own key,
                // together with the amount chosen earlier.
                transaction.AddParam("fixedChipUsdPrice", fixedUsdPrice);
                transaction.AddParam("purchasedChipAmount", amount);
                if (item.data.bonus_percent > 0)
                {
                    long chipBonus = item.data.chips_total - item.purse.chips;
                    transaction.AddParam("purchasedBonusChipAmount", chipBonus);
                }
            }
            else if (currencyType == "DIAMONDS")
            {
                // Diamond purchases use fixedDiamondUsdPrice and the diamond bonus, mirroring the
                // chips branch.
                transaction.AddParam("fixedDiamondUsdPrice", fixedUsdPrice);
                transaction.AddParam("purchasedDiamondAmount", amount);
                if (item.data.bonus_percent > 0)
                {
                    long diamondBonus = item.data.diamonds_total - item.purse.diamonds;
                    transaction.AddParam("purchasedBonusDiamondAmount", diamondBonus);
                }
            }

            // As in Purchase, room fields are added only when a baccarat room and its data exist.
            if (Game.Stats.RoomBaccarat != null && Game.Stats.RoomBaccarat.RoomData != null)
            {
                transaction.AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId)
                    .AddParam("roomId", Game.Stats.RoomBaccarat.RoomData.roomId);
            }

            // product.receipt is JSON whose Payload holds the platform receipt. On Android that
            // payload is itself JSON, with the purchase data in json and its signature alongside.
            // On iPhone the payload is passed on as the receipt as is, and on other platforms no
            // receipt is attached.
            Receipt receipt = JsonUtility.FromJson<Receipt>(product.receipt);
            if (Application.platform == RuntimePlatform.Android)
            {
                ReceiptAndroidPayload androidPayload = JsonUtility.FromJson<ReceiptAndroidPayload>(receipt.Payload);
                transaction.SetReceipt(androidPayload.json);
                transaction.SetReceiptSignature(androidPayload.signature);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                transaction.SetReceipt(receipt.Payload);
            }

            Send(transaction);
        }
    }
}
