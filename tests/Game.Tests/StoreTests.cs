/*
 * Exercises the client's store against the in-process server and the StandInBilling class. Its
 * static calls make billing initialization fail a given number of times or pay the next purchase
 * with a receipt built by AndroidReceipt; otherwise purchases stay unpaid. LogLines captures the
 * client's Unity log lines so tests can check analytics events and billing confirmations. The
 * server Model's UsedPurchaseTokens shows which receipts were accepted. Billing settings and
 * PlayerPrefs are set before logging in, because the lobby reads them when it loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Store bootstrap, the store dialog, the welcome offer and the private-room key, through the
	/// billing stand-in (unpaid unless a test pays) and the server stand-in.
	/// </summary>
	public class StoreTests
	{
		/// <summary>
		/// The first row cloned into each tab's container.
		/// </summary>
		const string FirstChipsRow = "containerChips/ModuleDialogStoreItem(Clone)";
		const string FirstDiamondsRow = "containerDiamonds/ModuleDialogStoreItem(Clone)";

		/// <summary>
		/// What Unity IAP gives on Android: the receipt JSON whose Payload holds the Google JSON with
		/// the purchase token.
		/// </summary>
		static string AndroidReceipt(string sku, string token)
		{
			// Three nested JSON layers: the inner purchase JSON with the token, a Payload holding
			// it as a string with an empty signature, and the outer receipt. For ("chips3",
			// "token-a") the order and transaction ids are "GPA.token-a".
			var json = JsonConvert.SerializeObject(new { orderId = "GPA." + token, packageName = "example", productId = sku, purchaseTime = 0, purchaseState = 0, purchaseToken = token });
			var payload = JsonConvert.SerializeObject(new { json = json, signature = "" });
			return JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = "GPA." + token, Payload = payload });
		}

		/// <summary>
		/// Collects the Debug lines the client logs (analytics events among them) until disposed.
		/// </summary>
		sealed class LogLines : List<string>, IDisposable
		{
			/// <summary>
			/// Kept in a field so Dispose removes the same delegate it added.
			/// </summary>
			readonly Application.LogCallback take;

			public LogLines()
			{
				take = (text, stack, type) => Add(text);
				Application.logMessageReceived += take;
			}

			public void Dispose()
			{
				Application.logMessageReceived -= take;
			}
		}

		static string Text(Play play, string name)
		{
			// Returns null when the object is missing, so waits can poll for text that is not
			// there yet.
			var go = play.scene.Find(name);
			return go == null ? null : go.GetComponent<Text>().text;
		}

		static bool Interactable(Play play, string name)
		{
			// Throws if the object is missing.
			return play.scene.Find(name).GetComponent<Button>().interactable;
		}

		static void ToStoreReadyLobby(Play play)
		{
			play.GuestToLobby();
			// Store rows and purchases need the store to be initialised.
			play.Until(() => play.STATE.store.isInitialized.val, "the store to initialise");
		}

		/// <summary>
		/// A device where the tutorial was left before (stored state 1), so the lobby may offer the
		/// welcome pack.
		/// </summary>
		static void TutorialLeftBefore()
		{
			PlayerPrefs.SetInt("Baccarat_TUTORIAL", 1);
		}

		static long Chips(Play play)
		{
			return play.STATE.CONT.profile.person.Purse.chips;
		}

		// ------------------------------------------------------------ 52: bootstrap

		[Fact]
		public void AfterAuthBothListsLoadBillingInitialisesAndStoreRowsShowPrices()
		{
			var asked = new List<string>();
			// The server logs each request through this callback. The lock keeps the server's
			// writes and the test's reads apart.
			using (var play = new Play(s => s.Log = line => { lock (asked) asked.Add(line); }))
			{
				ToStoreReadyLobby(play);
				lock (asked)
				{
					// Exactly two Store.listItemAsk lines with "<- ", one for each list.
					Assert.Equal(2, asked.Count(l => l.Contains("<- ") && l.Contains("Store.listItemAsk")));
				}

				play.Click("ModulePanelProfile/btnPlus");
				play.Until(() => play.scene.Find(FirstChipsRow) != null, "the chips rows");
				Assert.Equal("$0.99", Text(play, FirstChipsRow + "/txtPrice"));
				Assert.Equal("360,000", Text(play, FirstChipsRow + "/txtValueBonus"));
				// The first chips row shows its price, the value with its bonus and the bonus
				// percentage.
				Assert.Equal("+20%", Text(play, FirstChipsRow + "/txtBonus"));
				// Tabs are exclusive: the diamonds container is absent on the chips tab and the
				// chips container on the diamonds tab.
				Assert.Null(play.scene.Find("containerDiamonds"));

				play.Click("ModuleDialogStore/btnDiamonds");
				Assert.Equal("1,440", Text(play, FirstDiamondsRow + "/txtValueBonus"));
				Assert.Null(play.scene.Find("containerChips"));
			}
		}

		[Fact]
		public void AReconnectWhileBillingStillRetriesKeepsTheSpecialsApart()
		{
			using (var play = new Play())
			{
				// 29 failures keep billing retrying long enough to span the reconnect, yet it
				// still initialises within the 20-second wait below.
				StandInBilling.FailNextInitializations(29);
				play.GuestToLobby();
				play.Until(() => play.STATE.store.module.GetSpecialItemArray() != null, "both lists");
				// The port is kept so the server can restart where the client reconnects.
				var port = play.server.Port;

				play.server.Stop();
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.login, "the login window");
				play.server.Start(port);
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby again");
				// On the new login the store is still not initialised, because billing is still
				// failing.
				Assert.False(play.STATE.store.isInitialized.val);
				play.Until(() => play.STATE.store.isInitialized.val, "the store to initialise", 20);
				play.Frames(0.3);
				// After both list loads and the late initialization, the specials hold welcome1
				// only once.
				Assert.Equal(new[] { "welcome1" }, play.STATE.store.module.GetSpecialItemArray().Select(i => i.itemId));
			}
		}

		// ------------------------------------------------------------ 21: store dialog

		[Fact]
		public void UnpaidPurchaseReportsFailureUnblocksBuyAndLeavesThePurse()
		{
			using (var play = new Play())
			{
				ToStoreReadyLobby(play);
				// the no-diamonds prompt (as a refused gift shows it) leads to the diamonds tab
				play.STATE.VIEW.DIALOG.noRes.showNoDiamonds.Trigger();
				// Triggered directly, the no-diamonds prompt leads to the diamonds tab through its
				// buy button.
				play.Until(() => play.scene.Find("ModuleDialogNoRes/btnBuyDiamonds") != null, "the no-diamonds prompt");
				play.Click("ModuleDialogNoRes/btnBuyDiamonds");
				play.Until(() => play.scene.Find(FirstDiamondsRow) != null, "the diamonds rows");

				using (var logs = new LogLines())
				{
					play.Click(FirstDiamondsRow + "/btnBuy");
					Assert.False(Interactable(play, FirstDiamondsRow + "/btnBuy"));
					// The buy button is off while the purchase runs, and it turns back on after
					// the unpaid purchase fails.
					play.Until(() => Interactable(play, FirstDiamondsRow + "/btnBuy"), "the buy button to unblock");
					// The failure event names the first diamonds row's item, diamonds3.
					Assert.Contains(logs, l => l.StartsWith("DDNA event storePurchaseFail") && l.Contains("\"itemId\":\"diamonds3\""));
				}

				Assert.Equal(100, play.STATE.CONT.profile.person.Purse.diamonds);
				// No token reached the server, and the diamonds stay at 100.
				Assert.Empty(play.server.Model.UsedPurchaseTokens);
			}
		}

		[Fact]
		public void PaidPurchaseReachesTheServerAndThePurseGrowsOnClose()
		{
			using (var play = new Play())
			{
				ToStoreReadyLobby(play);
				play.Click("ModulePanelProfile/btnPlus");
				play.Until(() => play.scene.Find(FirstChipsRow) != null, "the chips rows");

				StandInBilling.PayNextPurchase(AndroidReceipt("chips3", "token-a"));
				using (var logs = new LogLines())
				{
					play.Click(FirstChipsRow + "/btnBuy");
					// 100000 starting chips plus the row's 360000 give 460000, once the server has
					// accepted the receipt.
					play.Until(() => Chips(play) == 460000, "the server's purse");
					Assert.Contains(logs, l => l.StartsWith("DDNA event storePurchaseSuccess"));
					// The client confirms the purchase to billing after the server grants it.
					Assert.Contains(logs, l => l.StartsWith("Billing: confirmed chips3"));
				}
				Assert.Contains("token-a", play.server.Model.UsedPurchaseTokens);
				Assert.True(Interactable(play, FirstChipsRow + "/btnBuy"));

				play.Click("ModuleDialogStore/btnClose");
				// The profile text counts up to "460K" only after the dialog closes.
				play.Until(() => Text(play, "ModulePanelProfile/txtChips") == "460K", "the purse to count up");
			}
		}

		[Fact]
		public void AReceiptTheServerRefusesKeepsThePurseAndClosesThePurchase()
		{
			using (var play = new Play())
			{
				ToStoreReadyLobby(play);
				// The token is already marked used, so the server refuses the receipt.
				play.server.Update(m => m.UsedPurchaseTokens.Add("token-used"));
				play.Click("ModulePanelProfile/btnPlus");
				play.Until(() => play.scene.Find(FirstChipsRow) != null, "the chips rows");

				StandInBilling.PayNextPurchase(AndroidReceipt("chips3", "token-used"));
				using (var logs = new LogLines())
				{
					play.Click(FirstChipsRow + "/btnBuy");
					// A refused receipt is still confirmed to billing, which closes the purchase.
					// The failure event carries the server's error, and the purse stays at 100000.
					play.Until(() => logs.Any(l => l.StartsWith("Billing: confirmed chips3")), "the refused purchase to close");
					Assert.Contains(logs, l => l.StartsWith("DDNA event storePurchaseFail") && l.Contains("BackendError: Invalid purchase token"));
				}
				Assert.Equal(100000, Chips(play));
			}
		}

		// ------------------------------------------------------------ 22: welcome offer

		[Fact]
		public void WelcomeOfferShowsOnceWithOldAndNewPriceAndABoughtOfferIsDoneForGood()
		{
			using (var play = new Play())
			{
				TutorialLeftBefore();
				play.GuestToLobby();
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") != null, "the welcome offer");
				// The old price is twice the price: 2 × $0.99 = $1.98.
				Assert.Equal("$1.98", Text(play, "ModuleDialogWelcomeOffer/item0/txtPriceOld"));
				Assert.Equal("$0.99", Text(play, "ModuleDialogWelcomeOffer/item0/txtPrice"));
				Assert.StartsWith("200,000", Text(play, "ModuleDialogWelcomeOffer/item0/txtChips"));
				// The sale timer shows hours and minutes.
				Assert.Equal("71h 59m", Text(play, "ModulePanelProfile/txtSaleTimer"));

				// unpaid: the offer stays
				play.Click("ModuleDialogWelcomeOffer/item0/btnBuy");
				// Unpaid, the dialog stays open and its buy button is on again.
				play.Frames(0.5);
				Assert.NotNull(play.scene.Find("ModuleDialogWelcomeOffer"));
				Assert.True(Interactable(play, "ModuleDialogWelcomeOffer/item0/btnBuy"));

				// closed, it is not offered again this run; the sale button reopens it
				play.Click("ModuleDialogWelcomeOffer/btnClose");
				// Once closed, the offer is not shown again in this run, even when tryShow fires;
				// only the sale button reopens it.
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") == null, "the offer to close");
				play.STATE.VIEW.DIALOG.welcomeOffer.tryShow.Trigger();
				play.Frames(0.2);
				Assert.Null(play.scene.Find("ModuleDialogWelcomeOffer"));
				play.Click("ModulePanelProfile/btnSale");
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") != null, "the offer from the sale button");

				StandInBilling.PayNextPurchase(AndroidReceipt("welcome1", "token-w"));
				play.Click("ModuleDialogWelcomeOffer/item0/btnBuy");
				play.Until(() => play.STATE.storage.welcomeOfferDone.val, "the offer to be done");
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") == null, "the offer to close");
				// 100000 + 200000 = 300000. The offer is done for good: the sale button is hidden
				// and the server marks it bought.
				Assert.Equal(300000, Chips(play));
				Assert.False(play.STATE.VIEW.PANEL.profile.showBtnSale.val);
				Assert.True(play.server.Model.Players[0].WelcomeOfferBought);
			}
		}

		[Fact]
		public void TheWelcomeOffersOldPriceKeepsTheStoresPriceFormat()
		{
			using (var play = new Play())
			{
				TutorialLeftBefore();
				play.GuestToLobby();
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") != null, "the welcome offer");
				play.Click("ModuleDialogWelcomeOffer/btnClose");
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") == null, "the offer to close");

				// a store in a euro locale writes the amount first, with a decimal comma
				var controller = (IStoreController)typeof(nModule.nStore.ModuleStore).GetField("controller", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(play.STATE.store.module);
				// The controller is private to ModuleStore and is read by reflection. Replacing
				// the product's metadata gives it a euro price with the amount first.
				typeof(Product).GetProperty("metadata").SetValue(controller.products.WithID("welcome1"), new ProductMetadata("5,99 €", "welcome1", "welcome1", "EUR", 5.99m));
				play.Click("ModulePanelProfile/btnSale");
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") != null, "the offer from the sale button");
				// The doubled old price keeps that format: 2 × 5,99 gives "11,98 €".
				Assert.Equal("11,98 €", Text(play, "ModuleDialogWelcomeOffer/item0/txtPriceOld"));
				Assert.Equal("5,99 €", Text(play, "ModuleDialogWelcomeOffer/item0/txtPrice"));
			}
		}

		[Fact]
		public void AnExpiredWelcomeOfferIsNeitherShownNorTimed()
		{
			// An offer of zero seconds is done at once: no dialog and no sale button.
			using (var play = new Play(s => s.Update(m => m.WelcomeOfferSeconds = 0)))
			{
				TutorialLeftBefore();
				ToStoreReadyLobby(play);
				play.Frames(0.5);
				Assert.True(play.STATE.storage.welcomeOfferDone.val);
				Assert.Null(play.scene.Find("ModuleDialogWelcomeOffer"));
				Assert.False(play.STATE.VIEW.PANEL.profile.showBtnSale.val);
			}
		}

		[Fact]
		public void AWelcomeOfferThatRunsOutWhileShownClosesForGood()
		{
			using (var play = new Play(s => s.Update(m => m.WelcomeOfferSeconds = 6)))
			{
				TutorialLeftBefore();
				play.GuestToLobby();
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") != null, "the welcome offer");
				// With six seconds, the timer text ends in "s".
				Assert.EndsWith("s", Text(play, "ModulePanelProfile/txtSaleTimer"));
				play.Until(() => play.STATE.storage.welcomeOfferDone.val, "the offer to run out", 10);
				// Running out while shown closes the dialog and marks the offer done.
				play.Until(() => play.scene.Find("ModuleDialogWelcomeOffer") == null, "the offer to close");
				Assert.False(play.STATE.VIEW.PANEL.profile.showBtnSale.val);
			}
		}

		[Fact]
		public void ASaleTimerOfWholeDaysStillShowsItsHours()
		{
			// 48 × 3600 + 30 × 60 = 174600 seconds. The hours are not folded into days, and the
			// minutes read 29 because some seconds have passed since the account was created.
			using (var play = new Play(s => s.Update(m => m.WelcomeOfferSeconds = 48 * 3600 + 30 * 60)))
			{
				TutorialLeftBefore();
				play.GuestToLobby();
				play.Until(() => !string.IsNullOrEmpty(Text(play, "ModulePanelProfile/txtSaleTimer")), "the sale timer");
				Assert.Equal("48h 29m", Text(play, "ModulePanelProfile/txtSaleTimer"));
			}
		}

		[Fact]
		public void AnOfferLengthenedWhileTheLinkWasDownIsNotEndedByTheOldTimer()
		{
			using (var play = new Play(s => s.Update(m => m.WelcomeOfferSeconds = 20)))
			{
				TutorialLeftBefore();
				play.GuestToLobby();
				play.Until(() => !string.IsNullOrEmpty(Text(play, "ModulePanelProfile/txtSaleTimer")), "the sale timer");
				// Where the first timer would end: the account's creation plus 20 seconds.
				var oldEnd = play.server.Model.Players[0].CreatedAt + 20;

				// The link breaks and the server lengthens the offer by two minutes and an hour
				// meanwhile: at the new login the lobby timer starts again.
				play.server.Update(m => m.WelcomeOfferSeconds = 20 + 3600 + 120);
				// With the server's offer lengthened to 20 + 3600 + 120 = 3740 seconds, setting
				// the backend error breaks the link, and the next login shows "1h 2m".
				play.STATE.backend.error = "broken pipe";
				play.Until(() => Text(play, "ModulePanelProfile/txtSaleTimer") == "1h 2m", "the lengthened timer");

				// Waiting past the old end checks that the first timer did not end the lengthened
				// offer.
				play.Until(() => GameServer.Model.Now > oldEnd + 1, "the old end to pass", 25);
				Assert.False(play.STATE.storage.welcomeOfferDone.val);
				Assert.True(play.STATE.VIEW.PANEL.profile.showBtnSale.val);
				Assert.True(Interactable(play, "ModulePanelProfile/btnSale"));
			}
		}

		// ------------------------------------------------------------ 28: private-room key

		[Fact]
		public void PaidPrivateRoomKeyIsGrantedAndTheLobbyCountsItDown()
		{
			using (var play = new Play())
			{
				ToStoreReadyLobby(play);
				play.Click("ModuleWindowLobby/btnPrivateRoom");
				play.Until(() => play.scene.Find("dialogBuy/btnBuy") != null, "the buy dialog");
				// The key's price is shown per week.
				Assert.Equal("$0.99 / week", Text(play, "dialogBuy/txtPrice"));

				// unpaid: no key
				play.Click("dialogBuy/btnBuy");
				// Unpaid, the key timestamp stays 0.
				play.Frames(0.5);
				Assert.Equal(0, play.STATE.CONT.profile.canCreatePrivateRoomTimestamp);

				using (var logs = new LogLines())
				{
					StandInBilling.PayNextPurchase(AndroidReceipt("pkey1", "token-k"));
					play.Click("ModuleWindowLobby/btnPrivateRoom");
					play.Until(() => play.scene.Find("dialogBuy/btnBuy") != null, "the buy dialog");
					play.Click("dialogBuy/btnBuy");
					play.Until(() => play.STATE.CONT.profile.canCreatePrivateRoomTimestamp != 0, "the key");
					Assert.Contains("token-k", play.server.Model.UsedPurchaseTokens);
					// A week, less the seconds already run, shows as "6d 23h 59m".
					play.Until(() => Text(play, "ModuleWindowLobby/txtPrivateRoomTimer") == "6d 23h 59m", "the lobby key timer");
					// The first key is a purchase, not a prolong.
					Assert.DoesNotContain(logs, l => l.StartsWith("DDNA event privateRoomProlong"));

					// a second week from the prolong dialog
					StandInBilling.PayNextPurchase(AndroidReceipt("pkey1", "token-k2"));
					// With a key held, the private-room button opens the prolong dialog instead of
					// the buy dialog.
					play.Click("ModuleWindowLobby/btnPrivateRoom");
					play.Until(() => play.scene.Find("dialogProlong/btnProlong") != null, "the prolong dialog");
					play.Click("dialogProlong/btnProlong");
					// The second week is added to the current expiry, giving "13d 23h 59m", and
					// exactly one prolong event is logged.
					play.Until(() => Text(play, "ModuleWindowLobby/txtPrivateRoomTimer") == "13d 23h 59m", "the prolonged key");
					Assert.Single(logs, l => l.StartsWith("DDNA event privateRoomProlong"));
				}
			}
		}

		// ------------------------------------------------------------ store errors

		[Fact]
		public void WhenBillingIsUnavailableTheStoreSaysSoAndTheOfferIsClosedForGood()
		{
			using (var play = new Play())
			{
				// One failure more than the reconnect test, and here initialization ends in
				// PurchasingUnavailable.
				StandInBilling.FailNextInitializations(30);
				TutorialLeftBefore();
				play.GuestToLobby();

				// opened while billing still retries: the spinner, then the notice
				play.Click("ModulePanelProfile/btnPlus");
				// Opened while billing retries, the store shows its spinner and no rows.
				play.Until(() => play.scene.Find("ModuleDialogStore/animLoading") != null, "the store's spinner");
				Assert.Null(play.scene.Find(FirstChipsRow));
				play.Until(() => Text(play, "ModuleDialogStore/info/infoText") != null, "the store's notice", 20);
				Assert.Equal(nState.State.StoreError.PurchasingUnavailable, play.STATE.store.error.val);
				// The billing error also closes the welcome offer for good: flag set, sale button
				// hidden, dialog absent.
				Assert.True(play.STATE.storage.welcomeOfferDone.val);
				Assert.False(play.STATE.VIEW.PANEL.profile.showBtnSale.val);
				Assert.Null(play.scene.Find("ModuleDialogWelcomeOffer"));
				Assert.Equal(play.STATE.localization.actionGetText("txtUnavailableGooglePlay"), Text(play, "ModuleDialogStore/info/infoText"));
				play.Click("ModuleDialogStore/btnClose");
				play.Until(() => play.scene.Find("ModuleDialogStore") == null, "the store to close");

				play.Click("ModuleWindowLobby/btnPrivateRoom");
				play.Until(() => play.scene.Find("dialogBuy/btnBuy") != null, "the buy dialog");
				// Buying the key without billing shows the "Store unavailable" popup with the same
				// localized message.
				play.Click("dialogBuy/btnBuy");
				play.Until(() => play.scene.Find("ModulePopups/general/ViewButton1") != null, "the store-unavailable popup");
				Assert.Equal("Store unavailable", Text(play, "ModulePopups/general/ViewButton1/Area/txtTitle"));
				Assert.Equal(play.STATE.localization.actionGetText("txtUnavailableGooglePlay"), Text(play, "ModulePopups/general/ViewButton1/Area/txtMessage"));
			}
		}
	}
}
