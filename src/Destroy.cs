using UnityEngine;

public class Destroy : MonoBehaviour {
	public float timer = 20f;
	// Use this for initialization
	void Start () {
	
	}
	
	
	// Update is called once per frame
	void Update () {
		// The countdown pauses while the time scale is zero. The timer is in seconds, with a
		// default of 20.
		if (Time.timeScale != 0) {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			Destroy (gameObject);
		}
			}
	}
}
