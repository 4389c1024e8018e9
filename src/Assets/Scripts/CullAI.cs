using UnityEngine;

//a trigger: entering it lets the Cull enemies be culled when they can, and brings the culled UnCull ones back
//(a full AI also registers itself there: it is kept from culling)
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
			if (UnCull[i] != null && UnCull[i].GetComponent<SimpleAI>() != null) {
				UnCull[i].GetComponent<SimpleAI>().Uncull();
			} else if (UnCull[i] != null) {
				UnCull[i].CanCull = false;
			}
		}
	}
}
