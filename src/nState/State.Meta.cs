/*
 * Carries a readiness flag that starts false; the root State and every MODULE each own one.
 */
namespace nState
{
    public partial class State
    {
        public class Meta
        {
            public Prop<bool> isReady = false;
        }
    }
}
