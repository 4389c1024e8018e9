using UnityEngine;

//the render layer its renderer is drawn in
public class RenderSet : MonoBehaviour {
	public int RenderLayer;
}
