// Stands in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn; a button is clicked only when
// the host presses its label (EngineHost.PressGuiButton); the colour and skin hold what the scripts set.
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

		public static void Label(Rect position, string text) { }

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

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}
}
