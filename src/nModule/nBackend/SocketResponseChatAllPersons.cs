/*
 * Maps the "Chat.allPersons" command to a payload holding a list of chat persons.
 */
using System;
using System.Collections.Generic;
using static nModule.nBackend.Payload;
using Newtonsoft.Json;

namespace nModule.nBackend {
	/// <summary>
	/// The persons list is read from the "persons" JSON property and is null if the server omits
	/// it.
	/// </summary>
	public class JsonResponseChatAllPersons : JsonResponse {

		[JsonProperty]
		public List<ChatPerson> persons { get; set; }

		public JsonResponseChatAllPersons() {
		}
	}

	/// <summary>
	/// A list of all chat persons.
	/// </summary>
	public class SocketResponseChatAllPersons : SocketResponse<JsonResponseChatAllPersons> {

		public SocketResponseChatAllPersons() {
		}

		public override string Command {
			get {
				return "Chat.allPersons";
			}
		}

		public override void Process( string json ) {
			base.Process( json );

			throw new NotImplementedException( Command );
		}
	}
}
