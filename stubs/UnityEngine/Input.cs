// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse buttons and axes as the host holds them each
// frame), KeyCode, and Event (the key or mouse button that went down this frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static List<KeyCode> held = new List<KeyCode>(), heldBefore = new List<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool anyKeyDown { get { return held.Exists(k => !heldBefore.Contains(k)); } }
	}

	public class Event
	{
		public static Event current { get; internal set; }

		public bool isKey { get; internal set; }

		public bool isMouse { get; internal set; }

		public KeyCode keyCode { get; internal set; }

		public int button { get; internal set; }

		// The frame's event: the first key or mouse button that went down, else an event of neither kind.
		internal static Event ForFrame()
		{
			KeyCode key = Input.held.Find(k => !Input.heldBefore.Contains(k));
			Event e = new Event();
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
			{
				e.isMouse = true;
				e.button = key - KeyCode.Mouse0;
			}
			else if (key != KeyCode.None)
			{
				e.isKey = true;
				e.keyCode = key;
			}
			return e;
		}
	}

	// Unity's key codes (same names and numbers): letters, digits, common keys and mouse buttons.
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		CapsLock = 301, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
