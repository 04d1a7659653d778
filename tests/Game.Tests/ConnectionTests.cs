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
	}
}
