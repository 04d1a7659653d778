/*
 * Publishes the Facebook module instance as State.facebook.module.
 */
namespace nState
{
    public partial class State
    {
        public class Facebook : MODULE { public nModule.nFacebook.ModuleFacebook module; }
    }
}
