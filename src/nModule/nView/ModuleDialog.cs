using UnityEngine.Events;

namespace nModule.nView
{
	/// <summary>
	/// A visible module shown through a TweenPopup: enabling the object plays the popup's show
	/// tween, and the end of its hide tween hides the view.
	/// </summary>
	public abstract class ModuleDialog<T> : ModuleVisible<T> where T : nState.State.View.VISIBLE
	{
		public TweenPopup tweenPopup;

		private bool hideHooked;

		protected virtual void OnEnable()
		{
			if (tweenPopup == null)
			{
				return;
			}

			// Hooked on the first enable rather than in Awake, which subclasses declare themselves.
			if (!hideHooked)
			{
				hideHooked = true;
				if (tweenPopup.OnHide == null)
				{
					tweenPopup.OnHide = new UnityEvent();
				}

				tweenPopup.OnHide.AddListener(HideView);
			}

			// A view hidden by setting visible directly (not through the hide tween) leaves the
			// popup marked visible, and Show would then do nothing; reset it first.
			if (tweenPopup.IsVisible && tweenPopup.content != null)
			{
				tweenPopup.HideImmediately();
			}

			tweenPopup.Show();
		}
	}
}
