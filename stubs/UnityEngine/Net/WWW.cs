// Stand-in for the Unity engine's WWW and WWWForm (engine not available here): real HTTP through HttpClient, which honours http_proxy.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		/// <summary>
		/// The encoding argument is ignored in this stub, unlike Unity, which encodes the value
		/// with it.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e)
		{
			AddField(fieldName, value);
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		volatile bool done;
		byte[] data = new byte[0];
		string err;
		Texture2D tex;

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get { return err; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : string.Empty; } }

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				HttpResponseMessage res = form == null ? await client.GetAsync(url)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				data = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode)
					err = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			done = true;
		}

		public Texture2D texture
		{
			get
			{
				if (tex == null && done && data.Length > 0)
				{
					Texture2D t = new Texture2D(2, 2);
					if (t.LoadImage(data))
					{
						t.name = System.IO.Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
						tex = t;
					}
				}
				return tex;
			}
		}

		/// <summary>
		/// Empty in this stub, whereas Unity's Dispose aborts a download that is still running and
		/// frees its data.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
