/*
 * Changes the player's FallDamp when something enters this trigger: type 0 eases it down, type 1
 * resets it to 1 at once, type 2 eases it back up.
 */
using UnityEngine;

public class FallSlow : MonoBehaviour {
	PC1 pcscr;
	int dampTime;
	public int type;
	public GameObject target;
	
	// Use this for initialization
	void Start () {
		
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (dampTime == 1){
			// Falls at 0.5 per second, so a value of 1 reaches the 0.2 floor in 1.6 seconds.
			if (pcscr.FallDamp > .2f){
				pcscr.FallDamp -= .5f*Time.deltaTime;
			}
			else {
				pcscr.FallDamp = .2f;
			}
		}
		else if (dampTime == 2){
			if (pcscr.FallDamp < 1f){
				pcscr.FallDamp += 2f*Time.deltaTime;
			}
			else {
				pcscr.FallDamp = 1f;
			}
			
			if (pcscr.FallDamp == 1){
				Destroy (gameObject);
			}
		}
		
	}
	
	void OnTriggerEnter(){
		if (type == 0){
			dampTime = 1;
			
		}
		else if (type == 1){
			pcscr.FallDamp = 1f;
			Destroy (target);
			Destroy (gameObject);
		}
		else if (type == 2){
			dampTime = 2;
		}
	}
}
