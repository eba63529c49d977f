// Stand-in for the Unity 4 engine (UnityEngine): the player loop (host-facing Player), lifecycle dispatch, Time and Input.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// What the host program and the tests drive the engine with.
	public static class Player
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static double fixedAccumulator;
		internal static string pendingLevel;

		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build)
		{
			builders[name] = build;
		}

		// Replaces the scene at once: the old objects go (OnDestroy runs), the builder makes the new ones,
		// and Awake runs for them afterwards, in creation order.
		public static void LoadScene(string name)
		{
			Action build;
			if (name is null || !builders.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it");
				return;
			}
			foreach (Transform r in new List<Transform>(Engine.roots))
			{
				if (!r.gameObject.dontDestroy)
				{
					Engine.DestroyNow(r.gameObject);
				}
			}
			Application.loadedLevelName = name;
			Engine.BeginDefer();
			try
			{
				build();
			}
			finally
			{
				Engine.EndDefer();
			}
		}

		public static void Frame()
		{
			Engine.frame++;
			Input.BeginFrame();
			float dt = Time.FrameStep * Time.timeScale;
			foreach (Component c in Engine.Snapshot())
			{
				Engine.Runnable(c);
			}
			fixedAccumulator += dt;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				try
				{
					Engine.Dispatch("FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
				}
				finally
				{
					Time.inFixed = false;
				}
			}
			Time.time += dt;
			Engine.Dispatch("Update");
			foreach (Component c in Engine.Snapshot())
			{
				if (Engine.Runnable(c))
				{
					Engine.Guard(c, "Tick", () => c.Tick(dt));
				}
			}
			Engine.Dispatch("OnGUI");
			Engine.ProcessDestroyQueue();
			if (pendingLevel is not null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		// Runs frames until the given game time has passed (at least one frame). While time is frozen
		// (timeScale 0) the frames a running clock would have needed are run instead.
		public static void Wait(float seconds)
		{
			float target = Time.time + seconds;
			int frames = 0;
			int wallFrames = Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameStep - 1e-3));
			do
			{
				Frame();
				frames++;
			}
			while (Time.time < target - 1e-4f && !(Time.timeScale <= 0f && frames >= wallFrames) && frames < wallFrames * 100);
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (Transform r in new List<Transform>(Engine.roots))
			{
				Collect(r, all);
			}
			return all;
		}

		static void Collect(Transform t, List<GameObject> into)
		{
			if (t.destroyed)
			{
				return;
			}
			into.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray())
			{
				Collect(c, into);
			}
		}

		public static void Reset()
		{
			foreach (Transform r in new List<Transform>(Engine.roots))
			{
				Engine.DestroyNow(r.gameObject);
			}
			Engine.ResetState();
			fixedAccumulator = 0;
			pendingLevel = null;
			QuitRequested = false;
			Application.loadedLevelName = "";
			Time.time = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Input.Clear();
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
		}
	}

	// Engine internals: scene roots, Awake deferral, message dispatch and the destroy queue.
	internal static class Engine
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static bool BuildingAsset;
		internal static int frame;
		static int orderCounter;
		static int deferDepth;
		static List<Component> deferred = new List<Component>();
		static List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly object[] noArgs = new object[0];

		internal static int NextOrder() { return ++orderCounter; }

		internal static void ResetState()
		{
			deferDepth = 0;
			deferred.Clear();
			destroyQueue.Clear();
		}

		internal static void ComponentAdded(Component c)
		{
			c.addedFrame = frame;
			if (c.go.isAsset)
			{
				return;
			}
			if (deferDepth > 0)
			{
				deferred.Add(c);
			}
			else if (c.go.activeInHierarchy)
			{
				DoAwake(c);
			}
		}

		internal static void BeginDefer() { deferDepth++; }

		internal static void EndDefer()
		{
			if (--deferDepth > 0)
			{
				return;
			}
			List<Component> list = deferred;
			deferred = new List<Component>();
			foreach (Component c in list)
			{
				if (!c.destroyed && !c.awoken && c.go.activeInHierarchy)
				{
					DoAwake(c);
				}
			}
		}

		// An object became active in the hierarchy: wake whatever in it has not been woken yet.
		internal static void AwakeTree(GameObject go)
		{
			if (go.isAsset || !go.activeFlag || go.destroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (!c.awoken && !c.destroyed)
				{
					if (deferDepth > 0)
					{
						deferred.Add(c);
					}
					else
					{
						DoAwake(c);
					}
				}
			}
			foreach (Transform ch in go.transform.children.ToArray())
			{
				AwakeTree(ch.gameObject);
			}
		}

		static void DoAwake(Component c)
		{
			c.awoken = true;
			Guard(c, "Awake", c.OnAwake);
			Call(c, "Awake");
		}

		// Components of live scene objects, depth first, Transforms left out.
		internal static List<Component> Snapshot()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in Player.SceneObjects())
			{
				foreach (Component c in go.components)
				{
					if (!(c is Transform))
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		// True when the component takes part in this frame; runs Start first if it is due.
		internal static bool Runnable(Component c)
		{
			if (c.destroyed || !c.awoken || c.addedFrame >= frame || !c.IsEnabled || !c.go.activeInHierarchy)
			{
				return false;
			}
			if (!c.started)
			{
				c.started = true;
				Call(c, "Start");
			}
			return !c.destroyed;
		}

		internal static void Dispatch(string message)
		{
			foreach (Component c in Snapshot())
			{
				if (Find(c.GetType(), message, 0) is not null && Runnable(c))
				{
					Call(c, message);
				}
			}
		}

		// Finds a message method by name at any access level, most derived declaration first.
		internal static MethodInfo Find(Type type, string name, int argc)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name + "/" + argc), out found))
			{
				return found;
			}
			// Only scripts receive messages; the built-in components never do.
			for (Type t = type; typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(MonoBehaviour) && found is null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			methods[(type, name + "/" + argc)] = found;
			return found;
		}

		internal static bool Call(Component c, string name, params object[] args)
		{
			MethodInfo m = Find(c.GetType(), name, args.Length);
			if (m is null)
			{
				return false;
			}
			Guard(c, name, () => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? noArgs : args, null));
			return true;
		}

		// Like Unity, an exception in a script is logged and the loop goes on.
		internal static void Guard(Component c, string what, Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				string trace = e.StackTrace ?? "";
				int nl = trace.IndexOf('\n');
				Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + c.GetType().Name + "." + what + " on '" + c.name + "') " + (nl > 0 ? trace.Substring(0, nl) : trace).Trim());
			}
		}

		internal static void SendMessage(GameObject go, string name)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed)
				{
					continue;
				}
				if (Call(c, name))
				{
					received = true;
				}
				else
				{
					MethodInfo m = Find(c.GetType(), name, 1);
					if (m is not null)
					{
						Type p = m.GetParameters()[0].ParameterType;
						Call(c, name, p.IsValueType ? Activator.CreateInstance(p) : null);
						received = true;
					}
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + name + " has no receiver on '" + go.name + "'");
			}
		}

		internal static void QueueDestroy(Object o)
		{
			if (!destroyQueue.Contains(o))
			{
				destroyQueue.Add(o);
			}
		}

		internal static void ProcessDestroyQueue()
		{
			while (destroyQueue.Count > 0)
			{
				List<Object> list = destroyQueue;
				destroyQueue = new List<Object>();
				foreach (Object o in list)
				{
					DestroyNow(o);
				}
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsDead(o))
			{
				return;
			}
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if ((go ?? comp?.go)?.isAsset == true)
			{
				Debug.LogError("Destroying assets is not permitted");
				return;
			}
			if (go is not null)
			{
				Transform t = go.transform;
				KillTree(go);
				if (t.parentT is not null)
				{
					t.parentT.children.Remove(t);
				}
				else
				{
					roots.Remove(t);
				}
			}
			else if (comp is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed");
			}
			else if (comp is not null)
			{
				KillComponent(comp);
				comp.go.components.Remove(comp);
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void KillTree(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components.ToArray())
			{
				KillComponent(c);
			}
			foreach (Transform ch in go.transform.children.ToArray())
			{
				KillTree(ch.gameObject);
			}
		}

		static void KillComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (c.awoken)
			{
				Call(c, "OnDestroy");
			}
			c.destroyed = true;
			c.OnRemoved();
		}
	}

	public static class Time
	{
		internal const float FrameStep = 1f / 30f;
		internal static bool inFixed;
		static float fixedStep = 0.02f;

		public static float time { get; internal set; }

		// Inside FixedUpdate this is the fixed step, as in Unity.
		public static float deltaTime { get { return inFixed ? fixedStep : FrameStep * timeScale; } }

		public static float fixedDeltaTime
		{
			get { return fixedStep; }
			set { fixedStep = value; }
		}

		public static float timeScale { get; set; } = 1f;

		public static float unscaledDeltaTime { get { return FrameStep; } }

		public static int frameCount { get { return Engine.frame; } }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Home = 278,
		End = 279,
		Menu = 319
	}

	// Input as the host sets it; Down/Up edges are worked out when a frame starts.
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), was = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mouse = new bool[3], mouseWas = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }

		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
		}

		public static void SetMouseButton(int button, bool isDown) { mouse[button] = isDown; }
		public static void SetMousePosition(Vector3 p) { mousePosition = p; }
		public static void SetAcceleration(Vector3 a) { acceleration = a; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in held)
			{
				if (!was.Contains(k))
				{
					down.Add(k);
				}
			}
			foreach (KeyCode k in was)
			{
				if (!held.Contains(k))
				{
					up.Add(k);
				}
			}
			was.Clear();
			was.UnionWith(held);
			for (int i = 0; i < 3; i++)
			{
				mouseDown[i] = mouse[i] && !mouseWas[i];
				mouseUp[i] = !mouse[i] && mouseWas[i];
				mouseWas[i] = mouse[i];
			}
		}

		internal static void Clear()
		{
			held.Clear();
			was.Clear();
			down.Clear();
			up.Clear();
			for (int i = 0; i < 3; i++)
			{
				mouse[i] = mouseWas[i] = mouseDown[i] = mouseUp[i] = false;
			}
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}
	}
}
