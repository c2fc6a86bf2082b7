// Stand-in for Unity's networking (WWW, WWWForm, UnityWebRequest). These machines have no network:
// each request is printed and completes at once as an empty 200 response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation
	{
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		internal string Describe() { return string.Join(" ", fields.Select(f => f.Key + "=" + f.Value)); }
	}

	public class WWW
	{
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Engine.Print("[net] " + (postData == null ? "GET " : "POST ") + url + " -> 200");
		}

		/// <summary>Form-encodes the text; a space becomes '+'.</summary>
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class DownloadHandler
	{
		public string text { get { return ""; } }
	}

	public class UnityWebRequest : IDisposable
	{
		private readonly string method;
		private readonly string url;
		private readonly WWWForm form;

		private UnityWebRequest(string method, string url, WWWForm form)
		{
			this.method = method;
			this.url = url;
			this.form = form;
		}

		public bool chunkedTransfer { get; set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest("POST", uri, formData); }

		/// <summary>
		/// Ignores the header here, while Unity's UnityWebRequest adds it to the request it sends.
		/// </summary>
		public void SetRequestHeader(string name, string value) { }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			Engine.Print("[net] " + method + " " + url + (form != null ? " form: " + form.Describe() : "") + " -> 200");
			return new UnityWebRequestAsyncOperation();
		}

		public void Dispose() { }
	}
}
