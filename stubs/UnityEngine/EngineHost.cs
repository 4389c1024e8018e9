// Stand-in for the Unity engine (UnityEngine): EngineHost, the host-side controls (not Unity API): the scenes the
// host registers, the frame loop that calls the scripts' messages, input, prefs file, what the game asked of the app.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		// Receives print/Debug output, scene loads, Quit/OpenURL lines.
		public static Action<string> Output;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static string pendingLoad;
		static List<KeyCode> nextHeld = new List<KeyCode>();
		static readonly Dictionary<string, float> nextAxes = new Dictionary<string, float>();

		// Every live GameObject, in creation order.
		public static IEnumerable<GameObject> AllObjects { get { return objects; } }

		public static string CurrentScene { get; private set; }

		// Set when Application.LoadLevel asked for a scene that was not registered.
		public static string MissingScene { get; private set; }

		// The PlayerPrefs file (Save writes it, first use reads it).
		public static string PrefsPath { get; set; }

		public static List<string> OpenedUrls { get; } = new List<string>();

		public static bool QuitRequested { get; internal set; }

		internal static void Say(string line)
		{
			Output?.Invoke(line);
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Destroys every object, then builds the scene (or, with no builder of that name, sets MissingScene).
		public static void LoadScene(string name)
		{
			Say("[scene] loading " + name);
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					Object.DestroyNow(go);
			pendingDestroys.Clear();
			pendingLoad = null;
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				MissingScene = name;
				return;
			}
			MissingScene = null;
			CurrentScene = name;
			build();
		}

		// A fresh world for tests: no objects, time 0, timeScale 1, Random seeded alike, input cleared, PlayerPrefs emptied (the prefs
		// file is read again on first use), Output null.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					Object.DestroyNow(go);
			pendingDestroys.Clear();
			pendingLoad = CurrentScene = MissingScene = null;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Random.rng = new System.Random(0);
			Input.held.Clear();
			Input.heldBefore.Clear();
			Input.axes.Clear();
			nextHeld.Clear();
			nextAxes.Clear();
			Event.current = null;
			GUI.pressed = GUI.dragged = null;
			GUI.labels.Clear();
			GUI.lastLabels.Clear();
			PlayerPrefs.Values = null;
			Screen.lockCursor = false;
			OpenedUrls.Clear();
			QuitRequested = false;
			Output = null;
		}

		// The keys (and mouse buttons) held from the next frame on.
		public static void Hold(params KeyCode[] keys)
		{
			nextHeld = new List<KeyCode>(keys);
		}

		// An axis value ("Mouse X", "Mouse Y", "WeaponScroll", ...) from the next frame on.
		public static void SetAxis(string name, float value)
		{
			nextAxes[name] = value;
		}

		// An IMGUI button click: GUI.Button with this label returns true once during the next frame's OnGUI.
		public static void PressGuiButton(string label)
		{
			GUI.pressed = label;
		}

		// An IMGUI slider dragged: the one beside that label takes the value during the next frame's OnGUI.
		public static void DragGuiSlider(string label, float value)
		{
			GUI.dragged = label;
			GUI.draggedTo = value;
		}

		// Frames for that much game time; stops early once MissingScene is set.
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && MissingScene == null; i--)
				Step();
		}

		// One frame: input, Start, FixedUpdate and physics, Update, the engine's own components, OnGUI, destroys,
		// then a scene load the game asked for.
		public static void Step()
		{
			Time.realtimeSinceStartup += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.heldBefore = Input.held;
			Input.held = new List<KeyCode>(nextHeld);
			foreach (KeyValuePair<string, float> axis in nextAxes)
				Input.axes[axis.Key] = axis.Value;
			Event.current = Event.ForFrame();

			bool startedAny = true;
			while (startedAny)
			{
				startedAny = false;
				foreach (MonoBehaviour mb in Live<MonoBehaviour>())
					if (!mb.started && IsLive(mb))
					{
						mb.started = startedAny = true;
						Call(mb, "Start", null);
					}
			}
			if (Time.deltaTime > 0f)
			{
				Send("FixedUpdate");
				Physics.StepInternal(Time.deltaTime);
			}
			Send("Update");
			foreach (Component c in Live<Component>())
				if (IsLive(c))
					c.EngineTick(Time.deltaTime);
			Send("OnGUI");
			if (GUI.pressed != null)
				Say("[host] no button \"" + GUI.pressed + "\"");
			if (GUI.dragged != null)
				Say("[host] no slider \"" + GUI.dragged + "\"");
			GUI.pressed = GUI.dragged = null;
			GUI.lastLabels = GUI.labels;
			GUI.labels = new Dictionary<string, float>();
			foreach (Camera cam in Live<Camera>())
				if (IsLive(cam))
					Render(cam);

			foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
				if (pending.Value <= Time.time)
				{
					pendingDestroys.Remove(pending);
					Object.DestroyNow(pending.Key);
				}
			if (pendingLoad != null)
				LoadScene(pendingLoad);
		}

		// A camera's render: OnPreRender, then OnRenderImage from its image to the screen (null), on its object's scripts.
		static void Render(Camera cam)
		{
			SendMessageInternal(cam.gameObject, "OnPreRender", null);
			foreach (MonoBehaviour mb in cam.gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null)
					InvokeScript(m, mb, new object[] { cam.image, null });
			}
		}

		// The components of type T of the active objects at this moment, in creation order.
		internal static List<T> Live<T>()
		{
			var found = new List<T>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					found.AddRange(go.GetComponents<T>());
			return found;
		}

		// Still there, on an active object and enabled (if it can be disabled).
		static bool IsLive(Component c)
		{
			return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
		}

		// A message to every started, live script.
		static void Send(string method)
		{
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				if (mb.started && IsLive(mb))
					Call(mb, method, null);
		}

		// Calls the message on every enabled script of an active object, with the argument if the method takes one.
		internal static void SendMessageInternal(GameObject go, string method, object arg)
		{
			foreach (Component c in go.Components.ToArray())
				if (c is MonoBehaviour mb && IsLive(mb))
					Call(mb, method, arg);
		}

		// Calls a message method by name (public or not, declared on the script's class or a base) if the script has it. An
		// exception is printed, as Unity's console does, and the frame goes on.
		internal static void Call(MonoBehaviour mb, string method, object arg)
		{
			var key = Tuple.Create(mb.GetType(), method);
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (candidate.Name == method && candidate.GetParameters().Length <= 1 && (m == null || candidate.GetParameters().Length == 1))
							m = candidate;
				messages[key] = m;
			}
			if (m != null)
				InvokeScript(m, mb, m.GetParameters().Length == 0 ? null : new[] { arg });
		}

		// Calls a script's method (a message, or the handler a UI click calls); an exception is printed: its type, message and
		// stack.
		public static void InvokeScript(MethodInfo m, object target, object[] args)
		{
			try
			{
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Say(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}
	}
}
