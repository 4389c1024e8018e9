/*
 * Hides every renderer in Cull and shows every renderer in UnCull. This happens when any collider
 * enters its trigger or when other code calls RemoteCull. Null entries are skipped.
 */
using UnityEngine;

public class CullRender : MonoBehaviour {
	public Renderer[] Cull;
	public Renderer[] UnCull;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter () {
		for (int i = 0; i < Cull.Length; i++) {
			if (Cull[i] != null && Cull[i].enabled) {
				Cull[i].enabled = false;
			}
		}
		for (int i = 0; i < UnCull.Length; i++) {
			if (UnCull[i] != null && !UnCull[i].enabled) {
				UnCull[i].enabled = true;
			}
		}
	}
	
	public void RemoteCull () {
		for (int i = 0; i < Cull.Length; i++) {
			if (Cull[i] != null && Cull[i].enabled) {
				Cull[i].enabled = false;
			}
		}
		for (int i = 0; i < UnCull.Length; i++) {
			if (UnCull[i] != null && !UnCull[i].enabled) {
				UnCull[i].enabled = true;
			}
		}
		print ("Unculled");
	}
}
