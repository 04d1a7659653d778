/*
 * Client-side routing for server commands. Each Ask method wraps a generated command in a
 * RequestInfo. It attaches typed callbacks keyed by each response type's cmd string, stores the
 * request under a fresh Guid in mRequests, and hands it to the scene's ModuleBackend. Incoming
 * traffic enters through OnReceive, which first tries the pending request with that id and then
 * the event listeners registered by the On methods for that cmd. A pending request handles exactly
 * one reply; nothing in this class removes event listeners, so each subscription lasts for the
 * rest of the process.
 */
namespace Server {
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A static facade: the nested classes group calls by server area, with Ask methods sending one
/// request and On methods subscribing to pushed commands, and all of them sharing the two static
/// tables below.
/// </summary>
public static class ServerApi {

	/// <summary>
	/// The id lookup wins over the event lookup, so a reply to a pending request never reaches
	/// event listeners even when they listen for the same cmd. It returns true when something
	/// consumed the message and false when neither table matched, leaving that case to the caller.
	/// </summary>
	internal static bool OnReceive(Guid id, string cmd, string json) {
		RequestInfo req;
		if(mRequests.TryGetValue(id, out req)) {
			// If the request has no parser for this cmd, OnProcess does nothing, but the request
			// is still removed below and true is returned, so an unexpected reply cmd ends the
			// request silently.
			req.OnProcess(cmd, json);
			// Removal comes after the callback, so one reply consumes the request and a second
			// message with the same id falls through to the event table. If the callback throws,
			// this line is skipped and the entry stays registered.
			mRequests.Remove(id);
			return true;
		} else 
		if(mEvents.TryGetValue(cmd, out List<EventInfo> events)) {
			// Listeners run in registration order; an exception thrown by one stops the ones after
			// it in the list.
			events.ForEach(ei => ei.OnParse(json));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Entries are added by RequestInfo.Sent under the Guid made in its constructor and removed by
	/// OnReceive on the first reply; a request that never gets a reply stays here.
	/// </summary>
	private static Dictionary<Guid, RequestInfo> mRequests = new Dictionary<Guid, RequestInfo>();
	/// <summary>
	/// Keys come from the cmd field of each event command type and use the default case-sensitive
	/// comparer, unlike the case-insensitive parser table inside RequestInfo.
	/// </summary>
	private static Dictionary<string, List<EventInfo>> mEvents = new Dictionary<string, List<EventInfo>>();

	public static class Auth {
		/// <summary>
		/// Up to four outcome callbacks are attached, one per response type. The cmd of the reply
		/// picks which one runs. A null callback is allowed: its parser still matches and
		/// deserializes, but nothing is invoked.
		/// </summary>
		public static void AuthAsk(string appversion, float authversion, string deviceid, string sessionid, bool force, string fbtoken, Generated.Payload.DeviceData devicedata, Action<Generated.Commands.Auth.Auth.onSuccess> onsuccess, Action<Generated.Commands.Auth.Auth.onError> onerror, Action<Generated.Commands.Auth.Auth.onNeedLogin> onneedlogin, Action<Generated.Commands.Auth.Auth.onMoreSession> onmoresession) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Auth.Auth { appVersion = appversion, authVersion = authversion, deviceId = deviceid, sessionId = sessionid, force = force, fbToken = fbtoken, deviceData = devicedata });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Add(onneedlogin);
			req.Add(onmoresession);
			// All Add calls come before Sent, so every parser is in place before the request is
			// registered and can be answered.
			req.Sent();
		}
		/// <summary>
		/// Same request pattern with three outcomes; the login payload object is placed on the
		/// command as given, with no checks here.
		/// </summary>
		public static void LoginAsk(string deviceid, bool forceoverride, bool overrideguest, Generated.Payload.LoginData logindata, Action<Generated.Commands.Auth.Login.onSuccess> onsuccess, Action<Generated.Commands.Auth.Login.onError> onerror, Action<Generated.Commands.Auth.Login.onNeedOverride> onneedoverride) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Auth.Login { deviceId = deviceid, forceOverride = forceoverride, overrideGuest = overrideguest, loginData = logindata });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Add(onneedoverride);
			req.Sent();
		}
		/// <summary>
		/// Only a success callback is registered, so any other reply cmd for this request is
		/// dropped by OnProcess while still ending the request.
		/// </summary>
		public static void LogoutByUserAsk(Action<Generated.Commands.Auth.LogoutByUser.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Auth.LogoutByUser { });
			req.Add(onsuccess);
			req.Sent();
		}
		/// <summary>
		/// Each call creates and registers another listener for this cmd. Calling it twice makes
		/// the handler run twice per push, because there is no unsubscribe path.
		/// </summary>
		public static void OnForceLogout(Action<Generated.Commands.Auth.ForceLogout> forcelogout) {
			new EventInfo<Generated.Commands.Auth.ForceLogout>(forcelogout);
		}
	}
	/// <summary>
	/// These Ask methods send commands with no fields; the request id set in the RequestInfo
	/// constructor is the only data they add.
	/// </summary>
	public static class Tutorial {
		public static void GetPrizeAsk(Action<Generated.Commands.Tutorial.GetPrize.onSuccess> onsuccess, Action<Generated.Commands.Tutorial.GetPrize.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Tutorial.GetPrize { });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void FinishTutorialAsk(Action<Generated.Commands.Tutorial.FinishTutorialAsk.onSuccess> onsuccess, Action<Generated.Commands.Tutorial.FinishTutorialAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Tutorial.FinishTutorialAsk { });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
	}
	/// <summary>
	/// Inside ServerApi the simple name System resolves to this nested class rather than the
	/// namespace, so framework types must be written by simple name or through global::System.
	/// </summary>
	public static class System {
		public static void GetTimeAsk(Action<Generated.Commands.System.GetTime.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.System.GetTime { });
			req.Add(onsuccess);
			req.Sent();
		}
		/// <summary>
		/// The listener is keyed by the cmd of the Maintenance command type and fires on every push
		/// of it, independent of any pending request.
		/// </summary>
		public static void OnMaintenance(Action<Generated.Commands.System.Maintenance> maintenance) {
			new EventInfo<Generated.Commands.System.Maintenance>(maintenance);
		}
		public static void DealerProfileAsk(string dealerid, Action<Generated.Commands.System.DealerProfileAsk.onSuccess> onsuccess, Action<Generated.Commands.System.DealerProfileAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.System.DealerProfileAsk { dealerId = dealerid });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
	}
	public static class Announcement {
		/// <summary>
		/// The language code is copied onto the command unchanged; only a success handler exists,
		/// so error-shaped replies are ignored.
		/// </summary>
		public static void ListAsk(Generated.Payload.LangCode lang, Action<Generated.Commands.Announcement.ListAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Announcement.ListAsk { lang = lang });
			req.Add(onsuccess);
			req.Sent();
		}
	}
	public static class Player {
		/// <summary>
		/// Like every On method, this returns nothing the caller could keep to detach the handler
		/// later.
		/// </summary>
		public static void OnState(Action<Generated.Commands.Player.State> state) {
			new EventInfo<Generated.Commands.Player.State>(state);
		}
		public static void GetProfileAsk(string profileid, Action<Generated.Commands.Player.GetProfileAsk.onSuccess> onsuccess, Action<Generated.Commands.Player.GetProfileAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Player.GetProfileAsk { profileId = profileid });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void UpdateProfileAsk(string nickname, Action<Generated.Commands.Player.UpdateProfileAsk.onSuccess> onsuccess, Action<Generated.Commands.Player.UpdateProfileAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Player.UpdateProfileAsk { nickname = nickname });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// The id array is passed by reference onto the command; it is serialized by the backend's
		/// Send, so later edits to the array before that point would be included.
		/// </summary>
		public static void FacebookFriendsAsk(string[] facebookids, Action<Generated.Commands.Player.FacebookFriendsAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Player.FacebookFriendsAsk { facebookIds = facebookids });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void DealerStatusAsk(string dealerid, Action<Generated.Commands.Player.DealerStatusAsk.onSuccess> onsuccess, Action<Generated.Commands.Player.DealerStatusAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Player.DealerStatusAsk { dealerId = dealerid });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void DealerSubscriptionAsk(string dealerid, bool subscribe, Action<Generated.Commands.Player.DealerSubscriptionAsk.onSuccess> onsuccess, Action<Generated.Commands.Player.DealerSubscriptionAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Player.DealerSubscriptionAsk { dealerId = dealerid, subscribe = subscribe });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// Balance pushes arrive here as events; the separate BalanceUpdateViewedAsk below reports
		/// one update id back.
		/// </summary>
		public static void OnBalanceUpdated(Action<Generated.Commands.Player.BalanceUpdated> balanceupdated) {
			new EventInfo<Generated.Commands.Player.BalanceUpdated>(balanceupdated);
		}
		/// <summary>
		/// No callbacks are added, yet Sent still stores the request in mRequests. A reply with its
		/// id is matched and removed without calling anything, and with no reply the entry stays.
		/// </summary>
		public static void BalanceUpdateViewedAsk(string updateid) {
			new RequestInfo(new Generated.Commands.Player.BalanceUpdateViewed { updateId = updateid }).Sent();
		}
	}
	public static class Store {
		public static void ListItemAsk(Generated.Payload.ListItemType type, Action<Generated.Commands.Store.ListItemAsk.onSuccess> onsuccess, Action<Generated.Commands.Store.ListItemAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Store.ListItemAsk { type = type });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// Item id and purchase token are forwarded as given; the reply cmd selects between the
		/// success and error handlers.
		/// </summary>
		public static void PurchaseAsk(string itemid, string purchasetoken, Action<Generated.Commands.Store.PurchaseAsk.onSuccess> onsuccess, Action<Generated.Commands.Store.PurchaseAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Store.PurchaseAsk { itemId = itemid, purchaseToken = purchasetoken });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void PurchasePKeyAsk(string itemid, string purchasetoken, Action<Generated.Commands.Store.PurchasePKeyAsk.onSuccess> onsuccess, Action<Generated.Commands.Store.PurchasePKeyAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Store.PurchasePKeyAsk { itemId = itemid, purchaseToken = purchasetoken });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// Two separate listener lists exist for huge purchases and general purchase notices,
		/// because each command type has its own cmd key.
		/// </summary>
		public static void OnHugePurchase(Action<Generated.Commands.Store.HugePurchase> hugepurchase) {
			new EventInfo<Generated.Commands.Store.HugePurchase>(hugepurchase);
		}
		public static void OnPurchaseOccurred(Action<Generated.Commands.Store.PurchaseOccurred> purchaseoccurred) {
			new EventInfo<Generated.Commands.Store.PurchaseOccurred>(purchaseoccurred);
		}
	}
	public static class Chat {
		public static void MyInfoAsk(Action<Generated.Commands.Chat.MyInfoAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Chat.MyInfoAsk { });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void OnPersonEnter(Action<Generated.Commands.Chat.PersonEnter> personenter) {
			new EventInfo<Generated.Commands.Chat.PersonEnter>(personenter);
		}
		public static void OnPersonLeave(Action<Generated.Commands.Chat.PersonLeave> personleave) {
			new EventInfo<Generated.Commands.Chat.PersonLeave>(personleave);
		}
		/// <summary>
		/// The chat message object is sent as given; the reply only reaches onsuccess, and new
		/// messages from others come through OnNewMessage instead.
		/// </summary>
		public static void SendMessageAsk(Generated.Payload.ChatMessage msg, Action<Generated.Commands.Chat.SendMessage.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Chat.SendMessage { msg = msg });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void OnNewMessage(Action<Generated.Commands.Chat.NewMessage> newmessage) {
			new EventInfo<Generated.Commands.Chat.NewMessage>(newmessage);
		}
		public static void ListPersonsAsk(Action<Generated.Commands.Chat.ListPersons.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Chat.ListPersons { });
			req.Add(onsuccess);
			req.Sent();
		}
	}
	public static class Gifts {
		public static void ListAsk(Action<Generated.Commands.Gifts.ListAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Gifts.ListAsk { });
			req.Add(onsuccess);
			req.Sent();
		}
		/// <summary>
		/// The gift count is a long and is not range-checked here, so zero or negative values go to
		/// the server unchanged.
		/// </summary>
		public static void SendAsk(string giftid, long count, Action<Generated.Commands.Gifts.SendAsk.onSuccess> onsuccess, Action<Generated.Commands.Gifts.SendAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Gifts.SendAsk { giftId = giftid, count = count });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void OnSent(Action<Generated.Commands.Gifts.Sent> sent) {
			new EventInfo<Generated.Commands.Gifts.Sent>(sent);
		}
		public static void OnGotHuge(Action<Generated.Commands.Gifts.GotHuge> gothuge) {
			new EventInfo<Generated.Commands.Gifts.GotHuge>(gothuge);
		}
	}
	public static class Lobby {
		public static void RoomListAsk(Action<Generated.Commands.Lobby.RoomListAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Lobby.RoomListAsk { });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void OnRoomList(Action<Generated.Commands.Lobby.RoomList> roomlist) {
			new EventInfo<Generated.Commands.Lobby.RoomList>(roomlist);
		}
		/// <summary>
		/// The password is sent alongside the room id even when empty or null, because the command
		/// is built from the arguments directly.
		/// </summary>
		public static void RoomEnterAsk(string roomid, string password, Action<Generated.Commands.Lobby.RoomEnterAsk.onSuccess> onsuccess, Action<Generated.Commands.Lobby.RoomEnterAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Lobby.RoomEnterAsk { roomId = roomid, password = password });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void CreatePrivateRoomAsk(string password, Action<Generated.Commands.Lobby.CreatePrivateRoomAsk.onSuccess> onsuccess, Action<Generated.Commands.Lobby.CreatePrivateRoomAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Lobby.CreatePrivateRoomAsk { password = password });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
	}
	public static class LeaderBoard {
		public static void ListLeaguesAsk(Action<Generated.Commands.LeaderBoard.ListLeaguesAsk.onSuccess> onsuccess, Action<Generated.Commands.LeaderBoard.ListLeaguesAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LeaderBoard.ListLeaguesAsk { });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// topcount is copied as given into the command, so the server decides how to treat zero or
		/// large values.
		/// </summary>
		public static void GetMyPositionAsk(long topcount, Action<Generated.Commands.LeaderBoard.GetMyPositionAsk.onSuccess> onsuccess, Action<Generated.Commands.LeaderBoard.GetMyPositionAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LeaderBoard.GetMyPositionAsk { topCount = topcount });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void GetLeagueTopAsk(string leagueid, long topcount, Action<Generated.Commands.LeaderBoard.GetLeagueTopAsk.onSuccess> onsuccess, Action<Generated.Commands.LeaderBoard.GetLeagueTopAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LeaderBoard.GetLeagueTopAsk { leagueId = leagueid, topCount = topcount });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void OnUnlocked(Action<Generated.Commands.LeaderBoard.Unlocked> unlocked) {
			new EventInfo<Generated.Commands.LeaderBoard.Unlocked>(unlocked);
		}
		public static void OnLeagueUnlocked(Action<Generated.Commands.LeaderBoard.LeagueUnlocked> leagueunlocked) {
			new EventInfo<Generated.Commands.LeaderBoard.LeagueUnlocked>(leagueunlocked);
		}
	}
	/// <summary>
	/// LogoutAsk here and Auth.LogoutByUserAsk are distinct commands with their own cmd strings and
	/// reply types.
	/// </summary>
	public static class Room {
		public static void LogoutAsk(Action<Generated.Commands.Room.LogoutAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Room.LogoutAsk { });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void OnForceToLobby(Action<Generated.Commands.Room.ForceToLobby> forcetolobby) {
			new EventInfo<Generated.Commands.Room.ForceToLobby>(forcetolobby);
		}
	}
	/// <summary>
	/// DailyBonus and Bonus below have parallel method shapes but separate command types, so their
	/// replies never cross-match.
	/// </summary>
	public static class DailyBonus {
		public static void StatusAsk(Action<Generated.Commands.DailyBonus.StatusAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.DailyBonus.StatusAsk { });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void ApplyBonusAsk(Action<Generated.Commands.DailyBonus.ApplyBonusAsk.onSuccess> onsuccess, Action<Generated.Commands.DailyBonus.ApplyBonusAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.DailyBonus.ApplyBonusAsk { });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
	}
	public static class Bonus {
		public static void StatusAsk(Action<Generated.Commands.Bonus.StatusAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Bonus.StatusAsk { });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void ApplyAsk(Action<Generated.Commands.Bonus.ApplyAsk.onSuccess> onsuccess, Action<Generated.Commands.Bonus.ApplyAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Bonus.ApplyAsk { });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
	}
	/// <summary>
	/// Most Baccarat members are push subscriptions for round phases; only StatusAsk, BetAsk and
	/// StatsAsk send requests.
	/// </summary>
	public static class Baccarat {
		public static void StatusAsk(Action<Generated.Commands.Baccarat.StatusAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Baccarat.StatusAsk { });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void OnStatus(Action<Generated.Commands.Baccarat.Status> status) {
			new EventInfo<Generated.Commands.Baccarat.Status>(status);
		}
		public static void OnStart(Action<Generated.Commands.Baccarat.Start> start) {
			new EventInfo<Generated.Commands.Baccarat.Start>(start);
		}
		public static void OnCancel(Action<Generated.Commands.Baccarat.Cancel> cancel) {
			new EventInfo<Generated.Commands.Baccarat.Cancel>(cancel);
		}
		public static void OnEnd(Action<Generated.Commands.Baccarat.End> end) {
			new EventInfo<Generated.Commands.Baccarat.End>(end);
		}
		public static void OnBetStart(Action<Generated.Commands.Baccarat.BetStart> betstart) {
			new EventInfo<Generated.Commands.Baccarat.BetStart>(betstart);
		}
		public static void OnBetStop(Action<Generated.Commands.Baccarat.BetStop> betstop) {
			new EventInfo<Generated.Commands.Baccarat.BetStop>(betstop);
		}
		public static void OnDealCard(Action<Generated.Commands.Baccarat.DealCard> dealcard) {
			new EventInfo<Generated.Commands.Baccarat.DealCard>(dealcard);
		}
		public static void OnResult(Action<Generated.Commands.Baccarat.Result> result) {
			new EventInfo<Generated.Commands.Baccarat.Result>(result);
		}
		/// <summary>
		/// The bet reply returns through this request's handlers. Bets by others arrive through
		/// OnNewBet, and settled results through OnBetResult and OnRoundBetResults.
		/// </summary>
		public static void BetAsk(string roundid, Generated.Payload.Baccarat.BetState bet, Action<Generated.Commands.Baccarat.BetAsk.onSuccess> onsuccess, Action<Generated.Commands.Baccarat.BetAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Baccarat.BetAsk { roundId = roundid, bet = bet });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void OnNewBet(Action<Generated.Commands.Baccarat.NewBet> newbet) {
			new EventInfo<Generated.Commands.Baccarat.NewBet>(newbet);
		}
		public static void OnBetResult(Action<Generated.Commands.Baccarat.BetResult> betresult) {
			new EventInfo<Generated.Commands.Baccarat.BetResult>(betresult);
		}
		public static void OnRoundBetResults(Action<Generated.Commands.Baccarat.RoundBetResults> roundbetresults) {
			new EventInfo<Generated.Commands.Baccarat.RoundBetResults>(roundbetresults);
		}
		/// <summary>
		/// count is a long passed through unchanged as the number of stats entries asked for.
		/// </summary>
		public static void StatsAsk(long count, Action<Generated.Commands.Baccarat.StatsAsk.onSuccess> onsuccess) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Baccarat.StatsAsk { count = count });
			req.Add(onsuccess);
			req.Sent();
		}
		public static void OnGameStats(Action<Generated.Commands.Baccarat.GameStats> gamestats) {
			new EventInfo<Generated.Commands.Baccarat.GameStats>(gamestats);
		}
	}
	/// <summary>
	/// Only listeners exist for this area; nothing in this class sends BaccaratPrivate requests.
	/// </summary>
	public static class BaccaratPrivate {
		public static void OnPlayerUpdate(Action<Generated.Commands.BaccaratPrivate.PlayerUpdate> playerupdate) {
			new EventInfo<Generated.Commands.BaccaratPrivate.PlayerUpdate>(playerupdate);
		}
		public static void OnPlayerIn(Action<Generated.Commands.BaccaratPrivate.PlayerIn> playerin) {
			new EventInfo<Generated.Commands.BaccaratPrivate.PlayerIn>(playerin);
		}
		public static void OnPlayerOut(Action<Generated.Commands.BaccaratPrivate.PlayerOut> playerout) {
			new EventInfo<Generated.Commands.BaccaratPrivate.PlayerOut>(playerout);
		}
	}
	public static class LuckyStarz {
		public static void GetActiveAsk(Action<Generated.Commands.LuckyStarz.GetActiveAsk.onSuccess> onsuccess, Action<Generated.Commands.LuckyStarz.GetActiveAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LuckyStarz.GetActiveAsk { });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// page and onpage are sent as given, with no lower bound or page-size clamp applied here.
		/// </summary>
		public static void GetHistoryAsk(long page, long onpage, Action<Generated.Commands.LuckyStarz.GetHistoryAsk.onSuccess> onsuccess, Action<Generated.Commands.LuckyStarz.GetHistoryAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LuckyStarz.GetHistoryAsk { page = page, onPage = onpage });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void GetPlayerRaffleStatAsk(string playerid, Action<Generated.Commands.LuckyStarz.GetPlayerRaffleStatAsk.onSuccess> onsuccess, Action<Generated.Commands.LuckyStarz.GetPlayerRaffleStatAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LuckyStarz.GetPlayerRaffleStatAsk { playerId = playerid });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void GetRaffleInfoAsk(string raffleid, Action<Generated.Commands.LuckyStarz.GetRaffleInfoAsk.onSuccess> onsuccess, Action<Generated.Commands.LuckyStarz.GetRaffleInfoAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LuckyStarz.GetRaffleInfoAsk { raffleId = raffleid });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// Ticket count and diamond cost are sent as separate values; the client does not compute
		/// or check one from the other.
		/// </summary>
		public static void PurchaseTicketsAsk(string raffleid, long tickets, long costindiamonds, Action<Generated.Commands.LuckyStarz.PurchaseTicketsAsk.onSuccess> onsuccess, Action<Generated.Commands.LuckyStarz.PurchaseTicketsAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LuckyStarz.PurchaseTicketsAsk { raffleId = raffleid, tickets = tickets, costInDiamonds = costindiamonds });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		/// <summary>
		/// Email, phone number and name are copied onto the command unchanged; empty or null
		/// strings are not filtered.
		/// </summary>
		public static void SetContactInfoAsk(string raffleid, string email, string phonenumber, string name, Action<Generated.Commands.LuckyStarz.SetContactInfoAsk.onSuccess> onsuccess, Action<Generated.Commands.LuckyStarz.SetContactInfoAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.LuckyStarz.SetContactInfoAsk { raffleId = raffleid, email = email, phoneNumber = phonenumber, name = name });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void OnRaffleRemoved(Action<Generated.Commands.LuckyStarz.RaffleRemoved> raffleremoved) {
			new EventInfo<Generated.Commands.LuckyStarz.RaffleRemoved>(raffleremoved);
		}
		public static void OnRaffleUpdated(Action<Generated.Commands.LuckyStarz.RaffleUpdated> raffleupdated) {
			new EventInfo<Generated.Commands.LuckyStarz.RaffleUpdated>(raffleupdated);
		}
		public static void OnRaffleStart(Action<Generated.Commands.LuckyStarz.RaffleStart> rafflestart) {
			new EventInfo<Generated.Commands.LuckyStarz.RaffleStart>(rafflestart);
		}
		public static void OnRaffleResultLose(Action<Generated.Commands.LuckyStarz.RaffleResultLose> raffleresultlose) {
			new EventInfo<Generated.Commands.LuckyStarz.RaffleResultLose>(raffleresultlose);
		}
		public static void OnRaffleResultWin(Action<Generated.Commands.LuckyStarz.RaffleResultWin> raffleresultwin) {
			new EventInfo<Generated.Commands.LuckyStarz.RaffleResultWin>(raffleresultwin);
		}
		/// <summary>
		/// This works like BalanceUpdateViewedAsk: it sends with no handlers and leaves an
		/// mRequests entry until a reply with its id arrives.
		/// </summary>
		public static void RaffleResultViewedAsk(string raffleid) {
			new RequestInfo(new Generated.Commands.LuckyStarz.RaffleResultViewed { raffleId = raffleid }).Sent();
		}
		public static void OnGameStats(Action<Generated.Commands.LuckyStarz.GameStats> gamestats) {
			new EventInfo<Generated.Commands.LuckyStarz.GameStats>(gamestats);
		}
	}
	public static class Tip {
		/// <summary>
		/// The chip amount goes to the server as given; incoming tips for this player arrive
		/// through OnReceived.
		/// </summary>
		public static void SendAsk(string toplayerid, long chips, Action<Generated.Commands.Tip.SendAsk.onSuccess> onsuccess, Action<Generated.Commands.Tip.SendAsk.onError> onerror) {
			RequestInfo req = new RequestInfo(new Generated.Commands.Tip.SendAsk { toPlayerId = toplayerid, chips = chips });
			req.Add(onsuccess);
			req.Add(onerror);
			req.Sent();
		}
		public static void OnReceived(Action<Generated.Commands.Tip.Received> received) {
			new EventInfo<Generated.Commands.Tip.Received>(received);
		}
	}

	/// <summary>
	/// Untyped base so the request parser table and the event lists can hold handlers for different
	/// command types. Cmd is stored, but dispatch uses the dictionary keys instead.
	/// </summary>
	private abstract class ResponseParser {
		public string Cmd;
		public abstract void OnParse(string json);
	}
	private class ResponseParser<T> : ResponseParser where T : Command {
		private Action<T> OnResponse;
		public ResponseParser(string cmd, Action<T> onResponse) { OnResponse = onResponse; Cmd = cmd; }
		/// <summary>
		/// Newtonsoft deserializes the whole json into T before the null check on the callback, so
		/// malformed json throws even when no handler was given.
		/// </summary>
		public override void OnParse(string json) {
			var res = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
			OnResponse?.Invoke(res);
		}
	}
	/// <summary>
	/// Implementing IEnumerable together with a public Add lets a RequestInfo be filled with
	/// collection-initializer syntax; enumerating it yields its ResponseParser objects.
	/// </summary>
	private class RequestInfo : IEnumerable {
		/// <summary>
		/// The same Guid is written as a string into the outgoing request and used as the mRequests
		/// key, linking a reply's id to this object.
		/// </summary>
		public RequestInfo(Request request) { Id = Guid.NewGuid(); request.requestId=Id.ToString(); Request = request; }
		public void Add<T>(Action<T> onresponse) where T : Command, new() {
			// Reflection reads a field named cmd from a throwaway T instance. If T has no such
			// field, GetField returns null and GetValue throws; a non-string value becomes a null
			// key, which the dictionary rejects.
			var cmd = typeof(T).GetField("cmd").GetValue(new T()) as string;
			// The indexer overwrites, so adding two callbacks whose types share a cmd keeps only
			// the later one. The four Auth outcomes each have their own cmd, giving four entries.
			mParsers[cmd] = new ResponseParser<T>(cmd, onresponse);
		}
		public Guid Id { get; private set; }
		public Request Request { get; private set; }
		/// <summary>
		/// Lookup ignores case through the table's comparer; an unknown cmd leaves the request
		/// unanswered here, yet OnReceive removes it anyway.
		/// </summary>
		public void OnProcess(string cmd, string json) {
			ResponseParser rp = null;
			if(mParsers.TryGetValue(cmd, out rp)) {
				rp.OnParse(json);
			} else {
			}
		}
		public void Sent() {
			// The request is stored before Send, so a reply delivered during Send can already find
			// it.
			mRequests[Id] = this;
			// mBackend is a per-instance field and each Ask makes a new RequestInfo, so the scene
			// search runs once per request. If no ModuleBackend object is found, Send throws after
			// the request was already stored.
			if(mBackend == null) {
				mBackend = UnityEngine.Object.FindObjectOfType<nModule.nBackend.ModuleBackend>();
			}
			mBackend.Send(this.Request);
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return mParsers.Values.GetEnumerator();
		}
		private nModule.nBackend.ModuleBackend mBackend;
		/// <summary>
		/// StringComparer.InvariantCultureIgnoreCase makes "onSuccess" and "ONSUCCESS" the same
		/// key.
		/// </summary>
		private Dictionary<string, ResponseParser> mParsers = new Dictionary<string, ResponseParser>(StringComparer.InvariantCultureIgnoreCase);
	}
	/// <summary>
	/// Separate base type so mEvents lists hold only push listeners, never per-request parsers.
	/// </summary>
	private abstract class EventInfo : ResponseParser {
	}
	private class EventInfo<T> : EventInfo where T : Command, new() {
		private Action<T> OnEvent;
		/// <summary>
		/// The constructor registers the instance in the static table as a side effect; callers
		/// discard the returned object, and the table's reference keeps it alive.
		/// </summary>
		public EventInfo(Action<T> onEvent) {
			OnEvent = onEvent;
			var cmd = typeof(T).GetField("cmd").GetValue(new T()) as string;
			// New listeners for an existing cmd are appended, keeping registration order for
			// OnReceive's ForEach.
			if(mEvents.TryGetValue(cmd, out var list)) {
				list.Add(this);
			} else {
				// The first listener for a cmd creates that cmd's list; the same reflection rules
				// as RequestInfo.Add apply to finding the cmd field.
				mEvents[cmd] = new List<EventInfo> { this };
			}
		}
		/// <summary>
		/// Each listener deserializes the json on its own, so three listeners for one cmd parse it
		/// three times and each gets a separate object.
		/// </summary>
		public override void OnParse(string json) {
			var res = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
			OnEvent?.Invoke(res);
		}
	}
}
}
