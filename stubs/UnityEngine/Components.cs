// Stand-in for UnityEngine (engine core): built-in components as state holders (Canvas, CanvasGroup, Camera,
// Animator, AudioSource, ParticleSystem), and AnimationCurve. (TextAnchor/FontStyle are in UI/TextGenerator.cs.)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public float planeDistance { get; set; } = 100f;
		public bool pixelPerfect { get; set; }
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
		public Canvas rootCanvas => isRootCanvas ? this : transform.parent.GetComponentInParent<Canvas>().rootCanvas;

		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;
		public float depth { get; set; }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; } = -1;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>The enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return p;
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return p;
		}
	}

	public class Motion : Object
	{
	}

	public sealed class AnimationClip : Motion
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public bool isLooping { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
		public bool loop { get; internal set; }
		internal string name;
		public bool IsName(string n) => name == n;
	}

	/// <summary>Keeps parameters and the state last played; GetCurrentAnimatorClipInfo answers from the controller's
	/// clip of that name (else its first clip), empty with no controller, as Unity with nothing playing.</summary>
	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		private string state;
		private float stateStart;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public string lastTrigger { get; private set; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName;
			stateStart = Time.time;
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
		}

		public void SetTrigger(string name)
		{
			parameters[name] = true;
			lastTrigger = name;
		}

		public void ResetTrigger(string name)
		{
			parameters.Remove(name);
		}

		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

		public void Rebind()
		{
			parameters.Clear();
			state = null;
		}

		public void Update(float deltaTime)
		{
		}

		private AnimationClip CurrentClip()
		{
			AnimationClip[] clips = runtimeAnimatorController?.animationClips;
			if (clips == null || clips.Length == 0)
			{
				return null;
			}
			foreach (AnimationClip c in clips)
			{
				if (c != null && c.name == state)
				{
					return c;
				}
			}
			return clips[0];
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = CurrentClip();
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimationClip clip = CurrentClip();
			float length = clip != null ? clip.length : 0f;
			return new AnimatorStateInfo { name = state, length = length, normalizedTime = length > 0f ? (Time.time - stateStart) / length : 1f, loop = clip != null && clip.isLooping };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private float startedAt = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }

		/// <summary>Playing from Play until the clip's length has passed (for ever when looping).</summary>
		public bool isPlaying => startedAt >= 0f && (loop || clip == null || Time.time - startedAt < clip.length);

		public void Play()
		{
			startedAt = Time.time;
		}

		public void PlayOneShot(AudioClip c, float volumeScale = 1f)
		{
		}

		public void Stop()
		{
			startedAt = -1f;
		}

		public void Pause()
		{
			startedAt = -1f;
		}

		public void UnPause()
		{
			startedAt = Time.time;
		}
	}

	/// <summary>Play/Stop state only; nothing is emitted.</summary>
	public sealed class ParticleSystem : Component
	{
		private bool playing;

		public struct MainModule
		{
			internal ParticleSystem system;

			public bool loop
			{
				get { return system.loopFlag; }
				set { system.loopFlag = value; }
			}

			public float duration
			{
				get { return system.durationValue; }
				set { system.durationValue = value; }
			}

			public float simulationSpeed { get; set; }
			public bool playOnAwake { get; set; }
		}

		internal bool loopFlag = true;
		internal float durationValue = 5f;
		public MainModule main => new MainModule { system = this };
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public bool isEmitting => playing;
		public int particleCount => 0;

		public void Play(bool withChildren = true)
		{
			playing = true;
			if (withChildren)
			{
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				{
					p.playing = true;
				}
			}
		}

		public void Stop(bool withChildren = true)
		{
			playing = false;
			if (withChildren)
			{
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				{
					p.playing = false;
				}
			}
		}

		public void Pause(bool withChildren = true)
		{
			Stop(withChildren);
		}

		public void Clear(bool withChildren = true)
		{
		}

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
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

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	/// <summary>Keys evaluated as cubic Hermite segments with their tangents, clamped outside the keys.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public WrapMode preWrapMode;
		public WrapMode postWrapMode;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		public AnimationCurve()
		{
		}

		public int length => keys.Length;
		public Keyframe this[int index] => keys[index];

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
		{
			return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
		}

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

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

		public int MoveKey(int index, Keyframe key)
		{
			RemoveKey(index);
			return AddKey(key);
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
			if (dt <= 0f)
			{
				return b.value;
			}
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}
}
