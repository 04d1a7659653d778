// Stand-in for the game server: the in-memory model (players, purses, leagues, dealers, rooms, raffles, catalogues).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class GiftRecord
	{
		public string Id;
		public int Count;
		public int Diamonds;
	}

	public class BalanceUpdate
	{
		public string UpdateId;
		public long ChipsAdded;
		public long DiamondsAdded;
	}

	public class Player
	{
		public string Id;
		public int NumberId;
		public string Nickname;
		public string DeviceId;
		public string FacebookToken;
		/// <summary>The player's Facebook user id, when a test gives it (Player.facebookFriendsAsk looks friends up by it).</summary>
		public string FacebookId;
		public string WeChatToken;
		public string AuthType = "guest";
		public long CreatedAt;
		public long Chips;
		public long Diamonds;
		public long NicknameEditAfter;
		public long BonusNextAt;
		public bool TutorialFinished;
		public long PKeyValidTill;
		public bool WelcomeOfferBought;
		public HashSet<string> Subscriptions = new HashSet<string>();
		public List<BalanceUpdate> PendingUpdates = new List<BalanceUpdate>();

		public long BetTotalCount, BetTotalChips, MaxBet, WinTotalCount, WinTotalChips, MaxWin, GiftCount, GiftDiamonds;
		public GiftRecord MaxGift;
		public string LeagueId = "";

		public double LastChatAt;
		public int ChatStrikes;
		public long SilencedUntil;

		public Connection Conn;
		public Room Room;

		public long Score { get { return BetTotalChips; } }
	}

	public class Dealer
	{
		public string Id;
		public string Name;
		public string Lang;
		public Dictionary<string, string> Description = new Dictionary<string, string>();
		public long HandsPlayed, WinChipsTotal, MaxShiftWin, DiamondsEarned;
		public GiftRecord MaxGift, LastGift;
		public Dictionary<string, long> Fans = new Dictionary<string, long>();
		public Dictionary<string, long> Winners = new Dictionary<string, long>();
	}

	public enum RoomKind { Public, Private, Raffle }

	public class ChatEntry
	{
		public string PlayerId;
		public object Message;
	}

	public class Room
	{
		public string Id;
		public RoomKind Kind;
		public Dealer Dealer;
		public long StartTime;
		public long EndTime;
		public bool IsActive = true;
		public List<Player> Players = new List<Player>();
		public List<ChatEntry> Recent = new List<ChatEntry>();
		public long SilencedUntil;
		public long GiftedDiamonds;
		public Dictionary<string, long> Spenders = new Dictionary<string, long>();
		public GiftRecord MaxGift;
		public string MaxGiftPlayerId;
		public List<object> History = new List<object>();
		public Round Round;
		// Private rooms only.
		public int PrivateRoomId;
		public string Password;
		public Player Owner;
	}

	public class League
	{
		public string Id;
		public string Name;
		public long MinScore;
		public long MaxScore;
		public int MinBet;
		public int MaxBet;
	}

	public class Raffle
	{
		public string Id;
		public Dictionary<string, string> Name = new Dictionary<string, string>();
		public Dictionary<string, string> Info = new Dictionary<string, string>();
		public float Order;
		public long AvailableFrom;
		public long StartAt;
		public long EndAt;
		public long TotalTickets;
		public long DiamondsPerTicket;
		public List<string> Tickets = new List<string>();
		public bool Drawn;
		public long WinnerTicket;
		public string WinnerId;
		public Dictionary<string, object> Contacts = new Dictionary<string, object>();
		public HashSet<string> Viewed = new HashSet<string>();
	}

	public class StoreEntry
	{
		public string ItemId;
		/// <summary>The client takes a product's store id for its item id (purchases, failures), so the two are the same.</summary>
		public string Sku;
		public string Name;
		public long Chips;
		public long Diamonds;
		public string TypeId = "item";
		public int BonusPercent;
		public bool BestValue;
		public bool MostPopular;
		/// <summary>What a purchase gives: the base amount plus its bonus percent.</summary>
		public long ChipsTotal { get { return Chips + Chips * BonusPercent / 100; } }
		public long DiamondsTotal { get { return Diamonds + Diamonds * BonusPercent / 100; } }
	}

	public class GiftEntry
	{
		public string Id;
		public int Diamonds;
	}

	public class Announcement
	{
		public string Id;
		public long StartTime;
		public long EndTime;
		public Dictionary<string, string> Title = new Dictionary<string, string>();
		public string BtnTitle;
		public string Data;
	}

	/// <summary>The whole server state. Every access holds a lock on this object.</summary>
	public class Model
	{
		public string BaseUrl = "http://127.0.0.1:8090";

		public long StartChips = 100000;
		public long StartDiamonds = 100;
		public long BonusChips = 1000;
		public int BonusRepeatSeconds = 3600;
		public int TutorialPrizeDiamonds = 50;
		/// <summary>Auth.authOk's noAnalytic: true excludes the player from the client's analytics.</summary>
		public bool NoAnalytic;
		public int RenameCooldownSeconds = 86400;
		public double ChatMinIntervalSeconds = 1.0;
		public int ChatStrikesToSilence = 3;
		public int ChatSilenceSeconds = 60;
		public int PKeyDurationSeconds = 7 * 24 * 3600;
		public int WelcomeOfferSeconds = 3 * 24 * 3600;
		public int SteelMinBet = 100;
		public int SteelMaxBet = 5000;

		public readonly List<Player> Players = new List<Player>();
		public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
		public readonly List<Dealer> Dealers = new List<Dealer>();
		public readonly List<Room> Rooms = new List<Room>();
		public readonly List<League> Leagues = new List<League>();
		public readonly List<Raffle> Raffles = new List<Raffle>();
		public readonly List<StoreEntry> StoreItems = new List<StoreEntry>();
		public StoreEntry WelcomeOffer;
		public StoreEntry PKeyItem;
		public readonly List<GiftEntry> Gifts = new List<GiftEntry>();
		public readonly List<Announcement> Announcements = new List<Announcement>();
		public readonly HashSet<string> UsedPurchaseTokens = new HashSet<string>();
		/// <summary>Cards to deal next (codes like "AS", "10H"); when empty the shoe is random.</summary>
		public readonly Queue<string> ForcedCards = new Queue<string>();
		public readonly Random Rng = new Random();

		int nextNumber = 1;
		int nextPrivateId = 1001;
		int nextUpdate = 1;

		public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
		public static double NowExact { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0; } }

		public Model()
		{
			long now = Now;
			// steel: the first league, reached with the first bet; before it a player has no league
			Leagues.Add(new League { Id = "steel", Name = "Steel", MinScore = 1, MaxScore = 9999, MinBet = SteelMinBet, MaxBet = SteelMaxBet });
			Leagues.Add(new League { Id = "gold", Name = "Gold", MinScore = 10000, MaxScore = 999999, MinBet = 100, MaxBet = 10000 });
			Leagues.Add(new League { Id = "platinum", Name = "Platinum", MinScore = 1000000, MaxScore = 9999999, MinBet = 500, MaxBet = 50000 });
			Leagues.Add(new League { Id = "diamond", Name = "Diamond", MinScore = 10000000, MaxScore = -1, MinBet = 1000, MaxBet = 200000 });

			AddDealer("d1", "Anna", "en", "Dealer from the evening shift.");
			AddDealer("d2", "Mei", "cn", "Dealer from the night shift.");
			AddDealer("d3", "Lin", "tw", "Dealer from the morning shift.");
			AddDealer("autodealer", "Auto", "en", "Automatic dealing table.");
			AddDealer("ls1", "Kate", "en", "Lucky Starz host.");

			AddRoom("R1", RoomKind.Public, "d1", now);
			AddRoom("R2", RoomKind.Public, "d2", now);
			AddRoom("R3", RoomKind.Public, "d3", now);
			AddRoom("auto", RoomKind.Public, "autodealer", now);
			AddRoom("lucky", RoomKind.Raffle, "ls1", now);

			AddRaffle("raffle1", "Phone", "A new phone", 1, 500, 10, now, now + 24 * 3600);
			AddRaffle("raffle2", "Watch", "A smart watch", 2, 200, 5, now, now + 48 * 3600);

			AddStore("chips1", "Small chips", 10000, 0, 0, false, false);
			AddStore("chips2", "Medium chips", 55000, 0, 10, false, true);
			AddStore("chips3", "Big chips", 300000, 0, 20, true, false);
			AddStore("diamonds1", "Small diamonds", 0, 100, 0, false, false);
			AddStore("diamonds2", "Medium diamonds", 0, 550, 10, false, true);
			AddStore("diamonds3", "Big diamonds", 0, 1200, 20, true, false);
			WelcomeOffer = new StoreEntry { ItemId = "welcome1", Sku = "welcome1", Name = "Welcome offer", Chips = 100000, Diamonds = 200, TypeId = "bundle", BonusPercent = 100, BestValue = true };
			PKeyItem = new StoreEntry { ItemId = "pkey1", Sku = "pkey1", Name = "Private room key" };

			Gifts.Add(new GiftEntry { Id = "rose", Diamonds = 1 });
			Gifts.Add(new GiftEntry { Id = "kiss", Diamonds = 5 });
			Gifts.Add(new GiftEntry { Id = "heart", Diamonds = 10 });
			Gifts.Add(new GiftEntry { Id = "cake", Diamonds = 50 });
			Gifts.Add(new GiftEntry { Id = "car", Diamonds = 500 });

			var a1 = new Announcement { Id = "news1", StartTime = now - 3600, EndTime = now + 30 * 24 * 3600, BtnTitle = "OK", Data = "" };
			a1.Title["en"] = "Welcome to the tables"; a1.Title["cn"] = "欢迎"; a1.Title["tw"] = "歡迎"; a1.Title["ru"] = "Добро пожаловать";
			Announcements.Add(a1);
			var a2 = new Announcement { Id = "news2", StartTime = now - 3600, EndTime = now + 30 * 24 * 3600, BtnTitle = "OK", Data = "" };
			a2.Title["en"] = "Lucky Starz raffles are open"; a2.Title["cn"] = "抽奖开始"; a2.Title["tw"] = "抽獎開始"; a2.Title["ru"] = "Розыгрыши открыты";
			Announcements.Add(a2);
		}

		void AddDealer(string id, string name, string lang, string about)
		{
			var d = new Dealer { Id = id, Name = name, Lang = lang };
			// Each language's text is told apart by its code (the English one is the plain text).
			foreach (var l in new[] { "en", "cn", "tw", "th", "ru" })	d.Description[l] = l == "en" ? about : "[" + l + "] " + about;
			Dealers.Add(d);
		}

		void AddRoom(string id, RoomKind kind, string dealerId, long now)
		{
			Rooms.Add(new Room { Id = id, Kind = kind, Dealer = FindDealer(dealerId), StartTime = now - 600, EndTime = now + 12 * 3600 });
		}

		void AddRaffle(string id, string name, string info, float order, long tickets, long price, long start, long end)
		{
			var r = new Raffle { Id = id, Order = order, AvailableFrom = start, StartAt = start, EndAt = end, TotalTickets = tickets, DiamondsPerTicket = price };
			foreach (var l in new[] { "en", "cn", "tw", "th", "ru" })
			{
				r.Name[l] = name;
				r.Info[l] = info;
			}
			Raffles.Add(r);
		}

		void AddStore(string id, string name, long chips, long diamonds, int bonus, bool best, bool popular)
		{
			StoreItems.Add(new StoreEntry { ItemId = id, Sku = id, Name = name, Chips = chips, Diamonds = diamonds, BonusPercent = bonus, BestValue = best, MostPopular = popular });
		}

		// ---------------------------------------------------------------- lookups

		public Player FindPlayer(string id) { return Players.FirstOrDefault(p => p.Id == id); }
		public Dealer FindDealer(string id) { return Dealers.FirstOrDefault(d => d.Id == id); }
		public Room FindRoom(string id) { return Rooms.FirstOrDefault(r => r.Id == id || (r.Kind == RoomKind.Private && r.PrivateRoomId.ToString() == id)); }
		public Raffle FindRaffle(string id) { return Raffles.FirstOrDefault(r => r.Id == id); }
		public League FindLeague(string id) { return Leagues.FirstOrDefault(l => l.Id == id); }
		public Room RoomOfDealer(Dealer d) { return Rooms.FirstOrDefault(r => r.Dealer == d); }

		public Player CreatePlayer(string deviceId, string authType)
		{
			int n = nextNumber++;
			var p = new Player
			{
				Id = "P" + n,
				NumberId = n,
				Nickname = "Guest" + n,
				DeviceId = deviceId,
				AuthType = authType,
				CreatedAt = Now,
				Chips = StartChips,
				Diamonds = StartDiamonds,
			};
			Players.Add(p);
			return p;
		}

		public string NewSession(Player p)
		{
			string id = Guid.NewGuid().ToString("N");
			Sessions[id] = p.Id;
			return id;
		}

		public int NewPrivateRoomId() { return nextPrivateId++; }
		public string NewUpdateId() { return "U" + nextUpdate++; }

		// ---------------------------------------------------------------- leagues

		public League LeagueFor(long score)
		{
			League best = null;
			foreach (var l in Leagues)
				if (score >= l.MinScore && (best == null || l.MinScore > best.MinScore))	best = l;
			return best;
		}

		public int[] BetRange(Player p)
		{
			var l = FindLeague(p.LeagueId);
			return l != null ? new[] { l.MinBet, l.MaxBet } : new[] { SteelMinBet, SteelMaxBet };
		}

		public List<Player> LeagueMembers(League l)
		{
			return Players.Where(p => p.LeagueId == l.Id).OrderByDescending(p => p.Score).ThenBy(p => p.NumberId).ToList();
		}

		// ---------------------------------------------------------------- JSON shapes

		public string Img(string name) { return BaseUrl + "/img/" + name + ".png"; }

		public object Profile(Player p)
		{
			return new { id = p.Id, nickname = p.Nickname, avatarUrl = Img("avatar_" + p.Id), leagueId = p.LeagueId, numberId = p.NumberId };
		}

		public object Purse(Player p) { return new { chips = p.Chips, diamonds = p.Diamonds }; }

		public object ChatPerson(Player p) { return new { id = p.Id, nickname = p.Nickname, leagueId = p.LeagueId }; }

		public object DealerJson(Dealer d)
		{
			return new
			{
				dealerId = d.Id,
				name = d.Name,
				lang = d.Lang,
				photoUrl = Img("dealer_" + d.Id),
				thumbnailUrl = Img("dealer_" + d.Id + "_thumb"),
				facebookUrl = "https://facebook.example/" + d.Id,
				instagramUrl = "https://instagram.example/" + d.Id,
				description = d.Description,
			};
		}

		public object GiftView(string id)
		{
			return new { smallImg = Img("gift_" + id + "_small"), mediumImg = Img("gift_" + id + "_medium"), bigImg = Img("gift_" + id + "_big"), profileImg = Img("gift_" + id + "_profile") };
		}

		public object GiftJson(GiftRecord g)
		{
			if (g == null)	return null;
			return new { id = g.Id, count = g.Count, diamonds = g.Diamonds, view = GiftView(g.Id) };
		}

		public object BaccaratStats(Player p)
		{
			return new
			{
				betTotalCount = p.BetTotalCount, betTotalChips = p.BetTotalChips, maxBet = p.MaxBet,
				winTotalCount = p.WinTotalCount, winTotalChips = p.WinTotalChips, maxWin = p.MaxWin,
				giftCount = p.GiftCount, giftDiamonds = p.GiftDiamonds, maxGift = GiftJson(p.MaxGift),
			};
		}

		public object LeagueJson(League l)
		{
			return new { id = l.Id, name = l.Name, minScore = l.MinScore, maxScore = l.MaxScore, betRange = new[] { l.MinBet, l.MaxBet } };
		}

		public object Entry(Player p, long rank)
		{
			return new { playerId = p.Id, nickname = p.Nickname, avatarUrl = Img("avatar_" + p.Id), rank = rank, score = p.Score, totalBetChips = p.BetTotalChips, totalGiftDiamonds = p.GiftDiamonds };
		}

		public object[] TopFans(Dealer d)
		{
			if (d == null)	return new object[0];
			return d.Fans.OrderByDescending(f => f.Value).Take(3).Select(f => (object)new { playerId = f.Key, avatarUrl = Img("avatar_" + f.Key) }).ToArray();
		}

		public object RoomJson(Room r)
		{
			return new
			{
				roomId = r.Id,
				streamUrl = BaseUrl + "/stream/" + r.Id,
				isActive = r.IsActive,
				startTime = (int)r.StartTime,
				endTime = (int)r.EndTime,
				dealer = DealerJson(r.Dealer),
				topFans = TopFans(r.Dealer),
			};
		}

		public object PrivateRoomJson(Room r)
		{
			return new { roomId = r.Id, privateRoomId = r.PrivateRoomId, startTime = (int)r.StartTime };
		}

		object Translations(Dictionary<string, string> d)
		{
			return d.Select(kv => (object)new { lang = kv.Key, translate = kv.Value }).ToArray();
		}

		public object RaffleDescription(Raffle r)
		{
			return new { name = Translations(r.Name), info = Translations(r.Info), images = new[] { Img("raffle_" + r.Id) } };
		}

		public long[] TicketsOf(Raffle r, Player p)
		{
			var list = new List<long>();
			for (int i = 0; i < r.Tickets.Count; i++)
				if (r.Tickets[i] == p.Id)	list.Add(i + 1);
			return list.ToArray();
		}

		public object RaffleJson(Raffle r, Player viewer)
		{
			Player winner = r.WinnerId != null ? FindPlayer(r.WinnerId) : null;
			return new
			{
				info = new { id = r.Id, name = Translations(r.Name), info = Translations(r.Info), images = new[] { Img("raffle_" + r.Id) }, order = r.Order, availableFrom = r.AvailableFrom },
				status = new
				{
					ticketsLeft = r.TotalTickets - r.Tickets.Count,
					ticketsSold = (long)r.Tickets.Count,
					participators = (long)r.Tickets.Distinct().Count(),
					startAt = r.StartAt,
					endAt = r.EndAt,
				},
				winner = winner != null ? new { ticket = r.WinnerTicket, profile = Profile(winner) } : null,
				diamondsPerTicket = r.DiamondsPerTicket,
				myTickets = viewer != null ? (long)TicketsOf(r, viewer).Length : 0L,
			};
		}

		public object LuckyRoomJson(Room r, Player viewer)
		{
			return new
			{
				type = "lucky_starz",
				roomId = r.Id,
				startTime = r.StartTime,
				streamUrl = BaseUrl + "/stream/" + r.Id,
				dealer = DealerJson(r.Dealer),
				isActive = r.IsActive,
				endTime = r.EndTime,
				players = (float)r.Players.Count,
				topFans = TopFans(r.Dealer),
				mainRaffles = Raffles.Select(x => RaffleJson(x, viewer)).ToArray(),
			};
		}

		public object RoomList(Player viewer)
		{
			return new
			{
				rooms = new
				{
					baccarat = Rooms.Where(r => r.Kind == RoomKind.Public).Select(RoomJson).ToArray(),
					baccaratPrivate = Rooms.Where(r => r.Kind == RoomKind.Private).Select(PrivateRoomJson).ToArray(),
					luckyStarz = Rooms.Where(r => r.Kind == RoomKind.Raffle).Select(r => LuckyRoomJson(r, viewer)).ToArray(),
				},
			};
		}

		public object PlayerState(Player p)
		{
			return new { profile = Profile(p), purse = Purse(p), betRange = BetRange(p), PKeyValidTill = (int)p.PKeyValidTill };
		}

		public object BonusStatus(Player p)
		{
			long left = Math.Max(0, p.BonusNextAt - Now);
			return new { bonus = new { chips = BonusChips, diamonds = 0L }, repeatEvery = BonusRepeatSeconds, availableUntil = (int)left };
		}

		public object StoreItemJson(StoreEntry e)
		{
			return new
			{
				itemId = e.ItemId,
				purse = new { chips = e.Chips, diamonds = e.Diamonds },
				data = new
				{
					sku = e.Sku, name = e.Name, description = e.Name, type_id = e.TypeId,
					diamonds_total = (int)e.DiamondsTotal, chips_total = (int)e.ChipsTotal,
					bonus_percent = e.BonusPercent, best_value = e.BestValue, most_popular = e.MostPopular,
				},
			};
		}

		public long WelcomeOfferUntil(Player p) { return p.CreatedAt + WelcomeOfferSeconds; }

		public object GameStats(Room r)
		{
			Player top = null;
			long topDiamonds = 0;
			foreach (var kv in r.Spenders)
				if (kv.Value > topDiamonds)
				{
					top = FindPlayer(kv.Key);
					topDiamonds = kv.Value;
				}
			Player maxGiftPlayer = r.MaxGiftPlayerId != null ? FindPlayer(r.MaxGiftPlayerId) : null;
			return new
			{
				dealer = DealerJson(r.Dealer),
				currentGiftedDiamonds = (int)r.GiftedDiamonds,
				currentPlayersCount = r.Players.Count,
				maxGift = maxGiftPlayer != null ? new { player = Profile(maxGiftPlayer), gift = GiftJson(r.MaxGift) } : null,
				maxDiamondSpender = top != null ? new { player = Profile(top), diamonds = (int)topDiamonds } : null,
			};
		}
	}
}
