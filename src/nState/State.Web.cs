/*
 * Shares a callback for sending to support as State.web.actionSendToSupport.
 */
using System;

namespace nState
{
    public partial class State
    {
        public class Web : MODULE { public Action actionSendToSupport; }
    }
}
