using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the title menu, the in-game HUD, the high-score keyboard and the game options. Options
/// persist in PlayerPrefs under fixed key names, and RefreshMainMenu reads them back into the
/// toggles and the player script.
/// </summary>
public class VRMenu : MonoBehaviour {
	
	//References to other objects
	private PC2 pcscr;               //Player Controller
	public WaveMaster wavescr;         //Wave Manager
	
	//References main UI elements
	public GameObject MainMenu;        //Main menu UI
	public GameObject Keyboard;        //Keyboard for entering High Score Initials UI
	public GameObject GameOver;        //Game over UI element
	public GameObject HealthScore;     //Display of in-game health and score
	public GameObject NewWave;         //Wave number billboard notification
	
	//References to main menu UI elements
	public Text[] ScoreNames;          //High score names from the leaderboard
	public Text[] HighScores;          //High score numbers from the leaderboard
	public Text[] ScoreCrits;          //Critical hit numbers (and by extension, rating) from the leaderboard

	//References to Health and Score play UI
	public Toggle Health1;             //Health Toggle choice 1 from left
	public Toggle Health2;             //Health Toggle choice 2 from left
	public Toggle Health3;             //Health Toggle choice 3 from left
	private string Letter1 = "-";      //Value of the HighScore initial 1
	private string Letter2 = "-";      //Value of the HighScore initial 2
	private string Letter3 = "-";      //Value of the HighScore initial 3
	public Text Letter1Text;           //HighScore initial 1 UI text
	public Text Letter2Text;           //HighScore initial 2 UI text
	public Text Letter3Text;           //HighScore initial 3 UI text
	private int currentLetter;         //The HighScore initial currently being changed
	
	//References to the Highscore input keyboard
	public Text KeyboardScoreText;       //The score value on the Keyboard
    public Text KeyboardCritText;        //The critical hit value on the Keyboard
	public Text ActualKeyboardScoreText; //The score value on the Keyboard again
	public Text NewWaveText;             //The number displayed on the new wave billboard
	private int CurrentScore;            //The current score
	/// <summary>
	/// Used as the numeric suffix of the "ScoreName" PlayerPrefs key. It must match the slot index
	/// that RefreshMainMenu reads.
	/// </summary>
	public int HighScoreID;              //The position of the Current Score on the LeaderBoard (usually 0-9 with nine being worst).
	
	//Miscellaneous values
	public Toggle SpawnGuards;           //Toggle for whether guards spawn
	public Toggle SpawnDogs;             //Toggle for whether dogs spawn
	public Toggle SpawnDrones;           //Toggle for whether drones spawn
	public Toggle GripShield;            //Toggle for whether the shield requires grip to function
	public Toggle ScorePopups;           //Toggle for whether score popups occur
	public Toggle SoundEffects;          //Toggle for whether sound effects occur
	public Toggle Music;                 //Toggle for whether music occurs
	private bool HasSetDefaults = true;  //Whether or not it has set default values for game settings/options
	public bool ItsClobberinTime;        //Whether it is "Clobberin' Time" (meaning in-game music should be playing)
	private float WaveBillboardLifetime; //Time left before the wave billboard is hidden
	public bool HasOpenedTwitter;        //Whether the Twitter link has been opened
	public bool HasOpenedSoundcloud;     //Whether the Soundcloud link has been opened
	public GameObject LoggingScores;     //Display to show that the game is logging scores (on Title Screen)
	public GameObject NotLoggingScores;  //Display to show that the game is not logging scores (on Title Screen)

	//Function on startup
	void Start () {
		//Get information from other scripts
		pcscr = GameObject.Find("Player").GetComponent<PC2>();
		
		//Refresh values on title menu/buttons
		RefreshMainMenu();
	}

	//Function every frame tick
	void Update () {
		//If the player is alive and there is clobberin' time
		if (pcscr.health > 0 && ItsClobberinTime) {
			//Set the displayed Score on the Keyboard
			if (pcscr.Score == 0) {
				// Zero shows a padded placeholder. Other values are shown unpadded, so a score of
				// 42 reads "42".
				KeyboardScoreText.text = "000000";
			}
			else {
				KeyboardScoreText.text = ""+pcscr.Score+"";
			}
			//Set the displayed Critical Hits on the Keyboard
			if (pcscr.Crits == 0) {
				KeyboardCritText.text = "0000";
			}
			else {
				KeyboardCritText.text = ""+pcscr.Crits+"";
			}
			//Set the displayed health on the HUD
			if (pcscr.health == 3) {
				// Health is a float, so only exact whole values 3, 2, 1 and 0 update the toggles.
				// Any other value leaves the last display in place.
				SetPlayerHealth(3);
			}
			else if (pcscr.health == 2) {
				SetPlayerHealth(2);
			}
			else if (pcscr.health == 1) {
				SetPlayerHealth(1);
			}
			else if (pcscr.health == 0) {
				SetPlayerHealth(0);
			} 
			//If the wave announcement is showing
			if (WaveBillboardLifetime > 0) {
				//Set the wave billboard to expire after 5 seconds
				WaveBillboardLifetime -=1*Time.deltaTime;
				if (WaveBillboardLifetime <= 0) {
					//Turn off the billboard
					NewWave.SetActive(false);
				}
			}
		}
	}
	
	//Function when the Start (Begin Trial) button is clicked on the Main Menu
	public void StartGame() {
		//Turn off the Main Menu
		MainMenu.SetActive(false);
		//Turn on the HUD
		HealthScore.SetActive(true);
		//Set Keyboard and Player Values to zero
		KeyboardScoreText.text = "000000";
		KeyboardCritText.text = "0000";
		SetPlayerHealth(3);
		pcscr.health = 3f;
		pcscr.Crits = 0;
		//Start In-Game music if it's off
		if (!pcscr.MusicTime) {
			// MusicTime is checked before it is set, so PlaySong is called only when in-game music
			// was not already running.
			pcscr.PlaySong();
		}
		pcscr.MusicTime = true;
		//Set things to the in-game state
		ItsClobberinTime = true;
		pcscr.IsFighing = true;
		// Bloom is raised for play and set back to 2 when the menu returns.
		pcscr.bloomscr.bloomIntensity = 8f;
		//Get rid of the Tutorial Text billboads at this point
		pcscr.TipR.SetActive(false);
		pcscr.TipL.SetActive(false);
		//Reset Twitter and Soundcloud to be available
		HasOpenedTwitter = false;
		HasOpenedSoundcloud = false;
		//Enable the Wave Manager script for spawning waves of enemies
		if (wavescr != null) {
			wavescr.gameObject.SetActive(true);
			wavescr.Refresh();
		}
	}
	
	//Function called when the Quit Game button is clicked
	public void QuitGame() {
		//Quit the game
		Application.Quit();
	}
	
	//Function called when Health status changes
	private void SetPlayerHealth(int health) {
		//Check health values to make sure number of health bars lines up
		if (health == 0) {
			Health1.isOn = false;
			Health2.isOn = false;
			Health3.isOn = false;
		}
		else if (health == 1) {
			Health1.isOn = false;
			Health2.isOn = false;
			Health3.isOn = true;
		}
		else if (health == 2) {
			Health1.isOn = false;
			Health2.isOn = true;
			Health3.isOn = true;
		}
		else if (health == 3) {
			Health1.isOn = true;
			Health2.isOn = true;
			Health3.isOn = true;
		}
	}
	
	//Called by the Wave Manager when the wave changes
	public void ShowNewWave(int waveNum) {
		//Set the wave number billboard
		NewWaveText.text = "WAVE "+waveNum+"";
		//Set the timer
		NewWave.SetActive(true);
		// Update counts this down in seconds and hides the billboard at zero.
		WaveBillboardLifetime = 5;
	}
	
	//Function to open Keyboard once player has died
	public void OpenKeyboard() {
		//Store the current score
		CurrentScore = pcscr.Score;
		
		//Set the value of Letter texts available on the Keyboard
		currentLetter = 0;
		// The texts and the stored initials are reset together, so a previous entry cannot leak
		// into this submission.
		Letter1Text.text = "-";
		Letter2Text.text = "-";
		Letter3Text.text = "-";
		Letter1 = "-";
		Letter2 = "-";
		Letter3 = "-";
		ActualKeyboardScoreText.text = ""+CurrentScore+"";
		
		//Turn on Keyboard UI, turn off other UI
		Keyboard.SetActive(true);
		HealthScore.SetActive(false);
		NewWave.SetActive(false);
		//Toggle player back to main menu and non-gameplay state
		pcscr.IsFighing = false;
	}
	
	//Function to turn off game dialogue/display and open the Game Over menu
	public void OpenGameOverScreen() {
		//Turn off the health and score displays
		HealthScore.SetActive(false);
		//Turn off the new wave announcements
		NewWave.SetActive(false);
		//Turn on the GameOver prompt
		GameOver.SetActive(true);
		//Toggle player back to main menu and non-gameplay state
		pcscr.IsFighing = false;
	}
	
	//When a letter button is clicked, change the value and check placement
	public void TypeLetter(string letter) {
		//If Delete button is not clicked
		if (letter != "Delete!") {
			//Initials inactive
			if (currentLetter == 0) {
				Letter1 = letter;
				// State 0 means nothing has been typed yet. The first letter fills initial 1 and
				// blanks the other two texts, but their stored values stay "-".
				Letter1Text.text = letter;
				Letter2Text.text = " ";
				Letter3Text.text = " ";
				currentLetter = 2;
			}
			//Initial 1 active
			else if (currentLetter == 1) {
				Letter1 = letter;
				Letter1Text.text = letter;
				currentLetter = 2;
			}
			//Initial 2 active
			else if (currentLetter == 2) {
				Letter2 = letter;
				Letter2Text.text = letter;
				currentLetter = 3;
			}
			//Initial 3 active
			else if (currentLetter == 3) {
				Letter3 = letter;
				Letter3Text.text = letter;
				// State 4 means all three initials are filled. With no branch for 4, further
				// letters are ignored until Delete is pressed.
				currentLetter = 4;
			}
		}
		//If Delete!/Backspace button is clicked
		else if (letter == "Delete!") {
			//Delete all
			if (currentLetter == 0) {
				// Delete in state 0 only blanks the texts. The stored initials stay "-" and the
				// state moves to 1.
				Letter1Text.text = " ";
				Letter2Text.text = " ";
				Letter3Text.text = " ";
				currentLetter = 1;
			}
			//Delete initial 1
			else if (currentLetter == 2) {
				// Deleting resets the stored value to "-", so an unfilled slot is submitted as
				// "-". For example, typing A, B, C and then Delete saves "AB-".
				Letter1Text.text = " ";
				Letter1 = "-";
				currentLetter = 1;
			}
			//Delete initial 2
			else if (currentLetter == 3) {
				Letter2Text.text = " ";
				Letter2 = "-";
				currentLetter = 2;
			}
			//delete initial 3
			else if (currentLetter == 4) {
				Letter3Text.text = " ";
				Letter3 = "-";
				currentLetter = 3;
			}
		}
	
	}
	
	//Enter the high score function
	public void SubmitHighScore() {
		//Alter the High Score name Player Prefs value
		PlayerPrefs.SetString("ScoreName"+HighScoreID+"",""+Letter1+Letter2+Letter3+"");
		//Refresh the Title Screen Values
		RefreshMainMenu();
		//Return to main setup
		Keyboard.SetActive(false);
		MainMenu.SetActive(true);
		pcscr.Glass1.SetActive(false);
		pcscr.Glass2.SetActive(false);
		// This brings back the menu bloom level after the value of 8 used during play.
		pcscr.bloomscr.bloomIntensity = 2f;
	}
	
	//Close the Game Over screen with OR without a high score
	public void CloseGameOverScreen() {
		//Refresh the Title Screen Values
		RefreshMainMenu();
		//Return to main setup
		GameOver.SetActive(false);
		MainMenu.SetActive(true);
		pcscr.Glass1.SetActive(false);
		pcscr.Glass2.SetActive(false);
		pcscr.bloomscr.bloomIntensity = 2f;
	}
	
	//Functions for Game Options
	public void ToggleGuards() {
		//If either the Dog or Drone are enabled
		if (PlayerPrefs.GetInt("SpawnDogs") == 1 || PlayerPrefs.GetInt("SpawnDrones") == 1) {
			//Toggle the Guards
			if (SpawnGuards.isOn) {
				SpawnGuards.isOn = false;
				PlayerPrefs.SetInt("SpawnGuards", 0);
			}
			else {
				SpawnGuards.isOn = true;
				PlayerPrefs.SetInt("SpawnGuards", 1);
			}
			//Refresh whether the game is logging scores
			ToggleLoggingScores();
		}
	}
	
	public void ToggleDogs() {
		//If either the Guard or Drone are enabled
		if (PlayerPrefs.GetInt("SpawnGuards") == 1 || PlayerPrefs.GetInt("SpawnDrones") == 1) {
			//Toggle the Dogs
			if (SpawnDogs.isOn) {
				SpawnDogs.isOn = false;
				PlayerPrefs.SetInt("SpawnDogs", 0);
			}
			else {
				SpawnDogs.isOn = true;
				PlayerPrefs.SetInt("SpawnDogs", 1);
			}
			//Refresh whether the game is logging scores
			ToggleLoggingScores();
		}
	}
	
	public void ToggleDrones() {
		//If either the Dog or the Guard are enabled
		if (PlayerPrefs.GetInt("SpawnDogs") == 1 || PlayerPrefs.GetInt("SpawnGuards") == 1) {
			//Toggle the Drone option
			if (SpawnDrones.isOn) {
				SpawnDrones.isOn = false;
				PlayerPrefs.SetInt("SpawnDrones", 0);
			}
			else {
				SpawnDrones.isOn = true;
				PlayerPrefs.SetInt("SpawnDrones", 1);
			}
			//Refresh whether the game is logging scores
			ToggleLoggingScores();
		}
	}
	
	public void ToggleGripShield() {
		//Toggle whether the wave shield is active or needs the Grip Button to engage
		if (GripShield.isOn) {
			//Shield engaged on gamestart
			GripShield.isOn = false;
			PlayerPrefs.SetInt("GripShield", 0);
			pcscr.ShieldNeedsGrip = false;
		}
		else {
			//Shield needs grip
			GripShield.isOn = true;
			PlayerPrefs.SetInt("GripShield", 1);
			pcscr.ShieldNeedsGrip = true;
		}
	}
	
	public void ToggleScorePopups() {
		//Toggle whether the game displays Score Popups
		if (ScorePopups.isOn) {
			ScorePopups.isOn = false;
			PlayerPrefs.SetInt("ScorePopups", 0);
			pcscr.UsePopups = false;
		}
		else {
			ScorePopups.isOn = true;
			PlayerPrefs.SetInt("ScorePopups", 1);
			pcscr.UsePopups = true;
		}
	}
	
	public void ToggleSoundEffects() {
		//Toggle whether the game uses Audio
		if (SoundEffects.isOn) {
			SoundEffects.isOn = false;
			PlayerPrefs.SetInt("SoundEffects", 0);
			pcscr.SoundOn = false;
			pcscr.AmbientPlayer.enabled = false;
		}
		else {
			SoundEffects.isOn = true;
			PlayerPrefs.SetInt("SoundEffects", 1);
			pcscr.SoundOn = true;
			pcscr.AmbientPlayer.enabled = true;
		}
	}
	
	public void ToggleMusic() {
		//Toggle whether the game uses Music during gameplay
		if (Music.isOn) {
			Music.isOn = false;
			PlayerPrefs.SetInt("Music", 0);
			pcscr.StopMusic();
		}
		else {
			Music.isOn = true;
			PlayerPrefs.SetInt("Music", 1);
			pcscr.AllowMusic();
		}
	}
	
	//Checks that all enemy spawn options (except for Grip Shield, since it's an entirely optional one) are enabled to log scores
	private void ToggleLoggingScores() {
		//If all three (guard, dog, drone) are enabled, the game logs scores
		if (PlayerPrefs.GetInt("SpawnGuards") == 1 && PlayerPrefs.GetInt("SpawnDogs") ==1 && PlayerPrefs.GetInt("SpawnDrones") ==1) {
			PlayerPrefs.SetInt("LoggingScores", 1);
			NotLoggingScores.SetActive(false);
			LoggingScores.SetActive(true);
		}
		//If they aren't, it doesn't log scores
		else {
			PlayerPrefs.SetInt("LoggingScores", 0);
			NotLoggingScores.SetActive(true);
			LoggingScores.SetActive(false);
		}
	}
	
	//Twitter and Soundcloud buttons
	public void OpenTwitter() {
		//Open the Twitter link in the web browser (unless player has clicked it once already)
		if (!HasOpenedTwitter) {
			// Each link opens once per run. The flags are reset in StartGame.
			Application.OpenURL("http://twitter.com/example-studio");
			HasOpenedTwitter = true;
		}
	}
	public void OpenSoundcloud() {
		//Open the Soundcloud link in the web browser (unless player has clicked it once already)
		if (!HasOpenedSoundcloud) {
			Application.OpenURL("http://soundcloud.com/example-artist");
			HasOpenedSoundcloud = true;
		}
	}
	
	//Update the main menu (high score values on leaderboard, game options)
    public void RefreshMainMenu() {
		//Set Leaderboard Values Via Player Preferences
		for (int i = 0; i < HighScores.Length; i++) {
			HighScores[i].text = ""+PlayerPrefs.GetInt("LocalHighScore"+i)+"";
			ScoreCrits[i].text = ""+PlayerPrefs.GetInt("LocalCrits"+i)+"";
			if (PlayerPrefs.GetInt("LocalHighScore"+i) == 0) {
				ScoreNames[i].text = "---";
				HighScores[i].text = "00000000";
				ScoreCrits[i].text = "000000";
			} else {
				ScoreNames[i].text = PlayerPrefs.GetString("ScoreName"+i);
			}
		}
		//If the setup got restarted, reset back to default game options
		if (!HasSetDefaults) {
			PlayerPrefs.SetInt("HasSetDefaultPrefs", 0);
			HasSetDefaults = true;
		}
		// The key is absent on first launch and reads as 0, so the defaults are written once.
		// Setting it to 1 keeps the player's later choices.
		if (PlayerPrefs.GetInt("HasSetDefaultPrefs") == 0) {
			//Default game values
			PlayerPrefs.SetInt("SpawnGuards", 1);    //Guards available
			PlayerPrefs.SetInt("SpawnDogs", 1);      //Dogs available
			PlayerPrefs.SetInt("SpawnDrones", 1);    //Drones available
			PlayerPrefs.SetInt("GripShield", 0);     //Shield is always engaged
			PlayerPrefs.SetInt("ScorePopups", 1);    //Popups visible
			PlayerPrefs.SetInt("SoundEffects", 1);   //Environmental sound effects on
			PlayerPrefs.SetInt("Music", 1);          //Music on
			PlayerPrefs.SetInt("LoggingScores",1);   //Scores leaderboard uses logging
			//Mark defaults as set
			PlayerPrefs.SetInt("HasSetDefaultPrefs", 1);
		}
		//Set titled game option toggles to on where applicable
		if (PlayerPrefs.GetInt("SpawnGuards") == 1) {
			SpawnGuards.isOn = true;
		}
		else {
			SpawnGuards.isOn = false;
		}
		if (PlayerPrefs.GetInt("SpawnDogs") == 1) {
			SpawnDogs.isOn = true;
		}
		else {
			SpawnDogs.isOn = false;
		}
		if (PlayerPrefs.GetInt("SpawnDrones") == 1) {
			SpawnDrones.isOn = true;
		}
		else {
			SpawnDrones.isOn = false;
		}
		if (PlayerPrefs.GetInt("GripShield") == 1) {
			GripShield.isOn = true;
			pcscr.ShieldNeedsGrip = true;
		}
		else {
			GripShield.isOn = false;
			pcscr.ShieldNeedsGrip = false;
		}
		if (PlayerPrefs.GetInt("ScorePopups") == 1) {
			ScorePopups.isOn = true;
			pcscr.UsePopups = true;
		}
		else {
			ScorePopups.isOn = false;
			pcscr.UsePopups = false;
		}
		if (PlayerPrefs.GetInt("SoundEffects") == 1) {
			SoundEffects.isOn = true;
			pcscr.SoundOn = true;
			pcscr.AmbientPlayer.enabled = true;
		}
		else  {
			SoundEffects.isOn = false;
			pcscr.SoundOn = false;
			pcscr.AmbientPlayer.enabled = false;
		}
		if (PlayerPrefs.GetInt("Music") == 1) {
			Music.isOn = true;
			pcscr.MusicPlayer.enabled = true;
			pcscr.MusicOn = true;
		}
		else {
			Music.isOn = false;
			pcscr.StopMusic();
		}
		// The shown state comes from the stored flag and is not recomputed from the spawn prefs.
		if (PlayerPrefs.GetInt("LoggingScores") == 1) {
			NotLoggingScores.SetActive(false);
			LoggingScores.SetActive(true);
		}
		else {
		    NotLoggingScores.SetActive(true);
			LoggingScores.SetActive(false);
		}
	}
}
