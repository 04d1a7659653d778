using Server;
using nState;
using nModule.nBackend;



using Server.Generated.Payload;


namespace nModule.nBackend {
    public class JsonResponseAnnouncementList : JsonResponse {

        //param

        [Newtonsoft.Json.JsonProperty]
        public Payload.Announcement[] announcements { get; set; }
    }

}
