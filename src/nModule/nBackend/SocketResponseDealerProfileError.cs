/*
 * Handles "System.dealerProfileError" by turning the numeric error code into localized text. It
 * compares the code against DealerProfileErrorType values cast to int. The result is then shown in
 * the dealer-profile error popup.
 */
using Newtonsoft.Json;
using System;
using nModule.nView.nPopups;
using Server.Generated.Commands.System;

namespace nModule.nBackend {
	public class JsonResponseDealerProfileError : JsonResponse {

		[JsonProperty]
		public string text { get; set; }
		[JsonProperty]
		public int code { get; set; }

		public JsonResponseDealerProfileError() {
		}
	}

	public class SocketResponseDealerProfileError : SocketResponse<JsonResponseDealerProfileError> {

		public SocketResponseDealerProfileError() {
		}

		public override string Command {
			get {
				return "System.dealerProfileError";
			}
		}

		public override void Process( string json ) {
			base.Process(json);
			Func<string, string> getText = Game.STATE.localization.actionGetText;

			// Any code other than the two handled cases leaves this empty, and the popup is still
			// shown with empty text. The server's own text field is not used.
			string error = string.Empty;
			switch( ResponseData.code ) {
			case (int)DealerProfileErrorType.DealerNotFound:
				error = getText( "TxtDealerNotFound" );
				break;
			case (int)DealerProfileErrorType.UnknownError:
				error = getText( "TxtUnknownError" );
				break;
			default:
				break;
			}
			PopupApi.ShowDealerProfileError(error);
		}
	}
}
