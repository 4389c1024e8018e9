/*
 * Drives an intro character's animation and, when EndSequence runs, hands control to the player by
 * enabling their cameras, arms, aim node and music, then disables itself.
 */
using UnityEngine;

public class Level1Intro : MonoBehaviour {

	PC1 pcscr;
	public GameObject IntroCamera;
	public Animation edAnim;
	
	void Start () {
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		
		// With no Animation assigned, uses the one on this object.
		if (edAnim == null && gameObject.GetComponent<Animation>() != null){
				edAnim = gameObject.GetComponent<Animation>();
			}
	}
	
	void Update () {
		// Returns to Idle whenever neither Crouched nor StandUp is playing.
		if (!edAnim.IsPlaying("Crouched") && !edAnim.IsPlaying("StandUp")){
			edAnim.CrossFade("Idle", 0.5f);
			}

	
	}
	
	
	public void EndSequence(){
		pcscr.PauseBlur.gameObject.tag = "MainCamera";
			pcscr.pcanim.GetComponent<Animation>().Play("IntroHands");
			pcscr.ArmRRend.enabled = true;
			pcscr.ArmLRend.enabled = true;
			pcscr.talkAtStart = false;
			pcscr.PauseBlur.gameObject.SetActive(true);
			pcscr.guiCam.SetActive(true);
			pcscr.hudCam.SetActive(true);
			pcscr.aimNode.transform.gameObject.SetActive(true);
			pcscr.FadeInAmbientMusic();
			gameObject.SetActive(false);
	}
	
	public void Standup(){
		edAnim.CrossFade("StandUp", 0.5f);
	}
	
	public void Idle(){
		edAnim.CrossFade("Idle", 0.5f);
	}
}
