/*
 * Load answers at once from the cache; otherwise it queues the callback under its URL, and the
 * first request for that URL starts Download as a coroutine on Runner. Download builds the sprite,
 * caches it only on success, then empties that URL's queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelteNor.Tools
{
	/// <summary>
	/// Downloads images by URL and hands them back as sprites. Loaded sprites are kept by URL, and
	/// several requests for a URL still loading share one download. A failed download answers
	/// null.
	/// </summary>
	public class SpriteLoader
	{
		private static SpriteLoader instance;

		private readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();
		private readonly Dictionary<string, List<Action<Sprite>>> pending = new Dictionary<string, List<Action<Sprite>>>();

		public static SpriteLoader Instance
		{
			get { return instance ?? (instance = new SpriteLoader()); }
		}

		public void Load(string url, Action<Sprite> onLoaded)
		{
			Sprite sprite;
			// Sprite uses the engine's null check, so a destroyed cached sprite counts as missing
			// and is downloaded again.
			if (!string.IsNullOrEmpty(url) && loaded.TryGetValue(url, out sprite) && sprite != null)
			{
				onLoaded(sprite);
				return;
			}

			if (string.IsNullOrEmpty(url))
			{
				Debug.LogWarning("[SpriteLoader] Empty url");
				onLoaded(null);
				return;
			}

			List<Action<Sprite>> waiting;
			if (pending.TryGetValue(url, out waiting))
			{
				waiting.Add(onLoaded);
				return;
			}

			// Registering before starting the coroutine lets later requests for this URL join the
			// list.
			pending.Add(url, new List<Action<Sprite>> { onLoaded });
			Runner.Instance.StartCoroutine(Download(url));
		}

		private IEnumerator Download(string url)
		{
			var www = new WWW(url);
			yield return www;

			Sprite sprite = null;
			if (string.IsNullOrEmpty(www.error) && www.texture != null)
			{
				var texture = www.texture;
				sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				loaded[url] = sprite;
			}
			else
			{
				Debug.LogWarning("[SpriteLoader] Can't load '" + url + "' - " + www.error);
			}

			var waiting = pending[url];
			// Removed before callbacks run, so a callback asking for this URL again hits the
			// cache, or retries after a failure.
			pending.Remove(url);
			foreach (var onLoaded in waiting)
			{
				// An exception in one callback is logged and does not stop the remaining
				// callbacks.
				try
				{
					onLoaded(sprite);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
