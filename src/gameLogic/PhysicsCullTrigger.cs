/*
 * On each trigger entry, calls Cull on every Cull entry then UnCull on every UnCull entry,
 * skipping nulls.
 */
using UnityEngine;

public class PhysicsCullTrigger : MonoBehaviour {

	
	public PhysicsCull[] Cull;
	public PhysicsCull[] UnCull;
	

	// Use this for initialization
	void Start () {
		

		
	}
	
	void OnTriggerEnter (){
		for (int i = 0; i < Cull.Length; i++){
			if (Cull[i] != null){
				Cull[i].Cull();
			}
		}
		for (int i = 0; i < UnCull.Length; i++){
			if (UnCull[i] != null){
				UnCull[i].UnCull();
			}
		}
		
	}
}
