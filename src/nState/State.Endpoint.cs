/*
 * Names the three backend environments that Backend.endpoint picks from.
 */
namespace nState
{
    public partial class State
    {
        public enum Endpoint { prod, stage, dev }
    }
}
