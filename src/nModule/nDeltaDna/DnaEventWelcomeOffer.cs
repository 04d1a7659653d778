/*
 * Sends welcome-offer panel analytics events through the inherited Send, with the hide event also
 * carrying how long the panel was visible.
 */
using DeltaDNA;

namespace nModule.nDeltaDna
{
    public class DnaEventWelcomeOffer : DnaEvent
    {
        public void PanelShow()
        {
            Send(new GameEvent("welcomeOfferPanelShow"));
        }

        public void PanelHide(int panelVisibleSeconds)
        {
            Send(new GameEvent("welcomeOfferPanelHide").AddParam("totalSeconds", panelVisibleSeconds));
        }
    }
}
