// Stand-in for Unity's WWW: real HTTP, done when made. The setting UNITY_WWW_HOSTS
// ("host=port,host=port") sends the hosts that the code names, http and https alike, to 127.0.0.1 on that port.
using System.Collections;

namespace UnityEngine
{
	public class WWW : IEnumerator
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

		public string text { get; } = string.Empty;
		public string error { get; }

		public WWW(string url) : this(url, null, null) { }

		/// <summary>
		/// Sends the request and waits for the whole response inside the constructor, unlike
		/// Unity's WWW, which downloads in the background while the caller yields on it or polls
		/// isDone.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var uri = new UriBuilder(url);
			var port = (Environment.GetEnvironmentVariable("UNITY_WWW_HOSTS") ?? "").Split(',')
				.Select(h => h.Split('=')).FirstOrDefault(h => h[0] == uri.Host)?[1];
			if (port != null)
			{
				uri.Scheme = "http";
				uri.Host = "127.0.0.1";
				uri.Port = int.Parse(port);
			}
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri.Uri);
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			foreach (var header in headers ?? new Dictionary<string, string>())
			{
				if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
					request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			try
			{
				using var response = client.Send(request);
				text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (HttpRequestException e)
			{
				error = e.Message;
			}
		}

		public object Current { get { return null; } }
		public bool MoveNext() { return false; }
		public void Reset() { }
	}
}
