/*
 * Tracks the login connection as State.connection. It has triggers for reset, connect, disconnect,
 * errors and successful auth, the AuthType in use, and profile facts kept as plain fields.
 */
using Server.Generated.Payload;

namespace nState
{
    public partial class State
    {
        public enum AuthType { NONE, GUEST, FACEBOOK, WECHAT }

        public class Connection : MODULE
        {
            public PropTrig reset = e;
            public PropTrig connected = e;
            public PropTrig disconnected = e;
            public PropTrig connectionError = e;
            public PropTrig authOk = e;
            /// <summary>
            /// Starts as GUEST, not NONE.
            /// </summary>
            public Prop<AuthType> type = AuthType.GUEST;

            public bool isNewUser = false;
            public string profileId = null;
            public string profileCreatedAt = null;
            public string noAnalytic = null;
        }
    }
}
