using UnityEngine;

//a trigger: entering it lets the Cull enemies be culled when they can, and brings the UnCull ones back
public class CullAI : MonoBehaviour {
	public Enemy[] Cull;
	public Enemy[] UnCull;

	void OnTriggerEnter () {
		for (int i = 0; i < Cull.Length; i++) {
			if (Cull[i] != null) {
				Cull[i].CanCull = true;
			}
		}
		for (int i = 0; i < UnCull.Length; i++) {
			if (UnCull[i] != null) {
				UnCull[i].GetComponent<SimpleAI>().Uncull();
			}
		}
	}
}
