// Stand-in for UMP (Universal Media Player, video-stream player): a renderer that plays nothing; it records what it was asked to play and reports its state.
using System;
using UnityEngine;

namespace UMP
{
	/// <summary>
	/// Player options given at construction; kept as given.
	/// </summary>
	public class PlayerArguments
	{
		public enum ArgsState
		{
			Default,
			Enable,
			Disable,
		}

		public bool UseNativePlayer { get; set; }
		public int FileCaching { get; set; }
		public int LiveCaching { get; set; }
		public int DiskCaching { get; set; }
		public int NetworkCaching { get; set; }
		public ArgsState HardwareDecoding { get; set; }
	}

	/// <summary>
	/// Project-wide player settings.
	/// </summary>
	public class PreloadedSettings
	{
		private static PreloadedSettings instance;

		public static PreloadedSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PreloadedSettings();
				}
				return instance;
			}
		}

		public bool UseAndroidNative { get; set; }
	}

	/// <summary>
	/// Player event subscriptions. The stand-in raises no events.
	/// </summary>
	public class MediaPlayerEventManager
	{
		public void RemoveAllEvents()
		{
		}
	}

	/// <summary>
	/// Play marks the player ready and playing on the path it was given; Stop and Release clear that.
	/// </summary>
	public class MediaPlayer
	{
		public MonoBehaviour Owner { get; private set; }
		public GameObject[] RenderingObjects { get; private set; }
		public PlayerArguments Arguments { get; private set; }
		public MediaPlayerEventManager EventManager { get; } = new MediaPlayerEventManager();

		public Uri DataSource { get; set; }
		public float PlaybackRate { get; set; } = 1f;
		public bool IsReady { get; private set; }
		public bool IsPlaying { get; private set; }
		public bool IsReleased { get; private set; }

		public MediaPlayer(MonoBehaviour monoObject, GameObject[] renderingObjects, PlayerArguments arguments)
		{
			Owner = monoObject;
			RenderingObjects = renderingObjects;
			Arguments = arguments;
		}

		public void Play()
		{
			if (IsReleased || DataSource == null)
			{
				Debug.LogWarning("UMP: nothing to play");
				return;
			}
			Debug.Log("UMP: play " + DataSource);
			IsReady = true;
			IsPlaying = true;
		}

		public void Stop(bool clearVideoTexture)
		{
			if (IsPlaying)
			{
				Debug.Log("UMP: stop " + DataSource);
			}
			IsPlaying = false;
			IsReady = false;
		}

		public void Release()
		{
			Stop(true);
			IsReleased = true;
		}
	}
}
