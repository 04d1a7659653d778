/*
 * Module bound to the top-level container state. It calls Ready with true as soon as it registers.
 */
using nCore;
using nState;

namespace nModule
{
    namespace nView
    {
        public class ModuleCont : ModuleWithState<State.Cont>
        {
            protected override void OnRegister()
            {
                BindState(STATE.CONT);
                Ready(true);
            }
        }
    }
}
