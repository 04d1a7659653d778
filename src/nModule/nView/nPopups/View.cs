/*
 * Base behaviour for popup views. It plays a TweenPopup show animation whenever the view is
 * enabled and, on Hide, hands the view back to its owning Queue after the hide animation ends.
 * OnHide does one-shot cleanup, including stopping an optional countdown that hides the view when
 * it finishes.
 */
using System;
using System.Linq.Expressions;
using BelteNor.Tools;


namespace nModule.nView.nPopups
{
	public class View : BelteNor.Binding.PropertyBindableBehaviourBase
	{
		TweenPopup      mTweenPopup;
		Countdown       mCountdown;
		protected internal nState.State   mState;
		void Awake()
		{
			mTweenPopup = GetComponent<TweenPopup>();
		}
		void OnEnable()
		{
			if (mTweenPopup)
			{
				mTweenPopup.Show();
			}
		}
		public Queue Queue { get; set; }
		public void Hide()
		{
			if (mTweenPopup)
			{
				// The queue deactivates and caches the view only in the tween's completion
				// callback, so the hide animation plays on an active object; with no Queue set,
				// the view is not returned to any queue.
				mTweenPopup.Hide(() =>
				{
					if (Queue != null) Queue.Hide(this);
				});
			}
			else
			{
				if (Queue != null) Queue.Hide(this);
			}
		}

		public virtual void OnShow()
		{
		}
		public virtual void OnHide()
		{
			// OnHiding is cleared once it has run, so a reused view does not run the previous
			// caller's handler.
			if (OnHiding != null) OnHiding();
			OnHiding = null;
			if (mCountdown!=null)
			{
				mCountdown.Stop();
				mCountdown = null;
			}
		}
		public Action OnHiding { get; set; }
		public Action OnCountdown { get; set; }

		public void Countdown(TimeSpan duration, Action<TimeSpan> onupdate, Action onfinish = null)
		{
			if (mCountdown != null)
			{
				mCountdown.Stop();
			}
			// A countdown already running is stopped first, so only the latest can finish; on
			// finish, onfinish runs, then OnCountdown, then Hide.
			mCountdown = new Countdown(duration, onupdate, () =>
			{
				if (onfinish != null) onfinish();
				if (OnCountdown != null) OnCountdown();
				Hide();
			});
		}
		public string SetLocal(string key)
		{
			return Game.STATE.localization.actionGetText(key);
		}
		public enum ButtonColor
		{
			Blue,
			Green,
			Red
		}
	}
}
