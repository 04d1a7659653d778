/*
 * Handles "Chat.myInfo" by handing the single chat person from the payload to the profile module.
 * There is no null check here, so a message without a person passes null through.
 */
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonResponseChatMyInfo : JsonResponse {

		[JsonProperty]
		public ChatPerson person { get; set; }

		public JsonResponseChatMyInfo() {
		}
	}

	/// <summary>
	/// Chat player info.
	/// </summary>
	public class SocketResponseChatMyInfo : SocketResponse<JsonResponseChatMyInfo> {

		public SocketResponseChatMyInfo() {
		}

		public override string Command {
			get {
				return "Chat.myInfo";
			}
		}

		public override void Process( string json ) {
			base.Process( json );
			Game.STATE.CONT.profile.module.SetChatPerson( ResponseData.person );
		}
	}
}
