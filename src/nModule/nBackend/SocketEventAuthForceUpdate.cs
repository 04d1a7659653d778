namespace nModule.nBackend
{
    public class JsonEventAuthForceUpdate : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string updateUrl { get; set; }
    }

    /// <summary>
    /// Handles the server refusing this app version: the block window asks for the update and its
    /// store button opens updateUrl.
    /// </summary>
    public class SocketEventAuthForceUpdate : SocketResponse<JsonEventAuthForceUpdate>
    {
        public override string Command
        {
            get
            {
                return "Auth.forceUpdate";
            }
        }

        public override void Process(string json)
        {
            base.Process(json);
            Game.STATE.VIEW.WINDOW.block.showUpdate.val = ResponseData.updateUrl;
        }
    }
}
