// Stands in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn; a button is clicked only when
// the host presses its label (EngineHost.PressGuiButton), a slider moves only when the host drags the one beside a label
// (EngineHost.DragGuiSlider); the colour and skin hold what the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle(), label = new GUIStyle();
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();

		public static void Box(Rect position, string text) { }

		// The tops of the labels drawn in the last frame's OnGUI (what the player sees) and in this frame's.
		internal static Dictionary<string, float> lastLabels = new Dictionary<string, float>(), labels = new Dictionary<string, float>();

		public static void Label(Rect position, string text) { labels[text] = position.y; }

		// The label the host pressed for this frame's OnGUI: the first button drawn with it returns true, once.
		internal static string pressed;

		public static bool Button(Rect position, string text)
		{
			if (pressed == null || text != pressed)
				return false;
			pressed = null;
			return true;
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true) { }

		// The label the host dragged the slider beside to draggedTo: the first slider drawn in the row (at the top) where the
		// last frame drew that label returns that value, clamped to its ends, once.
		internal static string dragged;
		internal static float draggedTo;

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			float top;
			if (dragged == null || !lastLabels.TryGetValue(dragged, out top) || top != position.y)
				return value;
			dragged = null;
			return Mathf.Clamp(draggedTo, leftValue, rightValue);
		}
	}
}
