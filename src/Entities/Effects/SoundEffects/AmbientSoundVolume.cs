using UnityEngine;

public class AmbientSoundVolume : MonoBehaviour {
	
	public float vol = 1;
	
	// Use this for initialization
	void Start () {
	
	}
}
