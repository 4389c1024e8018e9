/*
 * Turns this object each frame to face Target, or the player when none is set, optionally stepping
 * forward once and flattening its rotation to one axis.
 */
using UnityEngine;

public class LookAtPC : MonoBehaviour {
	
	public bool straighten = true;
	public int straighteningAxis = 2;
	public bool move = true;
	public float moveDist = 1;
	
	public Transform Target;
	
	Transform Player;

	// Use this for initialization
	void Start () {
		Player = GameObject.Find("Player").transform;
		
		// A player with PC2 is aimed at through its aimNode instead.
		if (Player.GetComponent<PC2>() != null){
			Player = Player.GetComponent<PC2>().aimNode;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Target == null){
			transform.LookAt(Player);
		}
		else if (Target != null){
			transform.LookAt(Target);
		}
		
		// A false move means one step of moveDist along the new facing; it is then set true so the
		// step happens once.
		if (move == false){
			transform.Translate (new Vector3(0,0,moveDist));
			move = true;
		}
		
		if (straighten == true){
			if(straighteningAxis == 1){
					transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, 0);
			}
			else if (straighteningAxis == 2){
					transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
			}
			else if (straighteningAxis == 3){
					transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);
			}
			
		}
	}
}
