/*
 * Plays the interact animation at a set speed, with a sound, when Interaction is called, once by
 * default.
 */
using UnityEngine;

public class Interact : MonoBehaviour {
	public bool interacted;
	public GameObject Anim;
	Animation trueAnim;
	public bool interactOnce = true;
	public AudioClip useSound;
	public float animSpeed = 1;
	public float useVolume = 1;

	// Use this for initialization
	
	PC1 pcscr;
	void Start () {
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
	}
	
	// Update is called once per frame
	void Update () {
			
	}
	public void Interaction(){
	
		if (!interacted || interactOnce == false){
			
			// With no Anim set, falls back to this object if it has an Animation.
			if (Anim == null && gameObject.GetComponent<Animation>() != null){
				Anim = gameObject;
			}
			
			if (Anim != null){
				trueAnim = Anim.GetComponent<Animation>();
			}
		
			// Skips the call while interact is still playing; the sound below only plays when the
			// animation starts.
			if (Anim != null && trueAnim != null && !trueAnim.IsPlaying("interact")){
				
				trueAnim.Play("interact");
			
			foreach (AnimationState state in trueAnim)
			{
			
    			state.speed = animSpeed;}
			
			if (useSound != null) {
				pcscr.MakeNoise(transform.position, true, useVolume ,useSound, true);
			}
			
		}
        		
		// Removes this component after one use when interactOnce is set.
		if (interactOnce == true){
				Destroy(gameObject.GetComponent<Interact>());
			}
		interacted = true;
		
		}
	}
	
	
}
