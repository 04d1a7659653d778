/*
 * Handles the Auth.forceLogout event by turning its reason code into a message in the info window:
 * a localized text when another session was created, otherwise the raw reason and server text.
 */
using nModule.nBackend;
using Server.Generated.Commands.Auth;

namespace nModule.nBackend
{
    public class JsonEventAuthForceLogout : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public int reason { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }
    }

    public class SocketEventAuthForceLogout : SocketResponse<JsonEventAuthForceLogout>
    {
        public override string Command
        {
            get
            {
                return "Auth.forceLogout";
            }
        }

        public override void Process(string json)
        {
            base.Process(json);

            // reason is an int, so the enum value is cast before the comparison.
            if (ResponseData.reason == (int)LogoutReasonEnum.OtherSessionCreated)
            {
                Game.STATE.VIEW.WINDOW.block.showInfo.val = Game.STATE.localization.actionGetText("TxtAnotherSession");
            }
            else
            {
                // E.g. reason 3 with text "x" shows "Server error [3]: ", then a line break, then
                // "x".
                Game.STATE.VIEW.WINDOW.block.showInfo.val = "Server error [" + ResponseData.reason + "]: \n" + ResponseData.text;
            }
        }
    }
}
