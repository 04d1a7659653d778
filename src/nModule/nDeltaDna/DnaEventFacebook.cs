/*
 * Reports Facebook-related panel and login moments to DeltaDNA as GameEvents; each method builds
 * one named event and hands it to the inherited Send. The friend-panel events read their counts
 * and timing from the shared Game.Stats.Facebook.GuiPanel stats object at the moment of the call.
 * The join-panel hide event takes its duration from the caller instead.
 */
using DeltaDNA;
using static nModule.nStats.StatsFacebook;
namespace nModule.nDeltaDna
{
    public class DnaEventFacebook : DnaEvent
    {
        public void FriendPanelHide()
        {
            SystemStatsFacebookPanel systemStatsFacebookPanel = Game.Stats.Facebook.GuiPanel;

            // A null Friends or InvitableFriends array is reported as a count of 0 rather than
            // dereferenced.
            Send(new GameEvent("facebookFriendPanelHide")
                .AddParam("friends", systemStatsFacebookPanel.Friends==null?0: systemStatsFacebookPanel.Friends.Length)
                .AddParam("invitableFriends", systemStatsFacebookPanel.InvitableFriends==null?0: systemStatsFacebookPanel.InvitableFriends.Length)
                .AddParam("invitationFriends", systemStatsFacebookPanel.InvitationFriendCount)
                .AddParam("totalSeconds", systemStatsFacebookPanel.TimeTotalSeconds));
        }

        public void FriendPanelShow()
        {
            SystemStatsFacebookPanel systemStatsFacebookPanel = Game.Stats.Facebook.GuiPanel;

            Send(new GameEvent("facebookFriendPanelShow")
                .AddParam("friends", systemStatsFacebookPanel.Friends == null ? 0 : systemStatsFacebookPanel.Friends.Length)
                .AddParam("invitableFriends", systemStatsFacebookPanel.InvitableFriends == null ? 0 : systemStatsFacebookPanel.InvitableFriends.Length));
        }

        public void JoinPanelHide(int visibleSeconds)
        {
            Send(new GameEvent("facebookJoinPanelHide")
                .AddParam("totalSeconds", visibleSeconds));
        }

        public void JoinPanelShow()
        {
            Send(new GameEvent("facebookJoinPanelShow"));
        }

        public void Login()
        {
            // The value sent as firstLoggedAt is read from Game.STATE.app.pTimeNow when this
            // method runs.
            Send(new GameEvent("facebookLogin")
                .AddParam("firstLoggedAt", Game.STATE.app.pTimeNow.val));
        }
    }
}
