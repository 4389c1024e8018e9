/*
 * Blocks the player with a wall that opens only if PC1.Clearance reaches clearanceLevel. Entering
 * the trigger either unlocks it, swapping the material, silencing the loop and disabling
 * colliders, or denies entry with a sound, words and an optional stagger. Both paths show the wall
 * and set swap.i to 0. Update then waits until swap.i reaches the last index of swap.tex, and then
 * it hides the wall, destroys it once unlocked, or starts shell talk.
 */
using UnityEngine;

public class FireWall : MonoBehaviour {
	public GameObject wall;
	AlphaSwap swap;
	bool playerIn;
	bool unlocked;
	public GameObject Sound;
	public AudioClip[] clips;
	public bool shellOnHit;
	public int shellWords;
	public int shellWordGroup;
	
	public Material GrantedMat;
	public int clearanceLevel = 1;
	PC1 pcscr;
	bool playerHasBeenHere;
	public GameObject LoopSound;
	public Transform StaggerDir;

	// Use this for initialization
	void Start () {
		
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		swap = wall.GetComponent<AlphaSwap>();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	// Shell talk fires once, because clearing shellOnHit stops it on later frames.
	if (swap.i >= (swap.tex.Length-1) && !unlocked && shellOnHit && playerHasBeenHere){
			shellOnHit = false;
			pcscr.BeginShellTalk(shellWords, shellWordGroup);
			}
		// While the wall is locked, it stays visible as long as the player is inside the trigger.
		if (swap.i >= (swap.tex.Length-1) && !playerIn && !unlocked){
			wall.GetComponent<Renderer>().enabled = false;
		}
		else if (swap.i >= (swap.tex.Length-1) && unlocked) {
			Destroy (wall);
		}
		
		
		
	}
	
	void OnTriggerEnter(Collider hit){
		if (hit.gameObject.GetComponent<PC1>()){
			playerHasBeenHere = true;
		}
		if (hit.gameObject.GetComponent<PC1>() && !unlocked){
			playerIn = true;
			
			if (pcscr.Clearance >= clearanceLevel){
				transform.GetComponentInParent<MeshCollider>().enabled = false;
				transform.root.gameObject.GetComponent<Renderer>().material = GrantedMat;
				pcscr.makeWords(5, 5);
				// With this trigger disabled, OnTriggerEnter no longer fires, so the unlock cannot
				// repeat.
				gameObject.GetComponent<Collider>().enabled = false;
				if (LoopSound != null){
					Destroy (LoopSound);
				}
				MakeNoise(transform.position, 1, clips[1]);
				unlocked = true;
				swap.i = 0;
				wall.GetComponent<Renderer>().enabled = true;
			}
			else {
				MakeNoise(transform.position, .3f, clips[0]);
				swap.i = 0;
				wall.GetComponent<Renderer>().enabled = true;
				pcscr.makeWords(8, 4);
				pcscr.reqClearance = clearanceLevel;
				// Stagger runs only when a direction is set and the player is not already
				// staggering.
				if (StaggerDir != null && !pcscr.staggering){
					
					pcscr.Stagger(StaggerDir, 8, .8f);
					
				}
			}
			
		}	
	}
	
	/// <summary>
	/// Unlocks the same way as a passed clearance check, but skips the check and tolerates a
	/// missing parent MeshCollider.
	/// </summary>
	public void BypassFirewall(){
		transform.root.gameObject.GetComponent<Renderer>().material = GrantedMat;
				pcscr.makeWords(5, 5);
				gameObject.GetComponent<Collider>().enabled = false;
				if (LoopSound != null){
					Destroy (LoopSound);
				}
				MakeNoise(transform.position, 1, clips[1]);
				unlocked = true;
				swap.i = 0;
				wall.GetComponent<Renderer>().enabled = true;
				if (transform.GetComponentInParent<MeshCollider>() != null){
					transform.GetComponentInParent<MeshCollider>().enabled = false;
				}
	}
	
	void OnTriggerExit(Collider hit){
		if (hit.gameObject.GetComponent<PC1>()){
			playerIn = false;
		}	
	}
	
	void MakeNoise (Vector3 spot, float vol, AudioClip theSound){
		GameObject thesound = Instantiate(Sound, spot, transform.rotation) as GameObject;
		// The clip volume scales by both player volume settings, e.g. 0.3 × soundvol 0.5 ×
		// mastervol 1 gives 0.15.
		thesound.GetComponent<AudioSource>().volume = vol*pcscr.soundvol*pcscr.mastervol;
		thesound.GetComponent<AudioSource>().clip = theSound;
		thesound.GetComponent<AudioSource>().Play();
	}
	
} 
