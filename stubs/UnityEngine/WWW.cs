// Stand-in for the Unity engine's WWW: real HTTP through HttpClient (GET, or POST with a body and
// headers). Hosts listed in WWW.Redirects go to the address given there (the start points the
// game's servers at loopback). The frame loop waits for open requests at the start of each frame,
// so a request is done by the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		static readonly List<WWW> s_pending = new List<WWW>();

		/// <summary>Host (or host:port) → base address ("http://127.0.0.1:8080") that requests to it go to.</summary>
		public static readonly Dictionary<string, string> Redirects = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Texture2D m_texture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_task = Run(Redirect(url), postData, headers);
			lock (s_pending)
			{
				s_pending.Add(this);
			}
		}

		/// <summary>The address a URL is sent to after <see cref="Redirects"/>.</summary>
		public static string Redirect(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
			{
				if (Redirects.TryGetValue(uri.Authority, out string to) || Redirects.TryGetValue(uri.Host, out to))
				{
					return to.TrimEnd('/') + uri.PathAndQuery;
				}
			}
			return url;
		}

		async Task Run(string target, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (!target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					string path = target.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(target).LocalPath : target;
					if (File.Exists(path))
					{
						m_bytes = File.ReadAllBytes(path);
					}
					else
					{
						m_error = "Couldn't open file " + path;
					}
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (var kv in headers)
					{
						if (req.Content != null && kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							req.Content.Headers.Remove(kv.Key);
							req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
						else
						{
							req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
					}
				}
				using (HttpResponseMessage res = await s_client.SendAsync(req).ConfigureAwait(false))
				{
					m_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					h["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var kv in res.Headers.Concat(res.Content.Headers))
					{
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					}
					m_headers = h;
					if (!res.IsSuccessStatusCode)
					{
						m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")";
			}
		}

		/// <summary>Waits for every open request (the frame loop calls this at the start of a frame).</summary>
		internal static void WaitPending()
		{
			WWW[] open;
			lock (s_pending)
			{
				open = s_pending.ToArray();
				s_pending.Clear();
			}
			foreach (WWW w in open)
			{
				w.Wait();
			}
		}

		void Wait()
		{
			try
			{
				m_task.Wait();
			}
			catch (AggregateException)
			{
			}
		}

		public string url { get; private set; }
		public bool isDone => m_task.IsCompleted;
		public override bool keepWaiting => !isDone;

		public string error
		{
			get
			{
				Wait();
				return m_error;
			}
		}

		public byte[] bytes
		{
			get
			{
				Wait();
				return m_bytes;
			}
		}

		public string text
		{
			get
			{
				Wait();
				return new TextAsset(m_bytes).text;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get
			{
				Wait();
				return m_headers;
			}
		}

		public Texture2D texture
		{
			get
			{
				// This stub makes the texture on the first read and returns that same one
				// afterwards, unlike Unity, where each read of texture makes a new Texture2D.
				if (m_texture is null)
				{
					m_texture = new Texture2D(2, 2);
					LoadImageIntoTexture(m_texture);
				}
				return m_texture;
			}
		}

		/// <summary>
		/// In this stub the movie is a blank MovieTexture named after the URL, made anew on each
		/// read, and it holds none of the downloaded data.
		/// </summary>
		public MovieTexture movie => new MovieTexture { name = Path.GetFileNameWithoutExtension(url) };

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");

		/// <summary>
		/// Dispose does nothing in this stub; in Unity it aborts an unfinished download and frees
		/// the request's resources.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
