/*
 * Builds the game's popups from a small set of reusable view types. Each public method asks
 * ModulePopups for a view by type name in one of two named queues. It then fills the view's bound
 * properties with text looked up by localization key, sets size, closeability and callbacks, and
 * returns the view so the caller can adjust it further. All of this runs after the show call
 * returns, because ViewButton1, ViewButton1Input and ViewButton1Tall reset their callbacks in
 * OnShow. CreateQueues registers the two queues these calls name.
 */
using System;

namespace nModule.nView.nPopups
{
	public static class PopupApi
	{
		/// <summary>
		/// Queue name for popups that replace one another: CreateQueues registers it as a
		/// QueueSingle, so showing a new popup here hides the current one.
		/// </summary>
		const string QUEUE_GENERAL = "general";
		/// <summary>
		/// Queue name for popups that layer: it is registered as a QueueStack, so each new popup is
		/// pushed over earlier ones and they come off top first.
		/// </summary>
		const string QUEUE_STACK = "stack";

		#region generic popups
			/// <summary>
			/// Two-button confirmation for leaving to the lobby: Yes runs onApply and No runs
			/// onCancel, and onClose is kept for the close control since IsCloseable is true.
			/// onCancel and onClose default to null, so a caller may pass only the Yes action.
			/// </summary>
			public static View ShowExitToLobby(Action onApply, Action onCancel = null, Action onClose = null)
			{
				var view = ShowViewButton2(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnYes");
				view.CancelText  = SetLocal("BtnNo");
				view.IsCloseable = true;
				view.Title       = SetLocal("BtnExitToLobby");
				view.Message     = SetLocal("TxtLeaving");
				view.Size        = new UnityEngine.Vector2(830, 558);
				view.OnApply     = onApply;
				view.OnCancel    = onCancel;
				view.OnClose     = onClose;
				return view;
			}

		#endregion

		#region tutor popups
			/// <summary>
			/// The apply button is labelled to change the name and runs onRename, while the cancel
			/// button is labelled Yes and runs onAccept. IsCloseable is false. The message is the
			/// localized question, a line break, then lastName in bold rich-text tags followed by a
			/// question mark; a lastName of Guest ends the text with &lt;b&gt;Guest&lt;/b&gt;?
			/// </summary>
			public static View ShowTutorCheckName(string lastName, Action onRename, Action onAccept)
			{
				var view = ShowViewButton2(PopupApi.QUEUE_GENERAL);
				view.ApplyText     = SetLocal("BtnChange");
				view.CancelText    = SetLocal("BtnYes");
				view.IsCloseable   = false;
				view.Title         = SetLocal("TxtRenameTitle");
				view.Message       = SetLocal("TxtNameAsk") + "\n<b>" + lastName + "</b>?";
				view.Size          = new UnityEngine.Vector2(800, 510);
				view.OnApply       = onRename;
				view.OnCancel      = onAccept;
				return view;

			}
			/// <summary>
			/// errMsg is shown verbatim rather than looked up as a key, under an empty title, with
			/// one OK button that runs onApply.
			/// </summary>
			public static View ShowWrongName(string errMsg, Action onApply)
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = false;
				view.Title       = string.Empty;
				view.Message     = errMsg;
				view.Size        = new UnityEngine.Vector2(830, 560);
				view.OnApply     = onApply;
				return view;
			}
		#endregion


		#region game popups
			/// <summary>
			/// Message and size both come from the caller. No apply callback is set, and
			/// ViewButton1.OnShow has already cleared any left from a previous use, so OK only
			/// hides the popup.
			/// </summary>
			public static View ShowMaintenence(string msg, UnityEngine.Vector2 size)
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("TxtMaintenanceTitle");
				view.Message     = msg;
				view.Size        = size;
				return view;
			}
			/// <summary>
			/// Fixed notice: every text comes from a localization key and OK only hides it.
			/// </summary>
			public static View ShowPrivateRoomClosed()
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("TxtSorry");
				view.Message     = SetLocal("TxtPrivateClosed");
				view.Size        = new UnityEngine.Vector2(830, 548);
				return view;
			}
			/// <summary>
			/// Uses a smaller 700 by 500 box and shows the caller's message under a localized
			/// title.
			/// </summary>
			public static View ShowDealerProfileError(string msg)
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("TxtBroadcasterInfoTitle");
				view.Message     = msg;
				view.Size        = new UnityEngine.Vector2(700, 500);
				return view;
			}
			/// <summary>
			/// The message is the localized room-number label, a space and roomId; a roomId of 1234
			/// gives the label followed by " 1234".
			/// </summary>
			public static View ShowPrivateRoomCreated(string roomId)
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("TxtPrivateCreated");
				view.Message     = SetLocal("TxtRoomNum") + " " + roomId;
				view.Size        = new UnityEngine.Vector2(830, 548);
				return view;
			}
			/// <summary>
			/// msgId is a localization key, not text: it goes through SetLocal, so the caller
			/// passes the key for the specific failure.
			/// </summary>
			public static View ShowRoomEnterError(string msgId)
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("txtEnterRoomError");
				view.Message     = SetLocal(msgId);
				view.Size        = new UnityEngine.Vector2(830, 548);
				return view; 
			}
			/// <summary>
			/// Same layout as ShowRoomEnterError with a different title; msgId is again a
			/// localization key.
			/// </summary>
			public static View ShowCreatePrivateRoomError(string msgId)
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("TxtCantCreateRoom");
				view.Message     = SetLocal(msgId);
				view.Size        = new UnityEngine.Vector2(830, 548);
				return view; 
			}
			/// <summary>
			/// Unlike the two methods above, msg is displayed as given without lookup.
			/// </summary>
			public static View ShowTipSendError(string msg)
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("TxtTipError");
				view.Message     = msg; 
				view.Size        = new UnityEngine.Vector2(830, 548);
				return view; 
			}
			/// <summary>
			/// Uses a slightly larger 850 by 600 box for the no-news notice.
			/// </summary>
			public static View ShowNoNews()
			{
				var view = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText   = SetLocal("BtnOk");
				view.IsCloseable = true;
				view.Title       = SetLocal("TxtTitleNoNews");
				view.Message     = SetLocal("TxtNoNewsInfo");
				view.Size        = new UnityEngine.Vector2(850, 600);
				return view;
			}
			public static View ShowStoreUnavailable()
			{
				var view  = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				// GamePlatform.ANDROID selects the Google Play text key; every other platform
				// value gets the App Store key.
				var txt   = Utilz.GetPlatform() == GamePlatform.ANDROID ? "txtUnavailableGooglePlay" : "txtUnavailableAppStore";
				view.ApplyText      = SetLocal("BtnOk");
				view.IsCloseable    = true;
				view.Title          = SetLocal("txtStoreError");
				view.Message        = SetLocal(txt);
				view.Size           = new UnityEngine.Vector2(830, 548);
				return view;
			}
			/// <summary>
			/// Acknowledgement after a report: the single button carries the report-back label and
			/// only hides the popup.
			/// </summary>
			public static View ShowThanksForReport()
			{
				var view            = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText      = SetLocal("BtnReportBack");
				view.IsCloseable    = true;
				view.Title          = SetLocal("TxtThankYou");
				view.Message        = SetLocal("TxtFockYou");
				view.Size           = new UnityEngine.Vector2(830, 548);
				return view;
			}
			/// <summary>
			/// Connection-lost prompt with no title and IsCloseable false. onRetry runs first and
			/// the popup hides after it, because ViewButton1.Apply calls Hide once the callback
			/// returns.
			/// </summary>
			public static View ShowRetry(Action onRetry)
			{
				var view            = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText      = SetLocal("BtnRetry");
				view.IsCloseable    = false;
				view.Title          = string.Empty;
				view.Message        = SetLocal("txtLostConnection");
				view.Size           = new UnityEngine.Vector2(830, 560);
				view.OnApply        = onRetry;
				return view;
			}
			/// <summary>
			/// Asks the player to install WeChat. It is not closeable and has no callback, so OK
			/// only hides it.
			/// </summary>
			public static View ShowInstallWeChat()
			{
				var view            = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText      = SetLocal("BtnOk");
				view.IsCloseable    = false;
				view.Title          = SetLocal("BtnWechatLogin");
				view.Message        = SetLocal("TxtInstallWechat");
				view.Size           = new UnityEngine.Vector2(830, 558);
				return view;
			}
			/// <summary>
			/// Setting Model adopts the caller's Data object and copies its fields into the form.
			/// onApply and onClose therefore receive that same instance with the edits made in the
			/// form. The callbacks are assigned after the show call, so OnShow's reset has already
			/// run and cannot clear them.
			/// </summary>
			public static View ShowUserInfo(ViewButton1Input.Data model, System.Action<ViewButton1Input.Data> onApply, System.Action<ViewButton1Input.Data> onClose)
			{
				var view   = ShowViewButton1Input(PopupApi.QUEUE_GENERAL);
				view.Model = model;
				view.OnApply = onApply;
				view.OnClose = onClose;
				return view;
			}

			/// <summary>
			/// Uses the stack queue, so this popup layers over the general queue's popup and over
			/// earlier stack popups instead of replacing them. Message1 is the prize name resolved
			/// from the TranslateObject array; the other texts come from localization keys.
			/// </summary>
			public static View ShowUserWon(Server.Generated.Payload.TranslateObject[] prizeName, UnityEngine.Sprite icon, System.Action onApply, System.Action onClose)
			{
				var view         = ShowViewButton1Tall(PopupApi.QUEUE_STACK);
				view.Title       = SetLocal("TxtCong");
				view.Message0    = SetLocal("TxtYouWon");
				view.Message1    = Game.STATE.localization.actionGetTextFromObj(prizeName);
				view.Message2    = SetLocal("TxtConfirmInfoContact");
				view.Icon        = icon;
				view.ApplyText   = SetLocal("BtnProceed");
				view.OnApply     = onApply;
				view.OnClose     = onClose;
				return view;
			}
			/// <summary>
			/// Same layout as ShowUserWon for a raffle that ended without a win; the button text
			/// here is the literal Ok rather than a localized key.
			/// </summary>
			public static View ShowUserLose(Server.Generated.Payload.TranslateObject[] prizeName, UnityEngine.Sprite icon, System.Action onApply, System.Action onClose)
			{
				var view         = ShowViewButton1Tall(PopupApi.QUEUE_STACK);
				view.Title       = SetLocal("TxtRaffleFinished");
				view.Message0    = SetLocal("TxtYouDidntWin");
				view.Message1    = Game.STATE.localization.actionGetTextFromObj(prizeName);
				view.Message2    = SetLocal("TxtTryAgain");
				view.Icon        = icon;
				view.ApplyText   = "Ok";
				view.OnApply     = onApply;
				view.OnClose     = onClose;
				return view;
			}
			/// <summary>
			/// Asks ModulePopups to hide the general queue only; the stack queue is not named, so
			/// its popups are not targeted.
			/// </summary>
			public static void Hide()
			{
				ModulePopups.Hide(PopupApi.QUEUE_GENERAL);
			}
		#endregion

		#region luckystarz popups
			/// <summary>
			/// Raffle purchase panel with three buy actions and an optional close action. A
			/// panel-show event is recorded as soon as the panel opens. The matching hide event
			/// goes into OnHiding, which View.OnHide runs and then clears. Each showing therefore
			/// yields one show and one hide event, even when the view object is reused from the
			/// cache.
			/// </summary>
			public static View ShowRaffleTicketBuy(Server.Generated.Payload.LuckyStarz.Raffle model, Action onBuyItem0, Action onBuyItem1, Action onBuyItem2, Action onClose = null)
			{
				var view    = ShowViewRaffleTicketBuy(PopupApi.QUEUE_GENERAL);
				view.Model  = model;
				view.OnBuyItem0 = onBuyItem0;
				view.OnBuyItem1 = onBuyItem1;
				view.OnBuyItem2 = onBuyItem2;
				view.OnClose    = onClose;
				nDeltaDna.DnaEventRaffle.RafflePanelShow(model);
				// The lambda captures model, so the hide event reports the same raffle object as
				// the show event.
				view.OnHiding = () =>
				                {
				                	nDeltaDna.DnaEventRaffle.RafflePanelHide(model);
				                };
				return view;
			}
			/// <summary>
			/// Product-unavailable notice with IsCloseable false; OK only hides it.
			/// </summary>
			public static View ShowRaffleRemoved()
			{
				var view            = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText      = SetLocal("BtnOk");
				view.IsCloseable    = false;
				view.Title          = SetLocal("TxtSorry");
				view.Message        = SetLocal("TxtProductTempUnavailable");
				view.Size           = new UnityEngine.Vector2(830, 558);
				return view;
			}
			/// <summary>
			/// Purchase confirmation: the main button is relabelled to buy more and runs onBuyMore,
			/// while closing only dismisses the popup.
			/// </summary>
			public static View ShowTicketsBought(long ticketsBought, Action onBuyMore)
			{
				var view            = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.ApplyText      = SetLocal("TxtBuyMoreTokens");
				view.OnApply        = onBuyMore;
				view.IsCloseable    = true;
				view.Title          = SetLocal("TxtTokensBought");
				// The localized text is used as a format pattern with ticketsBought as argument
				// {0}, so a count of 3 fills {0} with 3. A pattern without {0} drops the count,
				// and one with a higher index such as {1} makes string.Format throw
				// FormatException.
				view.Message        = string.Format(SetLocal("TxtTokensBoughtDesc"), ticketsBought);
				view.Size           = new UnityEngine.Vector2(830, 670);
				return view;
			}
			/// <summary>
			/// The rules action runs onRules first and then closes the panel, because += appends
			/// the closing lambda after the caller's delegate. When onRules is null the combination
			/// is just the lambda, so the panel still closes.
			/// </summary>
			public static View ShowRaffleTicketInfo(Server.Generated.Payload.LuckyStarz.Raffle raffle, Action onRules = null, Action onClose = null)
			{
				var view    = ShowViewTicketInfo(PopupApi.QUEUE_GENERAL);
				view.Model  = raffle;
				view.OnRules = onRules;
				view.OnRules += () =>
				                {
				                	view.Close();
				                };
				view.OnClose    = onClose;
				return view;
			}
			
			/// <summary>
			/// The button roles are swapped here. The apply-side button is labelled Cancel and runs
			/// onCancel. The cancel-side button is labelled Buy, coloured green via
			/// ButtonCancelType, and runs onApply. Both callbacks may be null.
			/// </summary>
			public static View ShowNotEnoughMoney(Action onApply = null, Action onCancel = null)
			{
				var view             = ShowViewButton2(PopupApi.QUEUE_GENERAL);
				view.IsCloseable     = false;
				view.Title           = SetLocal("TxtLackOfDiamonds");
				view.Message         = SetLocal("NoDiamondsDescription");
				view.ApplyText       = SetLocal("BtnCancel");
				view.OnApply         = onCancel;
				view.CancelText      = SetLocal("BtnBuy");
				view.OnCancel        = onApply;
				view.ButtonCancelType= ViewButton1.ButtonTypes.green;
				view.Size            = new UnityEngine.Vector2(830, 558);
				return view;
			}
			/// <summary>
			/// Tells the player the ticket count changed, with no title; the update button runs
			/// onApply.
			/// </summary>
			public static View ShowNotEnoughTickets(Action onApply = null)
			{
				var view             = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.IsCloseable     = false;
				view.Title           = string.Empty;
				view.Message         = SetLocal("TxtTicketsNumberChanged");
				view.ApplyText       = SetLocal("TxtUpdate");
				view.OnApply         = onApply;
				view.Size            = new UnityEngine.Vector2(830, 558);
				return view;
			}
			/// <summary>
			/// Same form as ShowNotEnoughTickets with the price-changed text.
			/// </summary>
			public static View ShowPriceChanged(Action onApply = null)
			{
				var view             = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.IsCloseable     = false;
				view.Title           = string.Empty;
				view.Message         = SetLocal("TxtTokenPriceChanged");
				view.ApplyText       = SetLocal("TxtUpdate");
				view.OnApply         = onApply;
				view.Size            = new UnityEngine.Vector2(830, 558);
				return view;
			}
			/// <summary>
			/// Same form again for a raffle that is not available, with an OK label.
			/// </summary>
			public static View ShowUnknownRaffle(Action onApply = null)
			{
				var view             = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.IsCloseable     = false;
				view.Title           = string.Empty;
				view.Message         = SetLocal("TxtRaffleNotAvailable");
				view.ApplyText       = SetLocal("BtnOk");
				view.OnApply         = onApply;
				view.Size            = new UnityEngine.Vector2(830, 558);
				return view;
			}
			public static View ShowContactsSent(Action onApply = null)
			{
				var view             = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.IsCloseable     = false;
				// ToUpper without arguments uses the current culture's casing rules.
				view.Title           = SetLocal("TxtSuccess").ToUpper();
				view.Message         = SetLocal("TxtInfoContactSoon");
				view.ApplyText       = SetLocal("BtnOk");
				view.OnApply         = onApply;
				view.Size            = new UnityEngine.Vector2(830, 558);
				return view;
			}
		#endregion

		#region general popups continued
			/// <summary>
			/// Generic error with fixed texts; onApply, if given, runs before the popup hides.
			/// </summary>
			public static View ShowUnknownError(Action onApply = null)
			{
				var view             = ShowViewButton1(PopupApi.QUEUE_GENERAL);
				view.IsCloseable     = false;
				view.Title           = SetLocal("TxtOops");
				view.Message         = SetLocal("TxtSomethingWrong");
				view.ApplyText       = SetLocal("BtnOk");
				view.OnApply         = onApply;
				view.Size            = new UnityEngine.Vector2(830, 558);
				return view;
			}
			
			/// <summary>
			/// The text keys are built per platform by appending the GamePlatform value, so
			/// GamePlatform.ANDROID gives TXT_TERMS_ANDROID and TXT_CONDITIONS_ANDROID. isTerms
			/// sets which of the two parts is active.
			/// </summary>
			public static View ShowTermsConditionsBaccarat(bool isTerms)
			{
				var view             = ShowViewTermsConditions(PopupApi.QUEUE_GENERAL);
				var txtTerms         = "TXT_TERMS_" + Utilz.GetPlatform();
				var txtConditions    = "TXT_CONDITIONS_" + Utilz.GetPlatform();
				view.Terms           = SetLocal(txtTerms);
				view.Conditions      = SetLocal(txtConditions);
				view.IsTermsActive   = isTerms;
				return view;
			}
			
			/// <summary>
			/// Same view with fixed keys that do not vary by platform.
			/// </summary>
			public static View ShowTermsConditionsLuckyStarz(bool showTerms)
			{
				var view             = ShowViewTermsConditions(PopupApi.QUEUE_GENERAL);
				view.Terms           = SetLocal("TXT_TERMS_STARZ");
				view.Conditions      = SetLocal("TXT_CONDITIONS_STARZ");
				view.IsTermsActive   = showTerms;
				return view;
			}
		#endregion


		#region implement
			/// <summary>
			/// Each helper shows a view by its type name in the given queue and casts the result
			/// with as. If the returned object is of another type, the result is null and the
			/// caller's first property assignment throws NullReferenceException.
			/// </summary>
			private static ViewButton1 ShowViewButton1(string queue)
			{
				return ModulePopups.Show("ViewButton1", queue) as ViewButton1;
			}
			private static ViewButton2 ShowViewButton2(string queue)
			{
				return ModulePopups.Show("ViewButton2", queue) as ViewButton2;
			}
			private static ViewButton1Input ShowViewButton1Input(string queue)
			{
				return ModulePopups.Show("ViewButton1Input", queue) as ViewButton1Input;
			}
			private static ViewButton1Tall ShowViewButton1Tall(string queue)
			{
				return ModulePopups.Show("ViewButton1Tall", queue) as ViewButton1Tall;
			}
			private static ViewRaffleTicketBuy ShowViewRaffleTicketBuy(string queue)
			{
				return ModulePopups.Show("ViewRaffleTicketBuy", queue) as ViewRaffleTicketBuy;
			}
			private static ViewTicketInfo ShowViewTicketInfo(string queue)
			{
				return ModulePopups.Show("ViewTicketInfo", queue) as ViewTicketInfo;
			}
			private static ViewTermsConditions ShowViewTermsConditions(string queue)
			{
				return ModulePopups.Show("ViewTermsConditions", queue) as ViewTermsConditions;
			}
			/// <summary>
			/// Registers the general queue as a QueueSingle and the stack queue as a QueueStack,
			/// under the names every Show call above passes.
			/// </summary>
			public static void CreateQueues()
			{
				ModulePopups.AddQueue<nView.nPopups.QueueSingle>(QUEUE_GENERAL, 0);
				ModulePopups.AddQueue<nView.nPopups.QueueStack>(QUEUE_STACK, 0);
			}

			/// <summary>
			/// Resolves a localization key through the game's localization state. Every caption in
			/// this class goes through it, except messages passed in as text and the literal Ok.
			/// </summary>
			private static string SetLocal(string key)
			{
				return Game.STATE.localization.actionGetText(key);
			}
		#endregion
	}
}
