/*
 * Binds the bonus state and watches its collect signal; each time that signal fires, it sends a
 * new bonus apply request over the socket. On registration it calls Ready with false, while the
 * container modules pass true.
 */
using nModule.nBackend;
using nState;
using UnityEngine;

namespace nModule
{
    namespace nView
    {
        public class ModuleBonus : nCore.ModuleWithState<State.Bonus>
        {
            protected override void OnRegister()
            {
                BindState(STATE.bonus);
                state.collect.Watch(Collect);
                Ready(false);
            }

            void Collect()
            {
                new SocketRequestBonusApplyAsk().Send();
            }
        }
    }
}
