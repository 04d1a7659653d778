/*
 * State for the stats module, with no fields beyond MODULE's Meta.
 */
namespace nState
{
    public partial class State
    {
        public class Stats : MODULE { }
    }
}
