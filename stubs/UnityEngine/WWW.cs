// Stand-in for the Unity engine's UnityEngine.WWW: fetches a file:// or http(s):// URL in the
// background (HttpClient for http); a coroutine or a stage's task that yields it resumes once it
// is done (it is an enumerator that waits while not done, as Unity's CustomYieldInstruction).
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable, IEnumerator
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private readonly string m_Url;
		private readonly Task<byte[]> m_Task;
		private AssetBundle m_Bundle;

		public WWW(string url)
		{
			m_Url = url;
			m_Task = Fetch(url);
		}

		private static Task<byte[]> Fetch(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = new Uri(url).LocalPath;
				return Task.Run(() => File.ReadAllBytes(path));
			}
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				return FetchHttp(url);
			}
			return Task.FromException<byte[]>(new ArgumentException("<url> malformed"));
		}

		private static async Task<byte[]> FetchHttp(string url)
		{
			using (HttpResponseMessage response = await s_Client.GetAsync(url).ConfigureAwait(false))
			{
				if (!response.IsSuccessStatusCode)
				{
					throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				}
				return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Ignores version and never caches; Unity's version keys its download cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return m_Task.IsCompleted; }
		}

		public float progress
		{
			// Only 0 or 1 here, where Unity reports fractional progress while downloading.
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get
			{
				if (!m_Task.IsCompleted || !m_Task.IsFaulted)
				{
					return null;
				}
				Exception e = m_Task.Exception.GetBaseException();
				return e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + m_Url : e.Message;
			}
		}

		public byte[] bytes
		{
			get { return m_Task.Status == TaskStatus.RanToCompletion ? m_Task.Result : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public Texture2D texture
		{
			// A new empty texture on each call that ignores the fetched bytes, where Unity decodes
			// the downloaded image.
			get { return new Texture2D(); }
		}

		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			return new AudioClip();
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && m_Task.Status == TaskStatus.RanToCompletion)
				{
					m_Bundle = new AssetBundle(Path.GetFileNameWithoutExtension(m_Url));
				}
				return m_Bundle;
			}
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !isDone;
		}

		public void Reset()
		{
		}

		public void Dispose()
		{
		}
	}
}
