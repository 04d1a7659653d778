// Stand-in for DOTween (DG.Tweening): the tween manager, driven by a hidden MonoBehaviour on the engine's frame loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenRunner runner;

		internal static void Add(Tween t)
		{
			tweens.Add(t);
			if (runner == null)
			{
				var go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideAndDontSave;
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenRunner>();
			}
		}

		internal static void Remove(Tween t)
		{
			tweens.Remove(t);
		}

		/// <summary>Advances every playing top-level tween by this frame's time.</summary>
		internal static void Update()
		{
			float dt = Time.deltaTime;
			float unscaled = Time.unscaledDeltaTime;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && t.playing && t.parent == null)
				{
					t.Advance(t.isIndependentUpdate ? unscaled : dt);
				}
			}
		}

		/// <summary>Tweens a float through a getter and a setter.</summary>
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float start = 0f;
			return new Tweener(duration, () => start = getter(), f => setter(start + (endValue - start) * f));
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>Kills the tweens with this target or id (completing them first if asked); returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in Matching(targetOrId))
			{
				t.DoKill(complete);
				n++;
			}
			return n;
		}

		public static int KillAll(bool complete = false)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				t.DoKill(complete);
				n++;
			}
			return n;
		}

		/// <summary>Sends the tweens with this target or id to their end (firing OnComplete) and kills them.</summary>
		public static int Complete(object targetOrId)
		{
			int n = 0;
			foreach (Tween t in Matching(targetOrId))
			{
				if (t.loops >= 0)
				{
					t.DoComplete();
					n++;
				}
			}
			return n;
		}

		static List<Tween> Matching(object targetOrId)
		{
			var list = new List<Tween>();
			foreach (Tween t in tweens)
			{
				if (t.active && targetOrId != null && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)))
				{
					list.Add(t);
				}
			}
			return list;
		}
	}

	/// <summary>The hidden object whose Update drives the tweens.</summary>
	internal sealed class DOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}
}
