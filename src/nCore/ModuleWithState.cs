/*
 * Stores a typed state section and makes its meta the module's ready flag.
 */
using UnityEngine;

namespace nCore
{
	public abstract class ModuleWithState<T> : Module where T : nState.State.MODULE
	{
		protected T state;

		protected void BindState(T state)
		{
			this.state = state;
			SetMeta(state._meta);
		}
	}
}
