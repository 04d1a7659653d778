// Stand-in for UnityEngine's WWW and UnityEngine.Networking.UnityWebRequest: real HTTP through System.Net on a
// worker thread, one download at a time; the frame loop sees isDone once the whole answer is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
	internal sealed class HttpJob
	{
		// Mono's HttpWebRequest waits on pool tasks; many at once fill the pool and hold back the socket's sends.
		private static readonly object oneAtATime = new object();
		private volatile bool finished;
		public byte[] data = new byte[0];
		public string error;
		public long status;
		public bool isDone => finished;

		public HttpJob(string url, byte[] body, Dictionary<string, string> headers)
		{
			// Its own thread: a blocking download on the pool would hold back the sockets' callbacks.
			new Thread(() => Run(url, body, headers)) { IsBackground = true }.Start();
		}

		private void Run(string url, byte[] body, Dictionary<string, string> headers)
		{
			lock (oneAtATime)
			{
				Fetch(url, body, headers);
			}
			finished = true;
		}

		private void Fetch(string url, byte[] body, Dictionary<string, string> headers)
		{
			try
			{
				var uri = new Uri(url);
				string mapped;
				if (Host.WebHosts.TryGetValue(uri.Host, out mapped))
				{
					url = (mapped.Contains("://") ? mapped : uri.Scheme + "://" + mapped) + uri.PathAndQuery;
				}
				var req = (HttpWebRequest)WebRequest.Create(url);
				req.Method = body != null ? "POST" : "GET";
				foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						req.ContentType = h.Value;
					}
					else
					{
						req.Headers[h.Key] = h.Value;
					}
				}
				if (body != null)
				{
					req.ContentType = req.ContentType ?? "application/x-www-form-urlencoded";
					req.ContentLength = body.Length;
					using (Stream s = req.GetRequestStream())
					{
						s.Write(body, 0, body.Length);
					}
				}
				HttpWebResponse resp;
				try
				{
					resp = (HttpWebResponse)req.GetResponse();
				}
				catch (WebException e) when (e.Response is HttpWebResponse r)
				{
					resp = r;
				}
				using (resp)
				using (Stream s = resp.GetResponseStream())
				using (var ms = new MemoryStream())
				{
					s.CopyTo(ms);
					data = ms.ToArray();
					status = (long)resp.StatusCode;
					if (status >= 400)
					{
						error = status + " " + resp.StatusDescription;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		internal Texture2D Texture()
		{
			var t = new Texture2D(2, 2);
			t.LoadImage(data);
			return t;
		}
	}

	/// <summary>GET, or POST when there are bytes to send; yield it in a coroutine to wait for the answer.</summary>
	public class WWW : CustomYieldInstruction
	{
		private readonly HttpJob job;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			job = new HttpJob(url, postData, headers);
		}

		public bool isDone => job.isDone;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? job.error : null;

		/// <summary>A texture sized from the downloaded PNG/JPEG (8x8 when the bytes are not an image).</summary>
		public Texture2D texture => isDone ? job.Texture() : null;

		/// <summary>Releases the request; the stand-in holds nothing native to free.</summary>
		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
	}

	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		public static Texture2D GetContent(UnityWebRequest www)
		{
			return www.downloadHandler is DownloadHandlerTexture && www.isDone ? www.job.Texture() : null;
		}
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest request;
		public override bool isDone => request.isDone;
	}

	public class UnityWebRequest
	{
		private readonly string url;
		internal HttpJob job;

		private UnityWebRequest(string url, DownloadHandler downloadHandler)
		{
			this.url = url;
			this.downloadHandler = downloadHandler;
		}

		public DownloadHandler downloadHandler { get; }
		public bool isDone => job != null && job.isDone;
		public bool isError => isDone && job.error != null;
		public string error => isDone ? job.error : null;

		public AsyncOperation Send()
		{
			if (job == null)
			{
				job = new HttpJob(url, null, null);
			}
			return new UnityWebRequestAsyncOperation { request = this };
		}

		public static UnityWebRequest GetTexture(string uri)
		{
			return new UnityWebRequest(uri, new DownloadHandlerTexture());
		}

		/// <summary>Releases the request; the stand-in holds nothing native to free.</summary>
		public void Dispose()
		{
		}
	}
}
