/*
 * Bypasses the linked firewall when a collider carrying PC1 enters; other colliders are ignored.
 */
using UnityEngine;

public class FirewallUnlock : MonoBehaviour {
	PC1 pcscr;
	public FireWall wallscr;

	// Use this for initialization
	void Start () {
		
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
		
	}
	
	void OnTriggerEnter(Collider hit){
		if (hit.gameObject.GetComponent<PC1>()){
			wallscr.BypassFirewall();
		}
	}
}
