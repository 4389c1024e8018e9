using UnityEngine;

public class Cover : MonoBehaviour {
	
	public Transform[] navs;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {
	
	}
}
