/*
 * Each handler's Process first calls BackendResponse.Process, which parses only cmd into the base
 * ResponseData; SocketResponse then parses the same json into TData.
 */
using Newtonsoft.Json;

namespace nModule.nBackend
{
    public class JsonResponse
    {
        [Newtonsoft.Json.JsonProperty]
        public string cmd { get; set; }
    }

    public abstract class SocketResponse<TData> : BackendResponse where TData : JsonResponse
    {
        /// <summary>
        /// Hides the base ResponseData and stays null until Process runs, so handlers call
        /// base.Process before reading it.
        /// </summary>
        public TData ResponseData { get; private set; }

        protected SocketResponse()
        {

        }

        public override void Process(string json)
        {
            base.Process(json);
            ResponseData = JsonConvert.DeserializeObject<TData>(json);
        }
    }

    public abstract class BackendResponse
    {
        public JsonResponse ResponseData { get; private set; }

        public abstract string Command { get; }

        protected BackendResponse()
        {

        }

        public virtual void Process(string json)
        {
            ResponseData = JsonConvert.DeserializeObject<JsonResponse>(json);
        }
    }
}
