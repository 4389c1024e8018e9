/*
 * Plays the player's sound 26 at this spot once anything enters, then removes the trigger.
 */
using UnityEngine;

public class FallSound : MonoBehaviour {

	PC1 pcscr;

	// Use this for initialization
	void Start () {
		
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		
	}
	
	void OnTriggerEnter(){
		
		pcscr.MakeNoise(transform.position, false, 1f, pcscr.sounds[26], false);
		Destroy (gameObject);
	}
}
