/*
 * Starts Track through the player on first trigger entry, then destroys itself.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour {
	
	public AudioClip Track;
	PC1 pcscr;
	
	void Start () {
		
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		
	}

	
	void OnTriggerEnter(){
		pcscr.StartMusic(Track);
		Destroy (this.gameObject);
	}
}
