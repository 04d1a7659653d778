/*
 * Sends DeltaDNA events when the baccarat rules view is entered and when it is left; the exit
 * event carries the seconds the view was visible.
 */
using DeltaDNA;

namespace nModule.nDeltaDna
{
    public class DnaEventRule : DnaEvent
    {
        public void Enter()
        {
            Send(new GameEvent("ruleEnter")
                .AddParam("gameType", "BACCARAT"));
        }

        public void Exit(int panelVisibleSeconds)
        {
            Send(new GameEvent("ruleExit")
                .AddParam("gameType", "BACCARAT")
                .AddParam("totalSeconds", panelVisibleSeconds));
        }
    }
}
