/*
 * Holds a BonusStatus value and a collect trigger as State.bonus.
 */
using static nModule.nBackend.Payload;

namespace nState
{
    public partial class State
    {
        public class Bonus : MODULE
        {
            public Prop<BonusStatus> status = e;

            public PropTrig collect = e;
        }
    }
}
