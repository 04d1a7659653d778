/*
 * Drives the whole game client against a local server through Play, clicking named scene objects
 * and awaiting state values, to check sign-in, account linking, logout, reconnection, the profile
 * and rename dialogs, rules, settings, support mail, abuse reports, balance-change cards, server
 * notices and sound. Small static helpers walk shared paths, such as passing the terms window or
 * opening the settings. Each test builds its own Play in a using block, so the game and its server
 * are torn down afterwards. Facebook tests go through FbPlay, which sets the static FB.StandInUser
 * before the game starts and clears it on disposal. Balance tests go through BalancePlay, which
 * clears a static event first, and asynchronous results are awaited with Until and a label naming
 * what is awaited.
 */
using System;
using Facebook.Unity;
using nState;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Account, profile and settings: sign-in ways, linking, logout, reconnect, profile, rename,
	/// rules, settings, support, abuse report, balance cards, forced logout and sound.
	/// </summary>
	public class AccountTests
	{
		/// <summary>
		/// A play whose sign-in stand-in knows the given Facebook user (none: every login cancels).
		/// The stand-in is static, so it is cleared again when the play ends.
		/// </summary>
		sealed class FbPlay : IDisposable
		{
			/// <summary>
			/// The game under test. It is created in the constructor after the Facebook user is
			/// set, and disposed before that user is cleared.
			/// </summary>
			public readonly Play play;

			/// <summary>
			/// A null user leaves FB.StandInUser null, which the summary ties to every login
			/// cancelling. Otherwise the id and token are built from the name, so "X" gives the id
			/// "fb-X" and the token "token-X".
			/// </summary>
			public FbPlay(string user)
			{
				// Logging out first drops any Facebook session left by an earlier test in this
				// process, so it cannot carry over into this game.
				FB.LogOut();
				FB.StandInUser = user == null ? null : new StandInFacebookUser("fb-" + user, user, "token-" + user);
				// The Play is built last, so the game starts with this user already in place.
				play = new Play();
			}

			public void Dispose()
			{
				// Teardown runs in reverse order of the constructor: the game first, then the
				// static user and the SDK session, so nothing is left for the next test.
				play.Dispose();
				FB.StandInUser = null;
				FB.LogOut();
			}
		}

		/// <summary>
		/// A fresh start shows the terms window before the login buttons, so accepting it comes
		/// first. The Facebook button then marks the login window as shown.
		/// </summary>
		static void ToLoginWindow(Play play)
		{
			play.Until(() => play.scene.Find("ModuleWindowTerms/btnAccept") != null, "the terms window");
			play.Click("ModuleWindowTerms/btnAccept");
			play.Until(() => play.scene.Find("ModuleWindowLogin/btnFacebook") != null, "the login window");
		}

		/// <summary>
		/// The settings button sits in the profile panel's menu, so the menu is opened first. The
		/// wait ends once the dialog's close button exists.
		/// </summary>
		static void OpenSettings(Play play)
		{
			play.Click("ModulePanelProfile/btnMenuShow");
			play.Click("ModulePanelProfile/btnSettings");
			play.Until(() => play.scene.Find("ModuleDialogSettings/btnClose") != null, "the settings dialog");
		}

		/// <summary>
		/// Fails with a readable message when the object is missing, instead of a null reference,
		/// then returns the text of its UI Text component. An object without that component would
		/// still throw.
		/// </summary>
		static string Text(Play play, string name)
		{
			var go = play.scene.Find(name);
			Assert.True(go != null, name + " is not shown");
			return go.GetComponent<UnityEngine.UI.Text>().text;
		}

		[Fact]
		public void FacebookPlayerLogsOutFromSettingsToTheLoginWindow()
		{
			using (var fb = new FbPlay("Ann Fb"))
			{
				var play = fb.play;
				ToLoginWindow(play);
				play.Click("ModuleWindowLogin/btnFacebook");
				// Reaching the lobby scene shows that both the Facebook sign-in and the server
				// connection have finished.
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");

				OpenSettings(play);
				// btnLogoutFB opens the shared login/logout dialog in its logout form rather than
				// logging out at once.
				play.Click("ModuleDialogSettings/btnLogoutFB");
				play.Until(() => play.scene.Find("ModuleDialogLoginLogout/areaLogout/btnLogout") != null, "the logout dialog");
				// For a signed-in Facebook player the dialog's Facebook login button is absent.
				Assert.Null(play.scene.Find("ModuleDialogLoginLogout/btnLoginFB"));
				play.Click("ModuleDialogLoginLogout/areaLogout/btnLogout");

				play.Until(() => play.scene.Find("ModuleWindowLogin/btnGuest") != null, "the login window");
				Assert.Equal(State.Scene.login, play.STATE.VIEW.scene.val);
				// An empty stored session id shows the session was dropped along with the scene
				// change.
				Assert.Equal("", play.STATE.storage.sessionID.val);
				Assert.Null(play.scene.Find("ModuleDialogLoginLogout"));
				// The settings dialog is awaited rather than asserted, because it may still be
				// closing when the login window appears.
				play.Until(() => play.scene.Find("ModuleDialogSettings") == null, "the settings to close");
			}
		}

		[Fact]
		public void FacebookLoginFromTheLoginWindowReachesTheLobbyAsThatUser()
		{
			using (var fb = new FbPlay("Ann Fb"))
			{
				var play = fb.play;
				ToLoginWindow(play);
				play.Click("ModuleWindowLogin/btnFacebook");
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");
				// The name comes from the graph or from Player.state, whichever answers last.
				var person = play.STATE.CONT.profile;
				// Both parts are re-checked until they hold together, since the header name can
				// change once more after the lobby shows.
				play.Until(() => person.person.IsFacebook && Text(play, "ModulePanelProfile/txtUserName") == person.person.Name, "the Facebook player in the header");
				Assert.Equal(State.AuthType.FACEBOOK, play.STATE.connection.type.val);
				// The friends button appears in the lobby for this Facebook player.
				Assert.NotNull(play.scene.Find("ModuleWindowLobby/btnFriends"));
			}
		}

		[Fact]
		public void WeChatLoginWithoutWeChatReturnsToLoginAndAsksToInstallIt()
		{
			using (var play = new Play())
			{
				ToLoginWindow(play);
				// With no WeChat app present, the click ends in the install prompt rather than a
				// sign-in.
				play.Click("ModuleWindowLogin/btnWeChat");
				play.Until(() => play.scene.Find("ModulePopups/general/ViewButton1") != null, "the install prompt");
				Assert.Equal(play.STATE.localization.actionGetText("TxtInstallWechat"), Text(play, "ViewButton1/Area/txtMessage"));
				// The login window stays in its LOGIN phase, with its buttons still shown.
				Assert.Equal(State.LoginPhase.LOGIN, play.STATE.VIEW.WINDOW.login.phase.val);
				Assert.NotNull(play.scene.Find("ModuleWindowLogin/btnWeChat"));
			}
		}

		[Fact]
		public void GuestLinksFacebookFromTheLobbyAndComesBackAsThatPlayer()
		{
			using (var fb = new FbPlay("Bob Fb"))
			{
				var play = fb.play;
				play.GuestToLobby();
				// The guest's profile id is kept to prove that linking Facebook upgrades this same
				// profile rather than making a new one.
				var guestId = play.STATE.connection.profileId;
				// The lobby's login button opens the login/logout dialog in its login form.
				play.Click("ModuleWindowLobby/btnLogin");
				play.Until(() => play.scene.Find("ModuleDialogLoginLogout/areaLogin/btnLoginFB") != null, "the login dialog");
				play.Click("ModuleDialogLoginLogout/areaLogin/btnLoginFB");

				// Both conditions are awaited together, because the switch drops the connection
				// and connects again, so the scene may pass through other values first.
				play.Until(() => play.STATE.connection.type.val == State.AuthType.FACEBOOK && play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby as a Facebook player");
				Assert.Equal(guestId, play.STATE.connection.profileId);
				play.Until(() => play.scene.Find("ModuleWindowLobby/btnFriends") != null, "the friends button");
				// Once the account is linked, the lobby's login button is gone and the dialog has
				// closed.
				Assert.Null(play.scene.Find("ModuleWindowLobby/btnLogin"));
				Assert.Null(play.scene.Find("ModuleDialogLoginLogout"));
			}
		}

		[Fact]
		public void LostServerGivesThreeReconnectsThenRetryWhichReconnectsOnceItIsBack()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				var connects = 0;
				// connects counts each value set on backend.connect from here on. The guest's
				// first connect has already happened and is not counted.
				play.STATE.backend.connect.Watch(() => connects++);
				// Stopping the server cuts the live connection. The client then makes its
				// reconnect attempts before falling back to the retry button.
				play.server.Stop();

				// The longer limit of 20 covers all three failed reconnects. The client lands on
				// the login scene in its CONNECTING_RETRY phase.
				play.Until(() => play.STATE.VIEW.WINDOW.login.phase.val == State.LoginPhase.CONNECTING_RETRY, "the retry button", 20);
				Assert.Equal(State.Scene.login, play.STATE.VIEW.scene.val);
				// Exactly three attempts have been made by the time the retry button shows.
				Assert.Equal(3, connects);
				Assert.NotNull(play.scene.Find("ModuleWindowLogin/btnRetry"));
				// In this phase the guest button is hidden.
				Assert.Null(play.scene.Find("ModuleWindowLogin/btnGuest"));

				// The server restarts on the port the client was using.
				play.server.Start(play.server.Port);
				play.Click("ModuleWindowLogin/btnRetry");
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby again");
				// The retry is one more connect, so the count goes from 3 to 4, and it reaches the
				// lobby.
				Assert.Equal(4, connects);
			}
		}

		// with the server gone: the fresh connect that follows the switch fails like any other
		[Fact]
		public void LinkingFacebookWhileTheServerIsGoneGivesThreeReconnectsThenRetry()
		{
			using (var fb = new FbPlay("Cy Fb"))
			{
				var play = fb.play;
				play.GuestToLobby();
				play.Click("ModuleWindowLobby/btnLogin");
				play.Until(() => play.scene.Find("ModuleDialogLoginLogout/areaLogin/btnLoginFB") != null, "the login dialog");
				var connects = 0;
				// Counting starts just before the link, after the guest connect, so only connects
				// caused by the switch are counted.
				play.STATE.backend.connect.Watch(() => connects++);
				// The server goes as the switch drops the link.
				play.STATE.backend.phase.Watch(phase => { if (phase == State.SocketPhase.DISCONNECT) play.server.Stop(); });
				play.Click("ModuleDialogLoginLogout/areaLogin/btnLoginFB");

				// connects > 10 ends the wait early if the client keeps reconnecting past the
				// expected attempts, so the assertion below reports the count instead of a
				// timeout.
				play.Until(() => play.STATE.VIEW.WINDOW.login.phase.val == State.LoginPhase.CONNECTING_RETRY || connects > 10, "the retry button", 20);
				// 4 is the switch's fresh connect plus three reconnects: 1 + 3.
				Assert.Equal(4, connects);
				play.server.Start(play.server.Port);
				play.Click("ModuleWindowLogin/btnRetry");
				// After the retry the Facebook switch still applies, and the client returns to the
				// lobby as a Facebook player.
				play.Until(() => play.STATE.connection.type.val == State.AuthType.FACEBOOK && play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby as a Facebook player");
			}
		}

		/// <summary>
		/// The wait ends on the player id text, which the profile tests read.
		/// </summary>
		static void OpenOwnProfile(Play play)
		{
			play.Click("ModulePanelProfile/btnProfile");
			play.Until(() => play.scene.Find("ModuleDialogProfile/txtPlayerID") != null, "the profile with its id");
		}

		[Fact]
		public void OwnProfileShowsStatsAndIdAndCopiesTheIdWithAToast()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				OpenOwnProfile(play);
				// The shown id is the server model's NumberId for this profile, not the profile id
				// string the connection holds.
				var number = play.server.Model.FindPlayer(play.STATE.connection.profileId).NumberId;
				Assert.Equal("ID: " + number, Text(play, "ModuleDialogProfile/txtPlayerID"));
				Assert.Equal(play.STATE.CONT.profile.person.Name, Text(play, "ModuleDialogProfile/txtPlayerName"));
				// A fresh guest has played no hands, so the stat reads "0".
				Assert.Equal("0", Text(play, "ModuleDialogProfile/stats/txtHandsPlayed"));

				var dialog = play.scene.Find("ModuleDialogProfile").GetComponent<nModule.nView.ModuleDialogProfile>();
				// The clipboard is emptied first so the next assertion proves the click itself
				// wrote the id.
				UniPasteBoard.SetClipBoardString("");
				play.Click("ModuleDialogProfile/btnCopyID");
				Assert.Equal(number.ToString(), UniPasteBoard.GetClipBoardString());
				// Copying raises the toast held in tweenPopupCopyID.
				Assert.True(dialog.tweenPopupCopyID.IsVisible);

				// a second tap while the toast shows is ignored
				UniPasteBoard.SetClipBoardString("");
				play.Click("ModuleDialogProfile/btnCopyID");
				// The clipboard stays empty, so the tap while the toast was visible did not copy
				// again.
				Assert.Equal("", UniPasteBoard.GetClipBoardString());
				// The limit is the toast's hold time plus its tween duration plus 2 of margin.
				play.Until(() => !dialog.tweenPopupCopyID.IsVisible, "the toast to hide", dialog.copyIdTime + dialog.tweenPopupCopyID.duration + 2);
			}
		}

		// closed at once: the dialog and its toast stay shrunk while still growing in
		[Fact]
		public void ProfileClosedAsItOpensStaysShrunkWithItsToast()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				OpenOwnProfile(play);
				// The component is taken once and checked again after the later openings and
				// closes.
				var dialog = play.scene.Find("ModuleDialogProfile").GetComponent<nModule.nView.ModuleDialogProfile>();
				play.Click("ModuleDialogProfile/btnClose");
				play.Until(() => !play.STATE.VIEW.DIALOG.profile.visible.val, "the profile to close");

				play.Click("ModulePanelProfile/btnProfile");
				// This second opening waits only for the close button, so the close lands while
				// the popup is still growing in.
				play.Until(() => play.scene.Find("ModuleDialogProfile/btnClose") != null, "the profile opening");
				play.Click("ModuleDialogProfile/btnClose");
				play.Until(() => !play.STATE.VIEW.DIALOG.profile.visible.val, "the profile to close again");
				play.Frames(1);
				Assert.False(dialog.tweenPopup.IsVisible);
				// One frame after the close, the popup must be hidden with its content's x scale
				// at 0 rather than finishing its grow-in.
				Assert.Equal(0f, dialog.tweenPopup.content.localScale.x);

				// the toast shows as the profile closes
				OpenOwnProfile(play);
				play.Click("ModuleDialogProfile/btnCopyID");
				// Copy and then close at once, so the toast is still showing as the profile shuts.
				play.Click("ModuleDialogProfile/btnClose");
				play.Until(() => !play.STATE.VIEW.DIALOG.profile.visible.val, "the profile to close with its toast");
				OpenOwnProfile(play);
				play.Frames(1);
				Assert.False(dialog.tweenPopupCopyID.IsVisible);
				// After reopening, the earlier toast must not come back: it is hidden with scale
				// 0.
				Assert.Equal(0f, dialog.tweenPopupCopyID.content.localScale.x);
			}
		}

		// a Facebook player: the friends tab lists the Facebook friends
		[Fact]
		public void FacebookPlayersProfileListsTheirFriends()
		{
			using (var fb = new FbPlay("Dee Fb"))
			{
				// Friends are added to FB.StandInUser after FbPlay set it up but before the
				// Facebook sign-in, so the login sees them.
				FB.StandInUser.Friends.Add(new StandInFacebookPerson("f1", "Eve"));
				FB.StandInUser.Friends.Add(new StandInFacebookPerson("f2", "Finn"));
				var play = fb.play;
				ToLoginWindow(play);
				play.Click("ModuleWindowLogin/btnFacebook");
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");
				OpenOwnProfile(play);
				play.Click("ModuleDialogProfile/btnFriends");
				// Counts only ProfileFriendsItem objects active in the hierarchy, so hidden items
				// are left out.
				Func<nModule.nView.ProfileFriendsItem[]> shown = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<nModule.nView.ProfileFriendsItem>(), f => f.gameObject.activeInHierarchy);
				play.Until(() => shown().Length == 2, "the friends");
				var names = Array.ConvertAll(shown(), f => f.txtName.text);
				// The assertion expects the names in the order the friends were added.
				Assert.Equal(new[] { "Eve", "Finn" }, names);
				// A Facebook player's profile shows no login button.
				Assert.Null(play.scene.Find("ModuleDialogProfile/btnLogin"));

				// the SDK's login has lapsed: the profile still opens, with its stats
				play.Click("ModuleDialogProfile/btnClose");
				play.Until(() => play.scene.Find("ModuleDialogProfile/txtPlayerID") == null, "the profile to close");
				// Only the SDK session is logged out here, while the game session stays connected.
				FB.LogOut();
				OpenOwnProfile(play);
				// The stats are awaited and must still reach "0" without a live Facebook login.
				play.Until(() => Text(play, "ModuleDialogProfile/stats/txtHandsPlayed") == "0", "the stats");
			}
		}

		// the friends list filled again while a friend's photo still downloads
		[Fact]
		public void FriendsListFilledAgainWhileAPhotoLoadsShowsEveryPhoto()
		{
			using (var fb = new FbPlay("Dee Fb"))
			using (var held = new System.Threading.ManualResetEventSlim(false))
			{
				var play = fb.play;
				// Each friend's photo is served by the test server, so the photo downloads pass
				// through the log hook below.
				FB.StandInUser.Friends.Add(new StandInFacebookPerson("f1", "Eve", play.server.Model.Img("fb_f1")));
				FB.StandInUser.Friends.Add(new StandInFacebookPerson("f2", "Finn", play.server.Model.Img("fb_f2")));
				// the photos download only once the test lets them
				play.server.Log = line => { if (line.Contains("GET /img/fb_")) held.Wait(10000); };
				try
				{
					ToLoginWindow(play);
					play.Click("ModuleWindowLogin/btnFacebook");
					play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");
					OpenOwnProfile(play);
					play.Click("ModuleDialogProfile/btnFriends");
					Func<nModule.nView.ProfileFriendsItem[]> shown = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<nModule.nView.ProfileFriendsItem>(), f => f.gameObject.activeInHierarchy);
					play.Until(() => shown().Length == 2, "the friends");

					var friends = play.scene.Find("ModuleDialogProfile").GetComponent<nModule.nView.ModuleDialogProfile>().friends;
					// GetFriends answers again, and its result is handed to SetData while both
					// photos are still held, which fills the list a second time.
					play.STATE.facebook.module.GetFriends(result => friends.SetData(result));
					// The refill gets 0.2 to settle before the photos are released.
					play.Frames(0.2);
					held.Set();
					// Both items must end with their avatar active, so no photo is lost to the
					// refill.
					play.Until(() => Array.TrueForAll(shown(), f => f.rawAvatar.gameObject.activeSelf), "both photos");
					Assert.Equal(2, shown().Length);
					// The private items list is read by reflection. Two entries show that the
					// refill replaced the items rather than adding to them.
					var items = (System.Collections.IList)typeof(nModule.nView.ProfileFriends).GetField("items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(friends);
					Assert.Equal(2, items.Count);
				}
				finally
				{
					// Setting held again in finally frees any server thread still waiting, even
					// when an assertion failed.
					held.Set();
				}
			}
		}

		/// <summary>
		/// The rename dialog opens on a warning. Proceed leads to the keyboard, the name is typed
		/// into it, and a tenth of a second lets the dialog check it.
		/// </summary>
		static void TypeName(Play play, string name)
		{
			play.Click("ModuleDialogRename/popupWarning/btnProceed");
			play.Type("TouchScreenKeyboard", name);
			play.Frames(0.1);
		}

		[Fact]
		public void GoodNameIsAcceptedShownInTheHeaderAndStartsTheCooldown()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				OpenOwnProfile(play);
				play.Click("ModuleDialogProfile/btnRename");
				TypeName(play, "Neo_77");
				// A valid name leads to the confirm popup, which shows the typed name.
				Assert.Equal("Neo_77", Text(play, "ModuleDialogRename/popupConfirmAsk/txtConfirmName"));
				play.Click("ModuleDialogRename/popupConfirmAsk/btnConfirmOk");

				// The header picks up the new name only after the server answers, so it is
				// awaited.
				play.Until(() => Text(play, "ModulePanelProfile/txtUserName") == "Neo_77", "the new name in the header");
				Assert.Equal("Neo_77", Text(play, "ModuleDialogProfile/txtPlayerName"));
				// The server model now holds the new nickname too.
				Assert.Equal("Neo_77", play.server.Model.FindPlayer(play.STATE.connection.profileId).Nickname);
				Assert.Null(play.scene.Find("ModuleDialogRename"));

				// within the cooldown the dialog only counts down
				play.Click("ModuleDialogProfile/btnRename");
				play.Until(() => play.scene.Find("ModuleDialogRename/popupErrorDays/txtErrorDays") != null, "the countdown");
				// Renaming again at once shows the countdown, whose text starts with the localized
				// wait text followed by 23, and offers no Proceed button.
				Assert.StartsWith(play.STATE.localization.actionGetText("txtPleaseWait") + " 23", Text(play, "ModuleDialogRename/popupErrorDays/txtErrorDays"));
				Assert.Null(play.scene.Find("ModuleDialogRename/popupWarning/btnProceed"));
			}
		}

		// the rules the client checks before sending
		[Fact]
		public void BadNamesShowTheirErrorsAndTheSameNameSendsNothing()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				OpenOwnProfile(play);
				var local = play.STATE.localization.actionGetText;
				var name = play.STATE.CONT.profile.person.Name;
				play.Click("ModuleDialogProfile/btnRename");

				// Two letters is under the limit: the short error and the limit text, joined by a
				// newline.
				TypeName(play, "ab");
				Assert.Equal(local("TxtRenameErrorShort") + "\n" + local("TxtRenameLimit"), Text(play, "ModuleDialogRename/popupError/txtError"));
				play.Click("ModuleDialogRename/popupError/btnErrorOk");

				// Sixteen letters is over the limit, which gives the long error and the limit
				// text.
				TypeName(play, "abcdefghijklmnop");
				Assert.Equal(local("TxtRenameErrorLong") + "\n" + local("TxtRenameLimit"), Text(play, "ModuleDialogRename/popupError/txtError"));
				play.Click("ModuleDialogRename/popupError/btnErrorOk");

				TypeName(play, "bad name!");
				Assert.Equal(local("TxtRenameErrorChars"), Text(play, "ModuleDialogRename/popupError/txtError"));
				// The details list the bad characters separated by commas, with the space written
				// as "space".
				Assert.Equal("space,!", Text(play, "ModuleDialogRename/popupError/txtErrorDetails"));
				play.Click("ModuleDialogRename/popupError/btnErrorOk");

				// Typing the current name leaves the warning in place, with no confirm popup and
				// the keyboard closed. After 0.3 the server still has the old nickname, so nothing
				// was sent.
				TypeName(play, name);
				Assert.NotNull(play.scene.Find("ModuleDialogRename/popupWarning/btnProceed"));
				Assert.Null(play.scene.Find("ModuleDialogRename/popupConfirmAsk"));
				Assert.Null(play.scene.Find("TouchScreenKeyboard"));
				play.Frames(0.3);
				Assert.Equal(name, play.server.Model.FindPlayer(play.STATE.connection.profileId).Nickname);
			}
		}

		/// <summary>
		/// Opens the rules from the profile menu, reads the text and closes the dialog, waiting for
		/// it to go so the next click starts clean.
		/// </summary>
		static string Rules(Play play)
		{
			play.Click("ModulePanelProfile/btnMenuShow");
			play.Click("ModulePanelProfile/btnRules");
			play.Until(() => play.scene.Find("ModuleDialogRules/txtRules") != null, "the rules");
			var text = Text(play, "ModuleDialogRules/txtRules");
			play.Click("ModuleDialogRules/btnClose");
			play.Until(() => play.scene.Find("ModuleDialogRules") == null, "the rules to close");
			return text;
		}

		/// <summary>
		/// The tile's enter button is awaited first, and the room scene then confirms that the
		/// player is inside.
		/// </summary>
		static void EnterRoom(Play play, string tile)
		{
			play.Until(() => play.scene.Find(tile + "/btnEnter") != null, tile);
			play.Click(tile + "/btnEnter");
			play.Until(() => play.STATE.VIEW.scene.val == State.Scene.room, "the room");
		}

		[Fact]
		public void RulesShowAllGamesInTheLobbyBaccaratInADealerRoomAndRaffleInLuckyStarz()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				var local = play.STATE.localization.actionGetText;
				// In the lobby the rules show the general TXT_RULES text.
				Assert.Equal(local("TXT_RULES"), Rules(play));

				EnterRoom(play, "RoomAnna");
				// In a dealer room the rules switch to the baccarat text.
				Assert.Equal(local("TXT_RULES_BACCARAT"), Rules(play));

				// Leaving a room goes through the exit button and a two-button confirm popup.
				play.Click("ModulePanelProfile/btnMenuShow");
				play.Click("ModulePanelProfile/btnExit");
				play.Until(() => play.scene.Find("ViewButton2/Area/btnApply") != null, "the exit question");
				play.Click("ViewButton2/Area/btnApply");
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");
				EnterRoom(play, "RoomKate");
				Assert.Equal(local("TXT_RULES_LUCKYSTARZ"), Rules(play));
				// The lucky-stars text differs from the general one, so the equality above cannot
				// pass by accident.
				Assert.NotEqual(local("TXT_RULES"), local("TXT_RULES_LUCKYSTARZ"));
			}
		}

		[Fact]
		public void SettingsSwitchSoundVibrationAndLanguageAndKeepThemForTheNextStart()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				var music = UnityEngine.Object.FindObjectOfType<nModule.nSound.ModuleSound>().music;
				// With sound on, the music source starts at volume 0.5.
				Assert.Equal(0.5f, music.volume);
				OpenSettings(play);

				// The sound label changes at once, while the volume is checked after a tenth of a
				// second.
				play.Click("ModuleDialogSettings/btnSoundLeft");
				Assert.Equal("Off", Text(play, "ModuleDialogSettings/txtSound"));
				play.Frames(0.1);
				Assert.Equal(0f, music.volume);
				play.Click("ModuleDialogSettings/btnVibrationRight");
				Assert.Equal("Off", Text(play, "ModuleDialogSettings/txtVibration"));

				var tile = "RoomAnna/txtDescription";
				Assert.Equal("Dealer from the evening shift.", Text(play, tile));
				// Stepping right goes EN, CN, TW and back to EN, and stepping left from EN goes to
				// TW. Each step relabels the dialog and the room tile text, which in CN is the
				// English text prefixed with [cn].
				play.Click("ModuleDialogSettings/btnLangRight");
				Assert.Equal("CN", Text(play, "ModuleDialogSettings/txtLang"));
				Assert.Equal(play.STATE.localization.actionGetText("Off"), Text(play, "ModuleDialogSettings/txtSound"));
				// The sound label is localized too: it equals the localized "Off" and differs from
				// the English word.
				Assert.NotEqual("Off", Text(play, "ModuleDialogSettings/txtSound"));
				Assert.Equal("[cn] Dealer from the evening shift.", Text(play, tile));
				play.Click("ModuleDialogSettings/btnLangRight");
				Assert.Equal("TW", Text(play, "ModuleDialogSettings/txtLang"));
				Assert.Equal("[tw] Dealer from the evening shift.", Text(play, tile));
				play.Click("ModuleDialogSettings/btnLangRight");
				Assert.Equal("EN", Text(play, "ModuleDialogSettings/txtLang"));
				play.Click("ModuleDialogSettings/btnLangLeft");
				Assert.Equal("TW", Text(play, "ModuleDialogSettings/txtLang"));

				// The restart keeps the stored settings: language TW, sound and vibration off, and
				// the music silent again after a tenth of a second.
				play.Restart();
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby after the restart");
				Assert.Equal(Server.Generated.Payload.LangCode.tw, play.STATE.localization.lang.val);
				Assert.False(play.STATE.storage.settingsSound.val);
				Assert.False(play.STATE.storage.settingsVibration.val);
				play.Frames(0.1);
				Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<nModule.nSound.ModuleSound>().music.volume);
				OpenSettings(play);
				Assert.Equal("TW", Text(play, "ModuleDialogSettings/txtLang"));
			}
		}

		[Fact]
		public void SupportOpensAMailToSupportWithTheSessionAndProfile()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				// Console output is captured because the support click reports the URL it opens as
				// an "OpenURL: " line.
				var output = Console.Out;
				var seen = new System.IO.StringWriter();
				Console.SetOut(seen);
				try
				{
					play.Click("ModulePanelProfile/btnMenuShow");
					play.Click("ModulePanelProfile/btnSupport");
				}
				finally
				{
					// The old writer is restored in finally, even if a click throws, so later
					// output is not swallowed.
					Console.SetOut(output);
				}
				// The first line starting with the prefix is taken, and the rest of it is
				// unescaped before the checks.
				var line = Array.Find(seen.ToString().Split('\n'), l => l.StartsWith("OpenURL: "));
				Assert.NotNull(line);
				var url = Uri.UnescapeDataString(line.Substring("OpenURL: ".Length));
				Assert.StartsWith("mailto:", url);
				// The mail must carry both the session id and the profile id.
				Assert.Contains(play.STATE.storage.sessionID.val, url);
				Assert.Contains(play.STATE.connection.profileId, url);
			}
		}

		[Fact]
		public void AbuseReportsPostToTheServerAndThankThePlayer()
		{
			// The server may add log lines from its own threads while the test reads them, which
			// is why a concurrent queue is used.
			var lines = new System.Collections.Concurrent.ConcurrentQueue<string>();
			using (var play = new Play(s => s.Log = lines.Enqueue))
			{
				play.GuestToLobby();
				// The autodealer has no dealer to report, whichever room the dialog first opened in.
				EnterRoom(play, "RoomAuto");
				play.Click("ModulePanelProfile/btnMenuShow");
				play.Click("ModulePanelProfile/btnReport");
				play.Until(() => play.scene.Find("ModuleDialogReport/btnReportChat") != null, "the report dialog");
				Assert.Null(play.scene.Find("ModuleDialogReport/btnReportDealer"));
				play.Click("ModuleDialogReport/btnClose");
				play.Click("ModulePanelProfile/btnExit");
				play.Until(() => play.scene.Find("ViewButton2/Area/btnApply") != null, "the exit popup");
				play.Click("ViewButton2/Area/btnApply");
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");
				EnterRoom(play, "RoomAnna");
				play.Click("ModulePanelProfile/btnMenuShow");
				play.Click("ModulePanelProfile/btnReport");
				play.Until(() => play.scene.Find("ModuleDialogReport/btnReportDealer") != null, "the report dialog");
				var urls = new System.Collections.Generic.List<string>();
				// The handler is attached only around the dealer click, so urls holds exactly what
				// that click logged while it ran.
				UnityEngine.Application.LogCallback onUrl = (text, stack, type) => { if (text.StartsWith("REPORT URL: ")) urls.Add(text); };
				UnityEngine.Application.logMessageReceived += onUrl;
				play.Click("ModuleDialogReport/btnReportDealer");
				UnityEngine.Application.logMessageReceived -= onUrl;
				// The player's ids and device leave over https.
				Assert.Equal(new[] { "REPORT URL: https://dev.cms.example/user-abuse-reports/report-new" }, urls);

				play.Until(() => play.scene.Find("ViewButton1/Area/txtMessage") != null, "the thanks popup");
				Assert.Equal(play.STATE.localization.actionGetText("TxtThankYou"), Text(play, "ViewButton1/Area/txtTitle"));
				// The server log must show a report-new request with the type dealer and this
				// profile id.
				play.Until(() => System.Linq.Enumerable.Any(lines, l => l.Contains("report-new") && l.Contains("\"type\":\"dealer\"") && l.Contains(play.STATE.connection.profileId)), "the report at the server");
				play.Until(() => play.scene.Find("ModuleDialogReport") == null, "the report dialog to close");

				play.Click("ViewButton1/Area/btnApply");
				play.Click("ModulePanelProfile/btnMenuShow");
				play.Click("ModulePanelProfile/btnReport");
				play.Until(() => play.scene.Find("ModuleDialogReport/btnReportChat") != null, "the report dialog");
				play.Click("ModuleDialogReport/btnReportChat");
				// A chat report sent the same way reaches the server with the type chat.
				play.Until(() => System.Linq.Enumerable.Any(lines, l => l.Contains("report-new") && l.Contains("\"type\":\"chat\"")), "the chat report at the server");
			}
		}

		/// <summary>
		/// Each dialog hooks the cards' static close event until it is destroyed; the engine
		/// stand-in ends a game without destroying its objects, and this process runs many games,
		/// so the hooks of the earlier ones are dropped first.
		/// </summary>
		static Play BalancePlay()
		{
			// A null target selects the static field. Clearing it before new Play leaves only the
			// new game's dialog hooked.
			typeof(BalanceUpdateItem).GetField("OnItemClosed", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
			return new Play();
		}

		static BalanceUpdateItem[] Cards()
		{
			// Only cards active in the hierarchy count, so closed cards left in the scene are
			// skipped.
			return Array.FindAll(UnityEngine.Object.FindObjectsOfType<BalanceUpdateItem>(), c => c.gameObject.activeInHierarchy);
		}

		[Fact]
		public void BalanceChangeCardsSplitByCurrencyAndTheLastOneTellsTheServerItWasSeen()
		{
			using (var play = BalancePlay())
			{
				play.GuestToLobby();
				var me = play.server.Model.FindPlayer(play.STATE.connection.profileId);
				// One change of 500 chips and -5 diamonds gives two cards, shown one after the
				// other: chips first, then diamonds.
				play.server.AdjustBalance(me.Id, 500, -5);

				play.Until(() => Cards().Length == 1, "the first card");
				var first = Cards()[0];
				Assert.Equal("500 chips", first.txtValueSingle.text);
				// While cards remain, the server still holds one pending update for the change.
				Assert.Single(me.PendingUpdates);
				Finger(first.gameObject, "btnClose");

				play.Until(() => Cards().Length == 1 && Cards()[0] != first, "the split diamond card");
				var second = Cards()[0];
				// The diamond card shows the size of the change, 5 for -5, with the diamond group
				// shown and the chip group hidden.
				Assert.Equal("5", second.txtDiamonds.text);
				Assert.True(second.gDiamonds.activeInHierarchy);
				Assert.False(second.gChips.activeSelf);
				Finger(second.gameObject, "btnClose");

				play.Until(() => play.STATE.VIEW.DIALOG.balanceUpdate.visible.val == false, "the dialog to close");
				// Closing the last card with its button hides the dialog, and the server then
				// drops the pending update as viewed.
				play.Until(() => me.PendingUpdates.Count == 0, "the viewed update at the server");
			}
		}

		// error path: a tap on the background closes the card without telling the server
		[Fact]
		public void BackgroundTapClosesTheBalanceCardWithoutViewingIt()
		{
			using (var play = BalancePlay())
			{
				play.GuestToLobby();
				var me = play.server.Model.FindPlayer(play.STATE.connection.profileId);
				// A change of 1000 chips and no diamonds gives a single card.
				play.server.AdjustBalance(me.Id, 1000, 0);
				play.Until(() => Cards().Length == 1, "the card");
				play.Click("ModuleDialogBalanceUpdate/btnBgClose");
				play.Until(() => play.STATE.VIEW.DIALOG.balanceUpdate.visible.val == false, "the dialog to close");
				play.Frames(0.3);
				// After 0.3 the update is still pending, so the background close sent no viewed
				// message.
				Assert.Single(me.PendingUpdates);
			}
		}

		// error path: the background tap closes the card on screen, and the one queued behind it shows
		[Fact]
		public void BackgroundTapClosesTheCardOnScreenAndShowsTheNextOne()
		{
			using (var play = BalancePlay())
			{
				play.GuestToLobby();
				var me = play.server.Model.FindPlayer(play.STATE.connection.profileId);
				play.server.AdjustBalance(me.Id, 500, -5);
				play.Until(() => Cards().Length == 1, "the first card");
				var first = Cards()[0];
				play.Click("ModuleDialogBalanceUpdate/btnBgClose");
				// With two cards from one change, the background tap dismisses the chips card and
				// the diamond card takes its place.
				play.Until(() => Cards().Length == 1 && Cards()[0] != first, "the split diamond card");
				Assert.Equal("5", Cards()[0].txtDiamonds.text);
			}
		}

		// a destroyed dialog no longer takes the cards' close
		[Fact]
		public void ADestroyedBalanceDialogLeavesTheCardsToTheNextOne()
		{
			using (var play = BalancePlay())
			{
				play.GuestToLobby();
				var me = play.server.Model.FindPlayer(play.STATE.connection.profileId);
				play.server.AdjustBalance(me.Id, 1000, 0);
				play.Until(() => Cards().Length == 1, "the card");
				// The dialog holding the card is found as its parent so it can be destroyed once
				// it has closed.
				var dialog = Cards()[0].GetComponentInParent<nModule.nView.nDialog.nBalanceUpdate.ModuleDialogBalanceUpdate>();
				Finger(Cards()[0].gameObject, "btnClose");
				play.Until(() => play.STATE.VIEW.DIALOG.balanceUpdate.visible.val == false, "the dialog to close");
				UnityEngine.Object.Destroy(dialog.gameObject);
				// A destroy takes effect at the end of a frame, hence the tenth of a second before
				// this game ends.
				play.Frames(0.1);
			}
			// This game uses new Play instead of BalancePlay, so the static field is not cleared.
			// Any hook left by the destroyed dialog is still there, and the card must still close
			// the new dialog.
			using (var play = new Play())
			{
				play.GuestToLobby();
				var me = play.server.Model.FindPlayer(play.STATE.connection.profileId);
				play.server.AdjustBalance(me.Id, 1000, 0);
				play.Until(() => Cards().Length == 1, "the card");
				Finger(Cards()[0].gameObject, "btnClose");
				play.Until(() => play.STATE.VIEW.DIALOG.balanceUpdate.visible.val == false, "the dialog to close");
			}
		}

		/// <summary>
		/// Clicks a named child of the card and fails with a message when no handler took the
		/// click.
		/// </summary>
		static void Finger(UnityEngine.GameObject card, string button)
		{
			Assert.True(UnityEngine.UI.Finger.Click(card.transform.Find(button).gameObject), "nothing took " + button);
		}

		[Fact]
		public void AnotherSessionBlocksTheGameWithItsMessageAndExitQuits()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				// forceLogout with reason 1 is pushed to this profile. The client shows its
				// localized TxtAnotherSession text rather than the server's text.
				play.server.Push(play.STATE.connection.profileId, "Auth.forceLogout", new { reason = 1, text = "Other session created" });
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.block, "the block window");
				Assert.Equal(play.STATE.localization.actionGetText("TxtAnotherSession"), Text(play, "ModuleDialogBlock/txtInfo"));
				Assert.Null(play.scene.Find("ModuleDialogBlock/btnToStore"));
				Assert.Null(play.scene.Find("ModuleWindowLobby"));
				// This block form has no store button, and the lobby and profile panel are gone.
				Assert.Null(play.scene.Find("ModulePanelProfile"));
				play.Click("ModuleDialogBlock/btnExit");
				// Exit quits the application rather than returning to the login window.
				Assert.True(UnityEngine.Application.isQuitting);
			}
		}

		// the other reasons, a forced update, the room's forced logout and maintenance notices
		[Fact]
		public void ServerNoticesBlockUpdateLeaveTheRoomOrWarnOfMaintenance()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				var me = play.STATE.connection.profileId;
				// Times are whole seconds on the server model's clock, cast to int for the
				// payload.
				var now = (int)GameServer.Model.Now;

				// A window starting in 1800 seconds gives the less-than-an-hour wait text. The
				// expected text has two spaces after its comma.
				play.server.Push(me, "System.maintenance", new { start = now + 1800, duration = 600 });
				play.Until(() => play.scene.Find("ViewButton1/Area/txtMessage") != null, "the maintenance notice");
				var local = play.STATE.localization.actionGetText;
				Assert.Equal(local("TxtMaintenanceWait1") + " " + local("TxtLessHour") + ",  " + local("TxtMaintenanceWait2"), Text(play, "ViewButton1/Area/txtMessage"));
				play.Click("ViewButton1/Area/btnApply");
				play.Until(() => play.scene.Find("ViewButton1") == null, "the notice to close");
				// Started 60 seconds ago and lasting 600, the window is still running, so the
				// updating text shows.
				play.server.Push(me, "System.maintenance", new { start = now - 60, duration = 600 });
				play.Until(() => play.scene.Find("ViewButton1/Area/txtMessage") != null, "the maintenance notice");
				Assert.Equal(local("TxtMaintenanceUpdating"), Text(play, "ViewButton1/Area/txtMessage"));
				play.Click("ViewButton1/Area/btnApply");
				play.Until(() => play.scene.Find("ViewButton1") == null, "the notice to close");
				// Started 3600 seconds ago and lasting 600, the window ended 3000 seconds ago, so
				// no notice appears within half a second.
				play.server.Push(me, "System.maintenance", new { start = now - 3600, duration = 600 });
				play.Frames(0.5);
				Assert.Null(play.scene.Find("ViewButton1"));

				EnterRoom(play, "RoomAnna");
				// Room.forceLogout with an empty payload sends the player from the room back to
				// the lobby.
				play.server.Push(me, "Room.forceLogout", new { });
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");

				// forceUpdate puts the game into the block scene with a store button and no info
				// text.
				play.server.Push(me, "Auth.forceUpdate", new { updateUrl = "https://store.example/game" });
				play.Until(() => play.scene.Find("ModuleDialogBlock/btnToStore") != null, "the update window");
				Assert.Equal(State.Scene.block, play.STATE.VIEW.scene.val);
				Assert.Null(play.scene.Find("ModuleDialogBlock/txtInfo"));

				// A restart brings the game back to the lobby for the last case.
				play.Restart();
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby after the restart");
				play.server.Push(play.STATE.connection.profileId, "Auth.forceLogout", new { reason = 7, text = "Banned" });
				play.Until(() => play.scene.Find("ModuleDialogBlock/txtInfo") != null, "the block window");
				// For reason 7 the info text puts the reason in brackets and the server's text on
				// the next line.
				Assert.Equal("Server error [7]: \nBanned", Text(play, "ModuleDialogBlock/txtInfo"));
			}
		}

		/// <summary>
		/// Finds the AudioSource on the sound module whose clip has the given name. With no match
		/// it returns null, and the caller's isPlaying throws.
		/// </summary>
		static UnityEngine.AudioSource Clip(string name)
		{
			return Array.Find(UnityEngine.Object.FindObjectOfType<nModule.nSound.ModuleSound>().GetComponents<UnityEngine.AudioSource>(), a => a.clip.name == name);
		}

		[Fact]
		public void ClipsPlayByNameAndTheMusicFadesForTheLiveStreamAndTheSoundSetting()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				var music = UnityEngine.Object.FindObjectOfType<nModule.nSound.ModuleSound>().music;
				Assert.True(music.isPlaying);
				Assert.Equal(0.5f, music.volume);
				play.Click("ModuleWindowLobby/togEn");
				// Clicking the language toggle plays the "btn" clip.
				Assert.True(Clip("btn").isPlaying);
				// Writing a clip name to sound.stop stops that clip.
				play.STATE.sound.stop.val = "btn";
				Assert.False(Clip("btn").isPlaying);

				// the dealer's stream has its own sound: the music fades out in the room and back in the lobby
				EnterRoom(play, "RoomAnna");
				play.Until(() => play.STATE.sound.muteMusic.val, "the stream to play");
				// In the dealer room, muteMusic turns on with the stream and the music fades to 0
				// within a limit of 4.
				play.Until(() => music.volume == 0f, "the music to fade out", 4);
				play.Click("ModulePanelProfile/btnMenuShow");
				play.Click("ModulePanelProfile/btnExit");
				play.Until(() => play.scene.Find("ViewButton2/Area/btnApply") != null, "the exit question");
				play.Click("ViewButton2/Area/btnApply");
				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby, "the lobby");
				// Back in the lobby the music fades in again to 0.5.
				play.Until(() => music.volume == 0.5f, "the music to fade in", 4);

				// with the sound setting off nothing plays
				OpenSettings(play);
				// btnSoundRight turns the sound off here, from its on state, just as btnSoundLeft
				// did in the settings test.
				play.Click("ModuleDialogSettings/btnSoundRight");
				play.Frames(0.1);
				Assert.Equal(0f, music.volume);
				play.Click("ModuleDialogSettings/btnClose");
				play.Until(() => play.scene.Find("ModuleDialogSettings") == null, "the settings to close");
				play.Click("ModuleWindowLobby/togCn");
				// With sound off, the same kind of toggle click plays nothing.
				Assert.False(Clip("btn").isPlaying);
			}
		}

		// the sound turned off while the music still fades in
		[Fact]
		public void SoundTurnedOffWhileTheMusicFadesInKeepsTheMusicSilent()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				var music = UnityEngine.Object.FindObjectOfType<nModule.nSound.ModuleSound>().music;
				OpenSettings(play);
				// as the dealer's stream starts and stops
				play.STATE.sound.muteMusic.val = true;
				play.Until(() => music.volume == 0f, "the music to fade out", 4);
				// Muting and unmuting by hand starts a fade-in from 0, and 0.3 later the fade is
				// under way.
				play.STATE.sound.muteMusic.val = false;
				play.Frames(0.3);

				play.Click("ModuleDialogSettings/btnSoundRight");
				Assert.Equal(0f, music.volume);
				play.Frames(2.2);
				// Turning sound off mid-fade must hold the volume at 0 at once and after a further
				// 2.2, so the fade does not carry on raising it.
				Assert.Equal(0f, music.volume);
			}
		}

		// error paths: a cancelled Facebook sign-in leaves the guest as it is; WeChat is missing
		[Fact]
		public void InGameLinkCancelledOrWithoutWeChatKeepsTheGuestInTheLobby()
		{
			using (var fb = new FbPlay(null))
			{
				var play = fb.play;
				play.GuestToLobby();
				play.Click("ModuleWindowLobby/btnLogin");
				play.Click("ModuleDialogLoginLogout/areaLogin/btnLoginFB");
				play.Frames(0.5);
				Assert.Equal(State.Scene.lobby, play.STATE.VIEW.scene.val);
				// With a null user the Facebook sign-in cancels, and after half a second the
				// player is still a guest in the lobby.
				Assert.Equal(State.AuthType.GUEST, play.STATE.connection.type.val);

				play.Click("ModuleWindowLobby/btnLogin");
				play.Click("ModuleDialogLoginLogout/areaLogin/btnLoginWC");
				play.Until(() => play.scene.Find("ModulePopups/general/ViewButton1") != null, "the install prompt");
				Assert.Equal(State.Scene.lobby, play.STATE.VIEW.scene.val);
				// The WeChat link shows the install prompt while the lobby and the connected
				// socket stay as they were.
				Assert.Equal(State.SocketPhase.CONNECTED, play.STATE.backend.phase.val);
			}
		}

		// error path
		[Fact]
		public void CancelledFacebookLoginReturnsToTheLoginButtons()
		{
			using (var fb = new FbPlay(null))
			{
				var play = fb.play;
				ToLoginWindow(play);
				play.Click("ModuleWindowLogin/btnFacebook");
				play.Frames(0.5);
				Assert.Equal(State.LoginPhase.LOGIN, play.STATE.VIEW.WINDOW.login.phase.val);
				Assert.NotNull(play.scene.Find("ModuleWindowLogin/btnFacebook"));
				// The cancelled login leaves the window in its LOGIN phase with the Facebook
				// button shown again.
				Assert.Equal(State.Scene.login, play.STATE.VIEW.scene.val);
			}
		}
	}
}
