/*
 * Objects break in one of two ways. With BreakType 1, hits wear down health and then Break swaps
 * the object for the Replacement prefab and scatters its rigidbodies. With BreakType 2, the first
 * hit starts a staged collapse. BreakDown shows Replacements[2], then [1], then [0], and after the
 * first stage Update keeps calling it on a random timer. The final stage throws its pieces with
 * random physics and then removes this component.
 */
using UnityEngine;

public class Breakable : MonoBehaviour {
	public GameObject Replacement;
	public float health = 15f;
	public Transform replacePos;
	/// <summary>
	/// 1 means one-shot breaking by health; 2 means the staged collapse; any other value ignores
	/// hits.
	/// </summary>
	public int BreakType = 1;
	public float breakTimer = 2f;
	private bool isBreaking;
	/// <summary>
	/// Index into Replacements for the next stage, counting down 2, 1, 0, so Replacements needs at
	/// least three entries.
	/// </summary>
	private int breakStage = 2;
	public GameObject[] Replacements;
	public GameObject CurrentState;
	private PC1 pcscr;
	private DebrisMaster debrisMaster;
	
	// Use this for initialization
	void Start () {
		if (replacePos == null) {
			replacePos = transform;
		}
		pcscr = GameObject.Find ("Player").GetComponent<PC1> ();
		if (GameObject.Find("Debris Master") != null) {
			debrisMaster = GameObject.Find("Debris Master").GetComponent<DebrisMaster>();
		}
	}

	void Update () {
		// Only true after BreakDown has run once, so a staged object does nothing until it is
		// first hit.
		if (isBreaking && BreakType == 2) {
			breakTimer -= 1 * Time.deltaTime;
			if (breakTimer <= 0) {
				BreakDown();
			}
		}
	}
	
	public void GetHit(float damage, float force, Vector3 direction) {
		// A hit during the countdown does not wait for the timer: it advances the collapse by one
		// stage at once.
		if (BreakType == 2 && breakStage >= 0) {
			BreakDown ();
		}
		if (health > 0 && BreakType == 1) {
			health -= damage;
			if (health <= 0) {
				// The force is multiplied by four, so a hit force of 10 reaches Break as 40.
				Break (force * 4, direction);
			}
		}
	}
	
	public void Break(float force, Vector3 direction) {
		GameObject rep = Instantiate (Replacement, replacePos.position, replacePos.rotation) as GameObject;
		Rigidbody[] reps = rep.GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < reps.Length; i++) {
			// Each piece gets 80–120% of the force, and its direction is tilted by up to 0.4 up or
			// down. For force 40 the push falls between 32 and 48.
			float randforce = Random.Range (0.8f,1.2f);
			float randY = Random.Range(-0.4f,0.4f);
			float randRot = Random.Range (-0.8f,0.8f);
			float randRot1 = Random.Range (-0.8f,0.8f);
			float randRot2 = Random.Range (-0.8f,0.8f);
			Vector3 randAdd = new Vector3 (randRot, randRot1, randRot2);
			Vector3 newDir = direction + Vector3.up * randY;
			float newForce = force * randforce;
			reps[i].AddForce (newDir * newForce);
			reps[i].AddTorque (randAdd * 200);
		}
		Destroy (gameObject);
	}
	
	private void BreakDown() {
		//To account for edge cases
		if (gameObject.GetComponent<Collider>() != null) {
			Destroy (gameObject.GetComponent<Collider>());
		}
		//Sounds and Currently active objects
		if (breakStage == 1) {
			pcscr.MakeNoise(transform.position, true, 0.5f, pcscr.sounds[27], false);
		}
		else if (breakStage == 0) {
			pcscr.MakeNoise(transform.position, true, 0.5f, pcscr.sounds[28], false);
		}
		CurrentState.SetActive(false);
		Replacements[breakStage].SetActive(true);
		//This is for using that big Concrete Slab instead of providing Version 2 to the script (320 series I believe).
		if (Replacements[breakStage].GetComponent<Renderer>() != null && gameObject.name == "TileBig") {
			Replacements[breakStage].GetComponent<Renderer>().material = pcscr.TileMat;
		}
		if (breakStage == 3 && gameObject.name == "TileBig") {
			Renderer[] reps = Replacements[breakStage].GetComponentsInChildren<Renderer>();
			for (int i = 0; i < reps.Length; i++) {
				reps[i].material = pcscr.TileMat;
			}
		}
		// Keeping the newly shown stage as CurrentState lets the next call hide it before showing
		// the stage after it.
		CurrentState = Replacements[breakStage];
		//The time until the next stage of breaking depends on the game difficulty
		if (pcscr.GameDifficulty == 1) {
			breakTimer = Random.Range(1.7f,2.3f);
		}
		else {
			breakTimer = Random.Range (0.7f,1.3f);
		}
		isBreaking = true;
		//To make it break down, some slabs have physics put on them after the script breaks.
		if (breakStage == 0) {
			Rigidbody[] reps = Replacements[breakStage].GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody rep in reps) {
				float randRot = Random.Range (-1f,1f);
				float randRot1 = Random.Range (-1f,1f);
				float randRot2 = Random.Range (-1f,1f);
				rep.AddTorque (new Vector3(randRot,randRot1,randRot2)*100);
				randRot = Random.Range (-1f,1f);
				randRot1 = Random.Range (-1f,1f);
				randRot2 = Random.Range (-1f,1f);
				rep.AddForce (new Vector3(randRot,randRot1,randRot2)*50);
			}
			// Removing this component stops Update, so the counter dropping to -1 is never used.
			Destroy (gameObject.GetComponent<Breakable>());
		}
		breakStage -= 1;
	}
}
