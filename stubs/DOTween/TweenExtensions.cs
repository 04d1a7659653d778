// Stand-in for DOTween (DG.Tweening): settings, callbacks and controls on tweens (all accept null, like the original).
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null && t.active)
			{
				t.easeType = ease;
				t.easeCurve = null;
			}
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			if (t != null && t.active)
			{
				t.easeCurve = animCurve;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null && t.active && !t.started)
			{
				t.delay = delay;
			}
			return t;
		}

		/// <summary>Plays the tween this many times (-1: forever), restarting it each time.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			if (t != null && t.active && !t.started)
			{
				t.loops = loops;
			}
			return t;
		}

		/// <summary>With true the tween runs on unscaled time.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			if (t != null && t.active)
			{
				t.isIndependentUpdate = isIndependentUpdate;
			}
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			if (t != null && t.active)
			{
				t.id = id;
			}
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			if (t != null && t.active)
			{
				t.target = target;
			}
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
			{
				t.onStart = action;
			}
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
			{
				t.onUpdate = action;
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
			{
				t.onComplete = action;
			}
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active)
			{
				t.onKill = action;
			}
			return t;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween; with complete it first jumps to the end (firing OnComplete).</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
			{
				t.DoKill(complete);
			}
		}

		/// <summary>Jumps to the end, fires OnComplete and kills the tween.</summary>
		public static void Complete(this Tween t)
		{
			if (t != null)
			{
				t.DoComplete();
			}
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null && t.active && t.parent == null)
			{
				t.playing = false;
			}
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.active && t.parent == null)
			{
				t.playing = true;
			}
			return t;
		}

		/// <summary>Puts the values back to the start and plays again (delay included).</summary>
		public static void Restart(this Tween t)
		{
			if (t != null)
			{
				t.DoRestart(true);
			}
		}

		/// <summary>Puts the values back to the start and pauses.</summary>
		public static void Rewind(this Tween t)
		{
			if (t != null)
			{
				t.DoRestart(false);
			}
		}

		public static bool IsActive(this Tween t)
		{
			return t != null && t.active;
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && t.active && t.playing;
		}
	}
}
