/*
 * Passes its message and duration to the Player's PC1 script when any collider enters the trigger.
 */
using UnityEngine;

public class MessageTrigger : MonoBehaviour {
	PC1 pcscr;
	public string message;
	public float duration=6f;
	// Use this for initialization
	void Start () {
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
	}
	
	void OnTriggerEnter() {
		
		pcscr.SpecialMessage(message,duration);
		// Destroying the object stops the message from showing more than once.
		Destroy(gameObject);
	}
}
