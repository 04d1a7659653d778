/*
 * Handles Announcement.list by storing the received array in backend state. gotData fires only
 * after the data is set, so listeners read the new list.
 */
using Server;
using nState;
using nModule.nBackend;

using static nModule.Game;





namespace nModule.nBackend {
    public class SocketResponseAnnouncementList : SocketResponse<JsonResponseAnnouncementList> {

        //cmd

        public override string Command { get { return "Announcement.list"; } }

        public override void Process(string json) {

            base.Process(json);

            STATE.backend.announcement.data = ResponseData.announcements;
            STATE.backend.announcement.gotData.Trigger();
        }

    }

}
