/*
 * Base for loaded modules: Register stores the variant, shared state and ready callback, then runs
 * OnRegister. The subclass must call SetMeta before Ready, which can activate the object, marks
 * the meta ready and invokes the callback, then clears it.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace nCore
{
	public abstract class Module : MonoBehaviour
	{
		public string variant { get; private set; }
		protected nState.State STATE;
		private nState.State.Meta meta;
		private Action onReady;

		public void Register(string variant, nState.State STATE, Action onReady)
		{
			this.variant = variant;
			this.STATE = STATE;
			this.onReady = onReady;
			OnRegister();
		}

		protected abstract void OnRegister();

		protected void SetMeta(nState.State.Meta meta)
		{
			this.meta = meta;
		}

		protected void Ready(bool activateObject = false)
		{
			if (activateObject)
			{
				gameObject.SetActive(true);
			}

			meta.isReady.val = true;
			onReady.Invoke();
			onReady = null;
		}

		public virtual void OnEditorLoad()
		{
		}
	}
}
