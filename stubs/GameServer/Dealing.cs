// Stand-in for the game server: the timed baccarat dealing loop of each room, bets and the baccarat drawing rules.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
	/// <summary>Card codes: rank (A, 2..10, J, Q, K) then suit (S, H, D, C), e.g. "AS", "10H", "KD".</summary>
	public static class Cards
	{
		public static readonly string[] Ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
		public static readonly string[] Suits = { "S", "H", "D", "C" };

		public static IEnumerable<string> All
		{
			get
			{
				foreach (var s in Suits)
					foreach (var r in Ranks)	yield return r + s;
			}
		}

		public static string Rank(string code) { return code.Substring(0, code.Length - 1); }

		public static int Value(string code)
		{
			string r = Rank(code);
			if (r == "A")	return 1;
			int v;
			return int.TryParse(r, out v) && v < 10 ? v : 0;
		}

		public static int Points(List<string> hand) { return hand.Sum(Value) % 10; }

		/// <summary>Deals a baccarat coup: P, B, P, B, then the third-card rules. Returns (to, card) in dealing order.</summary>
		public static List<KeyValuePair<string, string>> Coup(Func<string> draw)
		{
			var order = new List<KeyValuePair<string, string>>();
			var p = new List<string>();
			var b = new List<string>();
			Action<List<string>, string> give = (hand, to) =>
			{
				string c = draw();
				hand.Add(c);
				order.Add(new KeyValuePair<string, string>(to, c));
			};
			give(p, "player");
			give(b, "banker");
			give(p, "player");
			give(b, "banker");
			int pp = Points(p), bp = Points(b);
			if (pp >= 8 || bp >= 8)	return order;
			int third = -1;
			if (pp <= 5)
			{
				give(p, "player");
				third = Value(p[2]);
			}
			bool bankerDraws;
			if (third < 0)	bankerDraws = bp <= 5;
			else if (bp <= 2)	bankerDraws = true;
			else if (bp == 3)	bankerDraws = third != 8;
			else if (bp == 4)	bankerDraws = third >= 2 && third <= 7;
			else if (bp == 5)	bankerDraws = third >= 4 && third <= 7;
			else if (bp == 6)	bankerDraws = third == 6 || third == 7;
			else	bankerDraws = false;
			if (bankerDraws)	give(b, "banker");
			return order;
		}
	}

	public class Bet
	{
		public int playerWin, bankerWin, tie, playerPair, bankerPair;

		[JsonIgnore]
		public long Total { get { return (long)playerWin + bankerWin + tie + playerPair + bankerPair; } }
	}

	public class Round
	{
		public string Id;
		public string Phase;
		public double NextAt;
		public double ResultAt;
		public List<KeyValuePair<string, string>> Plan;
		public int Dealt;
		public List<string> PlayerCards = new List<string>();
		public List<string> BankerCards = new List<string>();
		public Dictionary<Player, Bet> Bets = new Dictionary<Player, Bet>();
		public Dictionary<Player, long> Wins = new Dictionary<Player, long>();
		public string Winner;
	}

	internal class Dealing
	{
		readonly Server server;
		readonly Dictionary<Room, double> nextStart = new Dictionary<Room, double>();
		int roundCounter = 1;

		Model M { get { return server.Model; } }
		Timing T { get { return server.Timing; } }

		public Dealing(Server server)
		{
			this.server = server;
		}

		void ToRoom(Room r, string cmd, object payload)
		{
			foreach (var p in r.Players.ToList())
				if (p.Conn != null)	server.Send(p.Conn, cmd, payload, null);
		}

		public object Hands(Round rd)
		{
			return new
			{
				player = new { cards = rd.PlayerCards.ToArray(), points = Cards.Points(rd.PlayerCards) },
				banker = new { cards = rd.BankerCards.ToArray(), points = Cards.Points(rd.BankerCards) },
			};
		}

		string Draw()
		{
			if (M.ForcedCards.Count > 0)	return M.ForcedCards.Dequeue();
			return Cards.Ranks[M.Rng.Next(Cards.Ranks.Length)] + Cards.Suits[M.Rng.Next(Cards.Suits.Length)];
		}

		public void Tick()
		{
			double now = Model.NowExact;
			foreach (var room in M.Rooms.ToList())
			{
				if (room.Kind == RoomKind.Raffle)	continue;
				if (room.Round == null)
				{
					if (room.Players.Count == 0)
					{
						nextStart.Remove(room);
						continue;
					}
					double at;
					if (!nextStart.TryGetValue(room, out at))
					{
						at = now + T.FirstStart;
						nextStart[room] = at;
					}
					if (now >= at)	StartRound(room, now);
					continue;
				}
				if (now >= room.Round.NextAt)	Advance(room, room.Round, now);
			}
		}

		void StartRound(Room room, double now)
		{
			var rd = new Round { Id = room.Id + "-" + roundCounter++, Phase = "start", NextAt = now + T.StartToBet };
			room.Round = rd;
			nextStart.Remove(room);
			ToRoom(room, "Baccarat.start", new { roundId = rd.Id, text = "" });
		}

		void Advance(Room room, Round rd, double now)
		{
			switch (rd.Phase)
			{
				case "start":
					rd.Phase = "betting";
					rd.NextAt = now + T.BetSeconds;
					ToRoom(room, "Baccarat.betStart", new { roundId = rd.Id, text = "", betTime = (int)Math.Round(T.BetSeconds) });
					break;
				case "betting":
					rd.Phase = "stopped";
					rd.NextAt = now + T.AfterStop;
					rd.Plan = Cards.Coup(Draw);
					ToRoom(room, "Baccarat.betStop", new { roundId = rd.Id, text = "" });
					break;
				case "stopped":
					var card = rd.Plan[rd.Dealt++];
					(card.Key == "player" ? rd.PlayerCards : rd.BankerCards).Add(card.Value);
					ToRoom(room, "Baccarat.dealCard", new { roundId = rd.Id, text = "", dealTo = card.Key, cardCode = card.Value, hands = Hands(rd) });
					rd.NextAt = now + T.CardInterval;
					if (rd.Dealt == rd.Plan.Count)	rd.Phase = "dealt";
					break;
				case "dealt":
					Result(room, rd, now);
					rd.Phase = "result";
					rd.ResultAt = now;
					rd.NextAt = now + T.ResultToBetResult;
					break;
				case "result":
					foreach (var kv in rd.Bets)
					{
						var p = kv.Key;
						if (p.Conn == null)	continue;
						if (p.Room != room)
						{
							// Left the table mid-round: the settled purse arrives as a plain state update.
							server.Send(p.Conn, "Player.state", M.PlayerState(p), null);
							continue;
						}
						long win = rd.Wins[p];
						server.Send(p.Conn, "Baccarat.betResult", new { roundId = rd.Id, text = "", bet = kv.Value, betResult = new { bet = (int)kv.Value.Total, win = (int)win }, playerPurse = M.Purse(p) }, null);
					}
					var results = rd.Bets.Select(kv => (object)new { playerId = kv.Key.Id, bet = kv.Value, win = (int)rd.Wins[kv.Key] }).ToArray();
					ToRoom(room, "Baccarat.roundBetResults", new { roundId = rd.Id, text = "", winner = rd.Winner, betResults = results });
					rd.Phase = "results";
					rd.NextAt = Math.Max(now, rd.ResultAt + T.ResultToEnd);
					break;
				case "results":
					ToRoom(room, "Baccarat.end", new { roundId = rd.Id, text = "" });
					room.Round = null;
					nextStart[room] = now + T.EndToNextStart;
					break;
			}
		}

		void Result(Room room, Round rd, double now)
		{
			int pp = Cards.Points(rd.PlayerCards), bp = Cards.Points(rd.BankerCards);
			rd.Winner = pp > bp ? "player" : bp > pp ? "banker" : "tie";
			bool playerPair = Cards.Rank(rd.PlayerCards[0]) == Cards.Rank(rd.PlayerCards[1]);
			bool bankerPair = Cards.Rank(rd.BankerCards[0]) == Cards.Rank(rd.BankerCards[1]);
			room.History.Add(new { roundId = rd.Id, winner = rd.Winner == "player" ? "PW" : rd.Winner == "banker" ? "BW" : "T", playerPair = playerPair, bankerPair = bankerPair });
			if (room.History.Count > 100)	room.History.RemoveAt(0);
			ToRoom(room, "Baccarat.result", new { roundId = rd.Id, text = "", winner = rd.Winner, hands = Hands(rd) });

			var dealer = room.Dealer;
			if (dealer != null)	dealer.HandsPlayed++;
			foreach (var kv in rd.Bets)
			{
				var p = kv.Key;
				var b = kv.Value;
				long win = 0;
				if (rd.Winner == "player")	win += b.playerWin * 2L;
				if (rd.Winner == "banker")	win += (long)Math.Floor(b.bankerWin * 1.9);
				if (rd.Winner == "tie")	win += b.tie * 8L + b.playerWin + b.bankerWin;
				if (playerPair)	win += b.playerPair * 12L;
				if (bankerPair)	win += b.bankerPair * 12L;
				rd.Wins[p] = win;
				p.Chips += win;
				if (win > b.Total)
				{
					p.WinTotalCount++;
					p.WinTotalChips += win - b.Total;
					p.MaxWin = Math.Max(p.MaxWin, win - b.Total);
					if (dealer != null)
					{
						dealer.WinChipsTotal += win - b.Total;
						dealer.MaxShiftWin = Math.Max(dealer.MaxShiftWin, win - b.Total);
						long w;
						dealer.Winners.TryGetValue(p.Id, out w);
						dealer.Winners[p.Id] = w + win - b.Total;
					}
				}
				server.Handlers.CheckLeague(p);
			}
		}

		/// <summary>Checks and books a Baccarat.betAsk. Returns null when accepted, else the error text.</summary>
		public string PlaceBet(Player p, string roundId, Bet bet)
		{
			var room = p.Room;
			if (room == null || room.Kind == RoomKind.Raffle)	return "Not in a baccarat room";
			var rd = room.Round;
			if (rd == null || rd.Id != roundId)	return "Unknown round";
			if (rd.Phase != "betting" && rd.Phase != "stopped")	return "Betting is closed";
			if (rd.Bets.ContainsKey(p))	return "Bet already placed";
			if (bet.playerWin < 0 || bet.bankerWin < 0 || bet.tie < 0 || bet.playerPair < 0 || bet.bankerPair < 0)	return "Wrong bet";
			if (bet.playerWin > 0 && bet.bankerWin > 0)	return "Player and banker are exclusive";
			long total = bet.Total;
			if (total == 0)	return "Empty bet";
			var range = M.BetRange(p);
			if (total < range[0])	return "Bet below the minimum " + range[0];
			if ((long)bet.playerWin + bet.bankerWin + bet.tie > range[1])	return "Bet above the maximum " + range[1];
			if (total > p.Chips)	return "Not enough chips";
			p.Chips -= total;
			p.BetTotalCount++;
			p.BetTotalChips += total;
			p.MaxBet = Math.Max(p.MaxBet, total);
			rd.Bets[p] = bet;
			if (room.Kind == RoomKind.Private)
				ToRoom(room, "Baccarat.newBet", new { roundId = rd.Id, text = "", player = M.Profile(p), bet = bet });
			return null;
		}

		public object Status(Room room)
		{
			var rd = room != null ? room.Round : null;
			if (rd == null)	return new { roundId = "", inBetting = false, betTime = (int)T.BetSeconds, betTimeLeft = 0, hands = new { player = new { cards = new string[0], points = 0 }, banker = new { cards = new string[0], points = 0 } } };
			int left = rd.Phase == "betting" ? (int)Math.Max(0, Math.Ceiling(rd.NextAt - Model.NowExact)) : 0;
			return new { roundId = rd.Id, inBetting = rd.Phase == "betting", betTime = (int)T.BetSeconds, betTimeLeft = left, hands = Hands(rd) };
		}
	}
}
