/*
 * Module bound to the gifts part of the container state. It calls Ready with true once registered
 * and holds a private list of gift descriptions.
 */
using System.Collections.Generic;
using nCore;
using static nModule.nBackend.Payload;
using nState;

namespace nModule
{
    namespace nCont
    {
        namespace nGifts
        {
            public class ModuleContGifts : ModuleWithState<State.Cont.Gifts>
            {
                List<GiftDescription> giftsData;

                protected override void OnRegister()
                {
                    BindState(STATE.CONT.gifts);
                    Ready(true);
                }
            }
        }
    }
}
