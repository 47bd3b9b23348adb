// Stand-in for the Unity engine: WWW and WWWForm over .NET's HttpClient (http_proxy honoured), file:// URLs and plain paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
	}

	// The requests run on tasks one after another in the order made (so the back end sees that order);
	// a frame that checks one waits for its answer (at most the 15 s timeout each), so each completes
	// in the frame after it was made and runs repeat.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static HttpClient s_Client;
		static string s_Proxy;
		static readonly object s_Lock = new object();
		static Task s_Last = Task.CompletedTask;

		readonly Task m_Task;
		byte[] m_Bytes;
		string m_Error;
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public string url { get; private set; }

		public WWW(string url) : this(url, url, (WWWForm)null, null) { }
		public WWW(string url, WWWForm form) : this(url, url, form, null) { }
		WWW(string url, string source, WWWForm form, string saveTo)
		{
			this.url = url;
			HttpClient client = IsHttp(source) ? Client() : null;
			lock (s_Lock) m_Task = s_Last = s_Last.ContinueWith(_ => Fetch(client, source, form, saveTo), TaskScheduler.Default).Unwrap();
		}

		static bool IsHttp(string u) => u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase);

		static HttpClient Client()
		{
			string p = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
			lock (s_Lock)
			{
				if (s_Client == null || p != s_Proxy)
				{
					HttpClientHandler h = new HttpClientHandler();
					if (p.Length > 0) { h.Proxy = new WebProxy(p); h.UseProxy = true; }
					s_Client = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(15) };
					s_Proxy = p;
				}
				return s_Client;
			}
		}

		async Task Fetch(HttpClient client, string source, WWWForm form, string saveTo)
		{
			try
			{
				if (client != null)
				{
					using (HttpResponseMessage r = form == null ? await client.GetAsync(source) : await client.PostAsync(source, new FormUrlEncodedContent(form.m_Fields)))
					{
						m_Bytes = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				else
				{
					string path = source;
					if (source.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					{
						Uri u;
						path = Uri.TryCreate(source, UriKind.Absolute, out u) ? u.LocalPath : source.Substring(7);
					}
					if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
					else m_Error = "Couldn't open file " + path;
				}
				if (m_Error == null && saveTo != null) File.WriteAllBytes(saveTo, m_Bytes);
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		void Settle()
		{
			try { m_Task.Wait(); }
			catch (AggregateException) { }
		}

		public bool isDone { get { Settle(); return true; } }
		public override bool keepWaiting => !isDone;
		public float progress => isDone ? 1f : 0f;
		public string error { get { Settle(); return m_Error; } }
		public byte[] bytes { get { Settle(); return m_Bytes ?? new byte[0]; } }
		public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
		public Texture2D texture
		{
			get
			{
				if (error != null) return null;
				if (m_Texture == null)
				{
					m_Texture = new Texture2D { name = FileName() };
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (error != null) return null;
				if (m_Bundle == null)
				{
					m_Bundle = AssetBundle.Parse(text, FileName());
				}
				return m_Bundle;
			}
		}

		// The file name of the url, without its extension, names the texture or bundle it gives.
		string FileName()
		{
			Uri u;
			string file = Uri.TryCreate(url, UriKind.Absolute, out u) ? u.AbsolutePath : url;
			return Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(file));
		}

		public void Dispose() { }


		// A copy is kept per url and version under <temporaryCachePath>/WWWCache and served from there afterwards.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string dir = Path.Combine(Application.temporaryCachePath, "WWWCache");
			Directory.CreateDirectory(dir);
			string hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))).Substring(0, 16).ToLowerInvariant();
			string file = Path.Combine(dir, hash + "_" + version);
			return File.Exists(file) ? new WWW(url, file, null, null) : new WWW(url, url, null, file);
		}
	}
}
