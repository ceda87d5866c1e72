// Stand-in for Unity's player loop: Engine.Step runs one frame (Start, Update, FixedUpdate and physics, coroutines,
// InvokeRepeating, LateUpdate, OnGUI, pending Destroy and Application.LoadLevel). Also Time, Application, Debug,
// Coroutine and WaitForSeconds. The host and the tests drive it; scenes are registered by name in Application.scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
		public static int frameCount;
	}

	public static class Debug
	{
		public static readonly List<string> logged = new List<string>();
		public static Action<string> onLog;
		public static void Log(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			logged.Add(text);
			if (onLog != null) onLog(text);
		}
	}

	public static class Application
	{
		public static bool runInBackground;
		public static int targetFrameRate;
		public static string loadedLevelName = string.Empty;
		internal static string pendingLevel;
		// Scene builders by name, registered by the host: each creates the scene's objects.
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static void LoadLevel(string name) { pendingLevel = name; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which opens the URL in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal float resumeAt;
		internal object waitingOn;
		internal int steppedFrame = -1;
		internal bool done;
	}

	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static bool building;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		// Run once per frame after FixedUpdate and physics by the stand-ins that deliver outside events (Photon's message
		// queue), so that no FixedUpdate runs between a callback and the level load that it asks for, as in Unity.
		public static Action afterFixedUpdate;

		class Timer { public MonoBehaviour owner; public string method; public float at, rate; }

		// Builds a scene or prefab: objects made inside get their Awake once all their fields are set, as when Unity loads them.
		public static void Build(Action make)
		{
			int first = objects.Count;
			building = true;
			try { make(); } finally { building = false; }
			foreach (GameObject g in objects.GetRange(first, objects.Count - first))
				if (!g.isPrefab && g.transform.parent == null) g.AwakeTree();
		}

		// Keeps an object (built inside Build) out of the scene as a prefab for Instantiate and PhotonNetwork.Instantiate.
		public static GameObject RegisterPrefab(GameObject prefab)
		{
			prefabs[prefab.name] = prefab;
			RemoveTree(prefab);
			return prefab;
		}
		static void RemoveTree(GameObject g)
		{
			g.isPrefab = true;
			objects.Remove(g);
			foreach (Transform c in g.transform.children) RemoveTree(c.gameObject);
		}

		// Back to the start of the program: no objects, time zero, no keys held, empty PlayerPrefs and logs.
		public static void Reset()
		{
			ClearScene();
			Time.time = 0; Time.frameCount = 0; Time.timeScale = 1;
			Application.pendingLevel = null;
			PlayerPrefs.values.Clear(); Debug.logged.Clear(); AudioSource.heard.Clear();
			Input.Reset();
			Screen.SetResolution(1280, 720, false);
			GUI.Type(string.Empty);
		}

		public static void LoadScene(string name)
		{
			if (!Application.scenes.ContainsKey(name)) { Debug.Log("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			ClearScene();
			Application.loadedLevelName = name;
			Build(Application.scenes[name]);
		}

		static void ClearScene()
		{
			foreach (GameObject g in objects.ToArray()) Kill(g);
			objects.Clear(); coroutines.Clear(); timers.Clear(); toDestroy.Clear();
		}

		public static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			methods[key] = found;
			return found;
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && Runs((MonoBehaviour)c)) all.Add((MonoBehaviour)c);
			return all;
		}
		static void Each(List<MonoBehaviour> all, string message)
		{
			foreach (MonoBehaviour b in all) if (Runs(b)) b.Message(message);
		}

		// One frame of dt seconds of game time.
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			// fixedDeltaTime is overwritten here each frame with that frame's scaled deltaTime,
			// replacing its 0.02 default; in Unity it is a fixed setting that the engine does not
			// change from frame to frame.
			Time.fixedDeltaTime = Time.deltaTime;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour b in all) if (Runs(b) && !b.started) { b.started = true; b.Message("Start"); }
			Each(all, "Update");
			Animation.FireEvents();
			// FixedUpdate and the physics step run exactly once per frame here, after Update, over
			// the frame's whole deltaTime; in Unity they run zero or more times per frame, before
			// Update, in steps of fixedDeltaTime.
			Each(all, "FixedUpdate");
			Physics.Simulate(Time.deltaTime);
			if (afterFixedUpdate != null) afterFixedUpdate();
			foreach (Coroutine c in coroutines.ToArray()) if (c.steppedFrame != Time.frameCount) Advance(c);
			coroutines.RemoveAll(c => c.done);
			foreach (Timer t in timers.ToArray())
			{
				if (t.owner.destroyed) { timers.Remove(t); continue; }
				if (Time.time < t.at) continue;
				t.at += t.rate;
				if (Runs(t.owner)) t.owner.Message(t.method);
			}
			Each(Behaviours(), "LateUpdate");
			GUI.BeginFrame();
			Each(Behaviours(), "OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
				if (d.Value <= Time.time) { toDestroy.Remove(d); Kill(d.Key); }
			if (Application.pendingLevel != null)
			{
				string level = Application.pendingLevel;
				Application.pendingLevel = null;
				LoadScene(level);
			}
		}

		public static void Run(int frames, float dt = 1f / 30)
		{
			for (int i = 0; i < frames; i++) Step(dt);
		}

		internal static void ScheduleDestroy(Object obj, float at) { toDestroy.Add(new KeyValuePair<Object, float>(obj, at)); }
		static void Kill(Object obj)
		{
			if (obj.destroyed) return;
			GameObject g = obj as GameObject;
			if ((object)g == null)
			{
				Component c = (Component)obj;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			objects.Remove(g);
			coroutines.RemoveAll(c => c.owner.gameObject == g);
		}

		internal static void StopCoroutinesIn(GameObject g)
		{
			coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
			foreach (Component c in g.components) if (c is MonoBehaviour) ((MonoBehaviour)c).enabledCalled = false;
			foreach (Transform child in g.transform.children) StopCoroutinesIn(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.owner = owner; c.methodName = methodName;
			c.stack.Push(routine);
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}
		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in coroutines) if (c.owner == owner && c.methodName == methodName) c.done = true;
			coroutines.RemoveAll(c => c.done);
		}
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			Timer t = new Timer();
			t.owner = owner; t.method = method; t.at = Time.time + time; t.rate = rate;
			timers.Add(t);
		}

		// Runs a coroutine until its next yield that waits.
		static void Advance(Coroutine c)
		{
			c.steppedFrame = Time.frameCount;
			while (!c.done)
			{
				if (c.owner.destroyed) { c.done = true; return; }
				if (c.waitingOn is Coroutine && !((Coroutine)c.waitingOn).done) return;
				if (c.waitingOn == null && Time.time < c.resumeAt) return;
				c.waitingOn = null;
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.Log("Exception in coroutine of " + c.owner.GetType().Name + ": " + e); c.done = true; return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object current = top.Current;
				if (current is WaitForSeconds) { c.resumeAt = Time.time + ((WaitForSeconds)current).seconds; return; }
				if (current is IEnumerator) { c.stack.Push((IEnumerator)current); continue; }
				if (current is Coroutine) { c.waitingOn = current; continue; }
				return;
			}
		}
	}
}
