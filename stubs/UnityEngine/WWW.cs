// Stands in for Unity's WWW and WWWForm: a GET, or a form POST, over HTTP with HttpClient (default proxy honoured).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField (string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField (string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW {
		static HttpClient client;
		static System.Net.IWebProxy clientProxy;
		static readonly object gate = new object();
		/// <summary>
		/// Requests end after 30 s, unlike Unity's WWW, which has no timeout.
		/// </summary>
		static readonly TimeSpan timeout = TimeSpan.FromSeconds(30);
		readonly Task task;
		string result = "", failure;

		public WWW (string url) : this(url, null) { }
		public WWW (string url, WWWForm form) {
			task = Fetch(url, form);
		}
		/// <summary>
		/// Always downloads and ignores version, unlike Unity, which serves a cached copy when that
		/// version is cached.
		/// </summary>
		public static WWW LoadFromCacheOrDownload (string url, int version) { return new WWW(url); }

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone ? result : ""; } }
		public string error { get { return isDone ? failure : null; } }
		// Asset bundles cannot be read here.
		public AssetBundle assetBundle { get { return null; } }

		// Blocks until the request completed (the client's timeout ends it after ~30 s).
		internal bool WaitDone () {
			try { task.Wait(timeout + TimeSpan.FromSeconds(5)); } catch (Exception) { }
			return true;
		}

		static HttpClient Client () {
			lock (gate) {
				System.Net.IWebProxy proxy = HttpClient.DefaultProxy;
				if (client == null || clientProxy != proxy) {
					client = new HttpClient { Timeout = timeout };
					clientProxy = proxy;
				}
				return client;
			}
		}

		async Task Fetch (string url, WWWForm form) {
			try {
				HttpClient c = Client();
				HttpResponseMessage response = form == null ? await c.GetAsync(url).ConfigureAwait(false)
					: await c.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				result = Encoding.UTF8.GetString(body);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				result = "";
				failure = e is TaskCanceledException ? "Request timeout" : e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

	}
}
