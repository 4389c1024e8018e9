/*
 * Drives the main menu scene: a timed logo intro, the settings screens, the color picker, the
 * level and difficulty pickers, and the fade-out that loads a chosen scene. When a settings screen
 * opens, values are copied out of pcscr into the UI widgets. Edits are tracked through
 * UnsavedChanges and UnsavedColors, and saving writes widget values back into pcscr and calls its
 * matching Apply method. Choices that must outlive the scene, such as difficulty, run progress and
 * level stats, go through PlayerPrefs. Starting a level or game only sets SceneToLoad and sets vol
 * to 1; Update then fades the music over about a second and loads the scene when vol reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuControl : MonoBehaviour {
	/// <summary>
	/// Holds the live settings; every Open and Apply method here reads or writes its fields, and
	/// each screen change writes a screen number into pcscr.menu.
	/// </summary>
	public PC1 pcscr;
	public GameObject MainMenu;
	public GameObject Title;
	public GameObject QuitMenu;
	public GameObject SettingsMenu;
	public GameObject PauseMenu;
	public GameObject GameplayTab;
	public GameObject AudioTab;
	public GameObject RenderingTab;
	public GameObject ColorTab;
	public GameObject BindPopUp;
	public GameObject SaveChangesPopUp;
	public GameObject SaveColorsPopUp;
	public GameObject TabsWindow;
	/// <summary>
	/// While false, Update runs the intro sequence; when true the intro steps are skipped entirely.
	/// </summary>
	private bool testing;
	public GameObject LevelMenu;
	public GameObject LoadingScreen;
	public GameObject Credits;
	public GameObject TutorialPropmtMenu;
	public GameObject TutorialMenu;
	/// <summary>
	/// Set by the settings widget handlers, BindKey and RestoreDefaults, and cleared by the Apply
	/// methods, OpenSettingsMenu, SaveChanges and DiscardChanges; CancelButton uses it to choose
	/// between the save prompt and closing.
	/// </summary>
	public bool UnsavedChanges;
	public Slider fovSlider;
	public Text fovText;
	public Slider sensSlider;
	public Text sensText;
	public Toggle crouchToggle;
	public Toggle sneakToggle;
	public Toggle crouchHold;
	public Toggle sneakHold;
	public Toggle themeClassic;
	public Toggle themeBlack;
	public Toggle storyOn;
	public Toggle storyOff;
	public Toggle invertOn;
	public Toggle invertOff;
	public Toggle texHigh;
	public Toggle texMed;
	public Toggle texLow;
	public Toggle aa8;
	public Toggle aa4;
	public Toggle aa2;
	public Toggle aaOff;
	public Toggle anisoOn;
	public Toggle anisoOff;
	public Toggle vsyncOn;
	public Toggle vsyncOff;
	/// <summary>
	/// Pending texture level (0 high, 1 medium, 2 low) as picked in the widgets; only ApplyGraphics
	/// copies it into pcscr.textres.
	/// </summary>
	int theTexRes;
	/// <summary>
	/// Pending antialiasing sample count, one of 8, 4, 2 or 0; it stays at 8 until OpenSettingsMenu
	/// reads pcscr.
	/// </summary>
	int theAA = 8;
	/// <summary>
	/// Chooses where SaveChanges and DiscardChanges go next: 0 closes settings, and 1 to 3 open the
	/// gameplay, rendering or audio tab.
	/// </summary>
	int nextTab;
	public GameObject PrimSwatches;
	public GameObject SecSwatches;
	/// <summary>
	/// Preset color pair previewed on the level geometry; only ApplyColors copies it into pcscr.
	/// </summary>
	public Color PreviewPrime;
	public Color PreviewSec;
	public Material PreviewMat;
	/// <summary>
	/// Custom pair built from the RGB sliders, kept apart from the preset pair so that switching
	/// modes keeps both.
	/// </summary>
	public Color CustPreviewPrime;
	public Color CustPreviewSec;
	public Toggle useCustomColor;
	public Toggle usePresetColor;
	/// <summary>
	/// True when the preview shows the custom pair rather than the preset pair.
	/// </summary>
	bool usingCustom;
	public Slider primRSlider;
	public Slider primGSlider;
	public Slider primBSlider;
	public Text primRValue;
	public Text primGValue;
	public Text primBValue;
	public Slider secRSlider;
	public Slider secGSlider;
	public Slider secBSlider;	
	public Text secRValue;
	public Text secGValue;
	public Text secBValue;
	public bool UnsavedColors;
	public Slider masterSlider;
	public Slider musicSlider;
	public Slider fxSlider;
	public Slider ambientSlider;
	public Text masterValue;
	public Text musicValue;
	public Text fxValue;
	public Text ambientValue;
	public Toggle Mute;
	public Toggle UnMute;
	/// <summary>
	/// Intro phase: 0 is the logo, 1 the waiting screen, and 2 the title with the pause menu shown
	/// and the cursor free.
	/// </summary>
	int introStage;
	/// <summary>
	/// Seconds the logo stays up in phase 0 before the intro moves on by itself.
	/// </summary>
	float introTimer = 10.0f;
	public AudioSource MusicLoop;
	public AudioClip logoSound;
	public AudioClip menuMusic;
	public AudioClip LockedSound;
	/// <summary>
	/// Fade factor for a pending scene load. The value 2 means no load is pending; LoadLevel,
	/// NewGame and LoadTutorial set it to 1, and Update lowers it to 0 before loading.
	/// </summary>
	float vol = 2.0f;
	public GameObject LogoScreen;
	public GameObject WaitingScreen;
	/// <summary>
	/// Seconds the loading screen stays up when this scene is entered with LoadingMainMenu set to
	/// 1.
	/// </summary>
	float LoadTimer = 2.0f;
	string SceneToLoad;
	/// <summary>
	/// Per-level tables indexed by level number; levelScreenshot also needs an entry at index 10,
	/// which is the picture shown for a locked level.
	/// </summary>
	public Sprite[] levelScreenshot;
	public int[] levelHostiles;
	public string[] levelThreat;
	public int[] levelDetection;
	public string[] levelTime;
	public Text[] levelNameText;
	public string[] levelNames;
	public Text Hostiles;
	public Text Threat;
	public Text Detection;
	public Text BestDetection;
	public Text LevelTime;
	public Text BestLevelTime;
	public Image Screenshot;
	bool levelLocked;
	/// <summary>
	/// -5 means nothing has been selected yet; SelectLevel stores the chosen index here.
	/// </summary>
	int SelectedLevel = -5;
	int lastSelected = -5;
	float nextClickDelay = 0.1f;
	float recentlyClicked;
	bool Unclicked = true;
	public string[] SceneNames;
	public GameObject[] LevelLocks;
	/// <summary>
	/// Seconds after the intro leaves phase 0 before the menu music starts looping; 0 means it has
	/// already started or LoadDelay cancelled it.
	/// </summary>
	float songDelay = 2.0f;
	/// <summary>
	/// When true, the fade-out in Update rewrites the run's PlayerPrefs before loading; SelectLevel
	/// clears it only when the furthest level reached, above 0, is chosen.
	/// </summary>
	bool InterruptingPlaythrough;
	public Toggle lightsOn;
	public Toggle lightsOff;
	public Toggle shadowsOn;
	public Toggle shadowsOff;
	public Toggle bloomOn;
	public Toggle bloomOff;
	public Toggle chromOn;
	public Toggle chromOff;
	public Toggle vignetteOn;
	public Toggle vignetteOff;
	public Toggle dofOn;
	public Toggle dofOff;
	public GameObject DifficultyMenu;
	/// <summary>
	/// 1 is easy, 2 normal and 3 hard; Start reads the saved value only when SetDifficulty is 1.
	/// </summary>
	int currentDifficulty = 2;
	public GameObject EasyDesc;
	public GameObject NormalDesc;
	public GameObject HardDesc;
	public Toggle EasyToggle;
	public Toggle NormalToggle;
	public Toggle HardToggle;
	public GameObject EasyOn;
	public GameObject NormalOn;
	public GameObject HardOn;
	public GameObject EasyOff;
	public GameObject NormalOff;
	public GameObject HardOff;
	/// <summary>
	/// GainAchievement calls Steamworks only while this is true and SteamManager reports that it is
	/// initialized.
	/// </summary>
	bool IsSteamBuild = true;
	public GameObject Backing;
	public GameObject SolidBacking;
	public GameObject SolidBackingClassic;
	public GameObject EdsDeadMenu;
	public GameObject TutorialCompleteMenu;

	// Use this for initialization
	void Start () {
		// Time scale is reset to 1 so that the timers here, which all use Time.deltaTime, advance
		// at real speed.
		Screen.lockCursor = true;
		Time.timeScale = 1;
		// The saved difficulty is used only once SetDifficulty has been written as 1; otherwise
		// difficulty is normal (2).
		if(PlayerPrefs.GetInt("SetDifficulty")==1){
			currentDifficulty = PlayerPrefs.GetInt("GameDifficulty");
		}else{
			currentDifficulty = 2;
		}
		// Music volume follows the saved levels scaled by 0.55. For example, music 0.7 and master
		// 1 give 0.7 × 1 × 0.55 = 0.385. A missing MasterVol counts as 1, and with no saved sound
		// the volume is 0.33.
		if(PlayerPrefs.GetInt("SetSound")==1){
			float musicVol = PlayerPrefs.GetFloat("MusicVol");
			float masterVol = PlayerPrefs.GetFloat("MasterVol", 1f);
			MusicLoop.volume = (musicVol*masterVol*0.55f);
		}else{
			MusicLoop.volume = 0.33f;
		}
		// The logo sound plays only on a fresh start. When LoadingMainMenu is 1, the logo is
		// skipped, the loading screen is shown, and Update finishes the hand-off after LoadTimer
		// runs out.
		if(PlayerPrefs.GetInt("LoadingMainMenu") == 0 && introStage == 0){
			MusicLoop.PlayOneShot(logoSound);
		}else{
			introStage = 2;
			LogoScreen.SetActive(false);
			LoadingScreen.SetActive(true);
			Screen.lockCursor = true;
		}	
	}
	
	// Update is called once per frame
	void Update () {
		// Returning from another scene: after LoadTimer (2 s) the flag is cleared, the menu and
		// waiting screen appear and menu music starts. The intro resumes at phase 1, so a key
		// press is still needed to reach the title.
		if(PlayerPrefs.GetInt("LoadingMainMenu") == 1){
			LoadTimer -= 1 * Time.deltaTime;
			if(LoadTimer <= 0){
				PlayerPrefs.SetInt("LoadingMainMenu", 0);
				Screen.lockCursor = false;
				LoadingScreen.SetActive(false);
				MainMenu.SetActive(true);
				PauseMenu.SetActive(false);
				Title.SetActive(false);
				WaitingScreen.SetActive(true);
				MusicLoop.clip = menuMusic;
				MusicLoop.Play();
				introStage = 1;
			}
		}
		// Click bookkeeping: releasing the left button sets Unclicked, and both timers below count
		// down to zero or slightly past it.
		if(Input.GetKeyUp(KeyCode.Mouse0)){
			Unclicked = true;
		}
		if(recentlyClicked > 0){
			recentlyClicked -= 1 * Time.deltaTime;
		}
		if(nextClickDelay > 0){
			nextClickDelay -= 1 * Time.deltaTime;
		}
		// Intro state machine. Phase 0 ends when introTimer runs out or on any key press. Phase 1
		// ends only on a key press, because the timer test applies to phase 0 alone, so each press
		// advances one phase.
		if(introStage != 2 && !testing){
			bool skipIntro = false;
			if(Input.anyKeyDown){
				skipIntro = true;
			}
			introTimer -= 1 * Time.deltaTime;
			if((introTimer <= 0 && introStage == 0) || skipIntro){
				if(introStage == 0){
					LogoScreen.SetActive(false);
					MainMenu.SetActive(true);
					Title.SetActive(false);
					PauseMenu.SetActive(false);
					WaitingScreen.SetActive(true);
					MusicLoop.Stop();
					introStage = 1;
				}else if(introStage == 1){
					Screen.lockCursor = false;
					WaitingScreen.SetActive(false);
					Title.SetActive(true);
					PauseMenu.SetActive(true);
					introStage = 2;
				}
			}
		}
		// Once the logo phase is over, menuMusic starts looping after songDelay; clamping the
		// delay to 0 makes this run only once.
		if(introStage != 0){
			if(songDelay != 0){
				songDelay -= 1 * Time.deltaTime;
				if(songDelay <= 0){
					songDelay = 0;
					MusicLoop.loop = true;
					MusicLoop.clip = menuMusic;
					MusicLoop.Play();
				}
			}
		}

		// A load is pending whenever vol is not 2. The music fades with vol at one unit per
		// second. For example, halfway through, vol 0.5 gives musicvol × mastervol × 0.55 × 0.5.
		if(vol != 2){
			if(vol > 0){
				vol -= 1 * Time.deltaTime;
				MusicLoop.volume = pcscr.musicvol * pcscr.mastervol * 0.55f * vol;
			}
			// At zero the run state is written, all audio is silenced through the listener, and
			// the scene is loaded.
			if(vol <= 0){
				// Loading Level_1, PreLevel1 or Movement resets the whole run with the same prefs
				// NewGame writes. Any other scene keeps progress but sets weapon levels 3 and 1
				// and NewRunThrough 0. When the playthrough is not interrupted, run prefs are left
				// as they are.
				if(InterruptingPlaythrough){
					if(SceneToLoad == "Level_1" || SceneToLoad == "PreLevel1" || SceneToLoad == "Movement"){
						PlayerPrefs.SetInt("ShotgunLevel", 11);
						PlayerPrefs.SetInt("PistolLevel", 11);
						PlayerPrefs.SetInt("NewRunThrough", 1);
						PlayerPrefs.SetInt("FurthestLevel", 0);
						PlayerPrefs.SetFloat("PlayTime",0.0f);
						PlayerPrefs.SetInt("HasDied",0);
						PlayerPrefs.SetInt("HasBeenDetected",0);
						PlayerPrefs.SetInt("Detections",0);
					}else{
						PlayerPrefs.SetInt("ShotgunLevel", 3);
						PlayerPrefs.SetInt("PistolLevel", 1);
						PlayerPrefs.SetInt("NewRunThrough",0);
					}
				}
				vol = 0;
				PlayerPrefs.SetInt("StartWords", 1);
				MusicLoop.volume = 0;
				AudioListener.volume = 0;
				Application.LoadLevel(SceneToLoad);
			}
		}
	}
	public void Unpause(){
	}
	public void OpenQuitMenu(){
		QuitMenu.SetActive(true);
	}
	public void CancelQuit(){
		QuitMenu.SetActive(false);
	}
	public void QuitGame(){
		Application.Quit();
	}
	public void OpenMainMenu() {
		PlayerPrefs.SetInt("StartWords",1);
		Application.LoadLevel("Main Menu");
	}
	public void DisablePauseMenu() {
		PauseMenu.SetActive(false);
	}
	/// <summary>
	/// Fills every settings widget from pcscr. Keybinds are reloaded from PlayerPrefs only when
	/// SetKeys is 1; they are then synced and applied before the widgets are read.
	/// </summary>
	public void OpenSettingsMenu() {
		DisableTitle();
		DisablePauseMenu();
		SettingsMenu.SetActive(true);
		pcscr.menu = 1;
		if(PlayerPrefs.GetInt("SetKeys")==1){
			pcscr.SetKeybindsToPrefs();
		}
		pcscr.SetKeybindsToCurrentSettings();
		pcscr.ApplyKeybinds();
		fovSlider.value = pcscr.fov;
		// Sensitivity is shown divided by 100: 400 becomes slider 4 with text "4.0", and
		// ApplyGameplay multiplies it back.
		sensSlider.value = pcscr.sensitivity/100;
		fovText.text = "" + fovSlider.value.ToString( "F0" );
		sensText.text = "" + sensSlider.value.ToString( "F1" );
		masterSlider.value = pcscr.mastervol;
		musicSlider.value = pcscr.musicvol;
		fxSlider.value = pcscr.soundvol;
		ambientSlider.value = pcscr.ambientvol;
		masterValue.text = "" + masterSlider.value.ToString( "F2" );
		musicValue.text = "" + musicSlider.value.ToString( "F2" );
		fxValue.text = "" + fxSlider.value.ToString( "F2" );
		ambientValue.text = "" + ambientSlider.value.ToString( "F2" );
		// A pcscr.mute of 0 maps to the Mute toggle being on, and any other value to UnMute;
		// ApplySound writes the reverse mapping.
		if(pcscr.mute == 0){
			Mute.isOn = true;
			UnMute.isOn = false;
		}else{
			Mute.isOn = false;
			UnMute.isOn = true;
		}
		if(pcscr.useCustColors){
			usingCustom = true;
			usePresetColor.isOn = false;
			useCustomColor.isOn = true;
		}else{
			usingCustom = false;
			usePresetColor.isOn = true;
			useCustomColor.isOn = false;
		}
		PreviewPrime = pcscr.PrimeColor;
		PreviewSec = pcscr.SecondaryColor;
		CustPreviewPrime = pcscr.CustomPrime;
		CustPreviewSec = pcscr.CustomSec;
		// Color channels are 0–1 in pcscr and 0–255 on the sliders, so a channel of 0.5 shows as
		// 127.5.
		primRSlider.value = pcscr.CustomPrime.r * 255;
		primGSlider.value = pcscr.CustomPrime.g * 255;
		primBSlider.value = pcscr.CustomPrime.b * 255;
		secRSlider.value = pcscr.CustomSec.r * 255;
		secGSlider.value = pcscr.CustomSec.g * 255;
		secBSlider.value = pcscr.CustomSec.b * 255;
		primRValue.text = "" + (primRSlider.value);
		primGValue.text = "" + (primGSlider.value);
		primBValue.text = "" + (primBSlider.value);
		secRValue.text = "" + (secRSlider.value);
		secGValue.text = "" + (secGSlider.value);
		secBValue.text = "" + (secBSlider.value);
		SetTestColor();
		if(pcscr.isCrouchToggle){
			crouchToggle.isOn = true;
			crouchHold.isOn = false;
		}else{
			crouchToggle.isOn = false;
			crouchHold.isOn = true;
		}
		if(pcscr.isSneakToggle){
			sneakToggle.isOn = true;
			sneakHold.isOn = false;
		}else{
			sneakToggle.isOn = false;
			sneakHold.isOn = true;
		}
		if(pcscr.dialogue == 1){
			storyOn.isOn = true;
			storyOff.isOn = false;
		}else{
			storyOn.isOn = false;
			storyOff.isOn = true;
		}
		if(pcscr.invert == 1){
			invertOn.isOn = true;
			invertOff.isOn = false;
		}else{
			invertOn.isOn = false;
			invertOff.isOn = true;
		}
		if(pcscr.theme == 1){
			themeBlack.isOn = true;
			themeClassic.isOn = false;
		}else{
			themeBlack.isOn = false;
			themeClassic.isOn = true;
		}
		// A textres outside 0–2, or an antialiasing value other than 8, 4, 2 or 0, leaves those
		// toggles and the pending theTexRes or theAA as they were.
		if(pcscr.textres == 0){
			theTexRes = 0;
			texHigh.isOn = true;
			texMed.isOn = false;
			texLow.isOn = false;
		}else if(pcscr.textres == 1){
			theTexRes = 1;
			texHigh.isOn = false;
			texMed.isOn = true;
			texLow.isOn = false;
		}else if(pcscr.textres == 2){
			theTexRes = 2;
			texHigh.isOn = false;
			texMed.isOn = false;
			texLow.isOn = true;
		}
		if(pcscr.antialiasing == 8){
			theAA = 8;
			aa8.isOn = true;
			aa4.isOn = false;
			aa2.isOn = false;
			aaOff.isOn = false;
		}else if(pcscr.antialiasing == 4){
			theAA = 4;
			aa8.isOn = false;
			aa4.isOn = true;
			aa2.isOn = false;
			aaOff.isOn = false;
		}else if(pcscr.antialiasing == 2){
			theAA = 2;
			aa8.isOn = false;
			aa4.isOn = false;
			aa2.isOn = true;
			aaOff.isOn = false;
		}else if(pcscr.antialiasing == 0){
			theAA = 0;
			aa8.isOn = false;
			aa4.isOn = false;
			aa2.isOn = false;
			aaOff.isOn = true;
		}
		if(pcscr.aniso == 1){
			anisoOn.isOn = true;
			anisoOff.isOn = false;
		}else if(pcscr.aniso == 0){
			anisoOn.isOn = false;
			anisoOff.isOn = true;
		}
		if(pcscr.vsync == 1){
			vsyncOn.isOn = true;
			vsyncOff.isOn = false;
		}else if(pcscr.vsync == 0){
			vsyncOn.isOn = false;
			vsyncOff.isOn = true;
		}
		if(pcscr.lights == 1){
			lightsOn.isOn = true;
			lightsOff.isOn = false;
		}else if(pcscr.lights == 0){
			lightsOn.isOn = false;
			lightsOff.isOn = true;
		}
		if(pcscr.shadows == 1){
			shadowsOn.isOn = true;
			shadowsOff.isOn = false;
		}else if(pcscr.shadows == 0){
			shadowsOn.isOn = false;
			shadowsOff.isOn = true;
		}
		if(pcscr.bloom == 1){
			bloomOn.isOn = true;
			bloomOff.isOn = false;
		}else if(pcscr.bloom == 0){
			bloomOn.isOn = false;
			bloomOff.isOn = true;
		}
		if(pcscr.chrom == 1){
			chromOn.isOn = true;
			chromOff.isOn = false;
		}else if(pcscr.chrom == 0){
			chromOn.isOn = false;
			chromOff.isOn = true;
		}
		if(pcscr.vignette == 1){
			vignetteOn.isOn = true;
			vignetteOff.isOn = false;
		}else if(pcscr.vignette == 0){
			vignetteOn.isOn = false;
			vignetteOff.isOn = true;
		}
		// Cleared last because assigning slider and toggle values above can raise their change
		// handlers, which would otherwise leave the freshly loaded screen marked as edited.
		UnsavedChanges = false;
	}

	/// <summary>
	/// Commits all three tabs, not just gameplay. Keybinds, ApplyGraphics and ApplySound run first;
	/// then the gameplay fields are copied and pcscr.ApplyGameplay is called.
	/// </summary>
	public void ApplyGameplay(){
		pcscr.ApplyKeybinds();
		ApplyGraphics();
		ApplySound();
		pcscr.fov = fovSlider.value;
		pcscr.sensitivity = sensSlider.value * 100;
		pcscr.isCrouchToggle = crouchToggle.isOn;
		pcscr.isSneakToggle = sneakToggle.isOn;
		if(storyOn.isOn){
			pcscr.dialogue = 1;
		}else{
			pcscr.dialogue = 0;
		}
		if(invertOn.isOn){
			pcscr.invert = 1;
		}else{
			pcscr.invert = 0;
		}
		if(themeBlack.isOn){
			pcscr.theme = 1;
		}else{
			pcscr.theme = 0;
		}
		pcscr.ApplyGameplay();
		UnsavedChanges = false;
	}
	public void ApplyGraphics(){
		// Texture and antialiasing come from the pending ints kept by SetTexRes and SetAA; each
		// on/off option reads its On toggle directly.
		pcscr.textres = theTexRes;
		pcscr.antialiasing = theAA;
		if(anisoOn.isOn){
			pcscr.aniso = 1;
		}else{
			pcscr.aniso = 0;
		}
		if(vsyncOn.isOn){
			pcscr.vsync = 1;
		}else{
			pcscr.vsync = 0;
		}
		if(lightsOn.isOn){
			pcscr.lights = 1;
		}else{
			pcscr.lights = 0;
		}
		if(shadowsOn.isOn){
			pcscr.shadows = 1;
		}else{
			pcscr.shadows = 0;
		}
		if(bloomOn.isOn){
			pcscr.bloom = 1;
		}else{
			pcscr.bloom = 0;
		}
		if(chromOn.isOn){
			pcscr.chrom = 1;
		}else{
			pcscr.chrom = 0;
		}
		if(vignetteOn.isOn){
			pcscr.vignette = 1;
		}else{
			pcscr.vignette = 0;
		}
		pcscr.ApplyGraphics();
		UnsavedChanges = false;
	}
	/// <summary>
	/// Stores both the preset and the custom pair along with the flag for which one is in use, then
	/// lets pcscr.ApplyGraphics apply them.
	/// </summary>
	public void ApplyColors(){
		pcscr.PrimeColor = PreviewPrime;
		pcscr.SecondaryColor = PreviewSec;
		pcscr.CustomPrime = CustPreviewPrime;
		pcscr.CustomSec = CustPreviewSec;
		pcscr.useCustColors = usingCustom;
		pcscr.ApplyGraphics();
		UnsavedColors = false;
	}
	public void ApplySound(){
		// Slider values are copied unscaled; the 0.55 music factor is applied only where
		// MusicLoop's volume is set.
		pcscr.mastervol = masterSlider.value;
		pcscr.musicvol = musicSlider.value;
		pcscr.soundvol = fxSlider.value;
		pcscr.ambientvol = ambientSlider.value;
		if(Mute.isOn){
			pcscr.mute = 0;
		}else{
			pcscr.mute = 1;
		}
		pcscr.ApplySound();
		UnsavedChanges = false;
	}
	/// <summary>
	/// Resets the gameplay widgets to defaults (FOV 80, sensitivity 4, i.e. 400) and switches
	/// pcscr's theme objects to black at once. Unlike ResetGameplay, it leaves the FOV and
	/// sensitivity labels as they were and does not mark a change.
	/// </summary>
	public void RestoreGameplay(){
		fovSlider.value = 80;
		sensSlider.value = 4;
		crouchToggle.isOn = true;
		crouchHold.isOn = false;
		sneakToggle.isOn = true;
		sneakHold.isOn = false;
		storyOn.isOn = true;
		storyOff.isOn = false;
		invertOn.isOn = false;
		invertOff.isOn = true;
		themeBlack.isOn = true;
		themeClassic.isOn = false;
		pcscr.blackTheme.SetActive(true);
		pcscr.classicTheme.SetActive(false);
		pcscr.ResetKeybinds();
	}
	/// <summary>
	/// Discards color edits by reloading both pairs and the mode from pcscr, then repaints the
	/// preview.
	/// </summary>
	void RevertColors(){
		if(pcscr.useCustColors){
			usingCustom = true;
			usePresetColor.isOn = false;
			useCustomColor.isOn = true;
		}else{
			usingCustom = false;
			usePresetColor.isOn = true;
			useCustomColor.isOn = false;
		}
		PreviewPrime = pcscr.PrimeColor;
		PreviewSec = pcscr.SecondaryColor;
		CustPreviewPrime = pcscr.CustomPrime;
		CustPreviewSec = pcscr.CustomSec;
		primRSlider.value = pcscr.CustomPrime.r * 255;
		primGSlider.value = pcscr.CustomPrime.g * 255;
		primBSlider.value = pcscr.CustomPrime.b * 255;
		secRSlider.value = pcscr.CustomSec.r * 255;
		secGSlider.value = pcscr.CustomSec.g * 255;
		secBSlider.value = pcscr.CustomSec.b * 255;
		primRValue.text = "" + (primRSlider.value);
		primGValue.text = "" + (primGSlider.value);
		primBValue.text = "" + (primBSlider.value);
		secRValue.text = "" + (secRSlider.value);
		secGValue.text = "" + (secGSlider.value);
		secBValue.text = "" + (secBSlider.value);
		SetTestColor();
	}
	/// <summary>
	/// Resets only the tab that is currently active. UnsavedChanges is set even when none of the
	/// three tabs is active, so cancelling afterwards opens the prompt.
	/// </summary>
	public void RestoreDefaults(){
		if(GameplayTab.activeSelf){
			pcscr.ResetKeybinds();
			ResetGameplay();
		}else if(RenderingTab.activeSelf){
			ResetGraphics();
		}else if(AudioTab.activeSelf){
			ResetSound();
		}
		UnsavedChanges = true;
	}
	void ResetGameplay(){
		fovSlider.value = 80;
		sensSlider.value = 4;
		fovText.text = "" + fovSlider.value.ToString( "F0" );
		sensText.text = "" + sensSlider.value.ToString( "F1" );
		crouchToggle.isOn = true;
		crouchHold.isOn = false;
		sneakToggle.isOn = true;
		sneakHold.isOn = false;
		storyOn.isOn = true;
		storyOff.isOn = false;
		invertOn.isOn = false;
		invertOff.isOn = true;
		themeBlack.isOn = true;
		themeClassic.isOn = false;
	}
	/// <summary>
	/// Sets toggles only; theTexRes and theAA, which ApplyGraphics reads for texture and
	/// antialiasing, are not changed here.
	/// </summary>
	void ResetGraphics(){
		texHigh.isOn = true;
		texMed.isOn = false;
		texLow.isOn = false;
		aa8.isOn = false;
		aa4.isOn = false;
		aa2.isOn = true;
		aaOff.isOn = false;
		anisoOn.isOn = true;
		anisoOff.isOn = false;
		vsyncOn.isOn = true;
		vsyncOff.isOn = false;
		lightsOn.isOn = false;
		lightsOff.isOn = true;
		shadowsOn.isOn = false;
		shadowsOff.isOn = true;
		bloomOn.isOn = true;
		bloomOff.isOn = false;
		chromOn.isOn = true;
		chromOff.isOn = false;
		vignetteOn.isOn = true;
		vignetteOff.isOn = false;
	}
	/// <summary>
	/// Defaults are master 1, music 0.7, effects 0.8 and ambient 0.75, with sound unmuted.
	/// </summary>
	void ResetSound(){
		masterSlider.value = 1;
		musicSlider.value = 0.7f;
		fxSlider.value = 0.8f;
		ambientSlider.value = 0.75f;
		masterValue.text = "" + masterSlider.value.ToString( "F2" );
		musicValue.text = "" + musicSlider.value.ToString( "F2" );
		fxValue.text = "" + fxSlider.value.ToString( "F2" );
		ambientValue.text = "" + ambientSlider.value.ToString( "F2" );
		Mute.isOn = false;
		UnMute.isOn = true;
	}
	public void CloseSettingsMenu() {
		SettingsMenu.SetActive(false);
		PauseMenu.SetActive(true);
		EnableTitle();
		pcscr.menu = 0;
	}
	/// <summary>
	/// With unsaved edits the save prompt opens, and SaveChanges or DiscardChanges finish the
	/// close; otherwise settings close at once.
	/// </summary>
	public void CancelButton() {
		if(UnsavedChanges){
			SaveGameplayPrompt();
		}else{
			CloseSettingsMenu();
		}
	}
	public void CancelColors() {
		if(UnsavedColors){
			SaveColorsPrompt();
		}else{
			CloseColorTab();
		}
	}
	public void OpenLevelMenu() {
		MainMenu.SetActive(false);
		LevelMenu.SetActive(true);
		// Marks each of levels 0–9 as locked when it is beyond LatestLevel or is not one of 0, 1,
		// 4 and 5. For example, with LatestLevel 4, levels 0, 1 and 4 stay open. Locks are only
		// switched on here, never off.
		for(int i = 0; i < 10; i++){
			if(i > PlayerPrefs.GetInt("LatestLevel") || (i != 0 && i != 1 && i != 4 && i != 5)){
				levelNameText[i].text = "Encrypted";
				LevelLocks[i].SetActive(true);
			}
		}
		// Opening preselects level 0 with Level_1 as the target, and treats the choice as an
		// interrupted run until SelectLevel decides otherwise.
		ToggleDifficulty(currentDifficulty);
		SceneToLoad = "Level_1";
		SelectLevel(0);
		recentlyClicked = 0;
		pcscr.menu = 4;
		InterruptingPlaythrough = true;
	}
	public void CloseLevelMenu() {
		LevelMenu.SetActive(false);
		MainMenu.SetActive(true);
		pcscr.menu = 1;
	}
	public void OpenGameplayTab() {
		GameplayTab.SetActive(true);
		AudioTab.SetActive(false);
		RenderingTab.SetActive(false);
	}
	public void OpenRenderingTab() {
		GameplayTab.SetActive(false);
		AudioTab.SetActive(false);
		RenderingTab.SetActive(true);
	}
	public void OpenAudioTab() {
		GameplayTab.SetActive(false);
		AudioTab.SetActive(true);
		RenderingTab.SetActive(false);
	}
	/// <summary>
	/// Reverts first, so the tab opens showing the stored colors rather than leftover unsaved
	/// preview edits.
	/// </summary>
	public void OpenColorTab() {
		RevertColors();
		RenderingTab.SetActive(false);
		TabsWindow.SetActive(false);
		ColorTab.SetActive(true);
		pcscr.menu = 2;
	}
	public void CloseColorTab() {
		RenderingTab.SetActive(true);
		ColorTab.SetActive(false);
		TabsWindow.SetActive(true);
		pcscr.menu = 1;
	}
	/// <summary>
	/// Hands the key index to pcscr for capture and counts the new binding as an unsaved change;
	/// the popup stays open until CloseBindPopUp.
	/// </summary>
	public void BindKey(int ToBind) {
		BindPopUp.SetActive(true);
		pcscr.isBindingKeys = true;
		pcscr.KeyToBeBound = ToBind;
		UnsavedChanges = true;
	}
	public void CloseBindPopUp() {
		BindPopUp.SetActive(false);
	}
	public void SaveGameplayPrompt() {
		SaveChangesPopUp.SetActive(true);	
	}
	public void SaveColorsPrompt() {
		SaveColorsPopUp.SetActive(true);
	}
	/// <summary>
	/// Applies the colors and returns to the rendering tab; DiscardColors does the same after
	/// reverting instead.
	/// </summary>
	public void SaveColors() {
		ApplyColors();
		SaveColorsPopUp.SetActive(false);
		ColorTab.SetActive(false);
		RenderingTab.SetActive(true);
		TabsWindow.SetActive(true);
		pcscr.menu = 1;
		UnsavedColors = false;
	}
	public void DiscardColors() {
		RevertColors();
		SaveColorsPopUp.SetActive(false);
		ColorTab.SetActive(false);
		RenderingTab.SetActive(true);
		TabsWindow.SetActive(true);
		pcscr.menu = 1;
		UnsavedColors = false;
	}
	/// <summary>
	/// ApplyGameplay already runs ApplyGraphics and ApplySound, so every tab is committed; nextTab
	/// then picks the destination.
	/// </summary>
	public void SaveChanges() {
		ApplyGameplay();
		ApplyGraphics();
		ApplySound();
		SaveChangesPopUp.SetActive(false);
		UnsavedChanges = false;
		if(nextTab == 0){
			CloseSettingsMenu();
		}else if(nextTab == 1){
			OpenGameplayTab();
		}else if(nextTab == 2){
			OpenRenderingTab();
		}else if(nextTab == 3){
			OpenAudioTab();
		}
	}
	public void DiscardChanges() {
		SaveChangesPopUp.SetActive(false);
		UnsavedChanges = false;
		if(nextTab == 0){
			CloseSettingsMenu();
		}else if(nextTab == 1){
			OpenGameplayTab();
		}else if(nextTab == 2){
			OpenRenderingTab();
		}else if(nextTab == 3){
			OpenAudioTab();
		}
	}
	public void SetFOV() {
		fovText.text = "" + fovSlider.value.ToString( "F0" );
		UnsavedChanges = true;
	}
	public void SetSensitivity() {
		sensText.text = "" + sensSlider.value.ToString( "F1" );
		UnsavedChanges = true;
	}
	/// <summary>
	/// Each toggle handler flags a change only when its toggle reads off at the moment it is
	/// called; if the toggle already reads on, the flag is left alone.
	/// </summary>
	public void CrouchToggle() {
		if(!crouchToggle.isOn){
			UnsavedChanges = true;
		}
	}
	public void CrouchHold() {
		if(!crouchHold.isOn){
			UnsavedChanges = true;
		}
	}
	public void SneakToggle() {
		if(!sneakToggle.isOn){
			UnsavedChanges = true;
		}
	}
	public void SneakHold() {
		if(!sneakHold.isOn){
			UnsavedChanges = true;
		}
	}
	public void StoryOn() {
		if(!storyOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void StoryOff() {
		if(!storyOff.isOn){
			UnsavedChanges = true;
		}
	}
	public void InvertOn() {
		if(!invertOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void InvertOff() {
		if(!invertOff.isOn){
			UnsavedChanges = true;
		}
	}
	public void ThemeClasic() {
		if(!themeClassic.isOn){
			UnsavedChanges = true;
		}
	}
	public void ThemeBlack() {
		if(!themeBlack.isOn){
			UnsavedChanges = true;
		}
	}
	/// <summary>
	/// Acts only when the requested level differs from the pending one, keeping the three toggles
	/// exclusive. SetTexRes(1) while theTexRes is 1 does nothing, and values other than 0–2 are
	/// ignored.
	/// </summary>
	public void SetTexRes(int res) {
		if(res == 0 && theTexRes != 0){
			theTexRes = 0;
			texHigh.isOn = true;
			texMed.isOn = false;
			texLow.isOn = false;
			UnsavedChanges = true;
		}else if(res == 1 && theTexRes != 1){
			theTexRes = 1;
			texHigh.isOn = false;
			texMed.isOn = true;
			texLow.isOn = false;
			UnsavedChanges = true;
		}else if(res == 2 && theTexRes != 2){
			theTexRes = 2;
			texHigh.isOn = false;
			texMed.isOn = false;
			texLow.isOn = true;
			UnsavedChanges = true;
		}
	}
	/// <summary>
	/// Uses the same pattern for 8, 4, 2 and 0 samples; any other count is ignored.
	/// </summary>
	public void SetAA(int aa) {
		if(aa == 8 && theAA != 8){
			theAA = 8;
			aa8.isOn = true;
			aa4.isOn = false;
			aa2.isOn = false;
			aaOff.isOn = false;
			UnsavedChanges = true;
		}else if(aa == 4 && theAA != 4){
			theAA = 4;
			aa8.isOn = false;
			aa4.isOn = true;
			aa2.isOn = false;
			aaOff.isOn = false;
			UnsavedChanges = true;
		}else if(aa == 2 && theAA != 2){
			theAA = 2;
			aa8.isOn = false;
			aa4.isOn = false;
			aa2.isOn = true;
			aaOff.isOn = false;
			UnsavedChanges = true;
		}else if(aa == 0 && theAA != 0){
			theAA = 0;
			aa8.isOn = false;
			aa4.isOn = false;
			aa2.isOn = false;
			aaOff.isOn = true;
			UnsavedChanges = true;
		}
	}
	/// <summary>
	/// Flags a change only when the requested state (1 on, 0 off) differs from what the On toggle
	/// shows now. The same test is used for vsync, lights, shadows, bloom, chromatic and vignette.
	/// </summary>
	public void SetAniso(int aniso) {
		if(aniso == 1 && !anisoOn.isOn){
			UnsavedChanges = true;
		}
		if(aniso == 0 && anisoOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void SetVsync(int vsync) {
		if(vsync == 1 && !vsyncOn.isOn){
			UnsavedChanges = true;
		}
		if(vsync == 0 && vsyncOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void SetLights(int num) {
		if(num == 1 && !lightsOn.isOn){
			UnsavedChanges = true;
		}
		if(num == 0 && lightsOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void SetShadows(int num) {
		if(num == 1 && !shadowsOn.isOn){
			UnsavedChanges = true;
		}
		if(num == 0 && shadowsOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void SetBloom(int num) {
		if(num == 1 && !bloomOn.isOn){
			UnsavedChanges = true;
		}
		if(num == 0 && bloomOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void SetChrom(int num) {
		if(num == 1 && !chromOn.isOn){
			UnsavedChanges = true;
		}
		if(num == 0 && chromOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void SetVignette(int num) {
		if(num == 1 && !vignetteOn.isOn){
			UnsavedChanges = true;
		}
		if(num == 0 && vignetteOn.isOn){
			UnsavedChanges = true;
		}
	}
	public void SetDof(int num) {
	}
	/// <summary>
	/// Takes the color of the swatch child named by the number (col 3 finds child "3") and previews
	/// it.
	/// </summary>
	public void SetPrimeColor(int col) {
		PreviewPrime = PrimSwatches.transform.FindChild("" + col).GetComponent<Image>().color;
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetSecColor(int col) {
		PreviewSec = SecSwatches.transform.FindChild("" + col).GetComponent<Image>().color;
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetTestColor() {
		// Reading Renderer.material gives pcscr.LevelGeo's renderer its own material instance, so
		// the preview colors change only that object.
		PreviewMat = pcscr.LevelGeo.GetComponent<Renderer>().material;
		// The active pair goes into the shader's _SkyColor and _GridColor properties: the preset
		// pair unless custom mode is on.
		if(!usingCustom){
			PreviewMat.SetColor("_SkyColor", PreviewPrime);
			PreviewMat.SetColor("_GridColor", PreviewSec);

		}else{
			PreviewMat.SetColor("_SkyColor", CustPreviewPrime);
			PreviewMat.SetColor("_GridColor", CustPreviewSec);
		}
	}
	/// <summary>
	/// Switches only on a real change of mode, so repeated clicks on the same option do not mark
	/// colors unsaved.
	/// </summary>
	public void ToggleCustomColor() {
		if(!usingCustom){
			usingCustom = true;
			SetTestColor();
			UnsavedColors = true;
		}
	}
	public void TogglePresetColor() {
		if(usingCustom){
			usingCustom = false;
			SetTestColor();
			UnsavedColors = true;
		}
	}
	public void SetPrimR() {
		// Maps slider 0–255 to channel 0–1, so 128 gives about 0.502; the label shows the raw
		// slider value.
		CustPreviewPrime.r = primRSlider.value/255;
		primRValue.text = "" + (primRSlider.value);
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetPrimG() {
		CustPreviewPrime.g = primGSlider.value/255;
		primGValue.text = "" + (primGSlider.value);
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetPrimB() {
		CustPreviewPrime.b = primBSlider.value/255;
		primBValue.text = "" + (primBSlider.value);
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetSecR() {
		CustPreviewSec.r = secRSlider.value/255;
		secRValue.text = "" + (secRSlider.value);
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetSecG() {
		CustPreviewSec.g = secGSlider.value/255;
		secGValue.text = "" + (secGSlider.value);
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetSecB() {
		CustPreviewSec.b = secBSlider.value/255;
		secBValue.text = "" + (secBSlider.value);
		SetTestColor();
		UnsavedColors = true;
	}
	public void SetMasterVol() {
		// Volume handlers only refresh the two-decimal label and flag a change; the values reach
		// pcscr in ApplySound.
		masterValue.text = "" + masterSlider.value.ToString( "F2" );
		UnsavedChanges = true;
	}
	public void SetMusicVol() {
		musicValue.text = "" + musicSlider.value.ToString( "F2" );
		UnsavedChanges = true;
	}
	public void SetFxVol() {
		fxValue.text = "" + fxSlider.value.ToString( "F2" );
		UnsavedChanges = true;
	}
	public void SetAmbientVol() {
		ambientValue.text = "" + ambientSlider.value.ToString( "F2" );
		UnsavedChanges = true;
	}
	public void ToggleMute() {
		if(!Mute.isOn){
			UnsavedChanges = true;
		}
	}
	public void ToggleUnMute() {
		if(!UnMute.isOn){
			UnsavedChanges = true;
		}
	}
	public void DisableTitle() {
		Title.SetActive(false);
	}
	public void EnableTitle() {
		Title.SetActive(true);
	}
	public void SetScene(string levstring) {
		// Sets the target scene for LoadLevel; SelectLevel never sets a scene for an unlocked
		// level and only clears it for a locked one.
		SceneToLoad = levstring;
	}
	/// <summary>
	/// Stores the difficulty and shows its description; values other than 1–3 are stored but leave
	/// the descriptions as they were.
	/// </summary>
	public void SetDifficultyLong(int diff){
		SetDifficulty(diff);
		if(diff == 1){
			EasyDesc.SetActive(true);
			NormalDesc.SetActive(false);
			HardDesc.SetActive(false);
		}else if(diff == 2){
			EasyDesc.SetActive(false);
			NormalDesc.SetActive(true);
			HardDesc.SetActive(false);
		}else if(diff == 3){
			EasyDesc.SetActive(false);
			NormalDesc.SetActive(false);
			HardDesc.SetActive(true);
		}
	}
	public void SetDifficulty(int diff){
		currentDifficulty = diff;
		// Persists the value at once and marks it with SetDifficulty 1, so Start reads it on the
		// next load of this scene.
		PlayerPrefs.SetInt("GameDifficulty",currentDifficulty);
		PlayerPrefs.SetInt("SetDifficulty", 1);
	}
	/// <summary>
	/// Shows the On marker for the chosen level and the Off markers for the other two.
	/// </summary>
	public void ToggleDifficulty(int diff){
		SetDifficulty(diff);
		if(diff == 1){
			EasyOn.SetActive(true);
			NormalOn.SetActive(false);
			HardOn.SetActive(false);
			EasyOff.SetActive(false);
			NormalOff.SetActive(true);
			HardOff.SetActive(true);
		}else if(diff == 2){
			EasyOn.SetActive(false);
			NormalOn.SetActive(true);
			HardOn.SetActive(false);
			EasyOff.SetActive(true);
			NormalOff.SetActive(false);
			HardOff.SetActive(true);
		}else if(diff == 3){
			EasyOn.SetActive(false);
			NormalOn.SetActive(false);
			HardOn.SetActive(true);
			EasyOff.SetActive(true);
			NormalOff.SetActive(true);
			HardOff.SetActive(false);
		}
	}
	public void LoadLevel() {
			// Starts the fade-out only for an unlocked selection that has a target scene; a locked
			// level, whose SceneToLoad SelectLevel cleared to null, plays LockedSound instead.
			// AtWraith1 and AtWraith2 are reset before the fade.
			if(!levelLocked && SceneToLoad != null){
				PlayerPrefs.SetInt("AtWraith1",0);
				PlayerPrefs.SetInt("AtWraith2",0);
				LevelMenu.SetActive(false);
				LoadingScreen.SetActive(true);
				Screen.lockCursor = true;
				vol = 1;
			}else{
				MusicLoop.PlayOneShot(LockedSound);
			}
	}
	void GainAchievement (string achieveName) {
		// Sets and stores the achievement, then runs the Steamworks callbacks right away; nothing
		// happens unless Steamworks is initialized.
		if (IsSteamBuild) {
			if (SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement (achieveName);
				Steamworks.SteamUserStats.StoreStats ();
				Steamworks.SteamAPI.RunCallbacks ();
			}
		}
	}
	public void NewGame(){
		// Grants the SkipTutorial achievement, resets all run prefs and fades into PreLevel1.
		// InterruptingPlaythrough is not touched, so if it is set, the fade-out writes the same
		// reset again.
		GainAchievement ("SkipTutorial");
		PlayerPrefs.SetInt("ShotgunLevel", 11);
		PlayerPrefs.SetInt("PistolLevel", 11);
		PlayerPrefs.SetInt("NewRunThrough", 1);
		PlayerPrefs.SetInt("FurthestLevel", 0);
		PlayerPrefs.SetFloat("PlayTime",0.0f);
		PlayerPrefs.SetInt("HasDied",0);
		PlayerPrefs.SetInt("HasBeenDetected",0);
		PlayerPrefs.SetInt("Detections",0);
		SceneToLoad = "PreLevel1";
		MainMenu.SetActive(false);
		LoadingScreen.SetActive(true);
		Screen.lockCursor = true;
		vol = 1;
	}
	public void OpenCreditsMenu() {
		MainMenu.SetActive(false);
		Credits.SetActive(true);
		pcscr.menu = 3;
	}
	public void LoadTutorial(string TutorialName) {
		// Fades into the named scene; run prefs change only if InterruptingPlaythrough is set when
		// the fade ends.
		SceneToLoad = TutorialName;
		MainMenu.SetActive(false);
		LoadingScreen.SetActive(true);
		Screen.lockCursor = true;
		vol = 1;
	}
	public void OpenTutorialPrompt(){
		DifficultyMenu.SetActive(false);
		TutorialPropmtMenu.SetActive(true);
		// Writes the current difficulty the same way SetDifficulty does before the tutorial prompt
		// opens.
		PlayerPrefs.SetInt("GameDifficulty",currentDifficulty);
		PlayerPrefs.SetInt("SetDifficulty", 1);
		pcscr.menu = 6;
	}
	public void OpenDifficultyMenu(){
		DifficultyMenu.SetActive(true);
		SetDifficultyLong(currentDifficulty);
		PlayerPrefs.SetInt("GameDifficulty",currentDifficulty);
		PlayerPrefs.SetInt("SetDifficulty", 1);
		pcscr.menu = 7;
	}
	public void OpenTutorialMenu() {
		TutorialMenu.SetActive(true);
		pcscr.menu = 5;
	}
	public void CloseTutorialMenu() {
		TutorialMenu.SetActive(false);
		pcscr.menu = 1;
	}
	public void SelectLevel(int lev) {
		// Levels beyond LatestLevel show placeholders and screenshot 10, mark the selection
		// locked, and clear SceneToLoad so that LoadLevel refuses it.
		if(lev > PlayerPrefs.GetInt("LatestLevel")){
			Screenshot.sprite = levelScreenshot[10];
			Hostiles.text = "????";
			Threat.text = "????";
			Detection.text = "????";
			LevelTime.text = "????";
			BestDetection.text = "???";
			BestLevelTime.text = "???";
			SelectedLevel = lev;
			levelLocked = true;
			recentlyClicked = 0;
			lastSelected = SelectedLevel;
			SceneToLoad = null;
		}else{
			// Choosing the furthest level reached, other than 0, continues the run; any other
			// choice interrupts it and makes the fade-out rewrite the run prefs.
			if(lev != PlayerPrefs.GetInt("FurthestLevel") || lev == 0){
				InterruptingPlaythrough = true;
			}else{
				InterruptingPlaythrough = false;
			}
			Screenshot.sprite = levelScreenshot[lev];
			Hostiles.text = "" + levelHostiles[lev];
			Threat.text = "" + levelThreat[lev];
			Detection.text = "" + levelDetection[lev];
			// Best stats appear only when SetDetections is above the level index; indices 0–8 map
			// to the keys Level1 through Level9.
			if(PlayerPrefs.GetInt("SetDetections")>lev){
				if(lev == 0){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level1Detections");
				}else if(lev == 1){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level2Detections");
				}else if(lev == 2){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level3Detections");
				}else if(lev == 3){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level4Detections");
				}else if(lev == 4){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level5Detections");
				}else if(lev == 5){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level6Detections");
				}else if(lev == 6){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level7Detections");
				}else if(lev == 7){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level8Detections");
				}else if(lev == 8){
					BestDetection.text = "" + PlayerPrefs.GetInt("Level9Detections");
				}
				float BestTime = 0.0f;
				if(lev == 0){
					BestTime = PlayerPrefs.GetFloat("Level1Time");
				}else if(lev == 1){
					BestTime = PlayerPrefs.GetFloat("Level2Time");
				}else if(lev == 2){
					BestTime = PlayerPrefs.GetFloat("Level3Time");
				}else if(lev == 3){
					BestTime = PlayerPrefs.GetFloat("Level4Time");
				}else if(lev == 4){
					BestTime = PlayerPrefs.GetFloat("Level5Time");
				}else if(lev == 5){
					BestTime = PlayerPrefs.GetFloat("Level6Time");
				}else if(lev == 6){
					BestTime = PlayerPrefs.GetFloat("Level7Time");
				}else if(lev == 7){
					BestTime = PlayerPrefs.GetFloat("Level8Time");
				}else if(lev == 8){
					BestTime = PlayerPrefs.GetFloat("Level9Time");
				}
				// Formats the best time as m:ss from rounded seconds. For example, 125.4 rounds to
				// 125, which gives 2 minutes and 125 − 120 = 5 seconds, shown as "2:05"; 120 gives
				// "2:00" and 45 gives "0:45".
				BestTime = Mathf.RoundToInt(BestTime);
				float BestMinutes = 0.0f;
				float BestSeconds = BestTime;
				if(BestTime/60 >= 1){
					if(Mathf.FloorToInt(BestTime/60) > BestTime/60){
						BestSeconds = 0.0f;
					}
					BestMinutes = Mathf.FloorToInt(BestTime/60);
					if(BestSeconds != 0){
						BestSeconds = BestTime - (BestMinutes*60);
						BestSeconds = Mathf.RoundToInt(BestSeconds);
					}
				}
				if(BestSeconds < 10){
					BestLevelTime.text = "" + BestMinutes + ":0" + BestSeconds;
				}else{
					BestLevelTime.text = "" + BestMinutes + ":" + BestSeconds;
				}
			}else{
				BestDetection.text = "???";
				BestLevelTime.text = "???";
			}
			LevelTime.text = levelTime[lev];
			SelectedLevel = lev;
			levelLocked = false;
			Unclicked = false;
			recentlyClicked = 1;
			lastSelected = SelectedLevel;
		}
	}
	public void LoadDelay() {
		// Ends the intro at once and cancels the delayed menu music. It then shows the loading
		// screen over the backing that matches pcscr.theme: solid for 1, classic otherwise.
		introStage = 2;
		songDelay = 0;
		PauseMenu.SetActive(false);
		LoadingScreen.SetActive(true);
		if(pcscr.theme == 1){
			SolidBacking.SetActive(true);
		}else{
			SolidBackingClassic.SetActive(true);
		}
	}
	public void OpenEdsDead() {
		PauseMenu.SetActive(false);
		// Shows the backing behind the menu so that it sits in place of the hidden pause menu.
		Backing.SetActive(true);
		EdsDeadMenu.SetActive(true);
	}
	public void OpenTutorialCompleteMenu() {
		PauseMenu.SetActive(false);
		Backing.SetActive(true);
		TutorialCompleteMenu.SetActive(true);
		// Same layout as OpenEdsDead, but it also records screen 9 in pcscr.menu.
		pcscr.menu = 9;
	}
}
