/*
 * Binds the coroutinator state, stores this module as its mono, then signals ready.
 */
using nCore;
using nState;

namespace nModule.nCoroutine {
  public class ModuleCoroutinator : ModuleWithState<nState.State.Coroutinator> {
    public ModuleCoroutinator() {
    }

    protected override void OnRegister() {
      BindState(STATE.coroutinator);
      state.mono = this;
      Ready();
    }
  }
}
