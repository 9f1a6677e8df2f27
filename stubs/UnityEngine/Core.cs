// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, behaviours and
// coroutines, with only the members that the game's scripts and the Player call. Engine (below)
// is the part of Unity that a host drives: it builds the levels that the host registers, runs
// frames on a simulated clock and passes input. Unity does not run here; this is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum Space { World }

	public class Object
	{
		public string name;
		internal bool destroyed;
		/// <summary>
		/// Only this conversion sees destruction: there is no == overload, so a destroyed object
		/// still compares unequal to null, unlike Unity, where it compares equal.
		/// </summary>
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keep = true;
		}
	}

	public class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		/// <summary>
		/// No Awake runs here; the next Frame awakes the new behaviour, unlike Unity, whose
		/// AddComponent calls Awake at once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c)); }
		internal List<Component> Components { get { return components; } }

		public static GameObject Find(string name)
		{
			// Matches the whole name only, unlike Unity, which also accepts a path with slashes.
			return Engine.objects.Find(o => o.name == name && !o.destroyed && o.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray()) {
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}
		public Transform parent
		{
			get { return parentTransform; }
			set { if (parentTransform != null) parentTransform.children.Remove(this); parentTransform = value; if (value != null) value.children.Add(this); }
		}
		public int childCount { get { return children.Count; } }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			rotation = Quaternion.Euler(eulers.x, eulers.y, eulers.z) * rotation;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int startFrame;
		internal object waitingOn;
		internal float resumeAt;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = this, routine = routine, startFrame = Engine.frameCount };
			if (Engine.Step(co)) Engine.coroutines.Add(co);
			return co;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public static class Engine
	{
		public const float step = 1f / 60;
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frameCount;
		internal static string pendingLevel;
		public static bool quit;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static IEnumerable<GameObject> Objects { get { return objects.FindAll(o => !o.destroyed); } }

		// starts the game afresh at a level, on a clock at zero
		public static void Start(string level)
		{
			foreach (GameObject o in objects) o.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			frameCount = 0;
			quit = false;
			Time.time = 0;
			Load(level);
		}

		static void Load(string level)
		{
			foreach (GameObject o in objects.ToArray())
				if (!o.keep) { o.destroyed = true; objects.Remove(o); }
			coroutines.RemoveAll(c => c.owner.gameObject.destroyed);
			Application.loadedLevelName = level;
			Time.levelLoadTime = Time.time;
			int first = objects.Count;
			levels[level]();
			foreach (GameObject o in objects.GetRange(first, objects.Count - first)) if (o.activeInHierarchy) Awake(o);
		}

		static void Awake(GameObject o)
		{
			foreach (Component c in o.Components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			}
		}

		static IEnumerable<MonoBehaviour> Live(bool enabledOnly)
		{
			foreach (GameObject o in objects.ToArray())
				if (!o.destroyed && o.activeInHierarchy)
					foreach (Component c in o.Components.ToArray()) {
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && (b.enabled || !enabledOnly)) yield return b;
					}
		}

		static void Call(MonoBehaviour b, string name, params object[] args)
		{
			string key = b.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = m;
			}
			if (m == null) return;
			try {
				object r = m.Invoke(b, args.Length == 0 ? null : args);
				if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
			}
		}

		// runs a coroutine to its next yield; false once it has ended
		internal static bool Step(Coroutine co)
		{
			try {
				if (!co.routine.MoveNext()) return false;
			} catch (Exception e) {
				Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				return false;
			}
			co.waitingOn = co.routine.Current;
			WaitForSeconds w = co.waitingOn as WaitForSeconds;
			if (w != null) co.resumeAt = Time.time + w.seconds;
			return true;
		}

		public static void Frame()
		{
			frameCount++;
			Time.time += step;
			foreach (MonoBehaviour b in Live(false)) if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			foreach (MonoBehaviour b in Live(true)) if (!b.started) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in Live(true)) Call(b, "Update");
			foreach (Coroutine co in coroutines.ToArray()) {
				// A coroutine on an inactive object is skipped and resumes when the object is
				// active again, unlike Unity, which stops coroutines when their object is
				// deactivated.
				if (co.startFrame == frameCount || co.owner.gameObject.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
				if (co.waitingOn is WaitForSeconds && Time.time < co.resumeAt) continue;
				if (co.waitingOn is Coroutine && coroutines.Contains((Coroutine)co.waitingOn)) continue;
				if (!Step(co)) coroutines.Remove(co);
			}
			foreach (MonoBehaviour b in Live(true)) Call(b, "LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per behaviour per frame, unlike Unity, which calls it for each GUI
			// event, such as layout and repaint.
			foreach (MonoBehaviour b in Live(true)) { GUI.BeginOnGUI(); Call(b, "OnGUI"); }
			Input.EndFrame();
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; Load(level); }
			if (Application.quitRequested) Quit();
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / step); i > 0 && !quit; i--) Frame();
		}

		// the window closes: every behaviour hears OnApplicationQuit, and may cancel and quit itself
		public static void Quit()
		{
			Application.quitRequested = false;
			Application.quitCancelled = false;
			foreach (MonoBehaviour b in Live(false)) Call(b, "OnApplicationQuit");
			if (!Application.quitCancelled || Application.quitRequested) quit = true;
			Application.quitRequested = false;
		}

		// the mouse enters or leaves an object, as Unity's ray would find it
		public static void Send(string objectName, string message)
		{
			GameObject o = GameObject.Find(objectName);
			if (o != null) foreach (Component c in o.Components.ToArray()) if (c is MonoBehaviour) Call((MonoBehaviour)c, message);
		}
	}
}
