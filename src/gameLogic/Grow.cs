/*
 * Scales the object up uniformly every frame and, if DestroyAtMax, destroys it at the size limit.
 */
using UnityEngine;

public class Grow : MonoBehaviour {
	Vector3 size;
	public float maxPerc = 4;
	public float Rate = 10;
	public bool DestroyAtMax = true;

	// Use this for initialization
	void Start () {
		// The limit is relative: start scale 0.5 with maxPerc 4 gives 2, reached after 0.15 s at
		// Rate 10.
		maxPerc = transform.localScale.x * maxPerc;
		size = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if (!DestroyAtMax || transform.localScale.x < maxPerc){
			size.x += Rate*Time.deltaTime;
			size.y += Rate*Time.deltaTime;
			size.z += Rate*Time.deltaTime;
			transform.localScale = size;
		}
		if (DestroyAtMax){
			if (transform.localScale.x >= maxPerc){
				Destroy (gameObject);
			}
		}
	}
}
