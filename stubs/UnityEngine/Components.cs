// Stand-in for UnityEngine (engine core): built-in components as state holders (Canvas, CanvasGroup, Camera,
// Animator, AudioSource (logs the clips it starts), ParticleSystem) and AnimationCurve. (TextAnchor/FontStyle are in UI/TextGenerator.cs.)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	/// <summary>Keeps its parameters and the state last played. GetCurrentAnimatorClipInfo answers from the controller's
	/// clip named like that state (else its first clip), and is empty without a controller, as Unity with nothing playing.</summary>
	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		private string currentState;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			currentState = stateName;
		}

		public void SetTrigger(string name)
		{
			parameters[name] = true;
		}

		public void SetFloat(string name, float value)
		{
			parameters[name] = value;
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip[] clips = runtimeAnimatorController?.animationClips;
			if (clips == null || clips.Length == 0)
			{
				return new AnimatorClipInfo[0];
			}
			AnimationClip clip = Array.Find(clips, c => c != null && c.name == currentState) ?? clips[0];
			return new[] { new AnimatorClipInfo { clip = clip } };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private float startedAt = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		/// <summary>From Play until the clip's length has passed (for ever when looping).</summary>
		public bool isPlaying => startedAt >= 0f && (loop || clip == null || Time.time - startedAt < clip.length);

		/// <summary>Plays nothing; logs the clip and the volume it would start at (0: muted).</summary>
		public void Play()
		{
			startedAt = Time.time;
			Debug.Log("AudioSource: play " + (clip != null ? clip.name : "(no clip)") + (volume > 0f ? " volume " + volume : " muted"));
		}

		public void Stop()
		{
			startedAt = -1f;
		}
	}

	/// <summary>Play/Stop state only; nothing is emitted.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct MainModule
		{
			internal ParticleSystem system;

			public float duration
			{
				get { return system.durationValue; }
				set { system.durationValue = value; }
			}
		}

		private float durationValue = 5f;
		public MainModule main => new MainModule { system = this };
		public bool isPlaying { get; private set; }
		public int particleCount => 0;

		public void Play()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				p.isPlaying = true;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				p.isPlaying = false;
			}
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	/// <summary>Keys evaluated as cubic Hermite segments with their tangents, held flat outside the keys.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>Index of the new key; -1 when a key already has that time.</summary>
		public int AddKey(Keyframe key)
		{
			var list = new List<Keyframe>(keys);
			if (list.Exists(k => k.time == key.time))
			{
				return -1;
			}
			list.Add(key);
			list.Sort((a, b) => a.time.CompareTo(b.time));
			keys = list.ToArray();
			return list.FindIndex(k => k.time == key.time);
		}

		public void RemoveKey(int index)
		{
			var list = new List<Keyframe>(keys);
			list.RemoveAt(index);
			keys = list.ToArray();
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (keys[i].time < time)
			{
				i++;
			}
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}
}
