/*
 * Drives the client through Play as a player would: tests click and type into named scene objects,
 * wait with Until for a condition while frames run, and set up server-side situations by editing
 * the server inside Update or sending a Push. Partner opens a second WebSocket client that logs in
 * as a guest and records every message, so a test can act as the other player and check what that
 * player was told. The helpers chain: GuestToLobby reaches the lobby, OpenNewRoom or
 * PartnerCreatesRoom and JoinFromTile lead into a private room, and ToLuckyStarz and OpenBuy lead
 * to the raffles. Each test builds and disposes its own Play, and every click whose effect arrives
 * through the server is followed by an Until.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelteNor.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using nModule.nView.nPopups;
using Server.Generated.Payload.LuckyStarz;
using UnityEngine.UI;
using WebSocketSharp;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Private rooms (create, join, tip, the partner), the Lucky Starz raffles and the popup queues
	/// they show in.
	/// </summary>
	public class PrivateRaffleTests
	{
		/// <summary>
		/// Path prefixes joined to child names in Find, Click and TextOf: the ViewButton1 and
		/// ViewButton2 areas under the general popup queue, the ticket buy popup, a cloned raffle
		/// tile, and the raffle panel's detail area.
		/// </summary>
		const string Popup = "ModulePopups/general/ViewButton1/Area/";
		const string Popup2 = "ModulePopups/general/ViewButton2/Area/";
		const string BuyPopup = "ModulePopups/general/ViewRaffleTicketBuy/Area/";
		const string Tile = "RaffleView(Clone)/";
		const string Detail = "ModulePanelRaffle/detail/";

		/// <summary>
		/// The other player: a second client on its own socket, speaking the protocol (guest login,
		/// then requests) and keeping what the server sends it. With Bets it bets 500 on the banker
		/// side in every round.
		/// </summary>
		sealed class Partner : IDisposable
		{
			readonly WebSocket ws;
			/// <summary>
			/// Written by the socket's message handler and read by the test thread through Got, so
			/// every access takes its lock.
			/// </summary>
			readonly List<JObject> received = new List<JObject>();
			public readonly string Id;
			/// <summary>
			/// Read on each incoming message, so it takes effect for every Baccarat.betStop that
			/// arrives after it is set.
			/// </summary>
			public bool Bets;

			public Partner(Play play)
			{
				// Connects to the same in-process server that Play started, so both clients share
				// one server.
				ws = new WebSocket("ws://127.0.0.1:" + play.server.Port + "/");
				ws.OnMessage += (sender, e) =>
				{
					// A frame starting with '[' is a batch: a JSON array whose items are strings,
					// each parsed as its own JSON object. Any other frame is a single object.
					var messages = e.Data.StartsWith("[") ? JArray.Parse(e.Data).Select(x => JObject.Parse((string)x)) : new[] { JObject.Parse(e.Data) };
					foreach (var m in messages)
					{
						lock (received) received.Add(m);
						// The reply carries the roundId from the betStop message and a 500 bet on
						// bankerWin, so the partner bets once for each betStop it receives.
						if (Bets && (string)m["cmd"] == "Baccarat.betStop")
						{
							Send(new { cmd = "Baccarat.betAsk", roundId = (string)m["roundId"], bet = new { bankerWin = 500 } });
						}
					}
				};
				// Connect is synchronous, so the login below is sent on an open socket.
				ws.Connect();
				// Two-step login: Auth.login with a guest type returns a sessionId, and Auth.auth
				// presents it with force set. The profileId from authOk becomes Id. Until runs the
				// player's frames while it waits, so the player's client keeps running too.
				Send(new { cmd = "Auth.login", deviceId = "partner-device", loginData = new { type = "guest" } });
				play.Until(() => Got("Auth.loginOk") != null, "the partner's login");
				Send(new { cmd = "Auth.auth", deviceId = "partner-device", sessionId = (string)Got("Auth.loginOk")["sessionId"], force = true });
				play.Until(() => Got("Auth.authOk") != null, "the partner's auth");
				Id = (string)Got("Auth.authOk")["profileId"];
			}

			public void Send(object message)
			{
				ws.Send(JsonConvert.SerializeObject(message));
			}

			/// <summary>
			/// Returns the latest message with this cmd, or null if none has arrived. A later
			/// message with the same cmd hides earlier ones.
			/// </summary>
			public JObject Got(string cmd)
			{
				lock (received) return received.LastOrDefault(m => (string)m["cmd"] == cmd);
			}

			public void Dispose()
			{
				ws.Close();
			}
		}

		/// <summary>
		/// Play runs this setup before server.Start, so rounds are short from the first one. This
		/// keeps round-based tests within Until's default wait.
		/// </summary>
		static Play FastPlay()
		{
			return new Play(s =>
			{
				s.Timing.BetSeconds = 2;
				s.Timing.EndToNextStart = 1;
				s.Timing.CardInterval = 0.2;
			});
		}

		/// <summary>
		/// Returns null when the object is absent, which is what the Until conditions poll on.
		/// </summary>
		static string TextOf(Play play, string name)
		{
			var go = play.scene.Find(name);
			return go == null ? null : go.GetComponent<Text>().text;
		}

		/// <summary>
		/// Unlike TextOf, this assumes the object exists.
		/// </summary>
		static bool Interactable(Play play, string name)
		{
			return play.scene.Find(name).GetComponent<Selectable>().interactable;
		}

		/// <summary>
		/// Waits for the general queue's ViewButton1 message and then reads it. A popup that is
		/// already showing returns at once.
		/// </summary>
		static string PopupMessage(Play play)
		{
			play.Until(() => TextOf(play, Popup + "txtMessage") != null, "a popup");
			return TextOf(play, Popup + "txtMessage");
		}

		/// <summary>
		/// Gathers the text of every active Text whose direct parent's name starts with
		/// ModulePanelChatItem. Inactive chat items are left out.
		/// </summary>
		static string[] ChatLines(Play play)
		{
			return UnityEngine.Object.FindObjectsOfType<Text>()
				.Where(t => t.gameObject.activeInHierarchy && t.transform.parent != null && t.transform.parent.name.StartsWith("ModulePanelChatItem"))
				.Select(t => t.text).ToArray();
		}

		/// <summary>
		/// Sets the key to expire one hour past the server's clock. With tellClient, Player.state
		/// is pushed so the client learns of the key. The partner skips the push because its create
		/// request goes straight to the server.
		/// </summary>
		static void GiveKey(Play play, string playerId, bool tellClient)
		{
			play.server.Update(m =>
			{
				var p = m.FindPlayer(playerId);
				p.PKeyValidTill = GameServer.Model.Now + 3600;
				if (tellClient) play.server.Push(p.Id, "Player.state", m.PlayerState(p));
			});
		}

		/// <summary>
		/// From the lobby with a key: the private room button, then create, then the password.
		/// </summary>
		static void OpenNewRoom(Play play, string password)
		{
			// P1 is the id of the first guest in these tests. The wait until the client's profile
			// shows the key comes before the click that needs it.
			GiveKey(play, "P1", true);
			play.Until(() => play.STATE.CONT.profile.canCreatePrivateRoomTimestamp != 0, "the key");
			play.Click("ModuleWindowLobby/btnPrivateRoom");
			play.Until(() => play.scene.Find("dialogProlong/btnProlongCreate") != null, "the prolong dialog");
			play.Click("dialogProlong/btnProlongCreate");
			play.Until(() => play.scene.Find("dialogNewRoom/inpNewPwd") != null, "the new room dialog");
			// Only the password is typed, so the caller decides whether create is enabled and
			// clicked.
			play.Type("dialogNewRoom/inpNewPwd", password);
		}

		/// <summary>
		/// The partner creates room 1001 with the password "secret1".
		/// </summary>
		static void PartnerCreatesRoom(Play play, Partner partner)
		{
			GiveKey(play, partner.Id, false);
			// The tile appears in the player's lobby only after the server announces the room.
			// Room 1001 is the number every test here expects for the first private room.
			partner.Send(new { cmd = "Lobby.createPrivateRoomAsk", password = "secret1" });
			play.Until(() => play.scene.Find("Room1001/btnEnter") != null, "the private room's tile");
		}

		static void JoinFromTile(Play play, string password)
		{
			play.Click("Room1001/btnEnter");
			play.Until(() => play.scene.Find("dialogJoinRoom/inpJoinPwd") != null, "the join dialog");
			play.Type("dialogJoinRoom/inpJoinPwd", password);
			play.Click("dialogJoinRoom/btnJoin");
		}

		/// <summary>
		/// Full path into a room owned by the partner: lobby, partner login, an optional edit of
		/// the partner's server record before the room exists, creation, and a join with the right
		/// password. It returns once the partner panel shows a name, and the caller disposes the
		/// returned Partner.
		/// </summary>
		static Partner InPartnersRoom(Play play, Action<GameServer.Player> setup = null)
		{
			play.GuestToLobby();
			var partner = new Partner(play);
			play.server.Update(m => setup?.Invoke(m.FindPlayer(partner.Id)));
			PartnerCreatesRoom(play, partner);
			JoinFromTile(play, "secret1");
			play.Until(() => TextOf(play, "ModulePanelPartner/details/txtName") != null, "the partner panel");
			return partner;
		}

		// ---------------------------------------------------------------- 29 create

		[Fact]
		public void CreatingAPrivateRoomEntersItAndShowsItsNumber()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				OpenNewRoom(play, "abcd");
				// A four-character password leaves create disabled, and "secret1" enables it.
				Assert.False(Interactable(play, "dialogNewRoom/btnNewCreate"));
				play.Type("dialogNewRoom/inpNewPwd", "secret1");
				play.Click("dialogNewRoom/btnNewCreate");

				Assert.Equal("Room 1001", PopupMessage(play));
				Assert.Equal(nState.State.Scene.room, play.STATE.VIEW.scene.val);
				Assert.Equal(nState.State.Room.Private, play.STATE.VIEW.showRoom.val);
				Assert.NotNull(play.scene.Find("ModuleWindowRoom.private/ModulePanelPartner"));
			}
		}

		[Theory]
		[InlineData(1, "You have no private room key, or it has expired.")]
		[InlineData(2, "You already have a private room.")]
		public void CreateErrorsShowTheirTexts(int code, string text)
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				OpenNewRoom(play, "secret1");
				// The server state is changed after the dialog is open but before the click, so
				// the server refuses the create. Code 1 expires the key, and code 2 gives P1
				// another private room.
				play.server.Update(m =>
				{
					var p = m.FindPlayer("P1");
					if (code == 1) p.PKeyValidTill = 0;
					if (code == 2) m.Rooms.Add(new GameServer.Room { Id = "private999", Kind = GameServer.RoomKind.Private, PrivateRoomId = 999, Password = "other", Owner = p, EndTime = p.PKeyValidTill });
				});
				play.Click("dialogNewRoom/btnNewCreate");

				Assert.Equal(text, PopupMessage(play));
				// On either error the client stays in the lobby.
				Assert.Equal(nState.State.Scene.lobby, play.STATE.VIEW.scene.val);
			}
		}

		// ---------------------------------------------------------------- 30 join

		[Fact]
		public void JoiningAPrivateRoomFromItsTileNeedsItsPassword()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				using (var partner = new Partner(play))
				{
					PartnerCreatesRoom(play, partner);
					Assert.Equal("Room 1001", TextOf(play, "Room1001/txtDealerName"));
					play.Click("Room1001/btnEnter");
					play.Until(() => play.scene.Find("dialogJoinRoom/inpJoinPwd") != null, "the join dialog");
					// "abcd" keeps Join disabled. "wrong1" is well-formed, so it reaches the
					// server and is refused.
					play.Type("dialogJoinRoom/inpJoinPwd", "abcd");
					Assert.False(Interactable(play, "dialogJoinRoom/btnJoin"));
					play.Type("dialogJoinRoom/inpJoinPwd", "wrong1");
					play.Click("dialogJoinRoom/btnJoin");
					Assert.Equal("Wrong password.", PopupMessage(play));
					// The error popup is closed before trying again from the tile.
					play.Click(Popup + "btnApply");

					JoinFromTile(play, "secret1");
					play.Until(() => play.STATE.VIEW.scene.val == nState.State.Scene.room, "the private room");
					Assert.Equal(nState.State.Room.Private, play.STATE.VIEW.showRoom.val);
					// The server tells the owner that the player came in.
					play.Until(() => partner.Got("BaccaratPrivate.playerIn") != null, "the partner told of the player");
				}
			}
		}

		// ---------------------------------------------------------------- 31 tip

		static void OpenTip(Play play)
		{
			play.Click("ModulePanelPartner/btnTip");
			play.Until(() => play.scene.Find("dialogTip/inpTipAmount") != null, "the tip dialog");
		}

		[Fact]
		public void TippingThePartnerMovesChipsAndTellsBoth()
		{
			using (var play = new Play(s => s.Timing.EndToNextStart = 1))
			using (var partner = InPartnersRoom(play))
			{
				const string Table = "ModuleWindowRoom.private/ModulePanelBaccarat.private/";
				// Waits up to 30 seconds for btnPlayer to become interactable, which means betting
				// is open, because the bet click below needs it.
				play.Until(() => play.scene.Find(Table + "btnPlayer").GetComponent<Button>().interactable, "the betting", 30);
				OpenTip(play);
				Assert.Equal("Guest2", TextOf(play, "dialogTip/txtTipName"));
				// Non-numeric and zero amounts both keep the tip button disabled.
				play.Type("dialogTip/inpTipAmount", "abc");
				Assert.False(Interactable(play, "dialogTip/btnTip"));
				play.Type("dialogTip/inpTipAmount", "0");
				Assert.False(Interactable(play, "dialogTip/btnTip"));
				play.Type("dialogTip/inpTipAmount", "500");
				play.Click("dialogTip/btnTip");

				play.Until(() => partner.Got("Tip.received") != null, "the partner's tip");
				Assert.Equal(500, (int)partner.Got("Tip.received")["chips"]);
				Assert.Equal("P1", (string)partner.Got("Tip.received")["from"]["id"]);
				play.Until(() => ChatLines(play).Any(l => l.Contains("to Guest2")), "the tip line");
				Assert.Contains(ChatLines(play), l => l.Contains("500"));
				// The 100000 starting chips minus the 500 tip.
				play.server.Update(m => Assert.Equal(99500, m.FindPlayer("P1").Chips));
				// Both headers follow the server's purse, and a bet of this round counts from it.
				Assert.Equal("99.5K", TextOf(play, "ModulePanelProfile/txtChips"));
				play.Click(Table + "btnPlayer");
				// The bet placed by the click is taken from the purse that is left after the tip.
				Assert.Equal("99.4K", TextOf(play, "ModulePanelProfile/txtChips"));
				partner.Send(new { cmd = "Tip.sendAsk", toPlayerId = "P1", chips = 1500 });
				// A tip the partner sends back also shows in the header.
				play.Until(() => TextOf(play, "ModulePanelProfile/txtChips") == "101K", "the received tip in the header");
			}
		}

		[Theory]
		[InlineData(1, "The player does not exist.")]
		[InlineData(2, "Not enough chips.")]
		[InlineData(3, "Wrong data.")]
		public void TipErrorsShowTheirTexts(int code, string text)
		{
			using (var play = FastPlay())
			using (var partner = InPartnersRoom(play))
			{
				OpenTip(play);
				// The tip target is changed after the dialog opens. Code 1 removes the partner
				// from the server, and code 3 takes the partner out of its room. Code 2 instead
				// types more chips than the 100000 the player has.
				play.server.Update(m =>
				{
					var p = m.FindPlayer(partner.Id);
					if (code == 1) m.Players.Remove(p);
					if (code == 3) p.Room = null;
				});
				play.Type("dialogTip/inpTipAmount", code == 2 ? "200000" : "500");
				play.Click("dialogTip/btnTip");

				Assert.Equal(text, PopupMessage(play));
				// On any of these errors the player's chips stay unchanged.
				play.server.Update(m => Assert.Equal(100000, m.FindPlayer("P1").Chips));
			}
		}

		// ---------------------------------------------------------------- 32 partner

		[Fact]
		public void ThePartnerPanelShowsThePartnerItsBetsAndWinsUntilTheRoomCloses()
		{
			using (var play = FastPlay())
			using (var partner = InPartnersRoom(play, p => p.LeagueId = "gold"))
			{
				Assert.Equal("Guest2", TextOf(play, "ModulePanelPartner/details/txtName"));
				Assert.Equal("100K", TextOf(play, "ModulePanelPartner/details/txtChips"));
				// The league picture is the texture named after the LeagueId set on the partner
				// before the room existed.
				Assert.Equal("gold", play.scene.Find("ModulePanelPartner/details/rawLeague").GetComponent<RawImage>().texture.name);

				// The banker's hand draws a natural 9 against the player's 5, so the partner's bet wins.
				play.server.Update(m =>
				{
					foreach (var card in new[] { "2H", "9S", "3H", "KS" }) m.ForcedCards.Enqueue(card);
				});
				// From now on the partner answers every betStop with a 500 bet on the banker.
				partner.Bets = true;
				play.Until(() => ChatLines(play).Any(l => l.Contains("Guest2 bet on")), "the partner's bet line");
				Assert.Contains("<b>500</b>", ChatLines(play));
				play.Until(() => ChatLines(play).Any(l => l.Contains("Guest2 won on")), "the partner's win line");
				Assert.Contains("<b>950</b>", ChatLines(play));

				// The owner's key runs out: the server closes the room.
				play.server.Update(m => m.FindPlayer(partner.Id).PKeyValidTill = 0);
				Assert.Equal("The private room has been closed.", PopupMessage(play));
				Assert.Equal(nState.State.Scene.lobby, play.STATE.VIEW.scene.val);
				// Along with the player's popup, the partner receives Room.forceLogout.
				play.Until(() => partner.Got("Room.forceLogout") != null, "the partner sent out");
			}
		}

		// ---------------------------------------------------------------- 34 raffles

		static void ToLuckyStarz(Play play)
		{
			play.GuestToLobby();
			// RoomKate is the lobby tile that leads into the raffles. The wait ends when the first
			// raffle tile shows its product name.
			play.Until(() => play.scene.Find("RoomKate/btnEnter") != null, "the Lucky Starz tile");
			play.Click("RoomKate/btnEnter");
			play.Until(() => TextOf(play, Tile + "txtProductName") != null, "the raffles");
		}

		static void OpenBuy(Play play)
		{
			play.Click(Tile + "btnBuy");
			play.Until(() => play.scene.Find(BuyPopup + "btnBuyItem0") != null, "the buy popup");
		}

		[Fact]
		public void RafflesListBuyTicketsAndShowMyNumbers()
		{
			using (var play = new Play())
			{
				ToLuckyStarz(play);
				// The first raffle, Phone, starts with all 500 tickets left.
				Assert.Equal("Phone", TextOf(play, Detail + "txtProductName"));
				Assert.Equal("500", TextOf(play, Tile + "txtTicketsToGo"));

				OpenBuy(play);
				Assert.Equal("500/500 left", TextOf(play, BuyPopup + "txtInfo"));
				Assert.Equal("10", TextOf(play, BuyPopup + "btnBuyItem0/txtItemPrice0"));
				Assert.Equal("250", TextOf(play, BuyPopup + "btnBuyItem1/txtItemPrice1"));
				// Item 0 buys one ticket for 10 diamonds. Tickets to go fall from 500 to 499, and
				// the purse ends at 90.
				play.Click(BuyPopup + "btnBuyItem0");
				Assert.Equal("You bought 1 tokens.", PopupMessage(play));
				Assert.Equal("1", TextOf(play, Detail + "yours/txtTicketsYours"));
				Assert.Equal("499", TextOf(play, Tile + "txtTicketsToGo"));
				Assert.Equal(90, play.STATE.CONT.profile.person.Purse.diamonds);

				// "buy more" reopens the buy popup
				play.Click(Popup + "btnApply");
				play.Until(() => play.scene.Find(BuyPopup + "btnBuyItem0") != null, "the buy popup again");
				play.Click(BuyPopup + "btnClose");

				// The info button lists the player's ticket numbers, and the single ticket is
				// number 1.
				play.Click(Tile + "btnInfo");
				play.Until(() => TextOf(play, "ViewTicketInfo/Area/ticket(Clone)/txtNumber") != null, "my ticket numbers");
				Assert.Equal("1", TextOf(play, "ViewTicketInfo/Area/ticket(Clone)/txtNumber"));
				play.Click("ViewTicketInfo/Area/btnClose");

				// another player's purchase and a raffle taken off sale reach the panel
				using (var partner = new Partner(play))
				{
					play.server.AdjustBalance(partner.Id, 0, 1000);
					// The partner enters the lucky room first. It then buys 49 tickets for 490
					// diamonds (10 each), which takes tickets to go from 499 to 450 on the
					// player's tile.
					partner.Send(new { cmd = "Lobby.roomEnterAsk", roomId = "lucky" });
					play.Until(() => partner.Got("Lobby.roomEnterOk") != null, "the partner in the room");
					partner.Send(new { cmd = "Raffle.purchaseTicketsAsk", raffleId = "raffle1", tickets = 49, costInDiamonds = 490 });
					play.Until(() => TextOf(play, Tile + "txtTicketsToGo") == "450", "the update");
				}
				// Taking the raffle off sale shows a popup, moves the selection to the next
				// raffle, and removes Phone from the scene.
				play.server.RemoveRaffle("raffle1");
				Assert.Equal("This item is temporarily unavailable.", PopupMessage(play));
				play.Until(() => TextOf(play, Detail + "txtProductName") == "Watch", "the next raffle selected");
				Assert.DoesNotContain("Phone", play.scene.Show());
			}
		}

		[Fact]
		public void NotEnoughDiamondsLeadsToTheStore()
		{
			using (var play = new Play())
			{
				ToLuckyStarz(play);
				OpenBuy(play);
				// Item 1 costs 250 diamonds, more than a fresh guest holds, so the two-button
				// popup appears instead of a purchase.
				play.Click(BuyPopup + "btnBuyItem1");
				play.Until(() => TextOf(play, Popup2 + "txtCancelText") != null, "the not enough diamonds popup");
				Assert.Equal("Not enough diamonds", TextOf(play, Popup2 + "txtTitle"));
				// On this popup, Cancel is the button that opens the store.
				play.Click(Popup2 + "btnCancel");
				play.Until(() => play.STATE.VIEW.DIALOG.store.visible.val, "the store");
			}
		}

		[Theory]
		[InlineData(1, "This raffle is no longer available.")]
		[InlineData(3, "The number of available tokens has changed.")]
		[InlineData(4, "This raffle is no longer available.")]
		[InlineData(5, "The token price has changed.")]
		public void PurchaseErrorsShowTheirPopupAndReopenTheBuyPopup(int code, string text)
		{
			using (var play = new Play())
			{
				ToLuckyStarz(play);
				OpenBuy(play);
				// Each code breaks one check: 1 removes the raffle, 3 leaves no tickets, 4 moves
				// the start an hour ahead, and 5 raises the price from the 10 the client shows.
				// Codes 1 and 4 share a text.
				play.server.Update(m =>
				{
					var r = m.FindRaffle("raffle1");
					if (code == 1) m.Raffles.Remove(r);
					if (code == 3) r.TotalTickets = 0;
					if (code == 4) r.StartAt = GameServer.Model.Now + 3600;
					if (code == 5) r.DiamondsPerTicket = 20;
				});
				play.Click(BuyPopup + "btnBuyItem0");

				Assert.Equal(text, PopupMessage(play));
				// Applying the error popup reopens the buy popup.
				play.Click(Popup + "btnApply");
				play.Until(() => play.scene.Find(BuyPopup + "btnClose") != null, "the buy popup again");
			}
		}

		[Fact]
		public void ALobbyRaffleTileKeepsTheImageOfItsCurrentRaffle()
		{
			using (var play = new Play())
			{
				string first = null, second = null;
				play.server.Update(m =>
				{
					first = m.Img("raffle_raffle1");
					second = m.Img("raffle_raffle2");
				});
				UnityEngine.Sprite secondImage = null;
				// The second image is loaded first, and the loader's sprite is kept for a
				// reference comparison with the tile.
				SpriteLoader.Instance.Load(second, s => secondImage = s);
				play.Until(() => secondImage != null, "the second raffle's image");

				// The tile gets the first raffle, then the second while the first one's image still
				// loads.
				var tile = new UnityEngine.GameObject("tile").AddComponent<LobbyRaffleProduct>();
				tile.Model = RaffleWithImage("raffle1", first);
				tile.Model = RaffleWithImage("raffle2", second);
				var loaded = false;
				// Completing this load signals that the first image has arrived. The tile must
				// still hold the second raffle's sprite rather than the late one.
				SpriteLoader.Instance.Load(first, s => loaded = true);
				play.Until(() => loaded, "the first raffle's image");
				Assert.Same(secondImage, tile.Icon);
			}
		}

		/// <summary>
		/// Builds a minimal raffle with one image and one ticket left, which is enough for a
		/// LobbyRaffleProduct model.
		/// </summary>
		static Raffle RaffleWithImage(string id, string image)
		{
			return new Raffle { info = new RaffleInfo { id = id, images = new[] { image } }, status = new RaffleStatus { ticketsLeft = 1 } };
		}

		// ---------------------------------------------------------------- 35 results

		[Fact]
		public void AWinAsksForContactsAndSendsThem()
		{
			using (var play = new Play())
			{
				ToLuckyStarz(play);
				OpenBuy(play);
				// Buying one ticket gives P1 a stake in raffle1 before the draw, and closing the
				// success popup clears the general queue.
				play.Click(BuyPopup + "btnBuyItem0");
				PopupMessage(play);
				play.Click(Popup + "btnClose");

				// Drawing raffle1 makes P1 the winner, and the win shows in the stack queue, not
				// the general one.
				play.server.DrawRaffle("raffle1");
				const string Won = "ModulePopups/stack/ViewButton1Tall/Area/";
				play.Until(() => TextOf(play, Won + "txtTitle") != null, "the win popup");
				Assert.Equal("Congratulations!", TextOf(play, Won + "txtTitle"));
				Assert.Equal("Phone", TextOf(play, Won + "txtMessage1"));
				play.Click(Won + "btnApply");

				const string Form = "ModulePopups/general/ViewButton1Input/Area/";
				play.Until(() => play.scene.Find(Form + "inpEmail") != null, "the contact form");
				// The name field is prefilled from the profile.
				Assert.Equal("Guest1", play.scene.Find(Form + "inpName").GetComponent<InputField>().text);
				// An email with no dot after the @ keeps Apply disabled. A full address plus a
				// phone number enables it.
				play.Type(Form + "inpEmail", "me@mail");
				Assert.False(Interactable(play, Form + "btnApply"));
				play.Type(Form + "inpEmail", "me@mail.example");
				play.Type(Form + "inpPhone", "12345");
				Assert.True(Interactable(play, Form + "btnApply"));
				play.Click(Form + "btnApply");

				Assert.Equal("Thank you! We will contact you soon.", PopupMessage(play));
				// The server stores the submitted email, phone and name under P1's id.
				play.server.Update(m => Assert.Equal("{ email = me@mail.example, phoneNumber = 12345, name = Guest1 }", m.FindRaffle("raffle1").Contacts["P1"].ToString()));
			}
		}

		[Fact]
		public void AContactErrorShowsAPopupAndOpensTheFormAgain()
		{
			using (var play = new Play())
			{
				ToLuckyStarz(play);
				// A win for a raffle the server has not drawn: it refuses the contacts.
				play.server.Update(m => play.server.Push("P1", "Raffle.resultWin", new { raffleId = "raffle2", raffleDescription = m.RaffleDescription(m.FindRaffle("raffle2")), contactInfo = new { email = "", phoneNumber = "", name = "Guest1" } }));
				const string Won = "ModulePopups/stack/ViewButton1Tall/Area/";
				const string Form = "ModulePopups/general/ViewButton1Input/Area/";
				play.Until(() => play.scene.Find(Won + "btnApply") != null, "the win popup");
				play.Click(Won + "btnApply");
				play.Until(() => play.scene.Find(Form + "inpEmail") != null, "the contact form");
				play.Type(Form + "inpEmail", "me@mail.example");
				play.Click(Form + "btnApply");

				// After the refused contacts, the form reopens with the email cleared and the name
				// still filled in.
				Assert.Equal("Something went wrong. Please try again.", PopupMessage(play));
				play.Click(Popup + "btnApply");
				play.Until(() => play.scene.Find(Form + "inpEmail") != null, "the form again");
				Assert.Equal("", play.scene.Find(Form + "inpEmail").GetComponent<InputField>().text);
				Assert.Equal("Guest1", play.scene.Find(Form + "inpName").GetComponent<InputField>().text);
			}
		}

		[Fact]
		public void ALossIsShownAndMarkedViewed()
		{
			using (var play = new Play())
			{
				ToLuckyStarz(play);
				play.server.Update(m => play.server.Push("P1", "Raffle.resultLose", new { raffleId = "raffle2", raffleDescription = m.RaffleDescription(m.FindRaffle("raffle2")) }));
				const string Lost = "ModulePopups/stack/ViewButton1Tall/Area/";
				play.Until(() => TextOf(play, Lost + "txtMessage1") != null, "the loss popup");
				Assert.Equal("Watch", TextOf(play, Lost + "txtMessage1"));
				play.Click(Lost + "btnApply");
				// The server records that the loss was viewed, so the check reads the server
				// inside Update on each poll.
				play.Until(() =>
				{
					var viewed = false;
					play.server.Update(m => viewed = m.FindRaffle("raffle2").Viewed.Contains("P1"));
					return viewed;
				}, "the result marked viewed");
			}
		}

		// ---------------------------------------------------------------- popups: queues and their cache

		static void ModulesLoaded(Play play)
		{
			// The terms button is the first thing a fresh launch shows, so its presence means the
			// popup modules are in the scene.
			play.Until(() => play.scene.Find("ModuleWindowTerms/btnAccept") != null, "the modules loaded");
		}

		[Fact]
		public void APopupCachedByOneQueueShowsUnderTheOtherQueue()
		{
			using (var play = new Play())
			{
				ModulesLoaded(play);
				// A view hidden from the general queue is cached. Showing the same view under
				// stack returns that same object, now moved under the stack parent.
				var view = ModulePopups.Show("ViewButton1", "general");
				ModulePopups.Hide(view);
				play.Until(() => !view.gameObject.activeSelf, "the popup hidden");
				Assert.Same(view, ModulePopups.Show("ViewButton1", "stack"));
				Assert.Equal("stack", view.transform.parent.name);
			}
		}

		[Fact]
		public void ALowerStackedPopupHiddenFirstIsCachedOnce()
		{
			using (var play = new Play())
			{
				ModulesLoaded(play);
				// Two views of the same kind are stacked. The lower one is hidden first, then Hide
				// on the queue hides the top one, and a second Hide on the now-empty stack must do
				// nothing.
				var lower = ModulePopups.Show("ViewButton1Tall", "stack");
				var top = ModulePopups.Show("ViewButton1Tall", "stack");
				ModulePopups.Hide(lower);
				play.Until(() => !lower.gameObject.activeSelf, "the lower popup hidden");
				ModulePopups.Hide("stack");
				Assert.False(top.gameObject.activeSelf);
				ModulePopups.Hide("stack");

				// If the lower view had been cached twice, two of these three Show calls would
				// return the same object. All three being distinct shows that each hidden view was
				// cached once.
				var shown = new[] { ModulePopups.Show("ViewButton1Tall", "stack"), ModulePopups.Show("ViewButton1Tall", "stack"), ModulePopups.Show("ViewButton1Tall", "stack") };
				Assert.Equal(3, shown.Distinct().Count());
			}
		}

		[Fact]
		public void AReusedPopupDoesNotRunThePreviousHidingHandler()
		{
			using (var play = new Play())
			{
				ModulesLoaded(play);
				var view = ModulePopups.Show("ViewButton1", "general");
				var hidings = 0;
				// The handler is set for the first showing only. When the cached view is shown and
				// hidden again, the handler must not run a second time, so the count stays at 1.
				view.OnHiding = () => hidings++;
				ModulePopups.Hide(view);
				play.Until(() => !view.gameObject.activeSelf, "the popup hidden");
				Assert.Same(view, ModulePopups.Show("ViewButton1", "general"));
				ModulePopups.Hide(view);
				play.Until(() => !view.gameObject.activeSelf, "the popup hidden again");
				Assert.Equal(1, hidings);
			}
		}
	}
}
