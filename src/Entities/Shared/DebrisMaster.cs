/*
 * Keeps the count of "Debris"-tagged objects bounded: each frame destroys any excess over
 * rubbleLimit, starting from the front of the tag search result, and ExtraSweep trims further, to
 * fifty below the limit.
 */
using UnityEngine;

public class DebrisMaster : MonoBehaviour {
	public int rubbleLimit = 120;
	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {
		GameObject[] rub = GameObject.FindGameObjectsWithTag("Debris");
		if (rub.Length > rubbleLimit) {
			int rubblength = rub.Length;
			int placehold = 0;
			// With 130 debris and a limit of 120, this runs ten times, destroying rub[0] through
			// rub[9].
			while (rubblength > rubbleLimit) {
				if (rub[placehold] != null) {
					Destroy (rub[placehold]);
				}
				rubblength--;
				placehold++;
			}
		}
	}
	
	public void ExtraSweep() {
		GameObject[] rub = GameObject.FindGameObjectsWithTag("Debris");
		if (rub.Length > rubbleLimit-50) {
			int rubblength = rub.Length;
			int placehold = 0;
			while (rubblength > rubbleLimit-50) {
				if (rub[placehold] != null) {
					Destroy (rub[placehold]);
				}
				rubblength--;
				placehold++;
			}
		}
	}
}
