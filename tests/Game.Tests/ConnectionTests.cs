/*
 * Checks the connection flow end to end through the Play harness. A first-run guest accepts the
 * terms and reaches the lobby with a session id stored. A restart logs in again with that session,
 * skipping the terms and login windows. A view's visible flag creates and removes its scene
 * object.
 */
using nState;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ConnectionTests
	{
		[Fact]
		public void FirstLaunchAcceptsTermsAndGuestReachesTheLobby()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				Assert.False(play.STATE.storage.showTerms.val);
				Assert.False(string.IsNullOrEmpty(play.STATE.storage.sessionID.val));
				Assert.True(play.STATE.VIEW.WINDOW.lobby.visible.val);
			}
		}

		[Fact]
		public void AReturningPlayerIsLoggedInWithTheStoredSession()
		{
			using (var play = new Play())
			{
				play.GuestToLobby();
				play.Until(() => !string.IsNullOrEmpty(play.STATE.CONT.profile.person.Name), "the profile");
				var name = play.STATE.CONT.profile.person.Name;
				// Restart keeps the stored session, so the second launch is expected to reach the
				// lobby as the same profile without any clicks.
				play.Restart();

				play.Until(() => play.STATE.VIEW.scene.val == State.Scene.lobby
					&& !string.IsNullOrEmpty(play.STATE.CONT.profile.person.Name), "the lobby");
				Assert.Equal(name, play.STATE.CONT.profile.person.Name);
				Assert.Null(play.scene.Find("ModuleWindowTerms/btnAccept"));
				Assert.Null(play.scene.Find("ModuleWindowLogin/btnGuest"));
			}
		}

		[Fact]
		public void AViewsVisibleFlagDrivesItsObject()
		{
			using (var play = new Play())
			{
				// The modules must be loaded before toggling the flag; the Find right after each
				// assignment expects the object to follow with no frame waited.
				play.Until(() => play.STATE._meta.isReady.val, "the modules");
				var rules = play.STATE.VIEW.DIALOG.rules;

				rules.visible.val = true;
				Assert.NotNull(play.scene.Find("ModuleDialogRules"));
				rules.visible.val = false;
				Assert.Null(play.scene.Find("ModuleDialogRules"));
			}
		}
	}
}
