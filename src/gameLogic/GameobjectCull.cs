/*
 * On trigger entry, hides each Cull object and shows each UnCull object, skipping nulls, then
 * optionally destroys itself.
 */
using UnityEngine;

public class GameobjectCull : MonoBehaviour {
	
	
	public GameObject[] Cull;
	public GameObject[] UnCull;
	
	public bool DestroyAfterUse;
	

	// Use this for initialization
	void Start () {
		

		
	}
	
	void OnTriggerEnter (){
		for (int i = 0; i < Cull.Length; i++){
			if (Cull[i] != null && Cull[i].activeSelf){
				Cull[i].SetActive(false);	
			}
		}
		// Runs after the Cull pass, so an object in both lists ends active.
		for (int i = 0; i < UnCull.Length; i++){
			if (UnCull[i] != null && !UnCull[i].activeSelf){
				UnCull[i].SetActive(true);	
			}
		}
		
		if (DestroyAfterUse){
			Destroy (gameObject);
		}
	}
}
