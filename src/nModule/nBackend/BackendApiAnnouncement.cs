/*
 * Lets the backend API ask the server for the announcement list: each ListAsk call builds and
 * sends a new SocketRequestAnnouncementListAsk.
 */
using nState;
using Server;
using nModule.nBackend;


namespace nModule.nBackend {
    public class BackendApiAnnouncement {

        public BackendApiAnnouncement( nState.State.Backend.Announcement state ) {}

        public void ListAsk() {
            new SocketRequestAnnouncementListAsk().Send();
        }

    }

}
