// Stands in for the Unity engine (UnityEngine.UI and its RectTransform): UI elements hold their state; nothing is drawn.
namespace UnityEngine
{
	public class RectTransform : Transform { }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public float fillAmount = 1f;
		public Sprite sprite;
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}
}
