/*
 * Holds the three backend helpers that ModuleBackend builds at registration and places in
 * state.api.
 */
namespace nModule.nBackend {


    public class ModuleBackendApi  {

        public BackendApiAnnouncement announcement;

        public BackendApiLeaderboard leaderboard;

        public BackendApiReport report;
    }

}
