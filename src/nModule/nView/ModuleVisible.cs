namespace nModule.nView
{
	/// <summary>
	/// Base of every screen, dialog and panel. state.visible drives the object's active flag:
	/// setting it true activates the object (so its OnEnable runs), setting it false deactivates it.
	/// Only changes are followed, so a view that Ready(true) or its own code activated stays active
	/// while visible is still false.
	/// </summary>
	public abstract class ModuleVisible<T> : nCore.ModuleWithState<T> where T : nState.State.View.VISIBLE
	{
		/// <summary>
		/// Hides ModuleWithState.BindState (not virtual) so every view's BindState call also hooks
		/// the visible flag.
		/// </summary>
		protected new void BindState(T state)
		{
			base.BindState(state);
			state.visible.Watch(OnVisibleChanged);
		}

		/// <summary>
		/// Idempotent: setting an equal value notifies nobody, so it is safe inside OnEnable.
		/// </summary>
		protected void ShowView()
		{
			state.visible.val = true;
		}

		/// <summary>
		/// Idempotent, like ShowView; also used as the handler of a TweenPopup's OnHide.
		/// </summary>
		protected void HideView()
		{
			state.visible.val = false;
		}

		private void OnVisibleChanged(bool visible)
		{
			if (gameObject.activeSelf != visible)
			{
				gameObject.SetActive(visible);
			}
		}
	}
}
