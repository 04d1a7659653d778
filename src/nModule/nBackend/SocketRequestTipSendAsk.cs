/*
 * Builds a "Tip.sendAsk" request whose JSON body carries the recipient id and the chip count. The
 * constructor also copies these two values and the recipient nickname into static fields. Those
 * fields are shared by every instance, so each new tip request overwrites the values of the one
 * before.
 */
using Newtonsoft.Json;

namespace nModule.nBackend {
	public class JsonRequestTipSendAsk : JsonRequest {

		[JsonProperty]
		public string toPlayerId { get; set; }
		[JsonProperty]
		public int chips { get; set; }

		public JsonRequestTipSendAsk() {
		}
	}

	/// <summary>
	/// Tip.sendAsk.
	/// </summary>
	public class SocketRequestTipSendAsk : SocketRequest<JsonRequestTipSendAsk> {

		/// <summary>
		/// These statics can be read with no instance at hand and always hold the arguments of the
		/// most recently constructed tip request; the nickname lives only here and is never sent.
		/// </summary>
		public static string toPlayerNickname;
		public static string toPlayerId;
		public static int chips;

		/// <summary>
		/// Tip.sendAsk.
		/// </summary>
		/// <param name="toPlayerId">To player identifier.</param>
		/// <param name="chips">Chips.</param>
		/// <param name="toPlayerNickname">To player nickname.</param>
		public SocketRequestTipSendAsk( string toPlayerId, int chips, string toPlayerNickname ) : base( "Tip.sendAsk" ) {
			SocketRequestTipSendAsk.toPlayerNickname = toPlayerNickname;
			SocketRequestTipSendAsk.toPlayerId = toPlayerId;
			SocketRequestTipSendAsk.chips = chips;

			RequestData.toPlayerId = toPlayerId;
			RequestData.chips = chips;
		}
	}
}
