// Part of the stand-in for the Unity engine (see README.md): WWW and WWWForm, a real HTTP GET or
// form POST through one HttpClient. The request starts in the constructor and never blocks a frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> campos = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => campos.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });

		volatile bool hecho;
		string texto = "", fallo;

		public WWW(string url) { this.url = url; Lanza(() => http.GetAsync(url)); }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Lanza(() => http.PostAsync(url, new FormUrlEncodedContent(form.campos)));
		}

		public string url { get; }
		public bool isDone => hecho;
		public string text => hecho ? texto : "";
		// null on success; the status ("404 Not Found") or the network error otherwise.
		public string error => hecho ? fallo : null;
		public override bool keepWaiting => !hecho;
		public void Dispose() { }

		public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

		async void Lanza(Func<Task<HttpResponseMessage>> peticion)
		{
			try
			{
				using var r = await peticion();
				texto = await r.Content.ReadAsStringAsync();
				if (!r.IsSuccessStatusCode) fallo = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { fallo = e.Message; }
			finally { hecho = true; }
		}
	}
}
