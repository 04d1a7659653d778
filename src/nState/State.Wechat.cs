/*
 * State for ModuleWechat, which stores itself in module on register and watches installWeChat to
 * show the install prompt.
 */
using nModule.nWeChat;

namespace nState
{
    public partial class State
    {
        public class Wechat : MODULE
        {
            public ModuleWechat module;
            public PropTrig installWeChat = e;
        }
    }
}
