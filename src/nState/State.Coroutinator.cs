/*
 * Shares one MonoBehaviour reference as State.coroutinator.mono.
 */
using UnityEngine;

namespace nState
{
    public partial class State
    {
        public class Coroutinator : MODULE { public MonoBehaviour mono; }
    }
}
