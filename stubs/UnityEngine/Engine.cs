// Stand-in for the Unity engine (UnityEngine): the frame loop (Engine, for the host and tests), scenes, Time, Input, coroutines, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Does the engine's part: scenes, frames, touches, the app's pause and quit.</summary>
	public static class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, double time)> destroys = new List<(Object, double)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> pendingAwakes = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static bool buildingPrefab;
		static int building;
		static bool inFrame;
		static string pendingScene;
		static System.Threading.Thread mainThread;

		public static string CurrentScene { get; private set; }
		public static bool HasQuit { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>Live objects, active or not.</summary>
		public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToArray();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>Application.LoadLevel: during a frame the load happens at the frame's end, as in Unity.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			if (inFrame) { pendingScene = name; return; }
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.keep) DestroyNow(g);
			CurrentScene = name;
			int first = objects.Count;
			BeginBuild();
			try
			{
				scenes[name]();
				List<GameObject> built = objects.Skip(first).ToList();
				// Unity restores such references from the saved scene; here, after the build,
				// public fields are filled by matching object names instead.
				Bind(built, built);
			}
			finally { EndBuild(); }
		}

		/// <summary>One frame: Starts, Updates, coroutines, OnGUI, due destroys, then the frame's input is cleared.</summary>
		public static void Step(float dt)
		{
			inFrame = true;
			mainThread = System.Threading.Thread.CurrentThread;
			try
			{
				frameCount++;
				// Any dt is taken as given here, while Unity caps deltaTime at
				// Time.maximumDeltaTime.
				Time.deltaTime = dt * Time.timeScale;
				Time.now += Time.deltaTime;
				RunStarts();
				Input.TouchColliders();
				// Only Update and, below, OnGUI are sent each frame, while Unity also calls
				// FixedUpdate and LateUpdate, which this stub never calls.
				foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Call(b, "Update");
				RunCoroutines();
				// OnGUI runs once per frame here, while Unity may call it several times a frame,
				// once for each GUI event.
				foreach (MonoBehaviour b in Behaviours()) if (Runs(b)) Call(b, "OnGUI");
				foreach (var d in destroys.ToArray())
					if (d.time <= Time.now + 1e-6) { destroys.Remove(d); DestroyNow(d.obj); }
			}
			finally { inFrame = false; }
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
			Input.Clear();
		}

		/// <summary>A touch at a screen point: Input.GetMouseButtonDown(0) is true for the next frame.</summary>
		public static void Tap(Vector2 screenPoint) => Input.Press(screenPoint);

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours()) if (b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnApplicationPause", paused);
		}

		/// <summary>As in Unity, only the thread that runs the frames may quit.</summary>
		public static void Quit()
		{
			if (mainThread != null && System.Threading.Thread.CurrentThread != mainThread) throw new InvalidOperationException("Quit can only be called from the main thread.");
			if (HasQuit) return;
			HasQuit = true;
			foreach (MonoBehaviour b in Behaviours()) if (b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnApplicationQuit");
		}

		/// <summary>For tests: every object goes at once (without callbacks); scenes, time, input and coroutines are cleared.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); scenes.Clear(); destroys.Clear(); coroutines.Clear(); pendingAwakes.Clear();
			building = 0; inFrame = false; pendingScene = null; CurrentScene = null; HasQuit = false; frameCount = 0; mainThread = null;
			Time.now = 0; Time.deltaTime = 0; Time.timeScale = 1f;
			Input.Clear();
			Resources.Clear();
		}

		/// <summary>Name binding over root's hierarchy: each null public field of type GameObject, a component or an array of them, on each MonoBehaviour, gets the objects named like the field (or their component of that type).</summary>
		public static void Bind(GameObject root)
		{
			var tree = new List<GameObject>();
			void Walk(Transform t) { tree.Add(t.gameObject); foreach (Transform c in t.children) Walk(c); }
			Walk(root.transform);
			Bind(tree, tree);
		}

		static void Bind(List<GameObject> owners, List<GameObject> candidates)
		{
			foreach (MonoBehaviour b in owners.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
				foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et)) continue;
					object cur = f.GetValue(b);
					if (cur is Array a ? a.Length > 0 : cur is Object o && o != null) continue;
					Object[] found = candidates.Where(g => g.name == f.Name && !g.destroyed)
						.Select(g => et == typeof(GameObject) ? g : (Object)g.GetComponent(et)).Where(x => x != null).ToArray();
					if (found.Length == 0) continue;
					if (!f.FieldType.IsArray) { f.SetValue(b, found[0]); continue; }
					Array arr = Array.CreateInstance(et, found.Length);
					Array.Copy(found, arr, found.Length);
					f.SetValue(b, arr);
				}
		}

		// Awakes wait while a scene or a prefab instance is being built.
		internal static void BeginBuild() => building++;
		internal static void EndBuild()
		{
			if (--building > 0) return;
			while (pendingAwakes.Count > 0)
			{
				MonoBehaviour[] list = pendingAwakes.ToArray();
				pendingAwakes.Clear();
				foreach (MonoBehaviour b in list) Wake(b);
			}
		}

		internal static void Added(MonoBehaviour b)
		{
			if (building > 0) { if (!pendingAwakes.Contains(b)) pendingAwakes.Add(b); }
			else Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			var list = new List<MonoBehaviour>();
			void Walk(GameObject g)
			{
				list.AddRange(g.components.OfType<MonoBehaviour>());
				foreach (Transform c in g.transform.children) if (c.gameObject.activeSelf) Walk(c.gameObject);
			}
			Walk(go);
			foreach (MonoBehaviour b in list)
			{
				if (nowActive) { if (!b.awoken) Added(b); }
				else StopCoroutines(b);
			}
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if (!ReferenceEquals(obj, null)) destroys.Add((obj, Time.now + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
				go.destroyed = go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				// Only OnDestroy is sent here, while Unity calls OnDisable on an enabled, active
				// behaviour just before it.
				if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour m) StopCoroutines(m);
			}
			else obj.destroyed = true;
		}

		static MonoBehaviour[] Behaviours() => objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		static bool Runs(MonoBehaviour b) => b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		static void RunStarts()
		{
			while (true)
			{
				MonoBehaviour[] due = Behaviours().Where(b => !b.started && Runs(b)).ToArray();
				if (due.Length == 0) return;
				foreach (MonoBehaviour b in due)
				{
					if (b.started || !Runs(b)) continue;
					b.started = true;
					if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			}
		}

		static MethodInfo Method(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && (args < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == args));
			return methods[(type, name, args)] = m;
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Calls the behaviour's message method (any visibility) if it has one.</summary>
		internal static object Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			return m == null ? null : Invoke(b, m, args);
		}

		/// <summary>SendMessage: a method of that name with no parameter or one (the value, converted when it must be).</summary>
		internal static bool Send(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = Method(b.GetType(), name, -1);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (value == null) args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (pt.IsInstanceOfType(value)) args[0] = value;
				else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) args[0] = Convert.ChangeType(value, pt, CultureInfo.InvariantCulture);
				else { Debug.LogError("SendMessage " + name + ": " + value.GetType().Name + " does not fit " + pt.Name); return true; }
			}
			Invoke(b, m, args);
			return true;
		}

		// Coroutines: null or a number waits a frame, WaitForSeconds scaled time, a Coroutine its end,
		// a CustomYieldInstruction while keepWaiting, an IEnumerator runs nested.
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (!b.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = b };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (c.owner == (object)b) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static void Advance(Coroutine c)
		{
			c.wait = null; c.until = 0; c.nextFrame = 0;
			while (!c.done && c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); break; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is CustomYieldInstruction cy) { if (cy.keepWaiting) { c.wait = cy; return; } continue; }
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is Coroutine other) { if (!other.done) { c.wait = other; return; } continue; }
				if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
				c.nextFrame = frameCount + 1;
				return;
			}
			if (c.done) return;
			Finish(c);
			foreach (Coroutine waiter in coroutines.ToArray())
				if (waiter.wait == c && Alive(waiter)) Advance(waiter);
		}

		static bool Alive(Coroutine c) => !c.owner.destroyed && c.owner.gameObject.activeInHierarchy;

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Alive(c)) { Finish(c); continue; }
				if (frameCount < c.nextFrame || Time.now + 1e-6 < c.until) continue;
				if (c.wait is CustomYieldInstruction cy && cy.keepWaiting) continue;
				if (c.wait is Coroutine o && !o.done) continue;
				Advance(c);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal double until;
		internal int nextFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount => Engine.frameCount;
	}

	/// <summary>The mouse (a touch): Engine.Tap presses it for one frame.</summary>
	public static class Input
	{
		static bool pressed;
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 can read true here, while Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
		internal static void Press(Vector2 p) { pressed = true; mousePosition = p; }
		internal static void Clear() => pressed = false;

		// A tap on an object with a collider sends it OnMouseUpAsButton, as Unity's mouse events do.
		internal static void TouchColliders()
		{
			if (!pressed || Camera.main == null) return;
			Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(mousePosition));
			// Only OnMouseUpAsButton is sent, on the same frame as the tap, while Unity also sends
			// OnMouseDown, OnMouseUp and the other mouse messages, and sends OnMouseUpAsButton on
			// release.
			if (hit != null) hit.gameObject.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
		/// <summary>
		/// The context object is ignored here, while Unity uses it to point at the object in the
		/// Editor console.
		/// </summary>
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Log("Warning: " + (message ?? "Null"));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Log("Error: " + (message ?? "Null"));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Log("Exception: " + exception);
	}
}
