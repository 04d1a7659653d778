// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, which move their values over time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// A tween's timeline runs from 0 to Duration * loops (its delay comes before it). Top-level tweens
	/// are advanced by DOTween each frame; tweens inside a Sequence are moved by the sequence.
	/// </summary>
	public abstract class Tween
	{
		internal object target;
		internal object id;
		internal float delay;
		internal Ease easeType;
		internal AnimationCurve easeCurve;
		internal int loops = 1;
		internal bool isIndependentUpdate;
		internal TweenCallback onStart;
		internal TweenCallback onUpdate;
		internal TweenCallback onComplete;
		internal TweenCallback onKill;

		internal bool active = true;
		internal bool playing = true;
		internal Sequence parent;
		internal float seqStart;	// start inside the parent sequence (delay included)
		internal float elapsed;		// top-level: time played, delay included
		internal int loopIndex;
		internal bool started;
		internal bool completed;

		internal Tween(Ease defaultEase)
		{
			easeType = defaultEase;
			DOTween.Add(this);
		}

		/// <summary>Length of one loop.</summary>
		internal abstract float Duration { get; }

		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : Duration * loops; }
		}

		internal bool TargetDestroyed
		{
			get
			{
				var o = target as UnityEngine.Object;
				return !ReferenceEquals(o, null) && o == null;
			}
		}

		internal float EaseValue(float t)
		{
			if (easeCurve != null)
			{
				return easeCurve.Evaluate(t);
			}
			return Easing.Evaluate(easeType, t);
		}

		/// <summary>Applies the timeline at local time t (0..Duration) of the current loop, moving forward.</summary>
		internal abstract void Apply(float t);

		/// <summary>Puts the values back to where the tween started, without callbacks.</summary>
		internal virtual void ResetToStart()
		{
			loopIndex = 0;
			completed = false;
		}

		/// <summary>Moves forward to position pos of the full timeline, firing callbacks on the way.</summary>
		internal void GoTo(float pos)
		{
			float d = Duration;
			if (d <= 0f || loops == 0)
			{
				loops = 1;
			}
			float full = FullDuration;
			if (pos > full)
			{
				pos = full;
			}
			if (pos < 0f)
			{
				pos = 0f;
			}
			if (!started)
			{
				started = true;
				onStart?.Invoke();
			}
			int newLoop;
			float local;
			if (pos >= full)
			{
				newLoop = loops - 1;
				local = d;
			}
			else
			{
				newLoop = d > 0f ? (int)(pos / d) : 0;
				local = pos - newLoop * d;
			}
			while (loopIndex < newLoop)
			{
				Apply(d);
				onUpdate?.Invoke();
				loopIndex++;
				ResetLoop();
			}
			Apply(local);
			onUpdate?.Invoke();
			if (pos >= full && !completed)
			{
				completed = true;
				onComplete?.Invoke();
			}
		}

		/// <summary>Starts the next loop from the beginning.</summary>
		internal virtual void ResetLoop()
		{
		}

		/// <summary>Called each frame for a top-level, playing tween.</summary>
		internal void Advance(float dt)
		{
			if (TargetDestroyed)
			{
				DoKill(false);
				return;
			}
			elapsed += dt;
			if (elapsed < delay)
			{
				return;
			}
			GoTo(elapsed - delay);
			if (completed)
			{
				DoKill(false);
			}
		}

		internal void DoComplete()
		{
			if (!active || parent != null || loops < 0)
			{
				return;
			}
			GoTo(FullDuration);
			DoKill(false);
		}

		internal void DoKill(bool complete)
		{
			if (!active || parent != null)
			{
				return;
			}
			if (complete && !completed)
			{
				DoComplete();
				return;
			}
			Deactivate();
			DOTween.Remove(this);
			onKill?.Invoke();
		}

		internal virtual void Deactivate()
		{
			active = false;
			playing = false;
		}

		internal void DoRestart(bool play)
		{
			if (!active || parent != null)
			{
				return;
			}
			ResetToStart();
			elapsed = 0f;
			playing = play;
		}
	}

	/// <summary>A tween that moves one value from where it is when it starts to an end value.</summary>
	public class Tweener : Tween
	{
		readonly float duration;
		readonly Action startup;
		readonly Action<float> apply;
		bool startupDone;

		/// <param name="startup">Reads the start value (once, when the tween first plays).</param>
		/// <param name="apply">Sets the value for an eased progress (0 = start, 1 = end).</param>
		internal Tweener(float duration, Action startup, Action<float> apply) : base(Ease.OutQuad)
		{
			this.duration = Math.Max(0f, duration);
			this.startup = startup;
			this.apply = apply;
		}

		internal override float Duration
		{
			get { return duration; }
		}

		internal override void Apply(float t)
		{
			if (!startupDone)
			{
				startupDone = true;
				startup?.Invoke();
			}
			if (TargetDestroyed)
			{
				return;
			}
			apply(EaseValue(duration > 0f ? t / duration : 1f));
		}

		internal override void ResetToStart()
		{
			base.ResetToStart();
			ResetLoop();
		}

		internal override void ResetLoop()
		{
			if (startupDone && !TargetDestroyed)
			{
				apply(EaseValue(0f));
			}
		}
	}

	/// <summary>A timeline of tweens, intervals and callbacks.</summary>
	public sealed class Sequence : Tween
	{
		readonly List<Tween> children = new List<Tween>();	// in order of start time
		float duration;
		float lastStart;

		internal Sequence() : base(Ease.Linear)
		{
		}

		internal override float Duration
		{
			get { return duration; }
		}

		internal override void Apply(float t)
		{
			float at = duration > 0f ? EaseValue(t / duration) * duration : t;
			foreach (Tween child in children.ToArray())
			{
				if (at < child.seqStart)
				{
					break;
				}
				if (!child.completed)
				{
					child.GoTo(at - child.seqStart);
				}
			}
		}

		internal override void ResetToStart()
		{
			base.ResetToStart();
			ResetLoop();
		}

		internal override void ResetLoop()
		{
			for (int i = children.Count - 1; i >= 0; i--)
			{
				children[i].ResetToStart();
			}
		}

		internal override void Deactivate()
		{
			base.Deactivate();
			foreach (Tween child in children)
			{
				child.Deactivate();
			}
		}

		bool CanAdd(Tween t)
		{
			return active && t != null && t.active && t.parent == null && t != this;
		}

		void Add(Tween t, float at)
		{
			DOTween.Remove(t);
			t.parent = this;
			if (t.loops < 0)
			{
				t.loops = 1;
			}
			t.seqStart = at + t.delay;
			int i = children.Count;
			while (i > 0 && children[i - 1].seqStart > t.seqStart)
			{
				i--;
			}
			children.Insert(i, t);
			duration = Math.Max(duration, t.seqStart + t.FullDuration);
		}

		/// <summary>Adds the tween at the end of the sequence.</summary>
		public Sequence Append(Tween t)
		{
			if (CanAdd(t))
			{
				lastStart = duration;
				Add(t, duration);
			}
			return this;
		}

		/// <summary>Adds the tween at the start, pushing everything else later by its length.</summary>
		public Sequence Prepend(Tween t)
		{
			if (CanAdd(t))
			{
				float shift = t.delay + t.FullDuration;
				foreach (Tween child in children)
				{
					child.seqStart += shift;
				}
				duration += shift;
				lastStart = 0f;
				Add(t, 0f);
			}
			return this;
		}

		/// <summary>Adds the tween at the given time.</summary>
		public Sequence Insert(float atPosition, Tween t)
		{
			if (CanAdd(t))
			{
				lastStart = atPosition;
				Add(t, atPosition);
			}
			return this;
		}

		/// <summary>Adds the tween at the same time as the last one added.</summary>
		public Sequence Join(Tween t)
		{
			if (CanAdd(t))
			{
				Add(t, lastStart);
			}
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			if (active)
			{
				lastStart = duration;
				duration += Math.Max(0f, interval);
			}
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			return InsertCallback(duration, callback);
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			if (active && callback != null)
			{
				var cb = new SequenceCallback();
				cb.onComplete = callback;
				lastStart = atPosition;
				Add(cb, atPosition);
			}
			return this;
		}
	}

	/// <summary>A callback placed on a sequence's timeline: a zero-length tween whose completion is the call.</summary>
	internal sealed class SequenceCallback : Tween
	{
		internal SequenceCallback() : base(Ease.Linear)
		{
		}

		internal override float Duration
		{
			get { return 0f; }
		}

		internal override void Apply(float t)
		{
		}
	}
}
