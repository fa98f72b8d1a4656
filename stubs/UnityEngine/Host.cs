// Stand-in for the Unity engine: the host core (scenes, prefabs, frame loop, lifecycle messages), Time and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
		internal static bool buildingPrefab;
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Behaviour> startQueue = new List<Behaviour>();
		static readonly List<Behaviour> deferred = new List<Behaviour>();
		static int deferDepth, frame;
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabMakers = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static string pendingScene;

		public static bool QuitRequested { get; internal set; }
		public static IReadOnlyList<string> SceneNames => sceneNames;

		static partial void ResetDevices();
		static partial void BeginFrameDevices();

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); startQueue.Clear(); deferred.Clear(); coroutines.Clear();
			pendingDestroys.Clear(); timedDestroys.Clear(); prefabs.Clear();
			colliders.Clear(); bodies.Clear(); contacts.Clear();
			deferDepth = frame = 0;
			buildingPrefab = QuitRequested = false;
			pendingScene = null;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			ResetDevices();
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneNames.Add(name);
			scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Func<GameObject> make)
		{
			prefabMakers[path] = make;
			prefabs.Remove(path);
		}

		internal static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject g)) return g;
			if (!prefabMakers.TryGetValue(path, out Func<GameObject> make)) return null;
			buildingPrefab = true;
			try { g = make(); }
			finally { buildingPrefab = false; }
			return prefabs[path] = g;
		}

		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
			int index = sceneNames.IndexOf(name);
			deferDepth++;
			try { build(); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
			finally { deferDepth--; }
			FlushDeferred();
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnLevelWasLoaded", index);
		}

		public static void Step(float dt = 1f / 30f)
		{
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
			for (int i = 0; i < startQueue.Count; i++)
			{
				var b = startQueue[i];
				b.startQueued = false;
				if (b.destroyed || !b.enabledState || b.started) continue;
				b.started = true;
				Call(b, "Start");
			}
			startQueue.Clear();
			BeginFrameDevices();
			Broadcast("Update");
			RunCoroutines(false);
			// Physics runs here after Update and the yield-null coroutines, while Unity runs its
			// fixed physics step before Update.
			PhysicsStep();
			// OnGUI is called once per frame here, while Unity calls it once per GUI event,
			// usually several times a frame.
			Broadcast("OnGUI");
			RunCoroutines(true);
			foreach (var (obj, at) in timedDestroys.Where(d => d.at <= Time.time).ToArray())
			{
				timedDestroys.Remove((obj, at));
				Object.Destroy(obj);
			}
			var dead = pendingDestroys.ToArray();
			pendingDestroys.Clear();
			foreach (var o in dead) DestroyNow(o);
			if (QuitRequested) Quit();
		}

		// The player quits: the scene ends as on quit, every live object gets OnDisable and OnDestroy.
		public static void Quit()
		{
			// No OnApplicationQuit message is sent, unlike Unity, which sends it before tearing
			// the scene down.
			QuitRequested = true;
			foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
		}

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (int n = (int)Math.Ceiling(seconds / dt - 1e-4); n > 0; n--) Step(dt);
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 1f / 30f)
		{
			for (int n = (int)Math.Ceiling(maxSeconds / dt - 1e-4); ; n--)
			{
				if (condition()) return true;
				if (n <= 0) return false;
				Step(dt);
			}
		}

		static void Broadcast(string message)
		{
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed && b.started && b.enabledState) Call(b, message);
		}

		internal static void Added(Component c)
		{
			if (!c.gameObject.inScene) return;
			if (c is Collider col) colliders.Add(col);
			if (c is Rigidbody rb) bodies.Add(rb);
			if (c is Behaviour b) { behaviours.Add(b); Refresh(b); }
		}

		internal static void Refresh(Behaviour b)
		{
			var go = b.gameObject;
			if (b.destroyed || go == null || !go.inScene) return;
			if (deferDepth > 0 && !b.awoken) { if (!deferred.Contains(b)) deferred.Add(b); return; }
			bool active = go.activeInHierarchy;
			if (!active && b is MonoBehaviour m) StopCoroutines(m, null, null);
			if (active && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
				if (b.destroyed) return;
				active = go.activeInHierarchy;
			}
			bool on = active && b.enabled;
			if (on == b.enabledState) return;
			b.enabledState = on;
			Call(b, on ? "OnEnable" : "OnDisable");
			if (on && !b.started && !b.startQueued) { b.startQueued = true; startQueue.Add(b); }
		}

		internal static void RefreshTree(GameObject g)
		{
			foreach (var b in g.GetComponentsInChildren<Behaviour>(true)) Refresh(b);
		}

		static void FlushDeferred()
		{
			if (deferDepth > 0) return;
			while (deferred.Count > 0)
			{
				var b = deferred[0];
				deferred.RemoveAt(0);
				Refresh(b);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject g)
			{
				var all = g.GetComponentsInChildren<Component>(true);
				foreach (var b in all.OfType<Behaviour>()) if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
				foreach (var c in all) Kill(c);
				foreach (var t in all.OfType<Transform>()) { t.gameObject.destroyed = true; objects.Remove(t.gameObject); }
				g.transform.Detach();
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c)
			{
				if (c is Behaviour b && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
				Kill(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				Call(o, "OnDisable");
				Call(o, "OnDestroy");
				o.destroyed = true;
			}
		}

		static void Kill(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
				if (b is MonoBehaviour m) StopCoroutines(m, null, null);
			}
			c.destroyed = true;
		}

		static MethodInfo Method(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
			{
				var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
				m = found.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? found.FirstOrDefault();
			}
			return methods[(type, name, withArg)] = m;
		}

		internal static bool Call(object target, string name, object arg = null)
		{
			MethodInfo m = Method(target.GetType(), name, arg != null);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
				// A coroutine is started for any message whose method returns an enumerator,
				// Update included, while Unity rejects Update as a coroutine.
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.components.ToArray()) if (!c.destroyed) any |= Call(c, name, value);
			return any;
		}

		internal static GameObject CloneObject(GameObject g)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			GameObject copy;
			bool prefab = buildingPrefab;
			deferDepth++;
			buildingPrefab = false;
			try
			{
				copy = CopyTree(g, map, pairs);
				copy.name = g.name + "(Clone)";
				foreach (var (from, to) in pairs) CopyFields(from, to, map);
			}
			finally { deferDepth--; buildingPrefab = prefab; }
			FlushDeferred();
			return copy;
		}

		static GameObject CopyTree(GameObject g, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var copy = new GameObject(g.name) { active = g.activeSelf };
			map[g] = copy;
			if (g.transform.GetType() != typeof(Transform)) copy.AddComponent(g.transform.GetType());
			copy.transform.CopyLocal(g.transform);
			map[g.transform] = copy.transform;
			foreach (var c in g.components.Skip(1))
			{
				var n = copy.AddComponent(c.GetType());
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform child in g.transform) CopyTree(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
			return copy;
		}

		static readonly Assembly engine = typeof(Object).Assembly;

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (t.Assembly != engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
				}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == engine)
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			// A null field stays null in the copy, where Unity's serializer gives a serializable
			// class field a fresh instance.
			if (v == null || v is string || v.GetType().IsValueType || depth > 7) return v;
			Type t = v.GetType();
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in l) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (!Serializable(t) || t.IsGenericType || v is Delegate || t.Assembly == engine || t.GetConstructor(Type.EmptyTypes) == null) return v;
			object n = Activator.CreateInstance(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}

	/// <summary>
	/// Only four members, while Unity's Time also has frameCount, fixedDeltaTime, unscaledDeltaTime
	/// and more.
	/// </summary>
	public class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Advances by the unscaled step length in Step, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}
}

namespace UnityEngine.SceneManagement
{
	public class SceneManager
	{
		/// <summary>
		/// Only the by-name overload, while Unity also loads by build index and takes a load mode.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			if (!Host.SceneNames.Contains(sceneName)) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			else Host.pendingScene = sceneName;
		}
	}
}
