using UnityEngine;

//the base volume of a sound effect object, that the sound settings re-level it by
public class SoundEffectVolume : MonoBehaviour {
	public float vol;
}
