/*
 * Body of the Announcement.list response; its announcements array is stored whole in backend
 * state.
 */
using Server;
using nState;
using nModule.nBackend;





namespace nModule.nBackend {
    public class JsonResponseAnnouncementList : JsonResponse {

        //param

        [Newtonsoft.Json.JsonProperty]
        public Payload.Announcement[] announcements { get; set; }
    }

}
