using UnityEngine;
using UnityEngine.UI;

//shows one cell of a 2x2 sprite sheet: SetFrame takes the cell's offset (x, y) in the sheet (0 or 0.5), Frames holds the cells row by row from the bottom left
public class SpriteAnimator : MonoBehaviour {
	public Sprite[] Frames;

	public void SetFrame (float x, float y) {
		GetComponent<Image>().sprite = Frames[Mathf.RoundToInt(x * 2) + Mathf.RoundToInt(y * 2) * 2];
	}
}
