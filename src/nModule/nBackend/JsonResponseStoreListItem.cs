/*
 * Store listing reply: items and PKeyItem feed store initialization, while type and availableTo
 * drive the welcome-offer state.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace nModule.nBackend {
	public class JsonResponseStoreListItem : JsonResponse {

		public JsonResponseStoreListItem() {
		}

		[JsonProperty]
		public int type { get; set; }

		/// <summary>
		/// Copied to the welcome offer's end time only when type is 2.
		/// </summary>
		[JsonProperty]
		public int availableTo { get; set; }

		[JsonProperty]
		public Payload.StoreItem[] items { get; set; }
		
		[JsonProperty]
		public Payload.PKeyStoreItem PKeyItem { get; set; }
	}
}
