// Stand-in for the Unity engine: WWW, a GET over HTTP in the background (or a file:// read from disk).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Starts at construction. isDone turns true (from a worker thread) once bytes or error are set;
	/// a coroutine that yields a WWW resumes after that.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		volatile bool done;
		byte[] data;
		string err;
		Texture2D tex;

		public WWW(string url)
		{
			Task.Run(() => Fetch(url));
		}

		async Task Fetch(string address)
		{
			try
			{
				Uri uri = new Uri(address);
				if (uri.IsFile)
					data = File.ReadAllBytes(uri.LocalPath);
				else
				{
					using (HttpResponseMessage r = await client.GetAsync(uri))
					{
						data = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				err = e is TaskCanceledException ? "Request timeout" : e.Message;
				data = new byte[0];
			}
			done = true;
		}

		public bool isDone { get { return done; } }

		/// <summary>null while running and after a success.</summary>
		public string error { get { return done ? err : null; } }

		public byte[] bytes { get { return done ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>The PNG in bytes; an 8x8 placeholder when they are no PNG, as Unity gives.</summary>
		public Texture2D texture
		{
			get
			{
				if (!done) return null;
				if (tex == null)
				{
					Texture2D t = new Texture2D(8, 8);
					if (!t.LoadImage(data))
						for (int y = 0; y < 8; y++)
							for (int x = 0; x < 8; x++) t.SetPixel(x, y, new Color(1, 0, 0, 1));
					tex = t;
				}
				return tex;
			}
		}
	}
}
