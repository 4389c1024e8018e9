/*
 * Shows the logo for 6.7 seconds or until any key is pressed, then fades the sound out over about
 * a second, scaled by the saved music volume when SetSound is 1, and loads Main Menu.
 */
using UnityEngine;

public class LogoScreen : MonoBehaviour {

	
	bool Continue;
	float timer = 6.7f;

	float vol = 1f;
	
	public AudioSource sound;
	
	float musicvol = 1f;
	
	void Start () {
		if (PlayerPrefs.GetInt("SetSound") == 1){
			musicvol = PlayerPrefs.GetFloat("MusicVol");
		}
	}
	
	void Update () {
	
		if (Input.anyKeyDown){
			Continue = true;
		}
		
		timer -= 1*Time.deltaTime;
		
		if (timer <= 0 || Continue){
			
			if (vol > 0){
				vol -= 1 * Time.deltaTime;
				sound.volume = vol*musicvol;
			}
			else {
				vol = 0;
				sound.volume = 0;
				Application.LoadLevel("Main Menu");
			}
			
			
			
		}

	}
}
