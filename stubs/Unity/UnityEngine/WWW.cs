// Stand-in for the Unity engine's WWW and WWWForm: real HTTP requests. This machine reaches no
// host but itself, so a request to another host fails at once with an error, as with no signal.
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		/// <summary>
		/// A request gives up after 30 seconds with an error. Unity's WWW has no such timeout.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task request;
		private byte[] body;

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return body == null ? string.Empty : Encoding.UTF8.GetString(body); } }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				message.Content = new ByteArrayContent(postData);
				message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (DictionaryEntry h in headers) message.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
			request = Send(message);
		}

		async Task Send(HttpRequestMessage message)
		{
			try
			{
				if (!message.RequestUri.IsLoopback) throw new HttpRequestException("Cannot resolve destination host " + message.RequestUri.Host);
				using (HttpResponseMessage response = await client.SendAsync(message))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			if (body != null && error == null) texture.LoadImage(body);
		}

		/// <summary>
		/// Spaces become '+', as in Unity, but hex escapes come out upper case, as in %2C, where
		/// Unity writes %2c.
		/// </summary>
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class WWWForm
	{
		private readonly StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0) fields.Append('&');
			fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
	}
}
