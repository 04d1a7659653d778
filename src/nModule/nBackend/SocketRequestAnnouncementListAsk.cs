/*
 * Builds the Announcement.listAsk request with the current localization language converted to a
 * string. BackendApiAnnouncement.ListAsk sends it.
 */
using Server;
using nState;
using nModule.nBackend;




using static nModule.Game;


namespace nModule.nBackend {
    public class SocketRequestAnnouncementListAsk : SocketRequest<JsonRequestAnnouncementListAsk> {

        public SocketRequestAnnouncementListAsk() : base( "Announcement.listAsk" ) {

            RequestData.lang = STATE.localization.lang.val.ToString();
        }
    }

}
