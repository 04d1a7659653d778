/*
 * Tracks in-app store setup as State.store: whether it is initialized, the StoreError from setup
 * (none at first), the module instance and a readyToInit flag.
 */
using nModule.nStore;

namespace nState
{
    public partial class State
    {
        public enum StoreError
        {
            none,
            PurchasingUnavailable,
            NoProductsAvailable,
            AppNotKnown
        }

        public class Store : MODULE
        {
            public Prop<bool> isInitialized = false;

            public Prop<StoreError> error = StoreError.none;

            public ModuleStore module;
            public bool readyToInit;
        }
    }
}
