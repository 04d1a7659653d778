// Stand-in for UnityEngine's WWW and UnityEngine.Networking.UnityWebRequest: real HTTP through System.Net
// on a worker thread; the frame loop sees isDone once the answer is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
	internal sealed class HttpJob
	{
		private volatile bool finished;
		public string url;
		public string method = "GET";
		public byte[] body;
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public int timeoutSeconds;
		public byte[] data = new byte[0];
		public string error;
		public long status;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
		public bool isDone => finished;

		public void Start()
		{
			ThreadPool.QueueUserWorkItem(_ => Run());
		}

		private void Run()
		{
			try
			{
				var req = (HttpWebRequest)WebRequest.Create(url);
				req.Method = method;
				if (timeoutSeconds > 0)
				{
					req.Timeout = timeoutSeconds * 1000;
				}
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						req.ContentType = h.Value;
					}
					else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase))
					{
						req.UserAgent = h.Value;
					}
					else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase))
					{
						req.Accept = h.Value;
					}
					else
					{
						req.Headers[h.Key] = h.Value;
					}
				}
				if (body != null)
				{
					if (req.ContentType == null)
					{
						req.ContentType = "application/x-www-form-urlencoded";
					}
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
				{
					status = (long)resp.StatusCode;
					foreach (string k in resp.Headers.AllKeys)
					{
						responseHeaders[k] = resp.Headers[k];
					}
					using (Stream s = resp.GetResponseStream())
					using (var ms = new MemoryStream())
					{
						s.CopyTo(ms);
						data = ms.ToArray();
					}
					if (status >= 400)
					{
						error = "HTTP/1.1 " + status + " " + resp.StatusDescription;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finished = true;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly HttpJob job;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			job = new HttpJob { url = url, body = postData, method = postData != null ? "POST" : "GET" };
			if (headers != null)
			{
				job.headers = new Dictionary<string, string>(headers);
			}
			job.Start();
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public string url { get; }
		public bool isDone => job.isDone;
		public float progress => isDone ? 1f : 0f;
		public float uploadProgress => isDone ? 1f : 0f;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? job.error : null;
		public byte[] bytes => isDone ? job.data : new byte[0];
		public int bytesDownloaded => bytes.Length;
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public Dictionary<string, string> responseHeaders => isDone ? job.responseHeaders : new Dictionary<string, string>();

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public Texture2D textureNonReadable => texture;

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}

		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
		}

		public static string UnEscapeURL(string s)
		{
			return Uri.UnescapeDataString((s ?? "").Replace('+', ' '));
		}
	}

	public class WWWForm
	{
		private readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public byte[] data => System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields));

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal UnityWebRequest owner;
		public virtual byte[] data => owner != null && owner.job.isDone ? owner.job.data : null;
		public virtual string text => data != null ? System.Text.Encoding.UTF8.GetString(data) : null;
		public bool isDone => owner != null && owner.job.isDone;

		public void Dispose()
		{
		}
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class DownloadHandlerTexture : DownloadHandler
	{
		public DownloadHandlerTexture()
		{
		}

		public DownloadHandlerTexture(bool readable)
		{
		}

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(data);
				return t;
			}
		}

		public static Texture2D GetContent(UnityWebRequest www)
		{
			return www.downloadHandler is DownloadHandlerTexture d ? d.texture : null;
		}
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] payload;
		public string contentType { get; set; }
		public byte[] data => payload;

		public void Dispose()
		{
		}
	}

	public class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			payload = data;
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
		public override bool isDone => webRequest.isDone;
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		internal readonly HttpJob job = new HttpJob();
		private bool sent;
		private DownloadHandler download;

		public UnityWebRequest()
		{
		}

		public UnityWebRequest(string url) : this(url, kHttpVerbGET)
		{
		}

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
		{
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; } = kHttpVerbGET;
		public int timeout { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public bool chunkedTransfer { get; set; }

		public DownloadHandler downloadHandler
		{
			get { return download; }
			set
			{
				download = value;
				if (value != null)
				{
					value.owner = this;
				}
			}
		}

		public bool isDone => sent && job.isDone;
		public bool isNetworkError => isDone && job.error != null && job.status == 0;
		public bool isHttpError => isDone && job.status >= 400;
		public bool isError => isNetworkError || isHttpError;
		public string error => isDone ? job.error : null;
		public long responseCode => job.status;
		public float downloadProgress => isDone ? 1f : 0f;
		public float uploadProgress => isDone ? 1f : 0f;
		public ulong downloadedBytes => (ulong)(isDone ? job.data.Length : 0);

		public void SetRequestHeader(string name, string value)
		{
			job.headers[name] = value;
		}

		public string GetResponseHeader(string name)
		{
			return job.responseHeaders.TryGetValue(name, out string v) ? v : null;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (!sent)
			{
				sent = true;
				job.url = url;
				job.method = method;
				job.body = uploadHandler?.data;
				if (uploadHandler?.contentType != null && !job.headers.ContainsKey("Content-Type"))
				{
					job.headers["Content-Type"] = uploadHandler.contentType;
				}
				job.timeoutSeconds = timeout;
				job.Start();
			}
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		public AsyncOperation Send()
		{
			return SendWebRequest();
		}

		public void Abort()
		{
		}

		public void Dispose()
		{
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		}

		public static UnityWebRequest GetTexture(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerTexture(), null);
		}

		public static UnityWebRequest Post(string uri, string postData)
		{
			var up = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" };
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
		}

		public static UnityWebRequest Post(string uri, WWWForm form)
		{
			var up = new UploadHandlerRaw(form.data) { contentType = "application/x-www-form-urlencoded" };
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
		}

		public static string EscapeURL(string s)
		{
			return WWW.EscapeURL(s);
		}

		public static string UnEscapeURL(string s)
		{
			return WWW.UnEscapeURL(s);
		}
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri)
		{
			return UnityWebRequest.GetTexture(uri);
		}
	}
}
