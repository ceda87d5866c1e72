// Stand-in for UnityEngine.WWW: a real HTTP GET. It completes before the constructor returns (with a time-out), so a
// coroutine's `yield return www` resumes on the next frame with text or error set.
using System;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string url, text = string.Empty, error;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		/// <summary>
		/// True at once here; Unity's is false while downloading.
		/// </summary>
		public bool isDone { get { return true; } }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public void Dispose() { }
	}
}
