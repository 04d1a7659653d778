/*
 * Tests for chat, gifts, the dealer's panel and dialog, and other players' profiles in dealer room
 * R1, run through `Play` against a local `GameServer`. A test adjusts the server model in the
 * `Play` constructor callback (chat interval, starting diamonds, a second player's chat line)
 * before the client connects. `EnterRoom` is the shared path in: guest login, the lobby tile, the
 * room window and the chat person the server pushes. `Received` replaces the server log hook to
 * collect the player's commands. `ChatLines`, `ChatLine` and `Text` return empty or null for
 * missing objects, so waits can poll them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Chat, gifts, the dealer's panel and dialog and another player's profile, in the dealer room
	/// R1 (dealer d1, Anna), against the server stand-in.
	/// </summary>
	public class ChatGiftTests
	{
		/// <summary>
		/// A server with Alice, who said "hi all" in R1 before the player came in.
		/// </summary>
		static void WithAlice(GameServer.Server server)
		{
			// The line goes into R1's recent history, which the room shows to a player who enters
			// later.
			server.Update(m =>
			{
				var alice = m.CreatePlayer("alice-device", "guest");
				alice.Nickname = "Alice";
				m.FindRoom("R1").Recent.Add(new ChatEntry { PlayerId = alice.Id, Message = new { from = m.ChatPerson(alice), to = "*", text = "hi all", createdAt = Model.Now } });
			});
		}

		/// <summary>
		/// From a first launch through Anna's lobby tile into the dealer room R1, with the player's
		/// chat person known (the server pushes Chat.myInfo on entering).
		/// </summary>
		static void EnterRoom(Play play)
		{
			play.GuestToLobby();
			play.Until(() => play.scene.Find("RoomAnna/btnEnter") != null, "Anna's tile");
			play.Click("RoomAnna/btnEnter");
			play.Until(() => play.STATE.VIEW.WINDOW.room.visible.val, "the room window");
			// Waiting for the chat person matters: until it arrives the player's own lines cannot
			// be drawn.
			play.Until(() => play.STATE.CONT.profile.chatPerson != null, "the chat person");
		}

		static ModulePanelChatItem[] ChatLines(Play play)
		{
			var container = play.scene.Find("ModuleWindowRoom/ModulePanelChat/container");
			// The container is missing until the chat panel builds, so an empty array keeps the
			// LINQ callers working.
			return container == null ? new ModulePanelChatItem[0] : container.GetComponentsInChildren<ModulePanelChatItem>();
		}

		static ModulePanelChatItem ChatLine(Play play, string part)
		{
			// The first shown line containing the part, or null when none does.
			return ChatLines(play).FirstOrDefault(line => line.txt.text.Contains(part));
		}

		static string Text(Play play, string name)
		{
			var go = play.scene.Find(name);
			return go == null ? null : go.GetComponent<Text>().text;
		}

		/// <summary>
		/// The commands the server received from the player, in order.
		/// </summary>
		static List<string> Received(Play play)
		{
			var received = new List<string>();
			play.server.Log = line =>
			{
				// Only inbound lines hold "<- ". The text after the first space past the marker is
				// kept, so "... <- r7 Chat.sendMessage" yields "Chat.sendMessage".
				var at = line.IndexOf("<- ");
				if (at >= 0)
				{
					lock (received) received.Add(line.Substring(line.IndexOf(' ', at + 3) + 1));
				}
			};
			return received;
		}

		static int Count(List<string> received, string cmd)
		{
			// Exact match, so a command with extra text after it is not counted.
			lock (received) return received.Count(x => x == cmd);
		}

		// ---------------------------------------------------------------- 15 chat

		[Fact]
		public void ChatShowsOthersAndSendsTextAndSmileys()
		{
			// An interval of zero lets the test send messages back to back without the rate limit.
			using (var play = new Play(s => { WithAlice(s); s.Update(m => m.ChatMinIntervalSeconds = 0); }))
			{
				EnterRoom(play);
				play.Until(() => ChatLine(play, "hi all") != null, "Alice's line");
				Assert.Contains("<b>Alice: </b>hi all", ChatLine(play, "hi all").txt.text);

				play.Type("ModulePanelChat/chatControls/inMessage", "hello room");
				play.Until(() => ChatLine(play, "hello room") != null, "the player's line");
				// The player's own name is coloured, while others' names are bold only.
				Assert.Equal("<color=#36bafcff><b>Guest2: </b></color>hello room", ChatLine(play, "hello room").txt.text);
				// Sending clears the input field.
				Assert.Equal("", play.scene.Find("ModulePanelChat/chatControls/inMessage").GetComponent<InputField>().text);

				play.Click("ModulePanelChat/chatControls/btnSmile");
				play.Click("ModulePanelChat/chatSmiles/smile3");
				// A smiley goes out as an icon line whose texture name matches the chosen smiley.
				play.Until(() => ChatLines(play).Any(line => line.rawIcon != null && line.rawIcon.texture != null && line.rawIcon.texture.name == "Smile3"), "the smiley line");
			}
		}

		[Fact]
		public void ChatInputRules()
		{
			using (var play = new Play(s => s.Update(m => m.ChatMinIntervalSeconds = 0)))
			{
				EnterRoom(play);
				// Hooked after entering, so only commands sent from here on are collected.
				var received = Received(play);

				// an empty message is not sent
				play.Type("ModulePanelChat/chatControls/inMessage", "");
				play.Frames(0.5);
				// Half a second after an empty entry, no send has reached the server.
				Assert.Equal(0, Count(received, "Chat.sendMessage"));

				// a message over 128 characters is cut
				play.Type("ModulePanelChat/chatControls/inMessage", new string('a', 200));
				play.Until(() => ChatLine(play, "aaaa") != null, "the long line");
				// 200 characters arrive cut to 128, placed after the name markup.
				Assert.EndsWith("</color>" + new string('a', 128), ChatLine(play, "aaaa").txt.text);

				// an unknown smiley shows as its text
				play.Type("ModulePanelChat/chatControls/inMessage", "[99]");
				// An index with no smiley is shown as the literal bracket text.
				play.Until(() => ChatLine(play, "[99]") != null, "the unknown smiley as text");

				// another player's text that opens a bracket and never closes it shows as its text
				play.server.Update(m =>
				{
					var bob = m.CreatePlayer("bob-device", "guest");
					// The push runs inside Update so the model builds the other player's chat
					// person.
					play.server.Push(play.STATE.connection.profileId, "Chat.newMessage", new { playerId = bob.Id, msg = new { from = m.ChatPerson(bob), to = "*", text = "[oops", createdAt = Model.Now } });
				});
				play.Until(() => ChatLine(play, "[oops") != null, "the open bracket as text");
			}
		}

		[Fact]
		public void ChatShowsTheServersSystemKeys()
		{
			using (var play = new Play())
			{
				EnterRoom(play);

				// two messages inside the server's interval: the rate limit
				play.Type("ModulePanelChat/chatControls/inMessage", "one");
				play.Type("ModulePanelChat/chatControls/inMessage", "two");
				play.Until(() => ChatLine(play, "You are sending messages too fast.") != null, "the rate limit line");
				// The refused message never appears as a line; the rate-limit key is shown in its
				// place.
				Assert.Null(ChatLine(play, "two"));

				// a silenced room: the key with its seconds fills the localized format
				play.server.Update(m => m.FindRoom("R1").SilencedUntil = Model.Now + 600);
				play.Frames(1.1);
				play.Type("ModulePanelChat/chatControls/inMessage", "three");
				play.Until(() => ChatLine(play, "Chat is paused for") != null, "the silence line");
				var seconds = System.Text.RegularExpressions.Regex.Match(ChatLine(play, "Chat is paused for").txt.text, @"^Chat is paused for (\d+) seconds\.$");
				// The shown seconds lie between 590 and 600, allowing for the time that passed.
				Assert.InRange(int.Parse(seconds.Groups[1].Value), 590, 600);
			}
		}

		// ---------------------------------------------------------------- 16 gifts

		[Fact]
		public void GiftIsChosenPricedSentAndStacked()
		{
			using (var play = new Play())
			{
				EnterRoom(play);
				play.Until(() => play.scene.Find("giftScroll/content/Gift2") != null, "the gift list");
				Assert.Equal("5", Text(play, "giftScroll/content/Gift2/txtPrice"));
				play.Click("giftScroll/content/Gift2");
				play.Click("ModulePanelGifts/btnCount10");
				// 10 kisses at 5 diamonds each show as 50.
				Assert.Equal("50", Text(play, "ModulePanelGifts/txtSelectedPrice"));

				play.Click("ModulePanelGifts/btnSend");
				// The purse shown drops to 50 once the server confirms.
				play.Until(() => Text(play, "ModulePanelProfile/txtDiamonds") == "50", "the purse after the gift");
				play.Until(() => play.scene.Find("Itemkiss/txtGiftCount") != null, "the gift card");
				Assert.Equal("x10", Text(play, "Itemkiss/txtGiftCount"));
				Assert.Equal("<color=#36bafcff><b>Guest1</b></color> <b>sent</b>", ChatLine(play, "sent").txt.text);
				Assert.Equal("<b>x10</b>", ChatLine(play, "sent").txtIcon.text);
			}
		}

		[Fact]
		public void OwnGiftFliesFromItsPlaceAndFadesEachTimeItsCardLeavesEarly()
		{
			using (var play = new Play())
			{
				// The screen-space canvas sits at the middle of the screen, as on a device.
				play.scene.Find("Canvas").transform.position = new UnityEngine.Vector3(540, 960, 0);
				EnterRoom(play);
				play.Until(() => play.scene.Find("giftScroll/content/Gift2") != null, "the gift list");
				// Only a gift whose picture has loaded flies.
				play.Until(() => new[] { "kiss", "rose" }.All(id => CrutchGifts.views[id].normal != null), "the gift pictures");
				var flight = play.scene.Find("ModulePanelGiftStack").GetComponent<nModule.nView.ModulePanelGiftStack>().tweenStack.tweenPlayerGift;
				// The flight image's resting position, where each flight must begin.
				var rest = flight.transform.anchoredPosition;
				var me = play.STATE.connection.profileId;
				// Two others' gifts push the player's card out while its gift still flies to it: the
				// flying gift fades out where it is.
				int sender = 0;
				Func<bool> fadesWhenItsCardLeaves = () =>
				{
					// Two gifts from others push the player's card out of the stack while the
					// flight is still on its way.
					play.RoseFromAnother(me, ++sender);
					play.RoseFromAnother(me, ++sender);
					var faded = false;
					play.Until(() =>
					{
						// Records whether any frame showed the flying image while partly
						// transparent, until the image is deactivated.
						faded |= flight.gameObject.activeSelf && flight.imgGift.color.a < 1;
						return !flight.gameObject.activeSelf;
					}, "the end of the flight");
					return faded;
				};

				play.Click("giftScroll/content/Gift2");
				play.Click("ModulePanelGifts/btnSend");
				play.Until(() => flight.gameObject.activeSelf, "the kiss flying");
				Assert.Equal(rest.x, flight.transform.anchoredPosition.x);
				Assert.Equal(rest.y, flight.transform.anchoredPosition.y);
				Assert.True(fadesWhenItsCardLeaves());

				// the next flight shows its icon again and fades the same way
				play.Click("giftScroll/content/Gift1");
				play.Click("ModulePanelGifts/btnSend");
				play.Until(() => flight.gameObject.activeSelf, "the rose flying");
				// The next flight starts fully opaque, so the fade of the last one was reset.
				Assert.Equal(1f, flight.imgGift.color.a);
				Assert.True(fadesWhenItsCardLeaves());
			}
		}

		[Fact]
		public void GiftWithoutDiamondsOpensNoDiamondsAndHugeGiftsFireworks()
		{
			using (var play = new Play(s => s.Update(m => m.StartDiamonds = 1000)))
			{
				EnterRoom(play);
				play.Until(() => play.scene.Find("giftScroll/content/Gift5") != null, "the gift list");

				// 1314 cars cost more than the purse: the server refuses, the no-diamonds dialog opens
				play.Click("giftScroll/content/Gift5");
				play.Click("ModulePanelGifts/btnCount1314");
				// 1314 cars at 500 diamonds each come to 657,000, far above the 1000 in the purse.
				Assert.Equal("657,000", Text(play, "ModulePanelGifts/txtSelectedPrice"));
				play.Click("ModulePanelGifts/btnSend");
				play.Until(() => play.STATE.VIEW.DIALOG.noRes.visible.val, "the no-diamonds dialog");
				Assert.NotNull(play.scene.Find("ModuleDialogNoRes/btnBuyDiamonds"));
				Assert.Null(play.scene.Find("ModuleDialogNoRes/btnBuyChips"));
				// The refused send leaves the purse at 1000, shown as "1K".
				Assert.Equal("1K", Text(play, "ModulePanelProfile/txtDiamonds"));

				// 188 roses: the first fireworks tier
				play.STATE.VIEW.DIALOG.noRes.visible.val = false;
				play.Click("giftScroll/content/Gift1");
				play.Click("ModulePanelGifts/btnCount188");
				play.Click("ModulePanelGifts/btnSend");
				play.Until(() => play.scene.Find("ModulePanelGiftStack/fire188") != null, "the 188 fireworks");
				// 188 gifts reach the 188 fireworks tier but not the 520 one.
				Assert.Null(play.scene.Find("ModulePanelGiftStack/fire520"));
			}
		}

		// ---------------------------------------------------------------- 17 dealer

		[Fact]
		public void DealerDialogShowsTheProfileAndFollows()
		{
			using (var play = new Play())
			{
				// Anna's next shift starts tomorrow at 20:00, twelve hours after this one ends.
				var shift = DateTime.Today.AddDays(1).AddHours(20).ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				play.server.Update(m => m.FindRoom("R1").EndTime = (long)shift.TotalSeconds - 12 * 3600);
				EnterRoom(play);
				play.Until(() => Text(play, "ModulePanelBroadcaster/txtName") == "Anna", "the dealer's panel");
				play.Click("ModulePanelBroadcaster/btnAvatar");
				play.Until(() => Text(play, "ModuleDialogBroadcaster/txtTitle") == "ANNA'S Profile", "the dealer's dialog");
				play.Until(() => Text(play, "ModuleDialogBroadcaster/txtFollow") == "+Follow", "the follow button");
				Assert.Equal("EN", Text(play, "ModuleDialogBroadcaster/lang/txtLang"));
				Assert.EndsWith(" at 8 PM", Text(play, "ModuleDialogBroadcaster/txtNextShift"));

				var me = play.STATE.connection.profileId;
				Func<bool> following = () =>
				{
					var subscribed = false;
					// Reads the server's own subscription list, not the client's display.
					play.server.Update(m => subscribed = m.FindPlayer(me).Subscriptions.Contains("d1"));
					return subscribed;
				};
				play.Click("ModuleDialogBroadcaster/btnFollow");
				// The label flips at once, before the server confirms.
				Assert.Equal("Following", Text(play, "ModuleDialogBroadcaster/txtFollow"));
				play.Until(following, "the subscription on the server");
				// The button becomes usable again only after its cooldown.
				play.Until(() => play.scene.Find("ModuleDialogBroadcaster/btnFollow").GetComponent<Button>().interactable, "the follow button back");

				// a second tap inside the 1.5 s cooldown is ignored
				play.Click("ModuleDialogBroadcaster/btnFollow");
				play.Frames(0.5);
				Assert.Equal("Following", Text(play, "ModuleDialogBroadcaster/txtFollow"));
				Assert.True(following());

				// 0.5 plus 1.1 seconds exceeds the 1.5-second cooldown, so this tap counts.
				play.Frames(1.1);
				play.Click("ModuleDialogBroadcaster/btnFollow");
				Assert.Equal("+Follow", Text(play, "ModuleDialogBroadcaster/txtFollow"));
				play.Until(() => !following(), "the unsubscription on the server");
			}
		}

		[Fact]
		public void DealerDialogShowsTheNextShiftWhereMonthNamesAreShort()
		{
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// The culture is per thread and later tests may run on this thread, so it is restored
			// in `finally`.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-TW");
			try
			{
				using (var play = new Play())
				{
					// Anna's next shift starts on the 3rd of next March at 20:00; the month is "3月" here.
					var shift = new DateTime(DateTime.Today.Year + 1, 3, 3, 20, 0, 0).ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
					play.server.Update(m => m.FindRoom("R1").EndTime = (long)shift.TotalSeconds - 12 * 3600);
					EnterRoom(play);
					play.Until(() => Text(play, "ModulePanelBroadcaster/txtName") == "Anna", "the dealer's panel");
					play.Click("ModulePanelBroadcaster/btnAvatar");
					play.Until(() => Text(play, "ModuleDialogBroadcaster/txtTitle") == "ANNA'S Profile", "the dealer's dialog");
					// The month name is taken from the culture's format, then the day and hour
					// follow.
					Assert.Equal("3月, 3 at 8 PM", Text(play, "ModuleDialogBroadcaster/txtNextShift"));
				}
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void DealerErrorsShowTheirPopupAndHideFollow()
		{
			using (var play = new Play())
			{
				EnterRoom(play);
				play.Until(() => Text(play, "ModulePanelBroadcaster/txtName") == "Anna", "the dealer's panel");
				play.Until(() => play.scene.Find("ModulePanelBroadcaster/btnFollow").GetComponent<Button>().interactable, "the panel's follow button");

				// the dealer is gone from the server: the status asked on the room's next stats (a
				// gift brings them) fails and counts as followed; the profile error shows its popup
				play.server.Update(m => m.Dealers.Remove(m.FindDealer("d1")));
				play.Until(() => play.scene.Find("giftScroll/content/Gift1") != null, "the gift list");
				// A gift brings fresh room stats, which ask the follow status again.
				play.Click("ModulePanelGifts/btnSend");
				play.Until(() => !play.scene.Find("ModulePanelBroadcaster/btnFollow").GetComponent<Button>().interactable, "the follow button hidden");
				play.Click("ModulePanelBroadcaster/btnAvatar");
				// The popup text is found in the whole-scene dump that `Show` returns.
				play.Until(() => play.scene.Show().Contains("\"Dealer not found.\""), "the dealer error popup");
				Assert.Contains("\"Dealer info\"", play.scene.Show());
			}
		}

		// ---------------------------------------------------------------- 18 another player's profile

		[Fact]
		public void ChatLineOpensAnotherPlayersProfile()
		{
			using (var play = new Play(WithAlice))
			{
				EnterRoom(play);
				play.Until(() => ChatLine(play, "hi all") != null, "Alice's line");
				Finger.Click(ChatLine(play, "hi all").btnProfile.gameObject);
				play.Until(() => Text(play, "ModuleDialogProfile/txtPlayerName") == "Alice", "Alice's profile");
				Assert.Equal("Profile", Text(play, "ModuleDialogProfile/txtTitle"));
				Assert.Equal("ID: 1", Text(play, "ModuleDialogProfile/txtPlayerID"));
				Assert.Equal("0", Text(play, "ModuleDialogProfile/stats/txtHandsPlayed"));
				// Another player's profile has no rename button.
				Assert.Null(play.scene.Find("ModuleDialogProfile/btnRename"));
				play.Until(() => play.scene.Find("ModuleDialogProfile/rawAvatar") != null, "Alice's avatar");
			}
		}

		[Fact]
		public void AnAvatarCutOffByClosingTheProfileLoadsOnTheNextOpening()
		{
			// The event holds the server's avatar request until the test releases it.
			using (var held = new System.Threading.ManualResetEventSlim(false))
			using (var play = new Play(WithAlice))
			{
				string avatar = null;
				play.server.Update(m => avatar = "GET /img/avatar_" + m.Players.First(p => p.Nickname == "Alice").Id + ".png");
				var asked = 0;
				// Alice's photo downloads only once the test lets it
				play.server.Log = line => { if (line.Contains(avatar)) { System.Threading.Interlocked.Increment(ref asked); held.Wait(10000); } };
				try
				{
					EnterRoom(play);
					play.Until(() => ChatLine(play, "hi all") != null, "Alice's line");
					Finger.Click(ChatLine(play, "hi all").btnProfile.gameObject);
					play.Until(() => Text(play, "ModuleDialogProfile/txtPlayerName") == "Alice", "Alice's profile");
					play.Until(() => asked == 1, "Alice's avatar asked");
					play.Click("ModuleDialogProfile/btnClose");
					play.Until(() => play.scene.Find("ModuleDialogProfile") == null, "the profile closed");
					// The download is released only after the profile has closed, so its result
					// arrives with no dialog to show it.
					held.Set();
					play.Frames(0.2);

					Finger.Click(ChatLine(play, "hi all").btnProfile.gameObject);
					play.Until(() => Text(play, "ModuleDialogProfile/txtPlayerName") == "Alice", "Alice's profile again");
					// Opening again requests the avatar a second time, so the cut-off download was
					// not kept as done.
					play.Until(() => asked == 2, "Alice's avatar asked again");
					play.Until(() => play.scene.Find("ModuleDialogProfile/rawAvatar") != null, "Alice's avatar");
				}
				finally
				{
					// Releasing again in `finally` keeps a failed test from leaving the server
					// thread blocked.
					held.Set();
				}
			}
		}

		[Fact]
		public void UnknownPlayersProfileShowsTheError()
		{
			using (var play = new Play())
			{
				EnterRoom(play);
				// P99 has no player on the server, so the profile request that follows fails.
				play.server.Push(play.STATE.connection.profileId, "Chat.newMessage", new { playerId = "P99", msg = new { from = new { id = "P99", nickname = "Ghost", leagueId = "" }, to = "*", text = "boo" } });
				play.Until(() => ChatLine(play, "boo") != null, "the ghost's line");
				Finger.Click(ChatLine(play, "boo").btnProfile.gameObject);
				play.Until(() => Text(play, "ModuleDialogProfile/txtError") != null, "the profile error");
				// The error shows a heading line above the server's message.
				Assert.Equal("PROFILE ERROR\nProfile not found", Text(play, "ModuleDialogProfile/txtError"));
			}
		}
	}
}
