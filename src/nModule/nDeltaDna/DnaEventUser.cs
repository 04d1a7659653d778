/*
 * Sends user-account analytics events through the inherited Send, one named GameEvent per user
 * action, for sign-ups, dealer subscription changes and name changes.
 */
using DeltaDNA;

namespace nModule.nDeltaDna
{
    public class DnaEventUser : DnaEvent
    {
        public void SignupFacebook()
        {
            Send(new GameEvent("userSignupFacebook"));
        }

        public void SignupGuest()
        {
            Send(new GameEvent("userSignupGuest"));
        }

        /// <summary>
        /// The dealer id is attached as the "dealerId" parameter, the same parameter that
        /// UnsubscribedFromDealer uses.
        /// </summary>
        public void SubscribedToDealer(string dealerId)
        {
            Send(new GameEvent("userSubscribedToDealer").AddParam("dealerId", dealerId));
        }

        public void UnsubscribedFromDealer(string dealerId)
        {
            Send(new GameEvent("userUnsubscribedFromDealer").AddParam("dealerId", dealerId));
        }

        public void NameChanged()
        {
            Send(new GameEvent("nameChanged"));
        }
    }
}
