// Stand-in for Unity's player loop (not a Unity API): it calls the scripts' Awake/OnEnable/Start/Update/LateUpdate,
// Invoke and coroutines by name as Unity does, runs game time in steps, loads scenes through the loader the host
// registers, and lets the host and tests step frames, press keys and pause the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		class PendingInvoke { public MonoBehaviour target; public string method; public float at; public float repeat; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static string levelToLoad;
		static bool inFrame;

		/// <summary>Builds the scene of that name; answers false for a scene that is not part of this program.</summary>
		public static Func<string, bool> SceneLoader;
		public static readonly List<string> ScenesAsked = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static string LoadedLevel = "";

		internal static void Register(GameObject go) { objects.Add(go); }
		public static IEnumerable<GameObject> Objects() { return objects.Where(o => !o.destroyed).ToList(); }
		public static IEnumerable<GameObject> RootObjects() { return Objects().Where(o => o.transform.parent == null); }

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				methods[key] = m;
			}
			return m;
		}
		/// <summary>Calls a message on a script by name, public or not, as Unity does.</summary>
		public static object Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(mb, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go) { return go.components.OfType<MonoBehaviour>().ToList(); }

		internal static void Attached(Component c)
		{
			if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
			}
		}

		internal static void ChangeActive(GameObject go, Action change)
		{
			List<Transform> tree = go.transform.SelfAndDescendants().ToList();
			bool[] before = tree.Select(t => t.gameObject.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].gameObject.activeInHierarchy;
				if (now == before[i]) continue;
				foreach (MonoBehaviour mb in Behaviours(tree[i].gameObject))
				{
					if (now && !mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
					if (mb.enabled) Send(mb, now ? "OnEnable" : "OnDisable");
					if (!now) StopCoroutines(mb);
				}
			}
		}

		internal static void Destroy(Object o)
		{
			// Outside Step this destroys at once; Unity's Destroy always waits until after the
			// current Update loop.
			if (inFrame) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
			else DestroyNow(o);
		}
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform t in go.transform.SelfAndDescendants().Reverse())
				{
					foreach (MonoBehaviour mb in Behaviours(t.gameObject)) DestroyBehaviour(mb);
					t.gameObject.destroyed = true;
					t.destroyed = true;
				}
				go.transform.SetParent(null);
				objects.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb) DestroyBehaviour(mb);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}
		static void DestroyBehaviour(MonoBehaviour mb)
		{
			if (mb.gameObject.activeInHierarchy && mb.enabled) Send(mb, "OnDisable");
			if (mb.awoken) Send(mb, "OnDestroy");
			mb.destroyed = true;
			invokes.RemoveAll(i => i.target == mb);
			StopCoroutines(mb);
		}

		internal static Object Clone(Object o)
		{
			if (o is GameObject go) { GameObject copy = CloneTree(go, null); copy.name = go.name + "(Clone)"; Activate(copy); return copy; }
			if (o is Component c)
			{
				GameObject copy = (GameObject)Clone(c.gameObject);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			// Only size and name are copied, unlike Unity's Instantiate, which copies a texture's
			// pixels too.
			if (o is Texture2D tex) return new Texture2D(tex.width, tex.height) { name = tex.name };
			if (o is TextAsset ta) return new TextAsset(ta.text) { name = ta.name };
			if (o is Material mat) return new Material(mat);
			// Any other object is given back as it is, not copied, unlike Unity's Instantiate.
			return o;
		}
		static GameObject CloneTree(GameObject src, Transform parent)
		{
			GameObject dst = new GameObject(src.name) { isPlaceholder = src.isPlaceholder, layer = src.layer, tag = src.tag };
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.transform.SetParent(parent);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				// Every instance field below Component or MonoBehaviour is copied as is, private
				// and non-serialized ones too, and references to objects in the copied tree still
				// point at the originals. Unity copies only serialized fields and remaps such
				// references to the copies. For a script, Behaviour's enabled flag is not reached,
				// so a disabled script comes back enabled.
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				n.gameObject = dst;
				dst.components.Add(n);
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, dst.transform);
			return dst;
		}
		static void Activate(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants())
				if (t.gameObject.activeInHierarchy)
					foreach (MonoBehaviour mb in Behaviours(t.gameObject))
						if (!mb.awoken) Attached(mb);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new PendingInvoke { target = mb, method = method, at = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => i.target == mb && i.method == method); }

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == mb)) c.done = true;
		}
		static bool Ready(Coroutine c)
		{
			switch (c.waitFor)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case WWW w: return w.isDone;
				case Coroutine other: return other.done;
				// WaitForEndOfFrame, like null, resumes in the next frame's coroutine step, before
				// its LateUpdate; Unity resumes it at the end of the same frame, after rendering.
				default: return true;
			}
		}
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitFor = y;
				if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
				return;
			}
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame) levelToLoad = name;
			else DoLoadLevel(name);
		}
		static void DoLoadLevel(string name)
		{
			ScenesAsked.Add(name);
			foreach (GameObject root in RootObjects().Where(r => !r.keepOnLoad).ToList()) DestroyNow(root);
			if (SceneLoader != null && SceneLoader(name)) LoadedLevel = name;
			else Debug.Log("Scene asked for, not part of this program: " + name);
		}

		/// <summary>Runs one frame of the given game time.</summary>
		public static void Step(float dt = 1f / 30f)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			inFrame = true;
			try
			{
				List<MonoBehaviour> live = Objects().Where(g => g.activeInHierarchy).SelectMany(Behaviours).Where(b => b.enabled).ToList();
				foreach (MonoBehaviour mb in live)
					if (!mb.started && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
				foreach (MonoBehaviour mb in live)
					if (!mb.destroyed && mb.started && mb.gameObject.activeInHierarchy && mb.enabled) Send(mb, "Update");
				foreach (PendingInvoke i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
				{
					if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
					if (!i.target.destroyed) Send(i.target, i.method);
				}
				foreach (Coroutine c in coroutines.ToList())
					if (!c.done && Ready(c)) Advance(c);
				coroutines.RemoveAll(c => c.done);
				foreach (MonoBehaviour mb in live)
					if (!mb.destroyed && mb.started && mb.gameObject.activeInHierarchy && mb.enabled) Send(mb, "LateUpdate");
			}
			finally
			{
				inFrame = false;
				keysUp.Clear();
			}
			foreach (Object o in toDestroy.ToList()) DestroyNow(o);
			toDestroy.Clear();
			if (levelToLoad != null) { string l = levelToLoad; levelToLoad = null; DoLoadLevel(l); }
		}

		/// <summary>Runs the player loop for that much game time, waiting for network replies as they come.</summary>
		public static void Run(float gameSeconds, float dt = 0.1f)
		{
			for (float t = 0; t < gameSeconds - 1e-4f; t += dt)
			{
				WWW.WaitForPending(50);
				Step(Math.Min(dt, gameSeconds - t));
			}
		}

		/// <summary>Steps frames until the condition holds or the real time runs out; waits for network replies between frames.</summary>
		public static bool RunUntil(Func<bool> condition, float maxRealSeconds = 10f, float dt = 0.1f)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(maxRealSeconds);
			while (!condition())
			{
				if (DateTime.UtcNow > end) return false;
				WWW.WaitForPending(20);
				Step(dt);
			}
			return true;
		}

		/// <summary>Whether a WWW request is still awaiting its reply.</summary>
		public static bool NetworkBusy { get { return WWW.AnyPending(); } }

		public static void PressKey(KeyCode key) { keysUp.Add(key); }
		internal static bool KeyUp(KeyCode key) { return keysUp.Contains(key); }

		public static void SetApplicationPause(bool pause)
		{
			foreach (MonoBehaviour mb in Objects().SelectMany(Behaviours).ToList()) Send(mb, "OnApplicationPause", pause);
		}
		internal static void ApplicationQuit()
		{
			QuitRequested = true;
			foreach (MonoBehaviour mb in Objects().SelectMany(Behaviours).ToList()) Send(mb, "OnApplicationQuit");
		}

		/// <summary>Moves Time.realtimeSinceStartup on, so that a test need not wait for a real timeout.</summary>
		public static void SkipRealTime(float seconds) { Time.realtimeOffset += seconds; }

		/// <summary>Destroys every object and clears the loop's state (not PlayerPrefs).</summary>
		public static void Reset()
		{
			foreach (GameObject root in RootObjects().ToList()) DestroyNow(root);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			keysUp.Clear();
			levelToLoad = null;
			ScenesAsked.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			LoadedLevel = "";
			Time.time = 0;
		}
	}
}
