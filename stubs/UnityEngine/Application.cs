// Stand-in for the Unity engine (UnityEngine): Application (scene loads, quit, links: passed to the host),
// Debug (lines to the host's output), Screen (a 1920x1080 screen) and the ExecuteInEditMode attribute.
using System;

namespace UnityEngine
{
	public static class Application
	{
		// The scene is loaded at the end of the frame.
		public static void LoadLevel(string name)
		{
			EngineHost.pendingLoad = name;
		}

		// Unity writes the prefs as the application quits.
		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			EngineHost.Say("[app] quit");
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
			EngineHost.Say("[app] open " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Say(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			EngineHost.Say("[warning] " + message);
		}

		// Pauses the editor in Unity; here a line.
		public static void Break()
		{
			EngineHost.Say("[debug] break");
		}
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }

		public static int height { get { return 1080; } }

		public static bool lockCursor { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
