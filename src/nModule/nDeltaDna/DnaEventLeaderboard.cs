/*
 * Sends DeltaDNA events when the leaderboard panel is shown, when it is hidden (with its visible
 * duration) and when the leaderboard is unlocked.
 */
using DeltaDNA;
namespace nModule.nDeltaDna
{
    public class DnaEventLeaderboard : DnaEvent
    {
        public void PanelShow()
        {
            Send(new GameEvent("leaderboardPanelShow"));
        }

        public void PanelHide(int panelVisibleSeconds)
        {
            Send(new GameEvent("leaderboardPanelHide")
                .AddParam("totalSeconds", panelVisibleSeconds));
        }

        public void Unlock()
        {
            GameEvent gameEvent = new GameEvent("leaderboardUnlock")
                .AddParam("gameType", "BACCARAT");
            // The dealer is added only when a baccarat room and its data exist, so the unlock
            // event can be sent from outside a room without a null dereference.
            if (Game.Stats.RoomBaccarat != null && Game.Stats.RoomBaccarat.RoomData != null)
            {
                gameEvent.AddParam("dealerId", Game.Stats.RoomBaccarat.RoomData.dealer.dealerId);
            }

            Send(gameEvent);
        }
    }
}
