/*
 * Handles Baccarat.end by parsing the event into ResponseData through the base Process; it changes
 * no game or view state.
 */
using UnityEngine;
using nModule.nView;

namespace nModule.nBackend
{
    public class JsonEventBaccaratEnd : JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string roundId { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string text { get; set; }
    }

    public class SocketEventBaccaratEnd : SocketResponse<JsonEventBaccaratEnd>
    {
        public override string Command
        {
            get
            {
                return "Baccarat.end";
            }
        }

        public override void Process(string json)
        {
            // Parsing still runs, so ResponseData holds roundId and text after this call.
            base.Process(json);
        }
    }
}
