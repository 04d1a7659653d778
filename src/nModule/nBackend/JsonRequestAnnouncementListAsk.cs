/*
 * Body of the Announcement.listAsk request. lang carries the current localization language as a
 * string.
 */
using Server;
using nState;
using nModule.nBackend;



namespace nModule.nBackend {
    public class JsonRequestAnnouncementListAsk : JsonRequest {

        //param

        [Newtonsoft.Json.JsonProperty]
        public string lang { get; set; }
    }

}
