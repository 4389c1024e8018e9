/*
 * Staggers the player toward StaggerDir with a sound when something enters this trigger and the
 * player is not already staggering.
 */
using UnityEngine;

public class PushPlayerTrigger : MonoBehaviour {
	
	private PC1 pcscr;
	public Transform StaggerDir;
	public float speed = 8;
	public float duration = 0.8f;
	
	public bool DestroyOnTrigger = true;
	
	// Use this for initialization
	void Start () {
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		
		if(StaggerDir != null){
			// Detaching keeps the push direction fixed even if this object moves.
			StaggerDir.parent = null;
		}
	}
	
	void OnTriggerEnter () {
		if(!pcscr.staggering){
			pcscr.Stagger(StaggerDir, speed, duration);
			pcscr.MakeNoise(pcscr.transform.position, false, 1, pcscr.sounds[34], false);
		}
		
		if(DestroyOnTrigger){
			Destroy(gameObject);
		}
	}
}
