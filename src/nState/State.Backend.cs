/*
 * Describes the backend link as State.backend: the chosen Endpoint, connect and disconnect
 * triggers, a socket phase that starts at DISCONNECTED, a send callback taking a JsonRequest,
 * report triggers, and sub-states for announcements and leaderboards.
 */
using System;
using nModule.nBackend;
using static nModule.nBackend.Payload;
using nModule.nCont;

namespace nState
{
    public partial class State
    {
        public enum SocketPhase { CONNECT, CONNECTING, CONNECTED, DISCONNECT, DISCONECTING, DISCONNECTED }

        public class Backend : MODULE
        {
            public string error;
            public string closeReason;
            public Action<JsonRequest> actionSend;
            public ModuleBackendApi api;

            public Prop<Endpoint> endpoint = e;
            public PropTrig connect = e;
            public PropTrig disconnect = e;
            public Prop<SocketPhase> phase = SocketPhase.DISCONNECTED;

            public PropTrig reportChat = e;
            public PropTrig reportDealer = e;

            public class Announcement
            {
                /// <summary>
                /// Fully qualified because, inside this nested Announcement class, the bare name
                /// would mean the class itself rather than the payload type.
                /// </summary>
                public nModule.nBackend.Payload.Announcement[] data;
                public PropTrig gotData = e;
            }
            public Announcement announcement = new Announcement();

            public class Leaderboard
            {
                public League[] leagues;

                public PropTrig getMyPositionAsk = e;

                /// <summary>
                /// Derives from Req, so the player's own entry carries the shared pending and
                /// filled flags next to its leagueID.
                /// </summary>
                public class You : Req
                {
                    public LeaderBoardEntry item;
                    public string leagueID;
                }

                /// <summary>
                /// Both start as empty strings rather than null.
                /// </summary>
                public Prop<string> unlocked = string.Empty;
                public Prop<string> promoted = string.Empty;

                public You you = new You();

                /// <summary>
                /// Each league pairs its info with its entry array and, as a Req, has its own
                /// pending and filled flags.
                /// </summary>
                public class League : Req
                {
                    public LeaderBoardLeague info;
                    public LeaderBoardEntry[] items;
                }
            }
            public Leaderboard leaderboard = new Leaderboard();
        }
    }
}
