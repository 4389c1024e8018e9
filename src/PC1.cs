/*
 * Sets up the player controller when the scene starts. For graphics, gameplay and sound, it either
 * loads saved values from PlayerPrefs or copies the current settings into its fields, and then
 * applies them; key bindings are always copied from current settings before they are applied.
 * After that it decides which weapons are available for the current level, chooses the idle
 * animation for the equipped weapon, and runs level-specific intro and checkpoint setup.
 * ConfigMaster stays inactive until all settings are applied.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public partial class PC1 : MonoBehaviour
{
	private void Start()
	{
		pubIsSteamBuild = IsSteamBuild;
		AudioListener.volume = 0f;
		CurrentAmbientTrack = AmbientMusic.clip;
		if (LightMaster == null && GameObject.Find("LightMaster") != null)
		{
			LightMaster = GameObject.Find("LightMaster");
		}
		// HUD and config objects are detached from the player hierarchy; ConfigMaster stays
		// inactive until it is re-enabled near the end of Start.
		HUDMaster.transform.parent = null;
		ConfigMaster.transform.SetParent(null);
		ConfigMaster.SetActive(false);
		lookScr = look.gameObject.GetComponent<Look>();
		if (PlayerPrefs.GetInt("loadLevel") == 1 && !Testing)
		{
			PauseMenu.pause1 = false;
		}
		// When no difficulty has been saved, difficulty 2 is used.
		if (PlayerPrefs.GetInt("SetDifficulty") == 1)
		{
			GameDifficulty = PlayerPrefs.GetInt("GameDifficulty");
		}
		else
		{
			GameDifficulty = 2;
		}
		// When a group's "Set" flag is not 1, the current settings are copied into the fields
		// instead, so the Apply call always has values to work with.
		if (PlayerPrefs.GetInt("SetGraphics") == 1)
		{
			textres = PlayerPrefs.GetInt("TextureRes");
			antialiasing = PlayerPrefs.GetInt("AntiAliasing");
			vsync = PlayerPrefs.GetInt("VSync");
			aniso = PlayerPrefs.GetInt("Aniso");
			PrimeColor.r = PlayerPrefs.GetFloat("PreTilePrimR");
			PrimeColor.g = PlayerPrefs.GetFloat("PreTilePrimG");
			PrimeColor.b = PlayerPrefs.GetFloat("PreTilePrimB");
			SecondaryColor.r = PlayerPrefs.GetFloat("PreTileSecR");
			SecondaryColor.g = PlayerPrefs.GetFloat("PreTileSecG");
			SecondaryColor.b = PlayerPrefs.GetFloat("PreTileSecB");
			CustomPrime.r = PlayerPrefs.GetFloat("TilePrimR");
			CustomPrime.g = PlayerPrefs.GetFloat("TilePrimG");
			CustomPrime.b = PlayerPrefs.GetFloat("TilePrimB");
			CustomSec.r = PlayerPrefs.GetFloat("TileSecR");
			CustomSec.g = PlayerPrefs.GetFloat("TileSecG");
			CustomSec.b = PlayerPrefs.GetFloat("TileSecB");
			// These keys are read only when this second flag is set; otherwise the fields keep
			// their existing values.
			if (PlayerPrefs.GetInt("SetUpdatedGraphics") == 1)
			{
				lights = PlayerPrefs.GetInt("Lights");
				shadows = PlayerPrefs.GetInt("Shadows");
				bloom = PlayerPrefs.GetInt("Bloom");
				chrom = PlayerPrefs.GetInt("Chrom");
				vignette = PlayerPrefs.GetInt("Vignette");
			}
			// Any nonzero stored value turns custom colours on.
			int useCustomColors = PlayerPrefs.GetInt("UseCustomColors");
			if (useCustomColors == 0)
			{
				useCustColors = false;
			}
			else
			{
				useCustColors = true;
			}
			ApplyGraphics();
		}
		else
		{
			SetGraphicsVarToCurrentSettings();
			ApplyGraphics();
		}
		if (PlayerPrefs.GetInt("SetGameplay") == 1)
		{
			fov = PlayerPrefs.GetFloat("FOV");
			dialogue = PlayerPrefs.GetInt("Dialogue");
			invert = PlayerPrefs.GetInt("Invert");
			sensitivity = PlayerPrefs.GetFloat("Sensitivity");
			theme = PlayerPrefs.GetInt("Theme");
			if (PlayerPrefs.GetInt("CrouchToggle") == 1)
			{
				isCrouchToggle = true;
			}
			else
			{
				isCrouchToggle = false;
			}
			if (PlayerPrefs.GetInt("SneakToggle") == 1)
			{
				isSneakToggle = true;
			}
			else
			{
				isSneakToggle = false;
			}
			ApplyGameplay();
		}
		else
		{
			SetGameplayVarToCurrentSettings();
			ApplyGameplay();
		}
		if (PlayerPrefs.GetInt("SetSound") == 1)
		{
			// Missing keys fall back to 1 for master volume and 0.75 for ambient volume, but to 0
			// for music and sound volume.
			mastervol = PlayerPrefs.GetFloat("MasterVol", 1f);
			musicvol = PlayerPrefs.GetFloat("MusicVol");
			soundvol = PlayerPrefs.GetFloat("SoundVol");
			ambientvol = PlayerPrefs.GetFloat("AmbientVol", 0.75f);
			mute = PlayerPrefs.GetInt("Mute");
			ApplySound();
		}
		else
		{
			SetSoundVarToCurrentSettings();
			ApplySound();
		}
		if (PlayerPrefs.GetInt("SetKeys") == 1)
		{
			// The saved bindings are loaded first and then passed through the same
			// current-settings step as the unsaved path.
			SetKeybindsToPrefs();
			SetKeybindsToCurrentSettings();
			ApplyKeybinds();
		}
		else
		{
			SetKeybindsToCurrentSettings();
			ApplyKeybinds();
		}
		OriginalRotation = transform.localRotation;
		Screen.lockCursor = true;
		Player = transform;
		Time.timeScale = 1f;
		if (CurrentLevel == 2 && InaccDoor != null && NormDoor != null && dialogue == 0)
		{
			NormDoor.SetActive(true);
			InaccDoor.SetActive(false);
		}
		// The level 6 checkpoint requires the flag to be exactly 1, whereas level 7 accepts any
		// value of 1 or more.
		if (CurrentLevel == 6 && PlayerPrefs.GetInt("AtWraith1") == 1)
		{
			LoadCheckPoint();
		}
		if (CurrentLevel == 7 && PlayerPrefs.GetInt("AtWraith2") >= 1)
		{
			LoadCheckPoint();
		}
		// A stored 0 means the level was never set, so 11 is written back; for example,
		// PistolLevel 3 with CurrentLevel 5 gives a pistol, while CurrentLevel 2 does not.
		if (PlayerPrefs.GetInt("ShotgunLevel") == 0)
		{
			PlayerPrefs.SetInt("ShotgunLevel", 11);
		}
		int shotgunLevel = PlayerPrefs.GetInt("ShotgunLevel");
		if (shotgunLevel <= CurrentLevel)
		{
			hasShotgun = true;
		}
		if (PlayerPrefs.GetInt("PistolLevel") == 0)
		{
			PlayerPrefs.SetInt("PistolLevel", 11);
		}
		int pistolLevel = PlayerPrefs.GetInt("PistolLevel");
		if (pistolLevel <= CurrentLevel)
		{
			hasPistol = true;
		}
		// Level -5 overrides both unlocks: pistol only.
		if (CurrentLevel == -5)
		{
			hasPistol = true;
			hasShotgun = false;
		}
		// Weapon 1 is the blackjack, 2 the pistol and 3 the shotgun; only the matching idle pose
		// is started.
		if (weapon == 1)
		{
			pcanim.GetComponent<Animation>().CrossFade("IdleBlackjack", 0.1f);
		}
		else if (weapon == 2)
		{
			pcanim.GetComponent<Animation>().CrossFade("IdlePistol", 0.1f);
		}
		else if (weapon == 3)
		{
			pcanim.GetComponent<Animation>().CrossFade("IdleShotgun", 0.1f);
		}
		// If the pistol is equipped but not owned, the shotgun is used when owned, otherwise
		// weapon 1.
		if (!hasPistol && weapon == 2)
		{
			if (hasShotgun)
			{
				SwitchWeapons(3);
			}
			else
			{
				SwitchWeapons(1);
			}
		}
		// A StartWords value of 0 cancels the opening talk on every non-negative level.
		if (talkAtStart && PlayerPrefs.GetInt("StartWords") == 0 && CurrentLevel >= 0)
		{
			talkAtStart = false;
		}
		// During the level 0 opening dialogue, the weapon mesh and both arms are hidden.
		if (CurrentLevel == 0 && talkAtStart && dialogue == 1)
		{
			DisableWeaponMesh(1);
			ArmLRend.enabled = false;
			ArmRRend.enabled = false;
		}
		if (CurrentLevel == 0)
		{
			// Skipping the intro removes its triggers, makes the beginning door and its child
			// doors one-sided, and moves the player to x = -104, keeping y and z.
			if (!talkAtStart || dialogue == 0)
			{
				Destroy(GameObject.Find("TalkTrigger0"));
				Destroy(GameObject.Find("LockDoorTrigger"));
				Door beginningDoor = GameObject.Find("BeginningDoor").GetComponent<Door>();
				beginningDoor.oneSide = true;
				Door[] childDoors = beginningDoor.transform.GetComponentsInChildren<Door>();
				foreach (Door door in childDoors)
				{
					door.oneSide = true;
				}
				transform.position = new Vector3(-104f, transform.position.y, transform.position.z);
			}
		}
		// Re-enabled only after every settings group has been applied.
		ConfigMaster.SetActive(true);
		GUIscr.LoadDelay();
		// Unless theme is 1, the player starts walking sneakily at speed 2.
		if (theme == 1)
		{
			RunByDefault = true;
		}
		else
		{
			RunByDefault = false;
		}
		if (!RunByDefault)
		{
			isRunning = false;
			speed = 2f;
			beingSneaky = true;
			speedMax = 2f;
		}
		Detections = 0;
		LevelRunTime = 0f;
		// The load delay is lengthened to 2 only when this flag is set.
		if (LongerLoadToFixFrameDrop)
		{
			loadDelay = 2f;
		}
		// The blur is taken from the main camera only when none was assigned.
		if (PauseBlur == null && camMain.GetComponent<Blur>() != null)
		{
			PauseBlur = camMain.GetComponent<Blur>();
		}
	}

	private void FixedUpdate()
	{
	}
}
