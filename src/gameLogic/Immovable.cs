/*
 * Only holds an isLifted flag; Start and Update do nothing.
 */
using UnityEngine;

public class Immovable : MonoBehaviour {

	
	public bool isLifted;
	
	void Start () {
			
	}
	
	void Update () {

	
	}
	
}
