/*
 * Minimal outgoing body: only cmd, serialized by Newtonsoft under that name.
 */
namespace nModule.nBackend
{
    public class JsonRequest
    {
        [Newtonsoft.Json.JsonProperty]
        public string cmd { get; set; }
    }
}
