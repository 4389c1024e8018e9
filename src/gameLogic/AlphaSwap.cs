using UnityEngine;

//a flipbook: shows tex[0] to the last once on its renderer; set i = 0 to play it again
public class AlphaSwap : MonoBehaviour {
	public Texture[] tex;
	public int i;
	float frameTime = 0.05f;
	float timer;
	Renderer rend;

	void Start () {
		rend = GetComponent<Renderer>();
	}

	void Update () {
		if (i < tex.Length - 1) {
			timer += Time.deltaTime;
			if (timer >= frameTime) {
				timer = 0;
				i++;
			}
		}
		rend.material.mainTexture = tex[i];
	}
}
