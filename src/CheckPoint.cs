using UnityEngine;

public class CheckPoint : MonoBehaviour {
	public int checkpointNum = 1;					//What checkpoint it is in the level's scripted progression
	private PC1 pcscr;								//Player controller script

	// Use this for initialization
	void Start () {
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
	}
	
	/// <summary>
	/// Only objects carrying PC1 trigger a save; the whole root hierarchy is then destroyed, not
	/// just this trigger.
	/// </summary>
	void OnTriggerEnter(Collider hit) {
		if (!hit.gameObject.GetComponent<PC1>()) {
			return;
		}
		//When player enters checkpoint (runs once upon first contact since the entire level is loaded and if we did it by distance, extra checkpoints could be run), save the game!
		pcscr.SaveCheckPoint(checkpointNum);
		//Destroy the checkpoint's trigger collider
		Destroy(transform.root.gameObject);
	}
	
	/// <summary>
	/// Destroy takes effect at frame end, so Enter and Stay can both save in the same frame.
	/// </summary>
	void OnTriggerStay(Collider hit) {
		if (!hit.gameObject.GetComponent<PC1>()) {
			return;
		}
		//In case it's stacked with a pad (never happens anymore), run this script continually so that the player gets checkpoints.
		pcscr.SaveCheckPoint(checkpointNum);
		//Destroy the checkpoint's trigger collider
		Destroy(transform.root.gameObject);
	}
}
