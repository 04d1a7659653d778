/*
 * Drives the game client end to end against an in-process GameServer through the Play harness,
 * covering the lobby's room list, entering rooms, a baccarat round and the lobby's timers. Most
 * tests start from ReturningGuest, which seeds the server with the device's account, shortens the
 * round timings, logs in and waits for the room tiles. Each test then finds scene objects by path,
 * clicks them and waits with Until, and asserts on the client's STATE, the scene or the server
 * Model. The server Model is locked when read directly.
 * nModule.Game.Stats.RoomBaccarat.CurrentBetState is static and is read across tests to see the
 * current bet.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using nModule.nView;
using nState;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The lobby's room list, entering rooms and a baccarat round, as a returning guest whose
	/// tutorial is finished.
	/// </summary>
	public class RoomTests
	{
		// ==============================================
		// helpers
		// ==============================================

		/// <summary>
		/// A device whose guest account the server knows with the tutorial finished: the player
		/// accepts the terms and logs in as a guest, up to the lobby's room list.
		/// </summary>
		static Play ReturningGuest(Action<GameServer.Server> setup = null)
		{
			// A fresh id for each call, in the "N" format of 32 hex digits with no dashes, so
			// every test has its own server account.
			var deviceId = Guid.NewGuid().ToString("N");
			// The lambda is the server setup; it runs before the client logs in, so the seeded
			// account and timings are in place by then.
			var play = new Play(s =>
			{
				// Small phase values keep a round short. EndToNextStart of 30 keeps the next round
				// from starting during most tests; the stand-up test overrides it to reach the
				// next round.
				s.Timing.FirstStart = 0.2;
				s.Timing.StartToBet = 0.2;
				s.Timing.BetSeconds = 2;
				s.Timing.AfterStop = 0.3;
				s.Timing.CardInterval = 0.1;
				s.Timing.ResultToBetResult = 0.1;
				s.Timing.ResultToEnd = 0.2;
				s.Timing.EndToNextStart = 30;
				// Marking the tutorial finished lets the guest login go straight to the lobby.
				s.Update(m => m.CreatePlayer(deviceId, "guest").TutorialFinished = true);
				// Runs after the defaults above, so a test's setup can override any of them, as
				// EndToNextStart = 0.5 does.
				setup?.Invoke(s);
			});
			// The client reads its device id from this file, so it logs in as the account seeded
			// above; this has to happen before GuestToLobby.
			File.WriteAllText(Path.Combine(play.dataDir, "device-id"), deviceId);
			// Each Play is a new launch of the app, whose statics start fresh.
			typeof(ModulePanelChat).GetField("didShowWelcome", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			// The Until below fails with the given description if the tiles never come.
			play.GuestToLobby();
			play.Until(() => Tiles(play).Length > 0, "the room tiles");
			return play;
		}

		/// <summary>
		/// The id the server gave the logged-in player, as the client's profile holds it; used to
		/// find the player in the server Model or to push to it.
		/// </summary>
		static string PlayerId(Play play)
		{
			return play.STATE.CONT.profile.person.Id;
		}

		/// <summary>
		/// The lobby's tiles in the order they stand.
		/// </summary>
		static string[] Tiles(Play play)
		{
			// Before the lobby is built the path is missing, and the empty array lets Until poll
			// this safely.
			var content = play.scene.Find("ModuleWindowLobby/pool/content");
			if (content == null)
			{
				return new string[0];
			}
			// Only active children count, in sibling order, so tiles that exist but are hidden do
			// not appear in the list.
			return Enumerable.Range(0, content.transform.childCount).Select(i => content.transform.GetChild(i).gameObject)
				.Where(go => go != null && go.activeSelf).Select(go => go.name).ToArray();
		}

		/// <summary>
		/// The window is read through a delegate so each poll sees the current state object; the
		/// button path is "Room" plus the dealer's name.
		/// </summary>
		static void Enter(Play play, string dealer, Func<State.View.Window.Room> window)
		{
			play.Click("Room" + dealer + "/btnEnter");
			play.Until(() => window().visible.val, "the room window");
		}

		/// <summary>
		/// Throws if the object is missing, so callers wait for it first.
		/// </summary>
		static string Text(Play play, string name)
		{
			return play.scene.Find(name).GetComponent<Text>().text;
		}

		static Button Button(Play play, string name)
		{
			return play.scene.Find(name).GetComponent<Button>();
		}

		static long Chips(Play play)
		{
			return play.STATE.CONT.profile.person.Purse.chips;
		}

		/// <summary>
		/// Path prefix of the baccarat panel inside the dealer room's window.
		/// </summary>
		const string Table = "ModuleWindowRoom/ModulePanelBaccarat/";

		/// <summary>
		/// Into Anna's room until betting opens.
		/// </summary>
		static void ToBetting(Play play)
		{
			Enter(play, "Anna", () => play.STATE.VIEW.WINDOW.room);
			// Existence is checked first because Button throws on a missing object; interactable
			// means betting is open.
			play.Until(() => play.scene.Find(Table + "btnPlayer") != null && Button(play, Table + "btnPlayer").interactable, "betting to open");
		}

		// ==============================================
		// 9: the lobby's room list
		// ==============================================

		[Fact]
		public void LobbyListsRoomsSortedAndTheLanguageTogglesFilterThem()
		{
			// Set by a watcher in the second Play and asserted only after that Play is disposed.
			bool loadingShown = false;
			using (var play = ReturningGuest(s => s.Update(m =>
			{
				var bella = new Dealer { Id = "d4", Name = "Bella", Lang = "en" };
				m.Dealers.Add(bella);
				// Ten minutes (600) before R1's start, so Bella's room sorts ahead of Anna's. It
				// runs for a day (3600 * 24 = 86400).
				var early = m.Rooms.First(r => r.Id == "R1").StartTime - 600;
				m.Rooms.Add(new GameServer.Room { Id = "R4", Kind = RoomKind.Public, Dealer = bella, StartTime = early, EndTime = early + 3600 * 24 });
				m.Rooms.First(r => r.Id == "R2").IsActive = false;
			})))
			{
				// The raffle room first, then active rooms by language (English first in an English
				// UI) and start time, the autodealer, and inactive rooms last.
				Assert.Equal(new[] { "RoomKate", "RoomBella", "RoomAnna", "RoomLin", "RoomAuto", "RoomMei" }, Tiles(play));
				// Once the tiles are there, the loading animation is gone.
				Assert.Null(play.scene.Find("ModuleWindowLobby/animLoading"));
				// Mei's tile stays in the list, placed last with the inactive rooms, but its enter
				// button is off.
				Assert.False(Button(play, "RoomMei/btnEnter").interactable);
				Assert.True(Button(play, "RoomAnna/btnEnter").interactable);

				// The tw language toggle leaves only three tiles and turns the all toggle off.
				play.Click("ModuleWindowLobby/togTw");
				// A short run of frames lets the list rebuild before it is read.
				play.Frames(0.05);
				Assert.Equal(new[] { "RoomKate", "RoomLin", "RoomAuto" }, Tiles(play));
				Assert.False(play.scene.Find("ModuleWindowLobby/togAll").GetComponent<Toggle>().isOn);
			}

			// A new device sees the loading animation until the list comes.
			using (var play = new Play())
			{
				// The watcher is attached only when the modules are ready, and before
				// GuestToLobby, so it sees the lobby become visible.
				play.Until(() => play.STATE._meta.isReady.val, "the modules");
				// The flag latches true if any visibility change finds the loading animation
				// present.
				play.STATE.VIEW.WINDOW.lobby.visible.Watch(visible => loadingShown |= visible && play.scene.Find("ModuleWindowLobby/animLoading") != null);
				play.GuestToLobby();
				play.Until(() => Tiles(play).Length > 0, "the room tiles");
				Assert.Null(play.scene.Find("ModuleWindowLobby/animLoading"));
			}
			Assert.True(loadingShown);
		}

		[Fact]
		public void WithoutAnAutodealerRoomTheListShowsTheOtherRooms()
		{
			// With the autodealer room gone, the rest keep their order.
			using (var play = ReturningGuest(s => s.Update(m => m.Rooms.RemoveAll(r => r.Id == "auto"))))
			{
				Assert.Equal(new[] { "RoomKate", "RoomAnna", "RoomMei", "RoomLin" }, Tiles(play));
			}
		}

		// ==============================================
		// 10: entering rooms
		// ==============================================

		[Fact]
		public void TileEntersTheDealerRoomWithChatStreamAndHistory()
		{
			using (var play = ReturningGuest(s => s.Update(m =>
			{
				var room = m.Rooms.First(r => r.Id == "R1");
				// Two past rounds, a player win then a banker win; the board checked below draws
				// them as cell0 and cell1.
				room.History.Add(new { roundId = "R1-a", winner = "PW", playerPair = false, bankerPair = false });
				room.History.Add(new { roundId = "R1-b", winner = "BW", playerPair = false, bankerPair = false });
				var other = m.CreatePlayer("other-device", "guest");
				// A line from another player, addressed to "*", that the room's chat must show on
				// entry.
				room.Recent.Add(new ChatEntry { PlayerId = other.Id, Message = new { from = m.ChatPerson(other), to = "*", text = "hello all", createdAt = Model.Now } });
			})))
			{
				Enter(play, "Anna", () => play.STATE.VIEW.WINDOW.room);

				Assert.Equal(State.Scene.room, play.STATE.VIEW.scene.val);
				Assert.Equal(State.Room.Dealer, play.STATE.VIEW.showRoom.val);
				Assert.False(play.STATE.VIEW.blockControlls.val);
				// At least two lines are needed: the other player's line and the welcome line.
				play.Until(() => play.scene.Find("ModuleWindowRoom/ModulePanelChat/container") != null
					&& play.scene.Find("ModuleWindowRoom/ModulePanelChat/container").transform.childCount >= 2, "the chat lines");
				var lines = play.scene.Find("ModuleWindowRoom/ModulePanelChat/container").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
				Assert.Contains(lines, l => l.Contains("hello all"));
				// The welcome line shows here because ReturningGuest resets the chat panel's
				// static welcome flag.
				Assert.Contains(lines, l => l.StartsWith(play.STATE.localization.actionGetText("TxtWelcomeDear")));

				var stream = play.scene.Find("ModuleWindowRoom/ModulePanelStream").GetComponent<ModulePanelStream>();
				// The stream panel's media player is private and is read by reflection to check
				// its source, the server's base URL plus "/stream/R1".
				var player = (UMP.MediaPlayer)typeof(ModulePanelStream).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stream);
				Assert.Equal(play.server.Model.BaseUrl + "/stream/R1", player.DataSource.ToString());

				// cell1 holds the banker win and cell0 the player win, in the order they were
				// added above.
				play.Until(() => play.scene.Find(Table + "panelBeatPlate/cell1/banker") != null, "the history board");
				Assert.NotNull(play.scene.Find(Table + "panelBeatPlate/cell0/player"));
				Assert.Equal("Anna", Text(play, "ModuleWindowRoom/ModulePanelBroadcaster/txtName"));
			}
		}

		[Fact]
		public void TheAutodealerTileOpensTheAutodealRoom()
		{
			using (var play = ReturningGuest())
			{
				// The autodeal room is its own window, and its object names carry an ".autodeal"
				// suffix.
				Enter(play, "Auto", () => play.STATE.VIEW.WINDOW.roomAutodeal);

				Assert.Equal(State.Room.Autodeal, play.STATE.VIEW.showRoom.val);
				Assert.False(play.STATE.VIEW.WINDOW.room.visible.val);
				Assert.NotNull(play.scene.Find("ModuleWindowRoom.autodeal/ModulePanelBaccarat.autodeal/btnPlayer"));
			}
		}

		[Fact]
		public void TheRaffleTileOpensTheRaffleRoomWithItsChat()
		{
			using (var play = ReturningGuest())
			{
				// The raffle room also has its own window, with ".raffle" names; its chat gets at
				// least the welcome line.
				Enter(play, "Kate", () => play.STATE.VIEW.WINDOW.roomRaffle);

				Assert.Equal(State.Room.Raffle, play.STATE.VIEW.showRoom.val);
				play.Until(() => play.scene.Find("ModuleWindowRoom.raffle/ModulePanelChat.raffle/container") != null
					&& play.scene.Find("ModuleWindowRoom.raffle/ModulePanelChat.raffle/container").transform.childCount > 0, "the welcome line");
			}
		}

		[Fact]
		public void ARoomGoneSinceTheListShowsTheEnterErrorPopup()
		{
			using (var play = ReturningGuest())
			{
				// The room is removed after the list was shown, so the tile still stands but the
				// server no longer knows it.
				play.server.Update(m => m.Rooms.RemoveAll(r => r.Id == "R1"));
				play.Click("RoomAnna/btnEnter");
				play.Until(() => play.scene.Find("ModulePopups/general/ViewButton1/Area/txtMessage") != null, "the popup");

				// The popup shows the localized TxtRoomNotExists text, controls are unblocked
				// again and the scene stays on the lobby.
				Assert.Equal(play.STATE.localization.actionGetText("TxtRoomNotExists"), Text(play, "ModulePopups/general/ViewButton1/Area/txtMessage"));
				Assert.False(play.STATE.VIEW.blockControlls.val);
				Assert.Equal(State.Scene.lobby, play.STATE.VIEW.scene.val);
			}
		}

		// ==============================================
		// 11: a bet and the round
		// ==============================================

		[Fact]
		public void ABetOnPlayerGoesOutAtBetStopAndTheWinPaysThePurse()
		{
			using (var play = ReturningGuest(s => s.Update(m =>
			{
				// Player 9 against banker 5: a natural, no third cards.
				foreach (var card in new[] { "9H", "2C", "KD", "3S" }) m.ForcedCards.Enqueue(card);
			})))
			{
				ToBetting(play);
				// The bet is placed only once the countdown text is showing.
				play.Until(() => play.scene.Find(Table + "panelMessages/BET_TIME") != null && Text(play, Table + "panelMessages/BET_TIME/_betTimeMessageTxt").StartsWith("00:0"), "the countdown");
				var before = Chips(play);
				// One click bets 100 on player, as the purse and the bet label show right after.
				play.Click(Table + "btnPlayer");

				// The purse drops at the click, before the round ends.
				Assert.Equal(before - 100, Chips(play));
				Assert.Equal("100", Text(play, Table + "panelBetResults/_playerBet/_valueTxt"));
				// After a player bet, the banker button is off.
				Assert.False(Button(play, Table + "btnBanker").interactable);

				play.Until(() => play.scene.Find(Table + "txtPlayer") != null && Text(play, Table + "txtPlayer") != string.Empty, "the win text", 20);
				// The stake of 100 won at even money shows as 200.
				Assert.Equal("200", Text(play, Table + "txtPlayer"));
				// Tapping dismisses the personal win animation at once; the winner animation ends
				// on its own.
				play.Click(Table + "animWinYou/btnTap");
				Assert.Null(play.scene.Find(Table + "animWinYou"));
				play.Until(() => play.scene.Find(Table + "animWinPlayer") == null, "the winner animation to end", 3);
				// Net gain of 100: 100 was taken at the bet and 200 paid back.
				Assert.Equal(before + 100, Chips(play));
				Assert.Equal("9", Text(play, Table + "panelGameResult/_playerPointsTxt"));
				var cards = play.scene.Find(Table + "panelCardsContent").GetComponent<PanelCardsContent>().cards;
				// The deal alternates sides. The queued 9H, 2C, KD, 3S land in slots 0 (player), 3
				// (banker), 1 (player) and 4 (banker), so slots 0, 1, 3, 4 read 9H, KD, 2C, 3S,
				// and the third-card slots 2 and 5 stay hidden. Player 9 + K (0) = 9 and banker 2
				// + 3 = 5.
				Assert.Equal(new[] { "9H", "KD", "2C", "3S" }, new[] { 0, 1, 3, 4 }.Select(i => cards[i].rawCard.texture.name));
				Assert.False(cards[2].isRevealed || cards[5].isRevealed);
				// The server updates its Model on its own thread, so it is read under the same
				// lock.
				lock (play.server.Model)
				{
					Assert.Equal(before + 100, play.server.Model.FindPlayer(PlayerId(play)).Chips);
				}
			}
		}

		[Fact]
		public void ATieGivesAPlayerBetBackAsPushed()
		{
			using (var play = ReturningGuest(s => s.Update(m =>
			{
				// Player 9 against banker 9: a tie, no third cards.
				foreach (var card in new[] { "9H", "9C", "KD", "KS" }) m.ForcedCards.Enqueue(card);
			})))
			{
				ToBetting(play);
				var before = Chips(play);
				play.Click(Table + "btnPlayer");

				play.Until(() => play.scene.Find(Table + "txtPlayer") != null && Text(play, Table + "txtPlayer") != string.Empty, "the result text", 20);
				// Player 9H + KD = 9 and banker 9C + KS = 9, a tie: the player bet shows "Pushed",
				// there is no win animation and the 100 comes back.
				Assert.Equal("Pushed", Text(play, Table + "txtPlayer"));
				Assert.Null(play.scene.Find(Table + "animWinYou"));
				play.Until(() => Chips(play) == before, "the bet back in the purse");
			}
		}

		[Fact]
		public void ABetTheServerRefusesTakesBackTheServersPurseAndBet()
		{
			using (var play = ReturningGuest())
			{
				ToBetting(play);
				// The purse was spent elsewhere since the client last heard of it.
				play.server.Update(m => m.FindPlayer(PlayerId(play)).Chips = 50);
				// The server holds 50 chips, less than the bet of 100. The client still records
				// the bet at the click, and only the server's refusal resets it.
				play.Click(Table + "btnPlayer");
				Assert.Equal(100, nModule.Game.Stats.RoomBaccarat.CurrentBetState.playerWin);

				// The purse takes the server's 50, not the local before - 100, and the bet goes
				// back to 0.
				play.Until(() => Chips(play) == 50, "the server's purse", 10);
				Assert.Equal(0, nModule.Game.Stats.RoomBaccarat.CurrentBetState.playerWin);
			}
		}

		[Fact]
		public void ABetUnderTheLeagueMinimumShowsTheNoChipsDialog()
		{
			// Single: the seeded guest is the only player. 50 chips is below the smallest bet, so
			// nothing is taken.
			using (var play = ReturningGuest(s => s.Update(m => m.Players.Single().Chips = 50)))
			{
				ToBetting(play);

				play.Click(Table + "btnPlayer");
				play.Until(() => play.STATE.VIEW.DIALOG.noRes.visible.val, "the no-chips dialog");
				Assert.Equal(50, Chips(play));
				Assert.Equal(0, nModule.Game.Stats.RoomBaccarat.CurrentBetState.playerWin);
			}
		}

		[Fact]
		public void ABetPastThePurseShowsTheNoChipsDialogAndKeepsTheBet()
		{
			// 150 chips: the first bet of 100 goes through and leaves 50, and the tie bet of 100
			// then exceeds the purse.
			using (var play = ReturningGuest(s => s.Update(m => m.Players.Single().Chips = 150)))
			{
				ToBetting(play);

				play.Click(Table + "btnPlayer");
				play.Click(Table + "btnTie");
				play.Until(() => play.STATE.VIEW.DIALOG.noRes.visible.val, "the no-chips dialog");
				Assert.Equal(50, Chips(play));
				// The refused tie bet leaves the accepted player bet as it was.
				Assert.Equal(100, nModule.Game.Stats.RoomBaccarat.CurrentBetState.playerWin);
				Assert.Equal(0, nModule.Game.Stats.RoomBaccarat.CurrentBetState.tie);
			}
		}

		[Fact]
		public void AnAmountOverTheMaxBetIsCapped()
		{
			using (var play = ReturningGuest())
			{
				ToBetting(play);
				var before = Chips(play);
				var slider = play.scene.Find(Table + "slider").GetComponent<Slider>();
				// The slider at its top would bet more than the league allows, so the banker bet
				// is cut to MaxBet; the tie bet after it is not placed.
				slider.value = slider.maxValue;
				play.Click(Table + "btnBanker");
				play.Click(Table + "btnTie");

				var max = play.STATE.CONT.profile.league.MaxBet;
				Assert.Equal(max, nModule.Game.Stats.RoomBaccarat.CurrentBetState.bankerWin);
				Assert.Equal(0, nModule.Game.Stats.RoomBaccarat.CurrentBetState.tie);
				Assert.Equal(before - max, Chips(play));
			}
		}

		// ==============================================
		// 12-14: cancel, stand up and sit down, exit
		// ==============================================

		[Fact]
		public void CancellingABetGivesTheChipsBack()
		{
			using (var play = ReturningGuest())
			{
				ToBetting(play);
				var before = Chips(play);
				play.Click(Table + "btnBanker");
				// A banker bet turns the player button off, and cancelling turns it back on.
				Assert.False(Button(play, Table + "btnPlayer").interactable);

				play.Click(Table + "panelBetResults/_bankerBet/_cancelBtn");
				Assert.Equal(before, Chips(play));
				Assert.True(Button(play, Table + "btnPlayer").interactable);
				Assert.Equal(string.Empty, Text(play, Table + "panelBetResults/_bankerBet/_valueTxt"));
				// Cancelling clears the bet's value text and removes its cancel button.
				Assert.Null(play.scene.Find(Table + "panelBetResults/_bankerBet/_cancelBtn"));
			}
		}

		[Fact]
		public void StandingUpHidesTheTableAndSittingDownWaitsForTheNextRound()
		{
			// A short pause between rounds so the next betting opens within the 15 waited below.
			using (var play = ReturningGuest(s => s.Timing.EndToNextStart = 0.5))
			{
				ToBetting(play);
				play.Click("ModulePanelProfile/btnStandUp");
				// Standing up hides the whole baccarat panel.
				Assert.False(play.STATE.VIEW.PANEL.baccarat.visible.val);
				Assert.Null(play.scene.Find(Table + "btnPlayer"));
				Assert.NotNull(play.scene.Find("ModulePanelProfile/btnSitDown"));

				play.Click("ModulePanelProfile/btnSitDown");
				Assert.True(play.STATE.VIEW.PANEL.baccarat.visible.val);
				// Sitting down in mid-round keeps betting closed and shows the wait-for-next-round
				// message.
				Assert.False(Button(play, Table + "btnPlayer").interactable);
				Assert.NotNull(play.scene.Find(Table + "panelMessages/WAIT_FOR_NEXT_ROUND"));
				Assert.NotNull(play.scene.Find("ModulePanelProfile/btnStandUp"));

				// The round id before waiting proves that the betting found below belongs to a new
				// round.
				var round = nModule.Game.Stats.RoomBaccarat.LastRoundId.Id;
				play.Until(() => Button(play, Table + "btnPlayer").interactable, "the next round's betting", 15);
				Assert.NotEqual(round, nModule.Game.Stats.RoomBaccarat.LastRoundId.Id);
			}
		}

		[Fact]
		public void ExitGoesBackToTheLobbyOnlyAfterYesWhereTheListWasLeft()
		{
			using (var play = ReturningGuest())
			{
				// The list scrolled a little before the tile is tapped.
				var content = (RectTransform)play.scene.Find("ModuleWindowLobby/pool/content").transform;
				// The lobby list is scrolled to x = -250, and after the room the lobby must show
				// the same position.
				content.anchoredPosition = new Vector2(-250, 0);
				Enter(play, "Anna", () => play.STATE.VIEW.WINDOW.room);
				play.Click("ModulePanelProfile/btnExit");
				play.Until(() => play.scene.Find("ViewButton2/Area/btnCancel") != null, "the confirm popup");
				// Cancel on the confirm popup keeps the player in the room.
				play.Click("ViewButton2/Area/btnCancel");
				play.Frames(0.2);
				Assert.Equal(State.Scene.room, play.STATE.VIEW.scene.val);

				play.Click("ModulePanelProfile/btnExit");
				play.Until(() => play.scene.Find("ViewButton2/Area/btnApply") != null, "the confirm popup");
				play.Click("ViewButton2/Area/btnApply");
				play.Until(() => play.STATE.VIEW.WINDOW.lobby.visible.val, "the lobby");
				Assert.Equal(State.Scene.lobby, play.STATE.VIEW.scene.val);
				Assert.False(play.STATE.VIEW.WINDOW.room.visible.val);
				Assert.Equal(-250, content.anchoredPosition.x);
				lock (play.server.Model)
				{
					// Leaving through Apply also takes the player out of the room on the server.
					Assert.Null(play.server.Model.FindPlayer(PlayerId(play)).Room);
				}
			}
		}
			// ==============================================
		// 50: the room's live feed
		// ==============================================

		[Fact]
		public void TheRoomFeedShowsViewersAndOthersPurchasesAndGiftsInChat()
		{
			using (var play = ReturningGuest())
			{
				Enter(play, "Anna", () => play.STATE.VIEW.WINDOW.room);
				// Waiting for the dealer's panel makes sure the room is open before the pushes
				// below arrive.
				play.Until(() => Text(play, "ModuleWindowRoom/ModulePanelBroadcaster/txtName") == "Anna", "the dealer's panel");
				object profile = null, gift = null, stats = null;
				// Builds another player in R1 and the payloads about it. They are captured out of
				// the lambda because the pushes go out after Update returns.
				play.server.Update(m =>
				{
					var other = m.CreatePlayer("other-device", "guest");
					profile = m.Profile(other);
					gift = m.GiftJson(new GiftRecord { Id = "rose", Count = 10, Diamonds = 10 });
					var room = m.FindRoom("R1");
					room.Players.Add(other);
					stats = m.GameStats(room);
				});
				var me = PlayerId(play);
				// Each push goes only to this player's client.
				play.server.Push(me, "Baccarat.gameStats", stats);
				play.server.Push(me, "Store.purchaseOccurred", new { purchaseSize = "middle", player = profile, diamonds = 0, chips = 55000 });
				play.server.Push(me, "Gift.sent", new { player = profile, gift = gift });

				// Two viewers: this player and the one added to the room above.
				play.Until(() => Text(play, "ModuleWindowRoom/ModulePanelBroadcaster/txtViewers") == "2", "the viewers count");
				play.Until(() => ChatLines(play).Count(l => l.Contains("Guest2")) >= 2, "the purchase and gift lines");
				var lines = ChatLines(play);
				Assert.Contains(lines, l => l.Contains("Guest2 bought"));
				// The chips amount 55000 is shown with digit grouping.
				Assert.Contains(lines, l => l.Contains("55,000"));
				Assert.Contains(lines, l => l.Contains("Guest2 sent"));
				// The gift line carries its count of 10.
				Assert.Contains(lines, l => l.Contains("x10"));
			}
		}

		[Fact]
		public void OthersGiftsInARowKeepTwoCardsAndLeavingAsOneFadesIsClean()
		{
			using (var play = ReturningGuest())
			{
				Enter(play, "Anna", () => play.STATE.VIEW.WINDOW.room);
				var me = PlayerId(play);
				var panel = play.scene.Find("ModulePanelGiftStack").GetComponent<ModulePanelGiftStack>();
				// The container holds the cards on screen, and the gift stack holds every gift
				// received.
				var container = panel.tweenStack.container;

				// four senders at once: the two oldest cards fade out upward, the two newest stay
				for (int n = 1; n <= 4; n++)
				{
					// One gift from a different sender for each n.
					play.RoseFromAnother(me, n);
				}
				play.Until(() => panel.giftStack.stack.Count == 4, "the four gifts");
				play.Frames(1);
				// All four gifts are in the stack, but after a second only the two newest cards
				// remain in the container.
				Assert.Equal(2, container.childCount);

				// a fifth sender starts the next fade, and the player leaves the room during it
				var errors = new System.Collections.Generic.List<string>();
				// Collects only logged exceptions, which a fade still running after the room
				// closes would raise.
				Application.LogCallback take = (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
				Application.logMessageReceived += take;
				try
				{
					play.Click("ModulePanelProfile/btnExit");
					play.Until(() => play.scene.Find("ViewButton2/Area/btnApply") != null, "the confirm popup");
					// The fifth gift comes while the confirm popup is open, so its fade runs while
					// the player leaves.
					play.RoseFromAnother(me, 5);
					play.Until(() => panel.giftStack.stack.Count == 5, "the fifth gift");
					play.Click("ViewButton2/Area/btnApply");
					play.Until(() => play.STATE.VIEW.WINDOW.lobby.visible.val, "the lobby");
					play.Frames(1);
				}
				finally
				{
					// Unsubscribes in finally so the handler does not outlive the test even if a
					// wait throws.
					Application.logMessageReceived -= take;
				}
				Assert.Empty(errors);
			}
		}

		// ==============================================
		// 51: the lobby's timers
		// ==============================================

		[Fact]
		public void TheBonusCountdownAsksForTheStatusAgainAndOffersTheBonus()
		{
			// A two-second bonus repeat, so the button comes back within the 10-second wait.
			using (var play = ReturningGuest(s => s.Update(m => m.BonusRepeatSeconds = 2)))
			{
				play.Until(() => play.scene.Find("ModuleWindowLobby/btnBonusCollect") != null, "the bonus button");
				var before = Chips(play);
				play.Click("ModuleWindowLobby/btnBonusCollect");
				play.Until(() => play.scene.Find("ModuleWindowLobby/bonusTimer") != null, "the bonus countdown");
				Assert.Null(play.scene.Find("ModuleWindowLobby/btnBonusCollect"));
				// Collecting the bonus adds 1000 chips, and the countdown replaces the button.
				play.Until(() => Chips(play) == before + 1000, "the bonus chips");

				play.Until(() => play.scene.Find("ModuleWindowLobby/btnBonusCollect") != null, "the bonus offered again", 10);
				Assert.True(Button(play, "ModuleWindowLobby/btnBonusCollect").interactable);
				// When the countdown ends the status is asked again, and the button returns with
				// the timer gone.
				Assert.Null(play.scene.Find("ModuleWindowLobby/bonusTimer"));
			}
		}

		[Fact]
		public void ThePrivateRoomKeyTimerEndsTheKeyAtItsExpiry()
		{
			using (var play = ReturningGuest())
			{
				object state = null;
				play.server.Update(m =>
				{
					var me = m.FindPlayer(PlayerId(play));
					// The key expires five seconds from the server's now, and the Player.state
					// push tells the client.
					me.PKeyValidTill = Model.Now + 5;
					state = m.PlayerState(me);
				});
				play.server.Push(PlayerId(play), "Player.state", state);
				play.Until(() => play.scene.Find("ModuleWindowLobby/privateRoomTimer") != null, "the key timer");
				// A live key sets a nonzero timestamp, and expiry resets it to 0.
				Assert.NotEqual(0, play.STATE.CONT.profile.canCreatePrivateRoomTimestamp);

				play.Until(() => play.scene.Find("ModuleWindowLobby/privateRoomTimer") == null, "the key to expire", 10);
				Assert.Equal(0, play.STATE.CONT.profile.canCreatePrivateRoomTimestamp);
				Assert.Null(play.scene.Find("ModuleWindowLobby/txtPrivateRoomTimer"));
			}
		}

		[Fact]
		public void TheWelcomeOfferSaleTimerEndsTheOfferAtItsExpiry()
		{
			// The offer runs from the account's creation, a few seconds before the lobby.
			using (var play = ReturningGuest(s => s.Update(m => m.WelcomeOfferSeconds = 12)))
			{
				// With 12 seconds, the sale timer shows a value ending in the localized seconds
				// unit.
				play.Until(() => play.scene.Find("ModulePanelProfile/txtSaleTimer") != null
					&& Text(play, "ModulePanelProfile/txtSaleTimer").EndsWith(play.STATE.localization.actionGetText("TxtShortSeconds")), "the sale countdown");
				Assert.False(play.STATE.storage.welcomeOfferDone.val);

				// Once the countdown runs out, the stored offer flag is set and the sale button
				// turns off.
				play.Until(() => play.STATE.storage.welcomeOfferDone.val, "the offer to end", 15);
				Assert.False(Button(play, "ModulePanelProfile/btnSale").interactable);
			}
		}

		/// <summary>
		/// An empty array while the room's chat is missing, so Until can poll before it exists.
		/// </summary>
		static string[] ChatLines(Play play)
		{
			var container = play.scene.Find("ModuleWindowRoom/ModulePanelChat/container");
			return container == null ? new string[0] : container.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
		}
	}
}
