/*
 * Drives the lobby's features against a local game server through Play, covering the daily bonus,
 * leaderboard and league popups, news and tutorial. Start hooks the server's log into wire before
 * any test setup, so tests can count asks (<-) and replies (->) by name with Count. Rival seeds
 * other players on the server, and Me rewrites the logged-in player's score and league once the
 * lobby's first position fetch is done. The tutorial helpers locate the tutorial dialog even while
 * it is inactive, read whichever ribbon is showing, and tap only once a control takes input.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The lobby's features: daily bonus, leaderboard and league notices, news, tutorial.
	/// </summary>
	public class LobbyFeatureTests
	{
		/// <summary>
		/// The server's log of received (&lt;-) and sent (-&gt;) cmds.
		/// </summary>
		readonly ConcurrentQueue<string> wire = new ConcurrentQueue<string>();

		/// <summary>
		/// The log hook is set before the caller's setup runs, so a setup may still replace Log;
		/// setup may be null.
		/// </summary>
		Play Start(Action<GameServer.Server> setup = null)
		{
			return new Play(s =>
			{
				s.Log = wire.Enqueue;
				setup?.Invoke(s);
			});
		}

		/// <summary>
		/// A line matches when it starts with the direction and a space and ends with a space and
		/// the cmd. For example, "Bonus.status" does not match a line ending in " Bonus.statusAsk".
		/// </summary>
		int Count(string direction, string cmd)
		{
			return wire.Count(line => line.StartsWith(direction + " ") && line.EndsWith(" " + cmd));
		}

		/// <summary>
		/// Gives null instead of throwing when the path is absent, so it can sit inside Until
		/// conditions with ?.
		/// </summary>
		static T Get<T>(Play play, string name) where T : Component
		{
			var go = play.scene.Find(name);
			return go == null ? null : go.GetComponent<T>();
		}

		[Fact]
		public void DailyBonusCollectsOnceThenCountsDownAndAsksAgain()
		{
			// A 5-second repeat lets the countdown run out within the test's waits.
			using (var play = Start(s => s.Update(m => m.BonusRepeatSeconds = 5)))
			{
				play.GuestToLobby();
				var collect = play.scene.Find("ModuleWindowLobby").GetComponentInChildren<nModule.nView.ModuleWindowLobby>().btnBonusCollect.gameObject;
				play.Until(() => play.STATE.bonus.status.val != null && collect.activeInHierarchy, "the collect button");
				var chips = play.STATE.CONT.profile.person.Purse.chips;
				var fancy = false;
				// The purse's fancy update marks the collect tween's arrival; the chips are
				// checked only after it fires.
				play.STATE.VIEW.PANEL.profile.updatePurseFancy.Watch(() => fancy = true);

				play.Click("ModuleWindowLobby/btnBonusCollect");
				play.Until(() => fancy, "the collect tween reaching the purse");
				// One collect is expected to add exactly 1000 chips, and the button then stops
				// taking taps until the countdown replaces it.
				Assert.Equal(chips + 1000, play.STATE.CONT.profile.person.Purse.chips);
				Assert.False(collect.GetComponent<Button>().interactable);
				play.Until(() => !collect.activeSelf, "the countdown in place of the button");
				Assert.StartsWith("In ", Get<Text>(play, "ModuleWindowLobby/bonusTimer/txtCollectTimer").text);

				// a collect before the next bonus is refused and pays nothing
				play.STATE.bonus.collect.Trigger();
				play.Until(() => Count("->", "Bonus.applyError") == 1, "Bonus.applyError");
				// A short wait gives any late purse change time to show before checking the chips
				// stayed the same.
				play.Frames(0.2);
				Assert.Equal(chips + 1000, play.STATE.CONT.profile.person.Purse.chips);

				// the countdown's end asks for the status again, and the bonus is back
				var asked = Count("<-", "Bonus.statusAsk");
				// The 10-second limit covers the 5-second repeat plus the reply.
				play.Until(() => Count("<-", "Bonus.statusAsk") > asked, "Bonus.statusAsk at the countdown's end", 10);
				play.Until(() => collect.GetComponent<Button>().interactable, "the collect button again");
			}
		}

		[Fact]
		public void BonusCountdownShowsHoursAndMinutesOrMinutesAndSeconds()
		{
			// 3930 seconds is 1 h 5 min 30 s, and the hour form is expected to drop the seconds:
			// "In 1h 5m".
			using (var play = Start(s => s.Update(m => m.BonusRepeatSeconds = 3930)))
			{
				play.GuestToLobby();
				var timer = play.scene.Find("ModuleWindowLobby").GetComponentInChildren<nModule.nView.ModuleWindowLobby>().txtCollectTimer;
				play.Until(() => play.STATE.bonus.status.val != null, "the bonus status");
				play.STATE.bonus.collect.Trigger();
				play.Until(() => timer.text == "In 1h 5m", "the countdown in hours and minutes");

				var id = play.STATE.CONT.profile.person.Id;
				// Moving the next bonus to 330 seconds ahead (5 min 30 s) switches the text to
				// minutes and seconds; 29s is also accepted since a second may pass before the
				// text is read.
				play.server.Update(m => m.FindPlayer(id).BonusNextAt = GameServer.Model.Now + 330);
				play.STATE.bonus.collect.Trigger();
				play.Until(() => timer.text == "In 5m 30s" || timer.text == "In 5m 29s", "the countdown in minutes and seconds");
			}
		}

		/// <summary>
		/// Another player on the server, with a score (bet chips) and a league.
		/// </summary>
		static void Rival(GameServer.Model m, string nickname, long score, string league)
		{
			var p = m.CreatePlayer("device-" + nickname, "guest");
			p.Nickname = nickname;
			p.BetTotalChips = score;
			p.LeagueId = league;
		}

		/// <summary>
		/// Me, logged in, with a score in a league.
		/// </summary>
		void Me(Play play, long score, string league)
		{
			// Waiting for the lobby's own position reply and a non-empty id first means the server
			// change lands after that fetch, so the dialog opened later reads the new score.
			play.Until(() => Count("->", "LeaderBoard.getMyPositionOk") > 0 && !play.STATE.backend.leaderboard.you.pending && play.STATE.CONT.profile.person.Id != "", "the lobby's leaderboard position");
			var id = play.STATE.CONT.profile.person.Id;
			play.server.Update(m =>
			{
				var me = m.FindPlayer(id);
				me.BetTotalChips = score;
				me.LeagueId = league;
			});
		}

		[Fact]
		public void LeaderboardShowsMyRowInMyLeagueAndTheScoreNeededForAnother()
		{
			// Alice sits above me in gold with 50000 against my 20000, and Bob is alone in
			// platinum.
			using (var play = Start(s => s.Update(m =>
			{
				Rival(m, "Alice", 50000, "gold");
				Rival(m, "Bob", 2000000, "platinum");
			})))
			{
				play.GuestToLobby();
				Me(play, 20000, "gold");
				play.Click("ModuleWindowLobby/btnLeader");
				play.Until(() => play.scene.Find("ModuleDialogLeader/player") != null, "my row");
				Assert.Equal("2.", Get<Text>(play, "ModuleDialogLeader/player/txtPlayerRank").text);
				Assert.Equal("Alice", Get<Text>(play, "containerList/row0/txtPlayerName").text);
				Assert.Equal(play.STATE.CONT.profile.person.Name, Get<Text>(play, "containerList/row1/txtPlayerName").text);
				Assert.Equal("Your league", Get<Text>(play, "tab_gold/txtRange").text);
				Assert.Equal("Passed", Get<Text>(play, "tab_steel/txtRange").text);

				play.Click("tab_platinum/btn");
				play.Until(() => play.scene.Find("ModuleDialogLeader/needMore") != null, "the score needed for platinum");
				Assert.Equal("980000", Get<Text>(play, "ModuleDialogLeader/needMore/txtNeedMore").text);
				Assert.Equal("Bob", Get<Text>(play, "containerList/row0/txtPlayerName").text);
				// Exactly one league-top ask is expected across opening at gold and switching to
				// platinum.
				Assert.Equal(1, Count("<-", "LeaderBoard.getLeagueTopAsk"));
			}
		}

		[Fact]
		public void AnAvatarArrivingAfterTheTabChangedStaysOffTheRowsNewPlayer()
		{
			// The gate holds the server's log callback on Bob's avatar request, delaying that
			// download until the test releases it.
			using (var held = new System.Threading.ManualResetEventSlim(false))
			using (var play = Start(s => s.Update(m =>
			{
				Rival(m, "Alice", 50000, "gold");
				Rival(m, "Bob", 2000000, "platinum");
			})))
			{
				play.GuestToLobby();
				Me(play, 20000, "gold");
				string bob = null;
				// The expected request line is built from Bob's server id.
				play.server.Update(m => bob = "GET /img/avatar_" + m.Players.First(p => p.Nickname == "Bob").Id + ".png");
				var asked = 0;
				// Bob's photo downloads only once the test lets it
				play.server.Log = line => { wire.Enqueue(line); if (line.Contains(bob)) { System.Threading.Interlocked.Increment(ref asked); held.Wait(10000); } };
				try
				{
					play.Click("ModuleWindowLobby/btnLeader");
					play.Until(() => play.scene.Find("ModuleDialogLeader/player") != null, "my row");
					var row0 = Get<RawImage>(play, "containerList/row0/rawAvatar");
					play.Until(() => row0.texture != null, "Alice's avatar");
					var alice = row0.texture;

					play.Click("tab_platinum/btn");
					play.Until(() => Get<Text>(play, "containerList/row0/txtPlayerName")?.text == "Bob", "Bob's row");
					// The test confirms Bob's avatar was really requested before switching back,
					// so the late reply is what gets tested.
					play.Until(() => asked == 1, "Bob's avatar asked");
					play.Click("tab_gold/btn");
					Assert.Equal("Alice", Get<Text>(play, "containerList/row0/txtPlayerName").text);
					// Alice's row must keep her texture both before and after the held download is
					// released.
					Assert.Same(alice, row0.texture);
					held.Set();
					// Half a second lets the released avatar arrive before the final check.
					play.Frames(0.5);
					Assert.Same(alice, row0.texture);
				}
				finally
				{
					// Releasing again here keeps the server thread from waiting up to 10 seconds
					// when an assertion fails first.
					held.Set();
				}
			}
		}

		[Fact]
		public void LeaderboardPutsTheDiamondTopOnThePodiumAndShowsEmptyLeagues()
		{
			// Three diamond players are seeded with descending scores, giving the podium order
			// Ann, Ben, Cat.
			using (var play = Start(s => s.Update(m =>
			{
				Rival(m, "Ann", 30000000, "diamond");
				Rival(m, "Ben", 20000000, "diamond");
				Rival(m, "Cat", 10000000, "diamond");
			})))
			{
				play.GuestToLobby();
				Me(play, 20000, "gold");
				play.Click("ModuleWindowLobby/btnLeader");
				play.Until(() => play.scene.Find("ModuleDialogLeader/player") != null, "my row");

				play.Click("tab_diamond/btn");
				play.Until(() => play.scene.Find("ModuleDialogLeader/itemDiamond3") != null, "the diamond podium");
				Assert.Equal("Ann", Get<Text>(play, "itemDiamond1/txtPlayerName").text);
				Assert.Equal("Ben", Get<Text>(play, "itemDiamond2/txtPlayerName").text);
				Assert.Equal("Cat", Get<Text>(play, "itemDiamond3/txtPlayerName").text);
				// The diamond tab shows its top only on the podium, with no list rows.
				Assert.Null(play.scene.Find("containerList/row0"));
				Assert.Equal("9980000", Get<Text>(play, "ModuleDialogLeader/needMore/txtNeedMore").text);

				play.Click("tab_platinum/btn");
				// Platinum has no players here, so its empty view replaces the podium and no
				// needed score is shown.
				play.Until(() => play.scene.Find("ModuleDialogLeader/listEmptyPlatinum") != null, "the empty platinum league");
				Assert.Null(play.scene.Find("ModuleDialogLeader/itemDiamond1"));
				Assert.Null(play.scene.Find("ModuleDialogLeader/needMore"));
			}
		}

		[Fact]
		public void LeaderboardShowsSteelToAPlayerWithNoLeague()
		{
			using (var play = Start())
			{
				play.GuestToLobby();
				// An empty league id is expected to fall back to steel, with a single league-top
				// ask and no row of mine.
				Me(play, 0, "");
				play.Click("ModuleWindowLobby/btnLeader");
				play.Until(() => play.scene.Find("ModuleDialogLeader/listEmpty") != null, "the empty steel league");
				Assert.Equal(1, Count("<-", "LeaderBoard.getLeagueTopAsk"));
				Assert.Equal("From 1", Get<Text>(play, "tab_steel/txtRange").text);
				Assert.Null(play.scene.Find("ModuleDialogLeader/player"));
			}
		}

		[Fact]
		public void LeaderboardShowsSteelToAPlayerInALeagueNotListed()
		{
			using (var play = Start())
			{
				play.GuestToLobby();
				// A league with no tab, here "bronze", also falls back to an empty steel list
				// without my row.
				Me(play, 500, "bronze");
				play.Click("ModuleWindowLobby/btnLeader");
				play.Until(() => play.scene.Find("ModuleDialogLeader/listEmpty") != null, "the empty steel league");
				Assert.Null(play.scene.Find("ModuleDialogLeader/player"));
			}
		}

		[Fact]
		public void LeagueUnlockAndPromotionPopupsLeadToTheLeaderboard()
		{
			using (var play = Start())
			{
				play.GuestToLobby();
				Me(play, 20000, "gold");
				var id = play.STATE.CONT.profile.person.Id;
				// Push returns true when the message went to the given player.
				Assert.True(play.server.Push(id, "LeaderBoard.unlocked", new { leagueId = "gold" }));
				play.Until(() => play.scene.Find("ModuleDialogLeaderUnlock/btnCheck") != null, "the unlock popup");
				play.Click("ModuleDialogLeaderUnlock/btnCheck");
				play.Until(() => play.scene.Find("ModuleDialogLeader/player") != null, "the leaderboard at my row");
				play.Click("ModuleDialogLeader/btnClose");
				play.Until(() => !play.STATE.VIEW.DIALOG.leader.visible.val, "the leaderboard closed");

				// The promotion is pushed after the server record already says platinum, so the
				// dialog opens at my new row with platinum marked as mine.
				Me(play, 2000000, "platinum");
				Assert.True(play.server.Push(id, "LeaderBoard.leagueUnlocked", new { leagueId = "platinum" }));
				play.Until(() => play.scene.Find("ModuleDialogLeaderPromote/btnCheck") != null, "the promotion popup");
				// The league id appears upper-cased in the promotion title.
				Assert.Equal("PLATINUM League", Get<Text>(play, "ModuleDialogLeaderPromote/txtLeagueName").text);
				play.Click("ModuleDialogLeaderPromote/btnCheck");
				play.Until(() => play.scene.Find("ModuleDialogLeader/player") != null, "the leaderboard at my new row");
				Assert.Equal("Your league", Get<Text>(play, "tab_platinum/txtRange").text);
				Assert.Null(play.scene.Find("ModuleDialogLeaderPromote/btnCheck"));
			}
		}

		[Fact]
		public void NewsOpensOnceAfterTheTutorialAndRemembersWhatWasRead()
		{
			using (var play = Start())
			{
				// a device where the tutorial was skipped before
				PlayerPrefs.SetInt("Baccarat_TUTORIAL", 1);
				// that read an older announcement whose id holds news1's
				PlayerPrefs.SetString("Baccarat_NEWS", "news12");
				// The prefs are set before GuestToLobby, so the lobby start reads them; with the
				// tutorial marked done, the carousel opens by itself.
				play.GuestToLobby();
				play.Until(() => play.STATE.VIEW.DIALOG.news.visible.val, "the news carousel on its own");
				Assert.Equal(1, Count("<-", "Announcement.listAsk"));
				play.Until(() => play.STATE.storage.news.val.Length > 0, "the first page read");
				var first = play.STATE.storage.news.val;
				// After the first page is read, one unread item is left, so news12 being read does
				// not count news1 as read: ids are compared whole.
				Assert.Equal("1", Get<Text>(play, "txtNewsCountBadge/txtNewsCount").text);
				// Half a second lets both pictures load before checking which item leads.
				play.Frames(0.5);
				// both unread: the server's last comes first, whichever picture arrives first
				Assert.Equal("Lucky Starz raffles are open", Get<Text>(play, "ModuleDialogNews/txtRibbon").text);

				play.Click("ModuleDialogNews/btnRight");
				play.Until(() => play.STATE.storage.news.val.Length > first.Length, "the second page read");
				// The stored list keeps the old news12 and adds both new ids; sorting makes the
				// check independent of read order.
				Assert.Equal(new[] { "news1", "news12", "news2" }, play.STATE.storage.news.val.Split(',').OrderBy(id => id));
				Assert.Null(play.scene.Find("ModuleWindowLobby/txtNewsCountBadge"));
				// The read list is written back to the same pref key it was seeded from.
				Assert.Equal(play.STATE.storage.news.val, PlayerPrefs.GetString("Baccarat_NEWS"));
				play.Click("ModuleDialogNews/btnClose");
				play.Until(() => !play.STATE.VIEW.DIALOG.news.visible.val, "the carousel closed");
			}
		}

		[Fact]
		public void NewsOnAFirstRunWaitsForTheButtonAndNoNewsShowsItsPopup()
		{
			// The server has no announcements, so the list reply is empty.
			using (var play = Start(s => s.Update(m => m.Announcements.Clear())))
			{
				play.GuestToLobby();
				play.Until(() => Count("->", "Announcement.list") == 1, "the news list");
				// On a first run the carousel is not expected to open by itself even after the
				// list arrives.
				play.Frames(0.5);
				Assert.False(play.STATE.VIEW.DIALOG.news.visible.val);
				play.Click("ModuleWindowLobby/btnNews");
				play.Until(() => play.scene.Show().Contains("No news"), "the no-news popup");
				Assert.False(play.STATE.VIEW.DIALOG.news.visible.val);
			}
		}

		// ---------------------------------------------------------------- tutorial

		static ModuleDialogTutorial Tutorial(Play play)
		{
			// The true argument includes inactive objects, so the dialog is found while hidden;
			// First throws if no root holds one.
			return UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()
				.Select(root => root.GetComponentInChildren<ModuleDialogTutorial>(true)).First(t => t != null);
		}

		static string Ribbon(Play play)
		{
			var tutorial = Tutorial(play);
			// The right ribbon counts only when it is active and not fully transparent; otherwise
			// the left ribbon's text is read.
			return tutorial.txtRibbonRight.gameObject.activeInHierarchy && tutorial.txtRibbonRight.color.a > 0 ? tutorial.txtRibbonRight.text : tutorial.txtRibbonLeft.text;
		}

		/// <summary>
		/// Waits for the step's text and its tap to continue, then taps.
		/// </summary>
		static void Next(Play play, string text, double seconds = 15)
		{
			var tutorial = Tutorial(play);
			// Text alone is not enough, because the next-button may still be disabled while the
			// step animates in.
			play.Until(() => Ribbon(play) == text && tutorial.btnNext.interactable, "the step \"" + text + "\"", seconds);
			play.Click("ModuleDialogTutorial/btnNext");
		}

		static void Tap(Play play, Button button, string what, double seconds = 15)
		{
			play.Until(() => button.gameObject.activeInHierarchy && button.interactable, what, seconds);
			// Finger.Click reports false when no object took the click, and that fails the test
			// with the button's name.
			Assert.True(Finger.Click(button.gameObject), "nothing took a click on " + what);
		}

		static void Chat(Play play, string text)
		{
			var input = Tutorial(play).inpChat;
			play.Until(() => input.gameObject.activeInHierarchy && input.interactable, "the tutorial chat");
			Assert.True(Finger.Type(input.gameObject, text), "no tutorial chat");
		}

		const string Welcome = "Welcome! I am your dealer. Let me show you around.";
		const string Table = "This is my table. You can bet on Player, Banker or Tie. Tap Player to place a bet.";

		[Fact]
		public void TutorialNameCheckWantsThreeToFifteenLettersDigitsOrUnderscores()
		{
			using (var play = Start())
			{
				// The name rule is tested straight on the component once the modules exist, with
				// no login.
				play.Until(() => play.scene.Find("ModuleWindowTerms/btnAccept") != null, "the modules loaded");
				var tutorial = Tutorial(play);
				// Among the expected rejections, "Sixteen_letters_" is 16 characters, one over the
				// limit; the Cyrillic "Игрок" passes, so letters are not limited to ASCII.
				Assert.False(tutorial.IsNameValid("a#"));
				Assert.False(tutorial.IsNameValid("Sixteen_letters_"));
				Assert.False(tutorial.IsNameValid("my name"));
				Assert.True(tutorial.IsNameValid("Player_1"));
				Assert.True(tutorial.IsNameValid("Игрок"));
			}
		}

		[Fact]
		public void TutorialStartsOnAFirstRunLeadsToItsRoomAndSkipKeepsItInProgress()
		{
			using (var play = Start())
			{
				play.GuestToLobby();
				var tutorial = Tutorial(play);
				play.Until(() => play.STATE.VIEW.DIALOG.tutorial.visible.val, "the tutorial on a first run");
				// The +50 prize must reach both the dialog's room label and the lobby's tutorial
				// tile.
				play.Until(() => tutorial.txtRoomLabelReward.text == "+50", "the prize from Tutorial.getPrize");
				play.Until(() => play.scene.Find("RoomTutorial/txtTutorialPrize")?.GetComponent<UnityEngine.UI.Text>().text == "+50", "the prize on the lobby's tutorial tile");
				Next(play, Welcome);
				Next(play, "Here you play baccarat with live dealers. Tap the room to join my table.");
				// the room button takes taps once the arrow pointing at it has grown
				play.Until(() => tutorial.transArrows[0].gameObject.activeInHierarchy && tutorial.transArrows[0].localScale.x >= 0.999f, "the arrow at the tutorial room");
				// A short extra wait after the arrow reaches full size before tapping.
				play.Frames(0.1);
				Tap(play, tutorial.btnTutorialRoom, "the tutorial room button");
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.room, "the tutorial room");
				Assert.Equal(nState.State.Room.Tutorial, play.STATE.VIEW.showRoom.val);
				play.Until(() => Ribbon(play) == Table, "the table step");

				Tap(play, tutorial.btnSkip, "skip");
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby again");
				// Skipping inside the room leaves the tutorial at 1, logs out of the room once and
				// goes on to the welcome offer.
				Assert.Equal(1, play.STATE.storage.tutorial.val);
				Assert.False(play.STATE.VIEW.DIALOG.tutorial.visible.val);
				Assert.Equal(1, Count("<-", "Room.logoutAsk"));
				play.Until(() => play.STATE.VIEW.DIALOG.welcomeOffer.visible.val, "the welcome offer");
			}
		}

		[Fact]
		public void TutorialRoomRunsBetGiftChatAndRewardThenReplaysFromTheMenu()
		{
			using (var play = Start())
			{
				play.GuestToLobby();
				var tutorial = Tutorial(play);
				Tap(play, tutorial.btnSkip, "skip on the first step");
				play.Until(() => !play.STATE.VIEW.DIALOG.tutorial.visible.val && play.scene.Find("RoomTutorial/btnEnter") != null, "the lobby's tutorial tile");
				play.Click("RoomTutorial/btnEnter");

				Next(play, Table);
				Tap(play, tutorial.btnBaccaratPlayer, "the Player bet");
				// The bet round takes longer, so this step waits up to 30 seconds.
				Next(play, "You won! A Player bet pays 1:1. You can also send gifts to the dealer.", 30);
				Tap(play, tutorial.btnGiftSend, "the gift");
				Next(play, "Thank you for the gift!");
				Next(play, "You can also chat with the dealer and other players.");

				// an empty message shows the hint and comes back to the chat
				Chat(play, "  ");
				Next(play, "Your message is empty. Type something and send it.");
				Chat(play, "hello");
				// The sent line is shown with the player's name in bold before the message.
				Assert.Equal(" <b>" + play.STATE.CONT.profile.person.Name + ": </b> hello", tutorial.txtChatInput.text);
				var diamonds = play.STATE.CONT.profile.person.Purse.diamonds;
				Next(play, "You are doing great! Here is your reward.");
				Tap(play, tutorial.btnRewardCollect, "the reward");
				play.Until(() => play.STATE.CONT.profile.person.Purse.diamonds == diamonds + 50, "the reward in the purse");
				// Collecting the reward adds 50 diamonds and moves the tutorial to 2.
				Assert.Equal(2, play.STATE.storage.tutorial.val);

				// the name check: a wrong name is refused, a good one is sent once
				play.Until(() => play.scene.Find("ViewButton2/Area/btnApply") != null, "the name check");
				play.Click("ViewButton2/Area/btnApply");
				play.Type("TouchScreenKeyboard", "bad name!");
				play.Until(() => play.scene.Find("ViewButton1/Area/txtMessage") != null, "the wrong name popup");
				// The refusal message lists the rejected characters, here the space and "!".
				Assert.Contains("space,!", Get<Text>(play, "ViewButton1/Area/txtMessage").text);
				play.Click("ViewButton1/Area/btnApply");
				play.Until(() => play.scene.Find("ViewButton2/Area/btnApply") != null, "the name check again");
				play.Click("ViewButton2/Area/btnApply");
				play.Type("TouchScreenKeyboard", "Player_1");
				play.Until(() => Get<Text>(play, "ViewButton2/Area/txtMessage")?.text.Contains("Player_1") == true, "the new name asked");
				play.Click("ViewButton2/Area/btnCancel");
				play.Until(() => play.STATE.CONT.profile.person.Name == "Player_1", "the new name");
				// Only one profile update is sent for the accepted name.
				Assert.Equal(1, Count("<-", "Player.updateProfileAsk"));

				Tap(play, tutorial.btnPopupFinalClose, "the final popup");
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby again");
				Assert.Equal(1, Count("<-", "Tutorial.finishTutorialAsk"));
				play.Until(() => play.STATE.VIEW.DIALOG.welcomeOffer.visible.val, "the welcome offer");
				// After finishing, the lobby's tutorial tile is gone.
				Assert.Null(play.scene.Find("RoomTutorial/btnEnter"));

				// the replay from the profile menu starts in the tutorial room
				play.STATE.VIEW.DIALOG.welcomeOffer.visible.val = false;
				play.Click("ModulePanelProfile/btnMenuShow");
				play.Click("ModulePanelProfile/btnTutorial");
				play.Until(() => Ribbon(play) == Table, "the replay's table step");
				Assert.Equal(nState.State.Room.Tutorial, play.STATE.VIEW.showRoom.val);
				Tap(play, tutorial.btnSkip, "skip the replay");
				play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.lobby, "the lobby after the replay");
				// Skipping a replay leaves the stored tutorial state at 2.
				Assert.Equal(2, play.STATE.storage.tutorial.val);
			}
		}

		// the tutorial room entered again from the lobby's tile: one gift tap is one gift
		[Fact]
		public void TutorialRunAgainTakesOneGiftTap()
		{
			var gifts = 0;
			// Each analytics line for a sent gift is counted; the threaded log event also catches
			// lines logged off the main thread.
			Application.LogCallback count = (text, stack, type) =>
			{
				if (text.StartsWith("DDNA event tutorialGiftSent ")) gifts++;
			};
			Application.logMessageReceivedThreaded += count;
			try
			{
				using (var play = Start())
				{
					play.GuestToLobby();
					var tutorial = Tutorial(play);
					Tap(play, tutorial.btnSkip, "skip on the first step");
					for (var run = 1; run <= 2; run++)
					{
						play.Until(() => !play.STATE.VIEW.DIALOG.tutorial.visible.val && play.scene.Find("RoomTutorial/btnEnter") != null, "the lobby's tutorial tile");
						play.Click("RoomTutorial/btnEnter");
						Next(play, Table);
						Tap(play, tutorial.btnBaccaratPlayer, "the Player bet");
						Next(play, "You won! A Player bet pays 1:1. You can also send gifts to the dealer.", 30);
						Tap(play, tutorial.btnGiftSend, "the gift");
						play.Until(() => Ribbon(play) == "Thank you for the gift!" && tutorial.btnNext.interactable, "the thanks");
						// The running total must equal the run number, so the second entry adds
						// exactly one gift for one tap.
						Assert.Equal(run, gifts);
						Tap(play, tutorial.btnSkip, "skip");
					}
				}
			}
			finally
			{
				// Unsubscribing in finally keeps the counter from outliving this test.
				Application.logMessageReceivedThreaded -= count;
			}
		}
	}
}
