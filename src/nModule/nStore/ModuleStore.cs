/*
 * Handles in-app purchasing: after every successful auth it asks the backend over sockets for the
 * store catalogue in two pages, registers those SKUs with Unity IAP, and sends purchases to the
 * backend for validation. A real purchase runs Buy, PurchaseDelay, Unity IAP, then
 * ProcessPurchase, which takes a token from the receipt, sends it to the server and keeps the
 * product in pendingProducts under that token. The server's answer reaches PurchaseResponseOk or
 * PurchaseResponseError, which look up the token, report analytics and confirm the pending IAP
 * transaction. In the editor or with validation disabled, Buy skips the store and sends a
 * generated token itself. The receipt classes at the end mirror the nested JSON of an Android
 * receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using nState;
using nCore;
using UnityEngine;
using static nModule.nBackend.Payload;
using UnityEngine.Purchasing;
using nModule.nBackend;

namespace nModule.nStore
{
    public class ModuleStore : ModuleWithState<State.Store>, IStoreListener
    {
        /// <summary>
        /// When true, or in the editor, Buy emulates purchases, and the server reply handlers skip
        /// analytics and IAP confirmation.
        /// </summary>
        public bool disablePurchaseValidation;       

        /// <summary>
        /// Set only in OnInitialized, so null until IAP initialization succeeds, and null again
        /// after quit.
        /// </summary>
        private IStoreController controller;

        /// <summary>
        /// Main list from page 1, including the private room item; replaced on each page-1 reply
        /// and emptied after the final failed init.
        /// </summary>
        private List<StoreItem> items;
        /// <summary>
        /// Specials from page 2; null until that reply arrives.
        /// </summary>
        private List<StoreItem> itemSpecials;
        /// <summary>
        /// Built from the page-1 private key item with a freshly constructed Purse.
        /// </summary>
        private StoreItem privateRoomItem;

        /// <summary>
        /// Counts failed IAP initializations; never reset, so the retry limit covers the module's
        /// whole lifetime.
        /// </summary>
        private int initAttempts;

        /// <summary>
        /// Keyed by purchase token; an entry lives from ProcessPurchase or emulated Buy until the
        /// server's Ok or Error reply. A repeated token replaces its entry.
        /// </summary>
        private Dictionary<string, Product> pendingProducts;

        protected override void OnRegister()
        {
            BindState(STATE.store);
            STATE.store.module = this;

            pendingProducts = new Dictionary<string, Product>();

            // Module readiness does not wait for the catalogue; IAP readiness is tracked
            // separately in isInitialized.
            Ready(true);

            // On every auth: page 1 always; page 2 is asked again only once purchasing is
            // initialized, since before that ListItemResponse asks for it itself, taking the
            // reply to page 1 as the main list again.
            STATE.connection.authOk.Watch(() => {
                if (state.isInitialized.val)
                {
                    new SocketRequestStoreListItemAsk(2).Send();
                }
                else
                {
                    // Clearing readyToInit makes the next list reply be handled as page 1.
                    state.readyToInit = false;
                }

                new SocketRequestStoreListItemAsk(1).Send();
            });
        }

        // INIT UNITY PURCHASING
        private void InitUnityPurchasing()
        {
            // A fresh configuration is built on every attempt, retries included, from the current
            // lists.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.products.Clear();

            foreach (var item in items)
            {
                builder.AddProduct(item.data.sku, ProductType.Consumable);
            }

            foreach (var item in itemSpecials)
            {
                builder.AddProduct(item.data.sku, ProductType.Consumable);
            }

            if (privateRoomItem != null)
            {
                builder.AddProduct(privateRoomItem.data.sku, ProductType.Consumable);
            }

            // The result arrives later through OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        // REINIT UNITY PURCHASING
        IEnumerator ReinitUnityPurchasing()
        {
            // Realtime wait, so the retry still runs when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.2f);
            InitUnityPurchasing();
        }

        // ON APPLICATION QUIT
        void OnApplicationQuit()
        {
            controller = null;
        }

        // BUY PRIVATE ROOM
        public void BuyPrivateRoom()
        {
            Buy(privateRoomItem);
        }

        // BUY
        public void Buy(StoreItem item)
        {
            // Emulation is allowed only when neither analytics nor backend is set to production.
            if (disablePurchaseValidation || Application.isEditor)
            {
                if (STATE.deltaDna.env != nDeltaDna.ModuleDeltaDna.Environment.PROD && STATE.backend.endpoint.val != State.Endpoint.prod)
                {
                    Debug.Log("Buying EMULATION (no Store) - " + item.data.sku);

                    Product p = controller.products.WithID(item.data.sku);
                    // The "FAKE_" token plus 32 random characters becomes the pendingProducts key
                    // that the server reply is matched against.
                    string t = "FAKE_" + Utilz.RandomString(32);

                    // Buying a special closes the welcome offer and marks it done at once, before
                    // any server reply.
                    if (HasItemSpecial(item.itemId))
                    {
                        State.View.Dialog.WelcomeOffer mw = STATE.VIEW.DIALOG.welcomeOffer;
                        mw.visible.val = false;
                        mw.hideLobbyTimer.Trigger();
                        STATE.storage.welcomeOfferDone.val = true;
                    }

                    if (privateRoomItem != null && item.data.sku == privateRoomItem.data.sku)
                    {
                        new SocketRequestStorePurchasePKeyAsk(item.data.sku, t).Send();
                    }
                    else
                    {
                        new SocketRequestStorePurchaseAsk(item.data.sku, t).Send();
                    }

                    // Add, unlike the indexer used in ProcessPurchase, throws if the token is
                    // already present.
                    pendingProducts.Add(t, p);
                }
                else
                {
                    Debug.LogWarning("You can't buy without store if DeltaDNA set to PROD or Backend set to PROD.");
                }
            }
            else if (state.isInitialized.val)
            {
                Debug.Log("Buying - " + item.data.sku);

                Product p = controller.products.WithID(item.data.sku);
                if (p != null && p.availableToPurchase)
                {
                    // Both dialogs keep their buy buttons blocked until ProcessPurchase or
                    // OnPurchaseFailed releases them.
                    STATE.VIEW.DIALOG.store.blockBuyButtons.val = true;
                    STATE.VIEW.DIALOG.welcomeOffer.blockBuyButtons.val = true;

                    StartCoroutine(PurchaseDelay(p));
                }
                else
                {
                    Debug.LogWarning("[STORE] Buy: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.LogWarning("[STORE] Buy: FAIL. Not initialized.");
            }
        }

        IEnumerator PurchaseDelay(Product product)
        {
            // Scaled-time wait, so it runs longer when Time.timeScale is below 1 and stalls at 0.
            yield return new WaitForSeconds(0.2f);
            controller.InitiatePurchase(product);
        }

        // GET STORE ITEM ARRAY
        public StoreItem[] GetStoreItemArray(bool isChips)
        {
            // Keeps items with a positive chip (or diamond) count, largest first; an item holding
            // both appears in both arrays. For example, chips 500, 100, 2000 come out as 2000,
            // 500, 100.
            List<StoreItem> l = new List<StoreItem>(items.Count);

            foreach (var item in items)
            {
                if ((isChips && item.purse.chips > 0) || (!isChips && item.purse.diamonds > 0))
                {
                    l.Add(item);
                }
            }

            if (isChips)
            {
                // The negated comparison gives descending order.
                l.Sort((a, b) => -a.purse.chips.CompareTo(b.purse.chips));
            }
            else
            {
                l.Sort((a, b) => -a.purse.diamonds.CompareTo(b.purse.diamonds));
            }

            return l.ToArray();
        }

        // GET SPECIAL ITEM ARRAY
        public StoreItem[] GetSpecialItemArray()
        {
            if (itemSpecials == null) return null;

            // Sorts the stored list itself ascending by chips, so the order persists for every
            // later caller.
            itemSpecials.Sort((a, b) => a.purse.chips.CompareTo(b.purse.chips));

            return itemSpecials.ToArray();
        }

        private bool HasItemSpecial(string itemId)
        {
            foreach (var item in itemSpecials)
            {
                if (item.itemId == itemId) return true;
            }
            return false;
        }

        // GET LOCALIZED PRICE STRING BY ID
        public string GetLocalizedPriceString(string itemId)
        {
            // Goes from itemId to StoreItem to sku to the IAP product's store-formatted price.
            return controller.products.WithID(GetStoreItemById(itemId).data.sku).metadata.localizedPriceString;
        }

        public string GetLocalizedPriceDoubled(string itemId)
        {
            ProductMetadata m = controller.products.WithID(GetStoreItemById(itemId).data.sku).metadata;

            // Doubles the amount in the price string digit by digit from the right, so the currency
            // symbol, separators and decimals stay where the store put them, e.g. "$4.99" gives
            // "$9.98", "5,99 €" gives "11,98 €".
            char[] doubled = m.localizedPriceString.ToCharArray();
            int carry = 0;
            for (int i = doubled.Length - 1; i >= 0; i--)
            {
                if (doubled[i] < '0' || doubled[i] > '9') continue;
                int digit = (doubled[i] - '0') * 2 + carry;
                doubled[i] = (char)('0' + digit % 10);
                carry = digit / 10;
            }

            string price = new string(doubled);
            // A leftover carry gets a "1" inserted before the first digit: "$7.50" doubles 0 to 0,
            // 5 to 0 carry 1, 7 to 5 carry 1, giving "$5.00" plus the carry, so "$15.00".
            return carry == 0 ? price : price.Insert(price.IndexOfAny("0123456789".ToCharArray()), "1");
        }

        // GET LOCALIZED PRICE PRIVATE ROOM STRING 
        public string GetLocalizedPricePrivateRoomString()
        {
            // Before IAP is initialized a fixed string is returned instead of a store price.
            if (controller == null) return "$99.99";

            return controller.products.WithID(privateRoomItem.data.sku).metadata.localizedPriceString;
        }

        // LIST ITEM RESPONSE
        public void ListItemResponse(StoreItem[] itemsData, PKeyStoreItem itemPrivateRoom)
        {
            // First reply is the main list and private room item; the second, once readyToInit is
            // set, is the specials list, which then starts Unity IAP. A reauth before IAP is
            // initialized loads both lists again.
            if (!state.readyToInit)
            {
                // Replaces the main list, so an earlier page-1 reply is discarded.
                items = new List<StoreItem>();

                if (itemsData != null)
                {
                    foreach (var item in itemsData)
                    {
                        items.Add(item);
                    }
                }

                if (itemPrivateRoom != null)
                {
                    // The item keeps the private key itemId, while IAP registers it under its sku.
                    privateRoomItem = new StoreItem() { itemId = itemPrivateRoom.itemId, data = new StoreItemData() { sku = itemPrivateRoom.sku }, purse = new Purse() };
                    items.Add(privateRoomItem);
                }

                // Set before asking for page 2, so that reply takes the else branch.
                state.readyToInit = true;
                new SocketRequestStoreListItemAsk(2).Send();
            }
            else if (state.readyToInit)
            {
                itemSpecials = new List<StoreItem>();

                // A null page still gives an empty specials list and still starts IAP.
                if (itemsData != null) itemSpecials.AddRange(itemsData);

                // Every page-2 reply starts a new IAP initialization.
                InitUnityPurchasing();
            }
        }

        // PURCHASE RESPONSE OK
        public void PurchaseResponseOk(string id, string purchaseToken)
        {
            Debug.Log("PurchaseResponseOk (" + state.isInitialized.val + "): " + id);

            if (!state.isInitialized.val)
            {
                Debug.LogWarning("[STORE] PurchaseResponseOk: FAIL. Not initialized.");
                return;
            }

            // The token must match one stored by ProcessPurchase or the emulated Buy; unknown
            // tokens are logged and ignored.
            if (!pendingProducts.ContainsKey(purchaseToken))
            {
                Debug.LogWarning("[STORE] PurchaseResponseOk: FAIL. Cant find product in 'pendingProducts' collection.");
                return;
            }

            Product p = pendingProducts[purchaseToken];
            // Removed here, so a repeated reply for the same token hits the missing-token branch.
            pendingProducts.Remove(purchaseToken);

            // Same test Buy uses, so emulated purchases, which have no IAP transaction, skip
            // analytics and confirmation.
            bool fakePurchase = disablePurchaseValidation || Application.isEditor;
            bool isPrivateRoom = privateRoomItem != null && id == privateRoomItem.itemId;
            bool isSpecial = HasItemSpecial(id);

            if (!fakePurchase)
            {
                StoreItem item = GetStoreItemById(id);

                STATE.deltaDna.Store.Transaction(item, p, isPrivateRoom, isSpecial);
                STATE.deltaDna.Store.PurchaseSuccess(item, p);

                STATE.appsFlyer.events.SendPurchaseEvent(item, p);

                // Confirms the Pending result ProcessPurchase returned, completing the consumable
                // transaction in Unity IAP.
                controller.ConfirmPendingPurchase(p);
            }

            if (isSpecial)
            {
                STATE.storage.welcomeOfferDone.val = true; // не нужно повторно показывать эти диалоги
                STATE.VIEW.DIALOG.welcomeOffer.hideLobbyTimer.Trigger();
                STATE.VIEW.DIALOG.welcomeOffer.visible.val = false;
            }

            // The prolong event is sent only when the profile already holds a nonzero private room
            // timestamp.
            if (isPrivateRoom && STATE.CONT.profile.canCreatePrivateRoomTimestamp != 0)
            {
                STATE.deltaDna.RoomPrivate.Prolonged();
            }
        }

        // PURCHASE RESPONSE ERROR
        public void PurchaseResponseError(string id, string purchaseToken, string error)
        {
            Debug.Log("PurchaseResponseError (" + state.isInitialized.val + "): " + id + " - " + error);

            if (!state.isInitialized.val)
            {
                Debug.LogWarning("[STORE] PurchaseResponseOk: FAIL. Not initialized.");
                return;
            }

            if (!pendingProducts.ContainsKey(purchaseToken))
            {
                Debug.LogWarning("[STORE] PurchaseResponseOk: FAIL. Cant find product in 'pendingProducts' collection.");
                return;
            }

            Product p = pendingProducts[purchaseToken];
            pendingProducts.Remove(purchaseToken);

            bool fakePurchase = disablePurchaseValidation || Application.isEditor;

            if (!fakePurchase)
            {
                STATE.deltaDna.Store.PurchaseFail(GetStoreItemById(id), p, "BackendError: " + error);
                // A backend error still confirms the transaction, closing it in Unity IAP as
                // success does.
                controller.ConfirmPendingPurchase(p);
            }
        }

        #region IStoreListener
        // INITIALIZING
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            // Also switches the authOk handler to re-asking page 2 on each later auth.
            state.isInitialized.val = true;
        }

        // INITIALIZING FAILED
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            initAttempts++;

            // Up to 29 retries 0.2 s apart; the 30th failure maps the reason into state.error, and
            // reasons not listed leave error unchanged.
            if (initAttempts < 30)
            {
                Debug.LogWarning("[STORE] OnInitializeFailed: Can't connet to store - " + initAttempts);
                StartCoroutine(ReinitUnityPurchasing());
            }
            else
            {
                Debug.LogWarning("[STORE] OnInitializeFailed: " + error);

                switch (error)
                {
                    case InitializationFailureReason.AppNotKnown: state.error.val = State.StoreError.AppNotKnown; break;
                    case InitializationFailureReason.NoProductsAvailable: state.error.val = State.StoreError.NoProductsAvailable; break;
                    case InitializationFailureReason.PurchasingUnavailable: state.error.val = State.StoreError.PurchasingUnavailable; break;
                }

                // Empties the main list, so later lookups there find nothing.
                items = new List<StoreItem>();
            }       
        }

        // PROCESS PURCHASE
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product p = e.purchasedProduct;

            GamePlatform platform = Utilz.GetPlatform();
            Debug.Log("[STORE] ProcessPurchase: " + GetProductDescription(p));

            if (platform == GamePlatform.ANDROID)
            {
                // Android receipts nest three JSON layers: the Receipt, its Payload holding a json
                // string, and that string holding the purchase token.
                Receipt rec = JsonUtility.FromJson<Receipt>(p.receipt);
                ReceiptAndroidPayload recp = JsonUtility.FromJson<ReceiptAndroidPayload>(rec.Payload);
                ReceiptAndroidJson recj = JsonUtility.FromJson<ReceiptAndroidJson>(recp.json);

                if (privateRoomItem != null && p.definition.id == privateRoomItem.itemId) // private room
                {
                    new SocketRequestStorePurchasePKeyAsk(p.definition.id, recj.purchaseToken).Send();
                }
                else
                {
                    new SocketRequestStorePurchaseAsk(p.definition.id, recj.purchaseToken).Send();
                }

                // add product
                pendingProducts[recj.purchaseToken] = p;
            }
            else if (platform == GamePlatform.IOS)
            {
                Receipt rec = JsonUtility.FromJson<Receipt>(p.receipt);

                // iOS sends the whole payload as the token; an empty payload sends and stores
                // nothing, yet the result is still Pending.
                if (!String.IsNullOrEmpty(rec.Payload))
                {                  
                    if (privateRoomItem != null && p.definition.id == privateRoomItem.itemId) // private room
                    {
                        new SocketRequestStorePurchasePKeyAsk(p.definition.id, rec.Payload).Send();
                    }
                    else
                    {
                        new SocketRequestStorePurchaseAsk(p.definition.id, rec.Payload).Send();
                    }

                    // add product
                    pendingProducts[rec.Payload] = p;
                }
                else
                {
                    Debug.LogWarning("[STORE] ProcessPurchase: IOS payload is empty. " + GetProductDescription(p));
                }
            }
            else
            {
                Debug.LogWarning("[STORE] ProcessPurchase: Unkown platform - " + Application.platform);
            }

            // Buttons are released once the store reports the purchase, before the server answers.
            STATE.VIEW.DIALOG.store.blockBuyButtons.val = false;
            STATE.VIEW.DIALOG.welcomeOffer.blockBuyButtons.val = false;

            // Pending keeps the transaction open until a server reply handler confirms it; one not
            // confirmed is delivered to ProcessPurchase again by Unity IAP.
            return PurchaseProcessingResult.Pending;
        }

        // ON PURCHASE FAILED
        public void OnPurchaseFailed(Product p, PurchaseFailureReason reason)
        {
            string errorDescription = "[STORE] PURCHASE FAILED: Product: " + p.definition.storeSpecificId + ", Reason: " + reason + " info: " + GetProductDescription(p);
            Debug.LogWarning(errorDescription);

            StoreItem item = GetStoreItemById(p.definition.id);

            if (reason == PurchaseFailureReason.UserCancelled)
            {
                Game.STATE.deltaDna.Store.PurchaseCancel(item, p);
            }
            else
            {
                Game.STATE.deltaDna.Store.PurchaseFail(item, p, errorDescription);
            }
            
            STATE.VIEW.DIALOG.store.blockBuyButtons.val = false;
            STATE.VIEW.DIALOG.welcomeOffer.blockBuyButtons.val = false;
        }
        #endregion IStoreListener

        #region Helpers

        // GET STORE ITEM BY ID
        private StoreItem GetStoreItemById(string itemId)
        {
            // Main list first, then specials; the first match wins and null means neither holds
            // it.
            foreach (var item in items)
            {
                if (item.itemId == itemId) return item;
            }

            foreach (var item in itemSpecials)
            {
                if (item.itemId == itemId) return item;
            }

            return null;
        }

        // GET PRODUCT DEBUG INFO 
        private string GetProductDescription(Product product)
        {
            return "[" +
                "ProductUid:" + product.definition.id +
                " StoreId:" + product.definition.storeSpecificId +
                " type:" + product.definition.type +
                " avaliable:" + product.availableToPurchase +
                (product.hasReceipt ? " recept:" + product.receipt : "") +
                (String.IsNullOrEmpty(product.transactionID) ? "" : " tranId:" + product.transactionID) +
                " code:" + product.metadata.isoCurrencyCode +
                " desc:" + product.metadata.localizedDescription +
                " price:" + product.metadata.localizedPrice +
                " priceStr:" + product.metadata.localizedPriceString +
                " title:" + product.metadata.localizedTitle +
                "]";
        }
        #endregion
    }

    #region Google receipt json <- string in Product.Receipt

    /// <summary>
    /// Top-level JSON of Product.receipt; Payload holds the store-specific part.
    /// </summary>
    [Serializable]
    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    [Serializable]
    public class ReceiptAndroidPayload
    {
        /// <summary>
        /// Holds another JSON document as a string, parsed again into ReceiptAndroidJson.
        /// </summary>
        public string json;
        public string signature;
    }

    [Serializable]
    public class ReceiptAndroidJson
    {
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public int purchaseState;
        /// <summary>
        /// The only field read here; it is the pendingProducts key and is sent to the server.
        /// </summary>
        public string purchaseToken;
    }
    #endregion Google receipt json
}
