/*
 * DestroyObject removes ToDestroy if it is assigned, otherwise this component's own GameObject.
 */
using UnityEngine;

public class DeleteAnimation : MonoBehaviour {
	public GameObject ToDestroy;
	// Use this for initialization
	void Start () {
	
	}
	
	public void DestroyObject () {
		if (ToDestroy != null) {
			Destroy (ToDestroy);
		} else {
			Destroy (gameObject);
		}
	}
}
