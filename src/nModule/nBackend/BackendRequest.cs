/*
 * Base for outgoing commands: a subclass supplies a cmd name or a ready JsonRequest, and Send
 * passes that object to the backend's send action.
 */
namespace nModule.nBackend
{
    public abstract class BackendRequest
    {
        protected JsonRequest request;

        protected BackendRequest(string cmd)
        {
            request = new JsonRequest { cmd = cmd };
        }

        protected BackendRequest(JsonRequest requestData)
        {
            request = requestData;
        }

        public void Send() => Game.STATE.backend.actionSend.Invoke(request);
    }
}
