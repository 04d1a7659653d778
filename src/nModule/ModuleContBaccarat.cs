/*
 * Module bound to the Baccarat part of the container state. It calls Ready with true right after
 * binding.
 */
using nCore;
using nState;
using UnityEngine;

namespace nModule
{
    namespace nBaccarat
    {
        public class ModuleContBaccarat : ModuleWithState<State.Cont.Baccarat>
        {
            protected override void OnRegister()
            {
                BindState(STATE.CONT.baccarat);
                Ready(true);
            }
        }
    }
}
