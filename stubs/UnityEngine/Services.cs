// Stand-in for Unity's Application, PlayerPrefs, WWW and WWWForm. PlayerPrefs are kept in memory and saved to one
// file (PlayerPrefs.json) in a folder the setting PLAYERPREFS_DIR gives (or PlayerPrefs.UseFolder). WWW makes a real
// HTTP request with HttpClient: GET without a form, POST with a WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Static facades that forward scene changes and quitting to EngineLoop, persist preferences as
	/// JSON, and run each WWW request as a task tracked in a shared pending list.
	/// </summary>
	public static class Application
	{
		public static string loadedLevelName { get { return EngineLoop.LoadedLevel; } }
		public static void LoadLevel(string name) { EngineLoop.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { EngineLoop.LoadLevel(name); return new AsyncOperation(); }
		/// <summary>
		/// Only logs and records the URL in EngineLoop.OpenedUrls, unlike Unity, which opens it in
		/// the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); EngineLoop.OpenedUrls.Add(url); }
		public static void Quit() { EngineLoop.ApplicationQuit(); }
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}
		static string file;
		static Store store;

		/// <summary>Keeps the preferences in dir/PlayerPrefs.json from now on (loaded if present).</summary>
		public static void UseFolder(string dir)
		{
			Directory.CreateDirectory(dir);
			file = Path.Combine(dir, "PlayerPrefs.json");
			store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
		}
		static Store S
		{
			get
			{
				if (store == null)
					UseFolder(Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? Path.Combine(Path.GetTempPath(), "robotboxing-prefs"));
				return store;
			}
		}
		public static void Save() { File.WriteAllText(file ?? Path.Combine(Path.GetTempPath(), "PlayerPrefs.json"), JsonConvert.SerializeObject(S)); }

		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); Save(); }

		/// <summary>
		/// Every set, like DeleteKey, writes the file at once, unlike Unity, which keeps changes in
		/// memory until Save or quit.
		/// </summary>
		static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteQuiet(key); d[key] = value; Save(); }
		static void DeleteQuiet(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
		public static void SetInt(string key, int value) { Set(S.ints, key, value); }
		public static void SetFloat(string key, float value) { Set(S.floats, key, value); }
		public static void SetString(string key, string value) { Set(S.strings, key, value); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };
		static readonly List<WWW> pending = new List<WWW>();
		readonly Task task;
		byte[] body;
		string failure;

		public string url { get; private set; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(form);
			lock (pending) pending.Add(this);
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				HttpResponseMessage res = form == null
					? await client.GetAsync(url).ConfigureAwait(false)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e) { failure = e.Message; body = new byte[0]; }
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone && body != null ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
		public byte[] bytes { get { return isDone ? body : null; } }
		/// <summary>
		/// Jumps from 0 to 1 on completion, unlike Unity, which reports partial progress.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>A blank texture of the picture's size (read from a PNG header; 0x0 when unknown).</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				bool png = b != null && b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				// Pixels are never decoded and JPEG gives 0x0, unlike Unity, which loads PNG and
				// JPEG images.
				return png ? new Texture2D(ReadInt(b, 16), ReadInt(b, 20)) : new Texture2D(0, 0);
			}
		}
		static int ReadInt(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		internal static bool AnyPending() { lock (pending) { pending.RemoveAll(w => w.isDone); return pending.Count > 0; } }
		/// <summary>Waits up to ms real milliseconds for a pending request to finish; true if none is pending after.</summary>
		internal static bool WaitForPending(int ms)
		{
			Task[] tasks;
			lock (pending) { pending.RemoveAll(w => w.isDone); tasks = pending.Select(w => w.task).ToArray(); }
			if (tasks.Length == 0) return true;
			Task.WaitAny(tasks, ms);
			return !AnyPending();
		}
	}
}
