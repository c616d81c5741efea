// Stands in for Unity's WWW, WWWForm and Caching: web requests over HttpClient, run on a
// background task while the coroutine that yielded the WWW waits for isDone; downloads made by
// LoadFromCacheOrDownload are kept as files under persistentDataPath/Caching, keyed by the URL
// without its query and the version.
// WWW.Proxy is the one setting that points every request at the stand-in server: with a proxy
// set, https:// URLs are fetched as http:// through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly object s_Lock = new object();
		static IWebProxy s_Proxy;
		static HttpClient s_Client;

		// The HTTP proxy every request goes through (null: direct).
		public static IWebProxy Proxy
		{
			get { return s_Proxy; }
			set
			{
				lock (s_Lock)
				{
					s_Proxy = value;
					s_Client = null;
				}
			}
		}

		static HttpClient Client
		{
			get
			{
				lock (s_Lock)
				{
					if (s_Client == null)
					{
						HttpClientHandler handler = new HttpClientHandler();
						handler.Proxy = s_Proxy;
						handler.UseProxy = s_Proxy != null;
						s_Client = new HttpClient(handler);
						s_Client.Timeout = Timeout.InfiniteTimeSpan;
					}
					return s_Client;
				}
			}
		}

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		volatile float m_Progress;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_AssetBundle;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.MakeContent(), null)
		{
		}

		// Fetches url (POST when content is given); keeps a successful download in cacheFile.
		WWW(string url, HttpContent content, string cacheFile)
		{
			m_Url = url;
			string target = url;
			if (Proxy != null && target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				target = "http://" + target.Substring("https://".Length);
			}
			HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, target);
			request.Content = content;
			HttpClient client = Client;
			Interlocked.Increment(ref s_InFlight);
			Task.Run(() => Run(client, request, cacheFile));
		}

		// A download already in the cache.
		WWW(string url, byte[] bytes)
		{
			m_Url = url;
			m_Bytes = bytes;
			m_Progress = 1f;
			m_Done = true;
		}

		async Task Run(HttpClient client, HttpRequestMessage request, string cacheFile)
		{
			try
			{
				using (request)
				using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
				using (Stream body = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
				{
					long? length = response.Content.Headers.ContentLength;
					MemoryStream data = new MemoryStream();
					byte[] buffer = new byte[81920];
					int read;
					while ((read = await body.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
					{
						data.Write(buffer, 0, read);
						if (length > 0)
						{
							m_Progress = (float)data.Length / length.Value;
						}
					}
					m_Bytes = data.ToArray();
					if (!response.IsSuccessStatusCode)
					{
						m_Error = ((int)response.StatusCode).ToString(CultureInfo.InvariantCulture) + " " + response.ReasonPhrase;
					}
					else if (cacheFile != null)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
						File.WriteAllBytes(cacheFile, m_Bytes);
					}
				}
			}
			catch (Exception e)
			{
				m_Bytes = new byte[0];
				m_Error = e.Message;
			}
			m_Progress = 1f;
			m_Done = true;
			Interlocked.Decrement(ref s_InFlight);
		}

		static int s_InFlight;

		// Requests still under way (the host lets no game time count as waited while one is).
		public static int InFlight { get { return s_InFlight; } }

		public bool isDone { get { return m_Done; } }

		public float progress { get { return m_Progress; } }

		// Null until the request ends; then null on success, else what went wrong
		// (for an HTTP error, its status code and reason, e.g. "404 Not Found").
		public string error { get { return m_Done ? m_Error : null; } }

		public byte[] bytes
		{
			get
			{
				if (!m_Done)
				{
					throw new InvalidOperationException("WWW is not ready downloading yet");
				}
				return m_Bytes;
			}
		}

		// The body as UTF-8 (a leading byte-order mark is skipped).
		public string text
		{
			get
			{
				byte[] data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		// The downloaded bundle (here the raw asset file), named after the URL's file name; null
		// when the request failed.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Done && m_Error == null)
				{
					m_AssetBundle = AssetBundle.FromBytes(m_Bytes, AssetName(m_Url));
				}
				return m_AssetBundle;
			}
		}

		static string AssetName(string url)
		{
			string path = Caching.WithoutQuery(url);
			return Path.GetFileNameWithoutExtension(path.Substring(path.LastIndexOf('/') + 1));
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string file = Caching.FileFor(url, version);
			if (File.Exists(file))
			{
				return new WWW(url, File.ReadAllBytes(file));
			}
			return new WWW(url, null, file);
		}

		// Percent-encodes as UTF-8, a space becoming '+'.
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}

		// Sent as application/x-www-form-urlencoded.
		internal HttpContent MakeContent()
		{
			return new FormUrlEncodedContent(m_Fields);
		}
	}

	public static class Caching
	{
		// Kept as told; this cache enforces neither limit.
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static int expirationDelay { get; set; } = 12960000;

		public static bool ready { get { return true; } }

		static string Folder { get { return Path.Combine(Application.persistentDataPath, "Caching"); } }

		internal static string WithoutQuery(string url)
		{
			int query = url.IndexOf('?');
			return query < 0 ? url : url.Substring(0, query);
		}

		// <Folder>/<SHA-1 of the URL's path>/<version>: host and port stay out, as the servers' port changes between runs
		internal static string FileFor(string url, int version)
		{
			string path = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : WithoutQuery(url);
			string key = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(path)));
			return Path.Combine(Folder, key, version.ToString(CultureInfo.InvariantCulture));
		}

		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(FileFor(url, version));
		}

		// Renews the entry's timestamp; false when it is not cached.
		public static bool MarkAsUsed(string url, int version)
		{
			string file = FileFor(url, version);
			if (!File.Exists(file))
			{
				return false;
			}
			File.SetLastWriteTimeUtc(file, DateTime.UtcNow);
			return true;
		}

		public static bool CleanCache()
		{
			string folder = Folder;
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
			return true;
		}
	}
}
