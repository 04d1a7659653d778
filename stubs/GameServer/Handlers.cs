// Stand-in for the game server: one handler per client command, each answer computed from the request and the model.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	internal class Handlers
	{
		readonly Server server;
		Model M { get { return server.Model; } }

		// Per-request context.
		Connection conn;
		JObject req;
		string rid;

		public Handlers(Server server)
		{
			this.server = server;
		}

		// ---------------------------------------------------------------- plumbing

		void Reply(string cmd, object payload) { server.Send(conn, cmd, payload, rid); }

		void To(Player p, string cmd, object payload)
		{
			if (p != null && p.Conn != null)	server.Send(p.Conn, cmd, payload, null);
		}

		void ToRoom(Room r, string cmd, object payload, Player except = null)
		{
			foreach (var p in r.Players.ToList())
				if (p != except)	To(p, cmd, payload);
		}

		void ToLobby(string cmd, Func<Player, object> payload)
		{
			foreach (var p in M.Players)
				if (p.Conn != null && p.Room == null)	To(p, cmd, payload(p));
		}

		string S(string key) { return (string)req[key]; }
		long L(string key) { var t = req[key]; return t == null || t.Type == JTokenType.Null ? 0 : (long)t; }
		bool B(string key) { var t = req[key]; return t != null && t.Type == JTokenType.Boolean && (bool)t; }

		public void Handle(Connection c, string text)
		{
			conn = c;
			rid = null;
			try
			{
				req = JObject.Parse(text);
			}
			catch (Exception)
			{
				server.Log("<- bad json: " + text);
				return;
			}
			string cmd = S("cmd") ?? "";
			Guid g;
			string r = S("requestId");
			rid = r != null && Guid.TryParse(r, out g) ? r : null;
			server.Log("<- " + (c.Player != null ? c.Player.Id : c.ID.Substring(0, 6)) + " " + cmd);
			try
			{
				Dispatch(cmd);
			}
			catch (Exception e)
			{
				server.Log("handler error in " + cmd + ": " + e);
				Reply("error", new { text = "Server error in " + cmd + ": " + e.Message, code = 9999 });
			}
		}

		void Dispatch(string cmd)
		{
			switch (cmd)
			{
				case "ping": Reply("pong", null); return;
				case "Auth.login": Login(); return;
				case "Auth.auth": Auth(); return;
				case "System.getTime": Reply("System.time", new { time = (int)Model.Now }); return;
			}
			Player p = conn.Player;
			if (p == null)
			{
				Reply("error", new { text = "Not authorized: " + cmd, code = 9999 });
				return;
			}
			switch (cmd)
			{
				case "Auth.logoutByUser": LogoutByUser(p); break;
				case "System.dealerProfileAsk": DealerProfile(p); break;
				case "Tutorial.getPrize": Reply("Tutorial.getPrizeOk", new { diamonds = p.TutorialFinished ? 0 : M.TutorialPrizeDiamonds }); break;
				case "Tutorial.finishTutorialAsk": FinishTutorial(p); break;
				case "Announcement.listAsk": Announcements(); break;
				case "Player.getProfileAsk": GetProfile(p); break;
				case "Player.updateProfileAsk": UpdateProfile(p); break;
				case "Player.dealerStatusAsk": DealerStatus(p); break;
				case "Player.dealerSubscriptionAsk": DealerSubscription(p); break;
				case "Player.facebookFriendsAsk": FacebookFriends(); break;
				case "Player.balanceUpdateViewed": p.PendingUpdates.RemoveAll(u => u.UpdateId == S("updateId")); break;
				case "Store.listItemAsk": StoreList(p); break;
				case "Store.purchaseAsk": Purchase(p); break;
				case "Store.purchasePKeyAsk": PurchasePKey(p); break;
				case "Bonus.statusAsk": Reply("Bonus.status", new { status = M.BonusStatus(p) }); break;
				case "Bonus.applyAsk": ApplyBonus(p); break;
				case "Lobby.roomListAsk": Reply("Lobby.roomList", M.RoomList(p)); break;
				case "Lobby.roomEnterAsk": RoomEnter(p); break;
				case "Lobby.createPrivateRoomAsk": CreatePrivateRoom(p); break;
				case "Room.logoutAsk": LeaveRoom(p); Reply("Room.logoutOk", new { }); break;
				case "LeaderBoard.getMyPositionAsk": MyPosition(p); break;
				case "LeaderBoard.getLeagueTopAsk": LeagueTop(); break;
				case "LeaderBoard.listLeaguesAsk": Reply("LeaderBoard.listLeaguesOk", new { leagues = M.Leagues.Select(M.LeagueJson).ToArray() }); break;
				case "Chat.sendMessage": Chat(p); break;
				case "Chat.myInfoAsk": Reply("Chat.myInfo", new { person = M.ChatPerson(p) }); break;
				case "Gift.listAsk": Reply("Gift.list", new { gifts = M.Gifts.Select(x => (object)new { id = x.Id, diamonds = x.Diamonds, view = M.GiftView(x.Id) }).ToArray() }); break;
				case "Gift.sendAsk": SendGift(p); break;
				case "Tip.sendAsk": Tip(p); break;
				case "Baccarat.statsAsk": Stats(p); break;
				case "Baccarat.betAsk": BetAsk(p); break;
				case "Baccarat.statusAsk": Reply("Baccarat.status", server.Dealing.Status(p.Room)); break;
				case "Raffle.getActiveAsk": Reply("Raffle.getActiveOk", new { raffles = M.Raffles.Select(x => M.RaffleJson(x, p)).ToArray() }); break;
				case "Raffle.getInfoAsk": RaffleInfo(p); break;
				case "Raffle.purchaseTicketsAsk": BuyTickets(p); break;
				case "Raffle.setContactInfoAsk": SetContact(p); break;
				case "Raffle.raffleResultViewed": RaffleViewed(p); break;
				default:
					Reply("error", new { text = "Unknown command " + cmd, code = 9999 });
					break;
			}
		}

		/// <summary>The purses of the asked Facebook ids that are players here: {facebookFriends: {fbId: purse}}.</summary>
		void FacebookFriends()
		{
			var friends = new JObject();
			foreach (var id in (req["facebookIds"] as JArray ?? new JArray()).Select(x => (string)x))
			{
				var friend = M.Players.FirstOrDefault(x => x.FacebookId == id);
				if (friend != null)	friends[id] = JObject.FromObject(M.Purse(friend));
			}
			Reply("Player.facebookFriendsList", new JObject { ["facebookFriends"] = friends });
		}

		// ---------------------------------------------------------------- auth

		void Login()
		{
			string deviceId = S("deviceId");
			var data = req["loginData"] as JObject;
			string type = data != null ? (string)data["type"] : null;
			Player p = null;
			bool isNew = false;
			switch (type)
			{
				case "guest":
					if (string.IsNullOrEmpty(deviceId))
					{
						Reply("Auth.loginError", new { text = "No device id", code = 9999 });
						return;
					}
					p = M.Players.FirstOrDefault(x => x.AuthType == "guest" && x.DeviceId == deviceId);
					if (p == null)
					{
						p = M.CreatePlayer(deviceId, "guest");
						isNew = true;
					}
					break;
				case "facebook":
				case "wechat":
					string token = (string)data[type == "facebook" ? "facebookToken" : "weChatToken"];
					if (string.IsNullOrEmpty(token))
					{
						Reply("Auth.loginError", new { text = "Empty " + type + " token", code = 9999 });
						return;
					}
					p = type == "facebook" ? M.Players.FirstOrDefault(x => x.FacebookToken == token) : M.Players.FirstOrDefault(x => x.WeChatToken == token);
					if (p == null)
					{
						// The device's guest account, if any, becomes the linked account; otherwise a new one.
						p = M.Players.FirstOrDefault(x => x.AuthType == "guest" && x.DeviceId == deviceId && !string.IsNullOrEmpty(deviceId));
						if (p == null)
						{
							p = M.CreatePlayer(deviceId, "guest");
							isNew = true;
						}
						p.AuthType = type == "facebook" ? "facebook" : "we_chat";
						if (type == "facebook")	p.FacebookToken = token;
						else	p.WeChatToken = token;
					}
					break;
				default:
					Reply("Auth.loginError", new { text = "Login type not supported: " + type, code = 9999 });
					return;
			}
			string session = M.NewSession(p);
			Reply("Auth.loginOk", new { sessionId = session, weChatId = p.WeChatToken != null ? "wx" + p.NumberId : "", isNewUser = isNew });
		}

		void Auth()
		{
			string session = S("sessionId");
			string playerId;
			Player p = null;
			if (!string.IsNullOrEmpty(session) && M.Sessions.TryGetValue(session, out playerId))	p = M.FindPlayer(playerId);
			if (p == null)
			{
				Reply("Auth.needLogin", new { });
				return;
			}
			if (p.Conn != null && p.Conn != conn && p.Conn.Open)
			{
				if (!B("force"))
				{
					Reply("Auth.moreSessions", new { sessionNames = new[] { p.Conn.DeviceId ?? p.Conn.SessionId } });
					return;
				}
				var old = p.Conn;
				To(p, "Auth.forceLogout", new { reason = 1, text = "Other session created" });
				LeaveRoom(p);
				old.Player = null;
				p.Conn = null;
			}
			if (conn.Player != null && conn.Player != p)
			{
				LeaveRoom(conn.Player);
				conn.Player.Conn = null;
			}
			conn.Player = p;
			conn.SessionId = session;
			conn.DeviceId = S("deviceId");
			p.Conn = conn;
			Reply("Auth.authOk", new
			{
				curTimestamp = Model.Now,
				sessionId = session,
				profileId = p.Id,
				weChatToken = p.WeChatToken ?? "",
				profileCreatedAt = p.CreatedAt,
				noAnalytic = M.NoAnalytic,
				finishTutorial = p.TutorialFinished,
				ver = "",
				authType = p.AuthType,
			});
			To(p, "Player.state", M.PlayerState(p));
			To(p, "System.time", new { time = (int)Model.Now });
			foreach (var u in p.PendingUpdates)
				To(p, "Player.balanceUpdated", new { update = new { updateId = u.UpdateId, chipsAdded = u.ChipsAdded, diamondsAdded = u.DiamondsAdded } });
		}

		void LogoutByUser(Player p)
		{
			if (conn.SessionId != null)	M.Sessions.Remove(conn.SessionId);
			LeaveRoom(p);
			p.Conn = null;
			conn.Player = null;
			Reply("Auth.logoutByUserOk", new { });
		}

		public void Disconnected(Connection c)
		{
			var p = c.Player;
			if (p == null || p.Conn != c)	return;
			LeaveRoom(p);
			p.Conn = null;
		}

		// ---------------------------------------------------------------- player

		void GetProfile(Player me)
		{
			string id = S("profileId");
			var p = string.IsNullOrEmpty(id) ? me : M.FindPlayer(id);
			if (p == null)
			{
				Reply("Player.getProfileError", new { profileId = id, text = "Profile not found", code = 1 });
				return;
			}
			Reply("Player.getProfileOk", new { profileId = p.Id, nicknameEditAfter = (int)p.NicknameEditAfter, profile = M.Profile(p), purse = M.Purse(p), baccaratStat = M.BaccaratStats(p) });
		}

		void UpdateProfile(Player p)
		{
			string name = (S("nickname") ?? "").Trim();
			if (name.Length == 0)
			{
				Reply("Player.updateProfileError", new { nicknameEditAfter = (int)p.NicknameEditAfter, text = "Empty nickname", code = 3 });
				return;
			}
			if (name.Length < 3 || name.Length > 15 || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
			{
				Reply("Player.updateProfileError", new { nicknameEditAfter = (int)p.NicknameEditAfter, text = "Nickname must be 3-15 letters, digits or _", code = 3 });
				return;
			}
			if (p.NicknameEditAfter > Model.Now)
			{
				Reply("Player.updateProfileError", new { nicknameEditAfter = (int)p.NicknameEditAfter, text = "Nickname was changed recently", code = 2 });
				return;
			}
			if (name != p.Nickname)
			{
				p.Nickname = name;
				p.NicknameEditAfter = Model.Now + M.RenameCooldownSeconds;
			}
			Reply("Player.updateProfileOk", new { profile = M.Profile(p), nicknameEditAfter = (int)p.NicknameEditAfter });
		}

		void DealerStatus(Player p)
		{
			string id = S("dealerId");
			if (M.FindDealer(id) == null)
			{
				Reply("Player.dealerStatusError", new { dealerId = id, text = "Dealer not found", code = 1 });
				return;
			}
			Reply("Player.dealerStatusOk", new { dealerId = id, subscribe = p.Subscriptions.Contains(id) });
		}

		void DealerSubscription(Player p)
		{
			string id = S("dealerId");
			if (M.FindDealer(id) == null)
			{
				Reply("Player.dealerSubscriptionError", new { dealerId = id, text = "Dealer not found", code = 1 });
				return;
			}
			bool sub = B("subscribe");
			if (sub)	p.Subscriptions.Add(id);
			else	p.Subscriptions.Remove(id);
			Reply("Player.dealerSubscriptionOk", new { dealerId = id, subscribe = sub });
		}

		void DealerProfile(Player p)
		{
			var d = M.FindDealer(S("dealerId"));
			if (d == null)
			{
				Reply("System.dealerProfileError", new { text = "Dealer not found", code = 1 });
				return;
			}
			var room = M.RoomOfDealer(d);
			bool live = room != null && room.IsActive;
			Reply("System.dealerProfileOk", new
			{
				dealer = M.DealerJson(d),
				photo = new[] { M.Img("dealer_" + d.Id), M.Img("dealer_" + d.Id + "_2") },
				nextShiftAt = (int)(live ? room.EndTime + 12 * 3600 : Model.Now + 3600),
				isLive = live,
				livePlayersCount = room != null ? room.Players.Count : 0,
				maxGift = M.GiftJson(d.MaxGift),
				lastGift = M.GiftJson(d.LastGift),
				diamondsEarned = (int)d.DiamondsEarned,
				topFans = d.Fans.OrderByDescending(f => f.Value).Take(3).Where(f => M.FindPlayer(f.Key) != null)
					.Select(f => (object)new { player = M.Profile(M.FindPlayer(f.Key)), diamonds = (int)f.Value }).ToArray(),
				maxShiftWin = (int)d.MaxShiftWin,
				handsPlayed = (int)d.HandsPlayed,
				winChipsTotal = (int)d.WinChipsTotal,
				topWinners = d.Winners.OrderByDescending(f => f.Value).Take(3).Where(f => M.FindPlayer(f.Key) != null)
					.Select(f => (object)new { player = M.Profile(M.FindPlayer(f.Key)), win = f.Value }).ToArray(),
				subscribed = p.Subscriptions.Contains(d.Id),
			});
		}

		void FinishTutorial(Player p)
		{
			if (p.TutorialFinished)
			{
				Reply("Tutorial.finishTutorialError", new { text = "Tutorial already finished", code = 1 });
				return;
			}
			p.TutorialFinished = true;
			p.Diamonds += M.TutorialPrizeDiamonds;
			Reply("Tutorial.finishTutorialOk", new { playerPurse = M.Purse(p) });
		}

		void Announcements()
		{
			string lang = S("lang") ?? "en";
			long now = Model.Now;
			var list = M.Announcements.Where(a => a.StartTime <= now && now < a.EndTime).Select(a => (object)new
			{
				id = a.Id,
				startTime = a.StartTime.ToString(),
				endTime = a.EndTime.ToString(),
				title = a.Title.ContainsKey(lang) ? a.Title[lang] : a.Title["en"],
				img = M.Img("news_" + a.Id),
				btnTitle = a.BtnTitle,
				data = a.Data,
			}).ToArray();
			Reply("Announcement.list", new { announcements = list });
		}

		public void AdjustBalance(Player p, long chips, long diamonds)
		{
			if (p == null)	return;
			p.Chips = Math.Max(0, p.Chips + chips);
			p.Diamonds = Math.Max(0, p.Diamonds + diamonds);
			var u = new BalanceUpdate { UpdateId = M.NewUpdateId(), ChipsAdded = chips, DiamondsAdded = diamonds };
			p.PendingUpdates.Add(u);
			To(p, "Player.balanceUpdated", new { update = new { updateId = u.UpdateId, chipsAdded = chips, diamondsAdded = diamonds } });
			To(p, "Player.state", M.PlayerState(p));
		}

		/// <summary>Moves the player to the league of the score; pushes the unlock/promotion and the new bet range.</summary>
		public void CheckLeague(Player p)
		{
			var l = M.LeagueFor(p.Score);
			string id = l != null ? l.Id : "";
			if (id == p.LeagueId)	return;
			bool first = p.LeagueId == "";
			p.LeagueId = id;
			if (l != null)	To(p, first ? "LeaderBoard.unlocked" : "LeaderBoard.leagueUnlocked", new { leagueId = id });
			To(p, "Player.state", M.PlayerState(p));
		}

		// ---------------------------------------------------------------- store and bonus

		void StoreList(Player p)
		{
			int type = (int)L("type");
			if (type == 1)
			{
				Reply("Store.listItem", new
				{
					type = 1,
					availableTo = 0,
					items = M.StoreItems.Select(M.StoreItemJson).ToArray(),
					PKeyItem = new { itemId = M.PKeyItem.ItemId, duration = M.PKeyDurationSeconds, sku = M.PKeyItem.Sku },
				});
				return;
			}
			if (type == 2)
			{
				long until = M.WelcomeOfferUntil(p);
				if (p.WelcomeOfferBought || until <= Model.Now)
				{
					Reply("Store.listItemError", new { type = 2, text = "Welcome offer not available", code = 2 });
					return;
				}
				Reply("Store.listItem", new { type = 2, availableTo = (int)until, items = new[] { M.StoreItemJson(M.WelcomeOffer) }, PKeyItem = (object)null });
				return;
			}
			Reply("Store.listItemError", new { type = type, text = "Unknown list type", code = 2 });
		}

		StoreEntry FindItem(string id)
		{
			return M.StoreItems.Concat(new[] { M.WelcomeOffer }).FirstOrDefault(e => e.ItemId == id || e.Sku == id);
		}

		void Purchase(Player p)
		{
			string id = S("itemId");
			string token = S("purchaseToken");
			var item = FindItem(id);
			int code = 0;
			string text = null;
			if (string.IsNullOrEmpty(token) || M.UsedPurchaseTokens.Contains(token))
			{
				code = 1;
				text = "Invalid purchase token";
			}
			else if (item == null)
			{
				code = 2;
				text = "Unknown SKU";
			}
			else if (item == M.WelcomeOffer && (p.WelcomeOfferBought || M.WelcomeOfferUntil(p) <= Model.Now))
			{
				code = 3;
				text = "Offer not available";
			}
			if (code != 0)
			{
				Reply("Store.purchaseError", new { itemId = id, purchaseToken = token, text = text, purse = M.Purse(p), code = code });
				return;
			}
			M.UsedPurchaseTokens.Add(token);
			if (item == M.WelcomeOffer)	p.WelcomeOfferBought = true;
			p.Chips += item.ChipsTotal;
			p.Diamonds += item.DiamondsTotal;
			Reply("Store.purchaseOk", new { itemId = item.ItemId, purchaseToken = token, purse = M.Purse(p) });
			string size = item.Diamonds >= 1000 || item.Chips >= 250000 ? "huge" : item.Diamonds >= 500 || item.Chips >= 50000 ? "middle" : null;
			if (size == null)	return;
			foreach (var r in M.Rooms.Where(x => x.Kind != RoomKind.Private))
			{
				if (size == "huge")	ToRoom(r, "Store.hugePurchase", new { player = M.Profile(p), diamonds = (int)item.Diamonds, chips = (int)item.Chips });
				else	ToRoom(r, "Store.purchaseOccurred", new { purchaseSize = size, player = M.Profile(p), diamonds = (int)item.Diamonds, chips = (int)item.Chips });
			}
		}

		void PurchasePKey(Player p)
		{
			string id = S("itemId");
			string token = S("purchaseToken");
			int code = 0;
			if (string.IsNullOrEmpty(token) || M.UsedPurchaseTokens.Contains(token))	code = 1;
			else if (id != M.PKeyItem.ItemId && id != M.PKeyItem.Sku)	code = 2;
			if (code != 0)
			{
				Reply("Store.purchasePKeyError", new { itemId = id, purchaseToken = token, PKeyValidTill = (int)p.PKeyValidTill, text = code == 1 ? "Invalid purchase token" : "Unknown SKU", code = code });
				return;
			}
			M.UsedPurchaseTokens.Add(token);
			p.PKeyValidTill = Math.Max(p.PKeyValidTill, Model.Now) + M.PKeyDurationSeconds;
			Reply("Store.purchasePKeyOk", new { itemId = M.PKeyItem.ItemId, purchaseToken = token, PKeyValidTill = (int)p.PKeyValidTill });
		}

		void ApplyBonus(Player p)
		{
			if (p.BonusNextAt > Model.Now)
			{
				Reply("Bonus.applyError", new { text = "Bonus not available yet", status = M.BonusStatus(p), code = 1 });
				return;
			}
			p.Chips += M.BonusChips;
			p.BonusNextAt = Model.Now + M.BonusRepeatSeconds;
			Reply("Bonus.applyOk", new { status = M.BonusStatus(p), purse = M.Purse(p) });
		}

		// ---------------------------------------------------------------- lobby and rooms

		void RoomEnter(Player p)
		{
			string id = S("roomId");
			string password = S("password");
			var room = M.FindRoom(id);
			if (room == null)
			{
				Reply("Lobby.roomEnterError", new { roomId = id, text = "Room does not exist", code = 1 });
				return;
			}
			if (room.Kind == RoomKind.Private && room != p.Room)
			{
				int code = 0;
				if (room.Owner != p && room.Players.Count(x => x != p) >= 2)	code = 2;
				else if (room.Owner != p && string.IsNullOrEmpty(password))	code = 3;
				else if (room.Owner != p && password != room.Password)	code = 4;
				if (code != 0)
				{
					string[] texts = { "", "", "Room is full", "Password needed", "Password incorrect" };
					Reply("Lobby.roomEnterError", new { roomId = id, text = texts[code], code = code });
					return;
				}
			}
			if (p.Room != room)	LeaveRoom(p);
			Reply("Lobby.roomEnterOk", new { roomId = room.Id, recentChatMessages = room.Recent.Select(e => (object)new { playerId = e.PlayerId, message = e.Message }).ToArray() });
			JoinRoom(p, room);
		}

		void JoinRoom(Player p, Room room)
		{
			if (p.Room != room)
			{
				p.Room = room;
				room.Players.Add(p);
				ToRoom(room, "Chat.personEnter", new { person = M.ChatPerson(p) }, p);
			}
			To(p, "Chat.myInfo", new { person = M.ChatPerson(p) });
			if (p.SilencedUntil > Model.Now)	SystemMessage(p, "TxtChatSilenceInfo");
			if (room.Kind == RoomKind.Public)	ToRoom(room, "Baccarat.gameStats", M.GameStats(room));
			if (room.Kind == RoomKind.Raffle)	ToRoom(room, "LuckyStarz.gameStats", M.GameStats(room));
			if (room.Kind == RoomKind.Private)
			{
				foreach (var other in room.Players.Where(x => x != p))
				{
					To(other, "BaccaratPrivate.playerIn", new { profile = M.Profile(p), purse = M.Purse(p) });
					To(p, "BaccaratPrivate.playerIn", new { profile = M.Profile(other), purse = M.Purse(other) });
				}
			}
		}

		public void LeaveRoom(Player p)
		{
			var room = p.Room;
			if (room == null)	return;
			room.Players.Remove(p);
			p.Room = null;
			ToRoom(room, "Chat.personLeave", new { person = M.ChatPerson(p) });
			if (room.Kind == RoomKind.Private)	ToRoom(room, "BaccaratPrivate.playerOut", new { playerId = p.Id });
			if (room.Kind == RoomKind.Public)	ToRoom(room, "Baccarat.gameStats", M.GameStats(room));
			if (room.Kind == RoomKind.Raffle)	ToRoom(room, "LuckyStarz.gameStats", M.GameStats(room));
		}

		void CreatePrivateRoom(Player p)
		{
			string password = S("password") ?? "";
			int code = 0;
			if (p.PKeyValidTill <= Model.Now)	code = 1;
			else if (M.Rooms.Any(r => r.Kind == RoomKind.Private && r.Owner == p))	code = 2;
			else if (p.Room != null)	code = 3;
			else if (password.Length < 5)	code = 9999;
			if (code != 0)
			{
				string text = code == 1 ? "No private key or key expired" : code == 2 ? "Player already has an active private room" : code == 3 ? "Only in the lobby" : "Password too short";
				Reply("Lobby.createPrivateRoomError", new { text = text, code = code });
				return;
			}
			int number = M.NewPrivateRoomId();
			var room = new Room { Id = "private" + number, Kind = RoomKind.Private, PrivateRoomId = number, Password = password, Owner = p, StartTime = Model.Now, EndTime = p.PKeyValidTill };
			M.Rooms.Add(room);
			Reply("Lobby.createPrivateRoomOk", new { room = M.PrivateRoomJson(room) });
			JoinRoom(p, room);
			ToLobby("Lobby.roomList", M.RoomList);
		}

		/// <summary>Closes a private room: its players are sent back to the lobby.</summary>
		public void CloseRoom(Room room)
		{
			foreach (var p in room.Players.ToList())
			{
				LeaveRoom(p);
				To(p, "Room.forceLogout", new { });
			}
			M.Rooms.Remove(room);
			ToLobby("Lobby.roomList", M.RoomList);
		}

		public void Tick()
		{
			long now = Model.Now;
			foreach (var room in M.Rooms.Where(r => r.Kind == RoomKind.Private && r.Owner.PKeyValidTill <= now).ToList())
				CloseRoom(room);
			foreach (var raffle in M.Raffles.Where(r => !r.Drawn && r.EndAt <= now).ToList())
				DrawRaffle(raffle);
		}

		// ---------------------------------------------------------------- leaderboard

		object[] Top(League l, int count)
		{
			return M.LeagueMembers(l).Take(count).Select((x, i) => M.Entry(x, i)).ToArray();
		}

		void MyPosition(Player p)
		{
			int count = (int)L("topCount");
			if (count <= 0)	count = 50;
			var mine = M.FindLeague(p.LeagueId);
			object me = null;
			if (mine != null)	me = M.Entry(p, M.LeagueMembers(mine).IndexOf(p));
			Reply("LeaderBoard.getMyPositionOk", new
			{
				leagues = M.Leagues.Select(M.LeagueJson).ToArray(),
				me = me,
				myLeagueId = p.LeagueId,
				top = Top(mine ?? M.Leagues[0], count),
				betRange = M.BetRange(p),
			});
		}

		void LeagueTop()
		{
			string id = S("leagueId");
			int count = (int)L("topCount");
			if (count <= 0)	count = 50;
			var l = M.FindLeague(id);
			if (l == null)
			{
				Reply("LeaderBoard.getLeagueTopError", new { leagueId = id, code = 1, text = "League not found" });
				return;
			}
			Reply("LeaderBoard.getLeagueTopOk", new { leagueId = id, top = Top(l, count) });
		}

		// ---------------------------------------------------------------- chat, gifts, tips

		void SystemMessage(Player p, string text)
		{
			To(p, "Chat.newMessage", new { playerId = "", msg = new { from = new { id = "", nickname = "", leagueId = "" }, to = p.Id, text = text, createdAt = Model.Now } });
		}

		void Chat(Player p)
		{
			var room = p.Room;
			var msg = req["msg"] as JObject;
			string text = msg != null ? ((string)msg["text"] ?? "").Trim() : "";
			if (room == null || text.Length == 0)	return;
			if (text.Length > 128)	text = text.Substring(0, 128);
			// A text starting with '[' is read as a smiley up to ']' by every receiver.
			if (text[0] == '[' && text.IndexOf(']') < 0)	text = " " + text;
			long now = Model.Now;
			if (room.SilencedUntil > now)
			{
				SystemMessage(p, "TxtChatSilenceMessageAll," + (room.SilencedUntil - now));
				return;
			}
			if (p.SilencedUntil > now)
			{
				SystemMessage(p, "TxtChatSilenceMessage");
				return;
			}
			double exact = Model.NowExact;
			if (exact - p.LastChatAt < M.ChatMinIntervalSeconds)
			{
				p.LastChatAt = exact;
				p.ChatStrikes++;
				if (p.ChatStrikes >= M.ChatStrikesToSilence)
				{
					p.ChatStrikes = 0;
					p.SilencedUntil = now + M.ChatSilenceSeconds;
					SystemMessage(p, "TxtChatSilenceInfo");
				}
				else	SystemMessage(p, "TxtMessageRateExceeded");
				return;
			}
			p.LastChatAt = exact;
			p.ChatStrikes = 0;
			var message = new { from = M.ChatPerson(p), to = "*", text = text, createdAt = now };
			room.Recent.Add(new ChatEntry { PlayerId = p.Id, Message = message });
			if (room.Recent.Count > 20)	room.Recent.RemoveAt(0);
			ToRoom(room, "Chat.newMessage", new { playerId = p.Id, msg = message });
		}

		void SendGift(Player p)
		{
			string id = S("giftId");
			int count = (int)L("count");
			var gift = M.Gifts.FirstOrDefault(g => g.Id == id);
			int code = 0;
			string text = null;
			long cost = gift != null ? (long)gift.Diamonds * count : 0;
			if (gift == null)
			{
				code = 1;
				text = "Unknown gift";
			}
			else if (count <= 0 || p.Room == null)
			{
				code = 9999;
				text = p.Room == null ? "Not in a room" : "Wrong count";
			}
			else if (cost > p.Diamonds)
			{
				code = 2;
				text = "Not enough diamonds";
			}
			if (code != 0)
			{
				Reply("Gift.sendError", new { giftId = id, count = count, purse = M.Purse(p), text = text, code = code });
				return;
			}
			var room = p.Room;
			p.Diamonds -= cost;
			var record = new GiftRecord { Id = id, Count = count, Diamonds = (int)cost };
			p.GiftCount += count;
			p.GiftDiamonds += cost;
			if (p.MaxGift == null || cost > p.MaxGift.Diamonds)	p.MaxGift = record;
			room.GiftedDiamonds += cost;
			long spent;
			room.Spenders.TryGetValue(p.Id, out spent);
			room.Spenders[p.Id] = spent + cost;
			if (room.MaxGift == null || cost > room.MaxGift.Diamonds)
			{
				room.MaxGift = record;
				room.MaxGiftPlayerId = p.Id;
			}
			var d = room.Dealer;
			if (d != null)
			{
				d.DiamondsEarned += cost;
				d.LastGift = record;
				if (d.MaxGift == null || cost > d.MaxGift.Diamonds)	d.MaxGift = record;
				long fan;
				d.Fans.TryGetValue(p.Id, out fan);
				d.Fans[p.Id] = fan + cost;
			}
			Reply("Gift.sendOk", new { giftId = id, count = count, giftCost = new { chips = 0L, diamonds = cost }, purse = M.Purse(p) });
			ToRoom(room, "Gift.sent", new { player = M.Profile(p), gift = M.GiftJson(record) });
			if (room.Kind == RoomKind.Public)	ToRoom(room, "Baccarat.gameStats", M.GameStats(room));
			if (room.Kind == RoomKind.Raffle)	ToRoom(room, "LuckyStarz.gameStats", M.GameStats(room));
			if (cost >= 1000 && d != null)
			{
				foreach (var r in M.Rooms.Where(x => x.Kind != RoomKind.Private))
					ToRoom(r, "Gift.gotHuge", new { player = M.Profile(p), gift = M.GiftJson(record), dealer = M.DealerJson(d) });
			}
			CheckLeague(p);
		}

		void Tip(Player p)
		{
			string to = S("toPlayerId");
			long chips = L("chips");
			var target = M.FindPlayer(to);
			int code = 0;
			if (target == null)	code = 1;
			else if (chips <= 0 || target == p || p.Room == null || target.Room != p.Room)	code = 3;
			else if (chips > p.Chips)	code = 2;
			if (code != 0)
			{
				string[] texts = { "", "Player does not exist", "Not enough chips", "Wrong data" };
				Reply("Tip.sendError", new { text = texts[code], code = code });
				return;
			}
			p.Chips -= chips;
			target.Chips += chips;
			Reply("Tip.sendOk", new { purse = M.Purse(p) });
			To(target, "Tip.received", new { from = M.Profile(p), purse = M.Purse(target), chips = (int)chips });
			To(target, "BaccaratPrivate.playerUpdate", new { profile = M.Profile(p), purse = M.Purse(p) });
			To(p, "BaccaratPrivate.playerUpdate", new { profile = M.Profile(target), purse = M.Purse(target) });
		}

		// ---------------------------------------------------------------- baccarat

		void Stats(Player p)
		{
			int count = (int)L("count");
			if (count <= 0)	count = 15;
			var history = p.Room != null ? p.Room.History : new List<object>();
			Reply("Baccarat.stats", new { gameStats = new { rounds = history.Skip(Math.Max(0, history.Count - count)).ToArray() } });
		}

		void BetAsk(Player p)
		{
			string roundId = S("roundId");
			var bj = req["bet"] as JObject;
			var bet = bj != null ? bj.ToObject<Bet>() : new Bet();
			string error = server.Dealing.PlaceBet(p, roundId, bet);
			if (error == null)
			{
				Reply("Baccarat.betState", new { roundId = roundId, text = "", bet = bet, playerPurse = M.Purse(p) });
				if (p.Room != null && p.Room.Kind == RoomKind.Private)
					foreach (var other in p.Room.Players.Where(x => x != p))
						To(other, "BaccaratPrivate.playerUpdate", new { profile = M.Profile(p), purse = M.Purse(p) });
				return;
			}
			Reply("Baccarat.betError", new { roundId = roundId, text = error, bet = new Bet(), playerPurse = M.Purse(p), betRange = M.BetRange(p), code = 9999 });
		}

		// ---------------------------------------------------------------- raffles

		void RaffleInfo(Player p)
		{
			string id = S("raffleId");
			var r = M.FindRaffle(id);
			if (r == null)
			{
				Reply("Raffle.getInfoError", new { raffleId = id, text = "Raffle not found", code = 1 });
				return;
			}
			Reply("Raffle.getInfoOk", new { raffle = M.RaffleJson(r, p), myTickets = M.TicketsOf(r, p) });
		}

		void BuyTickets(Player p)
		{
			string id = S("raffleId");
			long tickets = L("tickets");
			long cost = L("costInDiamonds");
			var r = M.FindRaffle(id);
			int code = 0;
			long now = Model.Now;
			if (r == null)	code = 1;
			else if (r.Drawn || now < r.StartAt || now >= r.EndAt || tickets <= 0)	code = 4;
			else if (cost != r.DiamondsPerTicket * tickets)	code = 5;
			else if (tickets > r.TotalTickets - r.Tickets.Count)	code = 3;
			else if (cost > p.Diamonds)	code = 2;
			if (code != 0)
			{
				string[] texts = { "", "Unknown raffle", "Not enough diamonds", "Not enough tickets", "Not allowed", "Price changed" };
				Reply("Raffle.purchaseTicketsError", new
				{
					raffleId = id,
					raffle = r != null ? M.RaffleJson(r, p) : M.RaffleJson(new Raffle { Id = id ?? "" }, p),
					myTickets = r != null ? M.TicketsOf(r, p) : new long[0],
					tickets = tickets,
					costInDiamonds = cost,
					text = texts[code],
					code = code,
					purse = M.Purse(p),
				});
				return;
			}
			p.Diamonds -= cost;
			var fresh = new List<long>();
			for (long i = 0; i < tickets; i++)
			{
				r.Tickets.Add(p.Id);
				fresh.Add(r.Tickets.Count);
			}
			Reply("Raffle.purchaseTicketsOk", new { raffle = M.RaffleJson(r, p), newTickets = fresh.ToArray(), myTickets = M.TicketsOf(r, p), costInDiamonds = cost, purse = M.Purse(p) });
			foreach (var room in M.Rooms.Where(x => x.Kind == RoomKind.Raffle))
				foreach (var other in room.Players.Where(x => x != p))
					To(other, "Raffle.updated", new { raffle = M.RaffleJson(r, other) });
		}

		public void DrawRaffle(Raffle r)
		{
			if (r == null || r.Drawn)	return;
			r.Drawn = true;
			r.EndAt = Math.Min(r.EndAt, Model.Now);
			if (r.Tickets.Count > 0)
			{
				int i = M.Rng.Next(r.Tickets.Count);
				r.WinnerTicket = i + 1;
				r.WinnerId = r.Tickets[i];
			}
			foreach (var id in r.Tickets.Distinct())
			{
				var p = M.FindPlayer(id);
				if (id == r.WinnerId)
					To(p, "Raffle.resultWin", new { raffleId = r.Id, raffleDescription = M.RaffleDescription(r), contactInfo = new { email = "", phoneNumber = "", name = p.Nickname } });
				else
					To(p, "Raffle.resultLose", new { raffleId = r.Id, raffleDescription = M.RaffleDescription(r) });
			}
			foreach (var room in M.Rooms.Where(x => x.Kind == RoomKind.Raffle))
				foreach (var p in room.Players)
					To(p, "Raffle.updated", new { raffle = M.RaffleJson(r, p) });
		}

		public void RemoveRaffle(Raffle r)
		{
			if (r == null)	return;
			M.Raffles.Remove(r);
			foreach (var room in M.Rooms.Where(x => x.Kind == RoomKind.Raffle))
				foreach (var p in room.Players)
					To(p, "Raffle.removed", new { raffleId = r.Id });
		}

		void SetContact(Player p)
		{
			string id = S("raffleId");
			var r = M.FindRaffle(id);
			var info = new { email = S("email") ?? "", phoneNumber = S("phoneNumber") ?? "", name = S("name") ?? "" };
			int code = 0;
			if (r == null || !r.Drawn)	code = 3;
			else if (r.WinnerId != p.Id)	code = 1;
			if (code != 0)
			{
				Reply("Raffle.setContactInfoError", new { raffleId = id, contactInfo = info, text = code == 1 ? "Player is not the winner" : "Raffle has not ended", code = code });
				return;
			}
			r.Contacts[p.Id] = info;
			Reply("Raffle.setContactInfoOk", new { raffleId = id, contactInfo = info });
		}

		void RaffleViewed(Player p)
		{
			var r = M.FindRaffle(S("raffleId"));
			if (r != null)	r.Viewed.Add(p.Id);
		}
	}
}
