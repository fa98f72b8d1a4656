// Stand-in for the Unity engine: WWW/WWWForm (disk for local paths, real HTTP through Host.HostMap) and asset bundles (zip files of WAV clips).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
		static readonly List<Task> pending = new List<Task>();

		readonly string url;
		Task<(byte[] bytes, string error)> request;
		bool done;
		byte[] data;
		string err;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				request = Send(url, form);
				lock (pending) pending.Add(request);
			}
			else
				Finish(ReadFile(url));
		}

		static (byte[], string) ReadFile(string url)
		{
			string path = Uri.UnescapeDataString(url.StartsWith("file://") ? url.Substring(7) : url);
			return File.Exists(path) ? (File.ReadAllBytes(path), null) : (new byte[0], "Couldn't open file " + path);
		}

		static async Task<(byte[], string)> Send(string url, WWWForm form)
		{
			try
			{
				var b = new UriBuilder(url);
				if (Host.HostMap.TryGetValue(b.Host, out string to))
				{
					string[] hp = to.Split(':');
					b.Host = hp[0];
					b.Port = hp.Length > 1 ? int.Parse(hp[1]) : 80;
				}
				else if (b.Host != "127.0.0.1" && b.Host != "localhost")
					return (new byte[0], "Cannot resolve destination host");
				using HttpResponseMessage r = form == null
					? await http.GetAsync(b.Uri)
					: await http.PostAsync(b.Uri, new FormUrlEncodedContent(form.fields));
				byte[] body = await r.Content.ReadAsByteArrayAsync();
				return (body, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (new byte[0], e.Message);
			}
		}

		void Finish((byte[] bytes, string error) r) { data = r.bytes; err = r.error; done = true; }

		bool Poll()
		{
			if (!done && request.IsCompleted)
			{
				Finish(request.Result);
				lock (pending) pending.Remove(request);
			}
			return done;
		}

		internal static void WaitForPending(int ms)
		{
			Task[] tasks;
			lock (pending) tasks = pending.ToArray();
			if (tasks.Length > 0) Task.WaitAny(tasks, ms);
		}

		public bool isDone => Poll();
		public override bool keepWaiting => !Poll();
		public byte[] bytes => Poll() ? data : new byte[0];
		public string error => Poll() ? err : null;

		public string text
		{
			get
			{
				if (!Poll()) return "";
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		static string FileName(string url) => Uri.UnescapeDataString(Path.GetFileName(url.Split('?')[0]));

		public AudioClip GetAudioClip() => AssetBundle.Wav(Path.GetFileNameWithoutExtension(FileName(url)), bytes);

		public AssetBundle assetBundle
		{
			get
			{
				if (!Poll() || err != null) return null;
				try { return new AssetBundle(FileName(url), data); }
				catch (InvalidDataException) { Debug.LogError("The asset bundle '" + url + "' can't be loaded because it is not a valid asset bundle."); return null; }
			}
		}

		public void Dispose() { }
	}

	public sealed class AssetBundle : Object
	{
		readonly List<(string entry, AudioClip clip)> assets = new List<(string, AudioClip)>();

		/// <summary>
		/// Unity reads its own bundle format, but this stub reads the bytes as a zip archive: each
		/// file entry becomes an AudioClip sized from its WAV header, listed under its lowercased
		/// path.
		/// </summary>
		internal AssetBundle(string name, byte[] zip)
		{
			this.name = name;
			using var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read);
			foreach (ZipArchiveEntry e in archive.Entries.Where(e => !e.FullName.EndsWith("/")))
			{
				using var s = e.Open();
				var ms = new MemoryStream();
				s.CopyTo(ms);
				assets.Add((e.FullName.ToLowerInvariant(), Wav(Path.GetFileNameWithoutExtension(e.Name), ms.ToArray())));
			}
		}

		internal static AudioClip Wav(string name, byte[] b)
		{
			if (b.Length >= 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
			{
				int channels = 1, rate = 44100, bits = 16;
				for (int p = 12; p + 8 <= b.Length;)
				{
					string id = Encoding.ASCII.GetString(b, p, 4);
					int size = BitConverter.ToInt32(b, p + 4);
					if (id == "fmt " && p + 24 <= b.Length)
					{
						channels = BitConverter.ToInt16(b, p + 10);
						rate = BitConverter.ToInt32(b, p + 12);
						bits = BitConverter.ToInt16(b, p + 22);
					}
					else if (id == "data")
						return AudioClip.Create(name, size / Math.Max(1, channels * bits / 8), channels, rate, false);
					p += 8 + size + (size & 1);
				}
			}
			return AudioClip.Make(name, 1);
		}

		public string[] GetAllAssetNames() => assets.Select(a => a.entry).ToArray();

		public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object =>
			new AssetBundleRequest(assets.Select(a => (Object)a.clip).Where(o => o is T).ToArray());

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var a in assets) Destroy(a.clip);
			assets.Clear();
		}
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object[] allAssets { get; }
		internal AssetBundleRequest(Object[] assets) { allAssets = assets; }
	}
}
