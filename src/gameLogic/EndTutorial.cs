/*
 * Ends the tutorial either when something enters this trigger or when EndTut is called. Both pause
 * the game through PC1 and Time.timeScale, free the cursor, and swap the HUD for the config menu
 * in the theme PC1 selects. They then open the tutorial-complete menu and destroy this object so
 * the ending runs once.
 */
using UnityEngine;

public class EndTutorial : MonoBehaviour {
	
	PC1 pcscr;
	
	// Use this for initialization
	void Start () {
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
	}
	
	void OnTriggerEnter(){
		pcscr.isPaused = true;
		Time.timeScale = 0;

		Screen.lockCursor = false;
		pcscr.isPaused = true;
		pcscr.DisableHUD();
		Time.timeScale = 0;
		
		Screen.lockCursor = false;
		pcscr.ConfigMaster.SetActive(true);
		// A theme of 1 shows the black theme; any other value shows the classic one.
		if (pcscr.theme == 1){
			pcscr.blackTheme.SetActive(true);
			pcscr.classicTheme.SetActive(false);
		}
		else {
			pcscr.blackTheme.SetActive(false);
			pcscr.classicTheme.SetActive(true);
		}
		pcscr.GUIscr.OpenTutorialCompleteMenu();
		Destroy (gameObject);
		
	}
	
	public void EndTut (){
		pcscr.isPaused = true;
		Time.timeScale = 0;

		Screen.lockCursor = false;
		pcscr.isPaused = true;
		pcscr.DisableHUD();
		Time.timeScale = 0;
		
		Screen.lockCursor = false;
		pcscr.ConfigMaster.SetActive(true);
		if (pcscr.theme == 1){
			pcscr.blackTheme.SetActive(true);
			pcscr.classicTheme.SetActive(false);
		}
		else {
			pcscr.blackTheme.SetActive(false);
			pcscr.classicTheme.SetActive(true);
		}
		pcscr.GUIscr.OpenTutorialCompleteMenu();
		Destroy (gameObject);
	}
}
