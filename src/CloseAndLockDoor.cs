/*
 * Reacts to any collider entering its trigger. It calls Use on the door when that door is open or
 * opening, then marks each listed door one-sided. It then destroys itself, so it fires once.
 */
using UnityEngine;

public class CloseAndLockDoor : MonoBehaviour {
	public Door doorscr;
	public Door[] doors;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter () {
		if (doorscr != null) {
			if (doorscr.isOpen || doorscr.isOpening) {
				doorscr.Use ();
			}
			for (int i = 0; i < doors.Length; i++) {
				doors[i].oneSide = true;
			}
			Destroy (gameObject);
		}
	}
}
