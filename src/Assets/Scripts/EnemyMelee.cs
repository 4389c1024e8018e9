using UnityEngine;

//an enemy weapon's hitbox: while powered, the player it touches is hit once
public class EnemyMelee : MonoBehaviour {
	public float damage = 10f;
	public bool isPowered;

	void OnTriggerStay (Collider hit) {
		if (isPowered) {
			GameObject root = hit.transform.root.gameObject;
			if (root.GetComponent<PC1>() != null) {
				root.GetComponent<PC1>().GetHit(damage, 1);
				if (GetComponentInParent<Wraith>() != null)
					GetComponentInParent<Wraith>().HasDamagedPlayer = true;
				isPowered = false;
			} else if (root.GetComponent<PC2>() != null) {
				//the VR player's health counts hits
				root.GetComponent<PC2>().GetHit(1, 1);
				isPowered = false;
			}
		}
	}
}
