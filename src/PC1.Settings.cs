/*
 * Handles the player's weapon display and animations, scripted camera sequences, checkpoint saves
 * and the options menu for graphics, gameplay, sound and key binds. The weapon number 1, 2 or 3
 * picks the blackjack, pistol or shotgun renderer array and animation names in several methods.
 * Each settings group follows one pattern: a Set…VarToCurrentSettings method loads saved
 * PlayerPrefs into menu fields, or uses first-run defaults when that group's "Set…" flag is not 1;
 * the menu edits those fields; Reset… restores defaults; and Apply… pushes the fields into the
 * engine, writes them back and calls PlayerPrefs.Save. Key binds take two steps: BindKey stores a
 * pending menu key and its label, and ApplyKeybinds makes the pending keys live and saves them.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class PC1 : MonoBehaviour
{		
	 
	/// <summary>
	/// Casts a 1.2-unit ray forward from aimNode against GunMask. A hit on layer 11 crossfades the
	/// pistol (2) or shotgun (3) into its hold-up pose. A miss returns the weapon to idle, but only
	/// while isHoldingUpWeapon is set. A hit on any other layer changes nothing, and the blackjack
	/// (1) has no hold-up branch. isHoldingUpWeapon is read here but not set.
	/// </summary>
	private void checkForWall() 
	{
		RaycastHit hit; 
			
		//aimNode
		if (Physics.Raycast(aimNode.position, aimNode.forward, out hit, 1.2f, GunMask))
		{
			// Only layer 11 triggers the hold-up. Other layers included in GunMask still count as
			// a hit, so they also block the return-to-idle branch below.
			if (hit.collider.gameObject.layer == 11)
			{
				if (weapon == 2) pcanim.GetComponent<Animation>().CrossFade("HoldUpPistol", 0.2f);
				else if (weapon == 3) pcanim.GetComponent<Animation>().CrossFade("HoldUpShotgun", 0.15f);
			}

		} else if (isHoldingUpWeapon) {
			// Pistol and shotgun use different blend times (0.1 s and 0.15 s). The blackjack has
			// no case, so it is never sent back to idle from here.
			if (weapon == 2) pcanim.GetComponent<Animation>().CrossFade("IdlePistol", 0.1f);
			else if (weapon == 3) pcanim.GetComponent<Animation>().CrossFade("IdleShotgun", 0.15f);
		}
	}
	
	/// <summary>
	/// Hides the current weapon's renderers, stores the new weapon number, shows that weapon's
	/// renderers and plays its equip animation. A number outside 1–3 leaves every weapon mesh
	/// hidden and plays no animation.
	/// </summary>
	public void SwitchWeapons(int switchTo) 
	{
		// Cleared first so the reloading flag from the previous weapon does not carry over to the
		// new one.
		reloading = false;
		// Must run before weapon is overwritten, because it uses the old weapon number to pick
		// which renderers to hide.
		DisableWeaponMesh(weapon);
		weapon = switchTo;
		EnableWeaponMesh(weapon);
		
		// Play starts the equip clip at once, with no blend from the previous pose, unlike the
		// CrossFade calls elsewhere.
		if (weapon == 2) pcanim.GetComponent<Animation>().Play("EquipPistol");
		else if (weapon == 1) pcanim.GetComponent<Animation>().Play("EquipBlackjack");
		else if (weapon == 3) pcanim.GetComponent<Animation>().Play("EquipShotgun");

	}
	
	/// <summary>
	/// Turns on every renderer in the array chosen by weap. Null slots are skipped, so unassigned
	/// inspector entries do not throw. Any other weap value does nothing.
	/// </summary>
	public void EnableWeaponMesh(int weap) 
	{
		if (weap == 1)
		{
			for (int i = 0; i < BlackjackRends.Length; i++)
			{
				if (BlackjackRends[i] != null)
					BlackjackRends[i].enabled = true;
			}
			
		} else if (weap == 2) {
			for (int i = 0; i < PistolRends.Length; i++)
			{
				if (PistolRends[i] != null)
					PistolRends[i].enabled = true;
			}
			
		} else if (weap == 3) {
			for (int i = 0; i < ShotgunRends.Length; i++)
			{
				if (ShotgunRends[i] != null)
					ShotgunRends[i].enabled = true;
			}
		}
	}

	/// <summary>
	/// Mirror of EnableWeaponMesh: turns off every non-null renderer in the chosen array and
	/// ignores weapon numbers outside 1–3.
	/// </summary>
	public void DisableWeaponMesh(int weap) 
	{

		if (weap == 1)
		{
			for (int i = 0; i < BlackjackRends.Length; i++)
			{
				if (BlackjackRends[i] != null)
					BlackjackRends[i].enabled = false;
			}
			
		} else if (weap == 2) {
			for (int i = 0; i < PistolRends.Length; i++)
			{
				if (PistolRends[i] != null)
					PistolRends[i].enabled = false;
			}
			
		} else if (weap == 3) {
			for (int i = 0; i < ShotgunRends.Length; i++)
			{
				if (ShotgunRends[i] != null)
					ShotgunRends[i].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Spawns the free-camera prefab at aimNode, using the player's rotation turned 90° about its
	/// up axis. It then sets up the two Look scripts found by name and copies in the saved FOV and
	/// sensitivity. Last, it destroys the HUD and this player object. Unity's Destroy takes effect
	/// at the end of the frame, so the rest of the current frame still runs.
	/// </summary>
	void ActivateFreeCam()
	{
		GameObject cam = Instantiate(FreeCam, aimNode.position, transform.rotation) as GameObject;
		// The rename must happen before the Find on the next lines. Instantiate would otherwise
		// give the clone a "(Clone)" suffix, and the lookup by "FreeCamera" would fail.
		cam.name = "FreeCamera";
		cam.transform.Rotate(cam.transform.up * 90);
		Look freeCamFX = GameObject.Find("FreeCamera").GetComponent<Look>();
		Look freeCamMove = GameObject.Find("FreeCam").GetComponent<Look>();
		// The rest rotations are captured after the 90° turn, so both Look scripts treat the
		// spawned pose as their starting point.
		freeCamFX.OriginalRotation = freeCamFX.transform.localRotation;
		freeCamMove.OriginalRotation = freeCamMove.transform.localRotation;
		
		// These values are whatever ApplyGameplay last saved. A key that was never written reads
		// as 0. Sensitivity is split: vertical goes on FreeCam's Look and horizontal on
		// FreeCamera's Look.
		cam.GetComponentInChildren<Camera>().fieldOfView = PlayerPrefs.GetFloat("FOV");
		freeCamMove.SensY = PlayerPrefs.GetFloat("Sensitivity");
		freeCamFX.SensX = PlayerPrefs.GetFloat("Sensitivity");
		
		Destroy(HUDMaster.gameObject);
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Enters a scripted look at lookTarget. The look lock and target are set in every level. When
	/// CurrentLevel is -20, the HUD stays visible, no black bars appear and the weapon pose is left
	/// alone.
	/// </summary>
	public void StartSpecialCam(Transform lookTarget)
	{
		if (CurrentLevel != -20)
			HUDMaster.SetActive(false);

		if (CurrentLevel != -20)
			BlackBars = true;
		
		specialLook = true;
		LookTarget = lookTarget;
		lockVerticalLooking = true;
		
		if (CurrentLevel != -20)
		{
			// HardStopReload runs first, then the held weapon crossfades to its idle clip, so the
			// sequence starts from a still weapon.
			HardStopReload();
			if (weapon == 1) pcanim.GetComponent<Animation>().CrossFade("IdleBlackjack", 0.1f);
			else if (weapon == 2) pcanim.GetComponent<Animation>().CrossFade("IdlePistol", 0.1f);
			else if (weapon == 3) pcanim.GetComponent<Animation>().CrossFade("IdleShotgun", 0.1f);
		}
	}
	
	/// <summary>
	/// Reverses StartSpecialCam. The HUD is re-enabled without checking CurrentLevel, so it is also
	/// set active after a -20 sequence that never hid it.
	/// </summary>
	public void EndSpecialCam()
	{
		HUDMaster.SetActive(true);
		
		BlackBars = false;
		specialLook = false;
		lockVerticalLooking = false;
		
		
		// Zeroes the accumulated vertical look and takes the current localRotation as the new
		// base, so free look resumes from where the sequence left the player.
		RotationX = 0f;								// Prevents weirdness down the road by setting values properly
		OriginalRotation = transform.localRotation;
	}
	
	/// <summary>
	/// Writes the checkpoint state to PlayerPrefs: pistol and shotgun ammo, a level-specific
	/// marker, detections and run time. It may also move the kill plane's respawn point.
	/// PlayerPrefs.Save is not called here; the values go to disk with the next Save elsewhere.
	/// </summary>
	public void SaveCheckPoint(int pointNum)
	{
		
		PlayerPrefs.SetInt("PistolAmmo", ammo[2]);
		PlayerPrefs.SetInt("ShotgunAmmo", ammo[3]);
		
		// Level 6 sets AtWraith1 whatever pointNum is. Level 7 stores 1 or 2 in AtWraith2 to match
		// pointNum, and any other pointNum in level 7 writes no marker.
		if (CurrentLevel == 6)
			PlayerPrefs.SetInt("AtWraith1", 1);
		else if (CurrentLevel == 7 && pointNum == 1)
			PlayerPrefs.SetInt("AtWraith2", 1);
		else if (CurrentLevel == 7 && pointNum == 2)
			PlayerPrefs.SetInt("AtWraith2", 2);

		PlayerPrefs.SetInt("Detections", Detections);
		
		PlayerPrefs.SetFloat("LevelRunTime", LevelRunTime);
		
		// If a "KillPlane" object exists and both destinations are assigned, Destination becomes
		// Destination2. After the first such call the two are equal, so later checkpoints change
		// nothing.
		GameObject killPlane = GameObject.Find("KillPlane");
		KillPlane deathZones = killPlane != null ? killPlane.GetComponent<KillPlane>() : null;
		
		if (deathZones != null)
			if (deathZones.Destination != null)
				if (deathZones.Destination2 != null)
					deathZones.Destination = deathZones.Destination2;
		
	}
	
	/// <summary>
	/// Restores only the two ammo slots that SaveCheckPoint wrote. Missing keys read as 0 ammo.
	/// </summary>
	void LoadCheckPoint()
	{

		ammo[2] = PlayerPrefs.GetInt("PistolAmmo");
		ammo[3] = PlayerPrefs.GetInt("ShotgunAmmo");
		
	}
	
	/// <summary>
	/// Unity calls this while the CharacterController moves. Only the latest contact point is kept,
	/// overwriting the previous one.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit) 
	{  
		contactPoint = hit.point; 
 	}
	
	void DisableShadows()
	{
		if (LightMaster != null)
		{
			// GetComponentsInChildren without includeInactive returns only active lights, so
			// lights that are switched off at this moment keep their shadow setting.
			Light[] tempLights = LightMaster.GetComponentsInChildren<Light>();
			for(int i = 0; i < tempLights.Length; i++)
			{
				if (tempLights[i] != null) tempLights[i].shadows = LightShadows.None;
			}
		}
	}
	
	void EnableShadows()
	{
		if (LightMaster != null)
		{
			// Same lookup as DisableShadows, so only active lights under LightMaster get soft
			// shadows.
			Light[] tempLights = LightMaster.GetComponentsInChildren<Light>();
			for(int i = 0; i < tempLights.Length; i++)
			{
				if (tempLights[i] != null) tempLights[i].shadows = LightShadows.Soft;
			}
		}
	}
	
	/// <summary>
	/// Reloads the six tile colour channels from the "Tile…" keys that ApplyGraphics saves from
	/// CustomPrime and CustomSec.
	/// </summary>
	public void RevertToCustomColor()
	{
		tilePrimR = PlayerPrefs.GetFloat("TilePrimR");
		tilePrimG = PlayerPrefs.GetFloat("TilePrimG");
		tilePrimB = PlayerPrefs.GetFloat("TilePrimB");
		tileSecR = PlayerPrefs.GetFloat("TileSecR");
		tileSecG = PlayerPrefs.GetFloat("TileSecG");
		tileSecB = PlayerPrefs.GetFloat("TileSecB");
	}
	
	/// <summary>
	/// Pushes each menu graphics field into QualitySettings or the post-effect components and saves
	/// it. The on/off fields act only on 0 or 1; any other value leaves both the engine and the
	/// saved key unchanged. The colours are also saved here: the current PrimeColor and
	/// SecondaryColor go under "PreTile…", and the custom colours go under "Tile…".
	/// </summary>
	public void ApplyGraphics()
	{
		// masterTextureLimit 0 keeps full-size textures, and each step up halves their resolution.
		QualitySettings.masterTextureLimit = textres;
		PlayerPrefs.SetInt("TextureRes", textres);
		
		QualitySettings.antiAliasing = antialiasing;
		PlayerPrefs.SetInt("AntiAliasing", antialiasing);
		
		if (vsync == 1) {QualitySettings.vSyncCount = 1; PlayerPrefs.SetInt("VSync", 1);}
		else if (vsync == 0) {QualitySettings.vSyncCount = 0; PlayerPrefs.SetInt("VSync", 0);}

		if (aniso == 1) {QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable; PlayerPrefs.SetInt("Aniso", 1);}
		else if (aniso == 0) {QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable; PlayerPrefs.SetInt("Aniso", 0);}
		
		PlayerPrefs.SetFloat("PreTilePrimR", PrimeColor.r);
		PlayerPrefs.SetFloat("PreTilePrimG", PrimeColor.g);
		PlayerPrefs.SetFloat("PreTilePrimB", PrimeColor.b);
		PlayerPrefs.SetFloat("PreTileSecR", SecondaryColor.r);
		PlayerPrefs.SetFloat("PreTileSecG", SecondaryColor.g);
		PlayerPrefs.SetFloat("PreTileSecB", SecondaryColor.b);
		
		PlayerPrefs.SetFloat("TilePrimR", CustomPrime.r);
		PlayerPrefs.SetFloat("TilePrimG", CustomPrime.g);
		PlayerPrefs.SetFloat("TilePrimB", CustomPrime.b);
		PlayerPrefs.SetFloat("TileSecR", CustomSec.r);
		PlayerPrefs.SetFloat("TileSecG", CustomSec.g);
		PlayerPrefs.SetFloat("TileSecB", CustomSec.b);
		
		if (PlayerPrefs.GetInt("SetUpdatedGraphics") == 0)
			ResetUpdatedGraphicsOnly();
		
		// Lights are toggled before shadows. If LightMaster has just been deactivated, the shadow
		// pass below finds no active lights to change.
		if (lights == 1) { if (LightMaster != null) LightMaster.SetActive(true); PlayerPrefs.SetInt("Lights", 1); }
		else if (lights == 0) { if (LightMaster != null) LightMaster.SetActive(false); PlayerPrefs.SetInt("Lights", 0); }
		
		if (shadows == 1) { EnableShadows(); PlayerPrefs.SetInt("Shadows", 1); }
		else if (shadows == 0) { DisableShadows(); PlayerPrefs.SetInt("Shadows", 0); }
		
		if (bloom == 1) {bloomScript.enabled = true; PlayerPrefs.SetInt("Bloom", 1);}
		else if (bloom == 0) {bloomScript.enabled = false; PlayerPrefs.SetInt("Bloom", 0);}
		
		// Chromatic aberration and vignette are two fields on the same chromScript component: 1.75
		// and 0.025 when on, 0 when off.
		if (chrom == 1) {chromScript.chromaticAberration = 1.75f; PlayerPrefs.SetInt("Chrom", 1);}
		else if (chrom == 0) {chromScript.chromaticAberration = 0f; PlayerPrefs.SetInt("Chrom", 0);}
		
		if (vignette == 1) {chromScript.intensity = 0.025f; PlayerPrefs.SetInt("Vignette", 1);}
		else if (vignette == 0) {chromScript.intensity = 0f; PlayerPrefs.SetInt("Vignette", 0);}

		// These flags tell the Set…VarToCurrentSettings loaders that saved graphics and colour
		// values exist and should be read instead of defaults.
		PlayerPrefs.SetInt("SetUpdatedGraphics", 1);
		
		PlayerPrefs.SetInt("SetColors", 1);
		PlayerPrefs.SetInt("UseCustomColors", useCustColors ? 1 : 0);
		
		PlayerPrefs.SetInt("SetGraphics", 1);
			
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Resets only lights, shadows, bloom, chromatic aberration and vignette. Texture,
	/// anti-aliasing, vsync and anisotropic settings are left alone.
	/// </summary>
	public void ResetUpdatedGraphicsOnly()
	{
		
		lights = 0;
		shadows = 0; 
		bloom = 1;
		chrom = 1;
		vignette = 1;
	}
	
	/// <summary>
	/// Menu defaults: full-resolution textures, anti-aliasing 2, vsync and anisotropic on. Lights
	/// and shadows are off here, whereas the first-run branch of SetGraphicsVarToCurrentSettings
	/// turns them on.
	/// </summary>
	public void ResetGraphics()
	{
		textres = 0;
		antialiasing = 2;
		vsync = 1;							// 0 = off, 1 = on
		aniso = 1;							// 0 = off, 1 = on
		
		
		lights = 0;							// 0 = off, 1 = on
		shadows = 0;						// 0 = off, 1 = on
		bloom = 1;							// 0 = off, 1 = on
		chrom = 1;							// 0 = off, 1 = on
		vignette = 1;							// 0 = off, 1 = on
	}
	
	/// <summary>
	/// After a save (SetGraphics is 1), the core settings are read back from the live
	/// QualitySettings, which ApplyGraphics already set. The newer toggles and tile colours come
	/// from PlayerPrefs. With no save, everything takes first-run defaults with all toggles on.
	/// </summary>
	public void SetGraphicsVarToCurrentSettings()
	{
		
		if (PlayerPrefs.GetInt("SetGraphics") == 1) 
		{
			textres = QualitySettings.masterTextureLimit;
			
			antialiasing = QualitySettings.antiAliasing;
			
			// vSyncCount can be 2 or more. That value is then stored in vsync unchanged, and
			// ApplyGraphics, which handles only 0 and 1, will leave vsync and its key as they are.
			vsync = QualitySettings.vSyncCount;
			
			// ForceEnable is folded into 1, so a later ApplyGraphics writes plain Enable. Any
			// other mode leaves aniso unchanged.
			if (QualitySettings.anisotropicFiltering == AnisotropicFiltering.Enable
			|| QualitySettings.anisotropicFiltering == AnisotropicFiltering.ForceEnable)
				aniso = 1;
			else if (QualitySettings.anisotropicFiltering == AnisotropicFiltering.Disable)
				aniso = 0;

			
			// Defaults go in first so the five toggles have values even when SetUpdatedGraphics
			// was never saved.
			ResetUpdatedGraphicsOnly();
			if (PlayerPrefs.GetInt("SetUpdatedGraphics") == 1)
			{
				lights = PlayerPrefs.GetInt("Lights");
				shadows = PlayerPrefs.GetInt("Shadows");
				bloom = PlayerPrefs.GetInt("Bloom");
				chrom = PlayerPrefs.GetInt("Chrom");
				vignette = PlayerPrefs.GetInt("Vignette");
			}
			
			// Loads the saved custom tile colour channels, the same keys RevertToCustomColor
			// reads.
			tilePrimR = PlayerPrefs.GetFloat("TilePrimR");
			tilePrimG = PlayerPrefs.GetFloat("TilePrimG");
			tilePrimB = PlayerPrefs.GetFloat("TilePrimB");
			tileSecR = PlayerPrefs.GetFloat("TileSecR");
			tileSecG = PlayerPrefs.GetFloat("TileSecG");
			tileSecB = PlayerPrefs.GetFloat("TileSecB");
			tilePrimR = PlayerPrefs.GetFloat("TilePrimR");
			tilePrimG = PlayerPrefs.GetFloat("TilePrimG");
			tilePrimB = PlayerPrefs.GetFloat("TilePrimB");
			tileSecR = PlayerPrefs.GetFloat("TileSecR");
			tileSecG = PlayerPrefs.GetFloat("TileSecG");
			tileSecB = PlayerPrefs.GetFloat("TileSecB");
			
		} else {
			textres = 0;
			
			antialiasing = 2;
			
			vsync = 1;							// 0 = off, 1 = on
			
			aniso = 1;							// 0 = off, 1 = on
			
			lights = 1;							// 0 = off, 1 = on
			shadows = 1;						// 0 = off, 1 = on
			bloom = 1;							// 0 = off, 1 = on
			chrom = 1;							// 0 = off, 1 = on
			vignette = 1;						// 0 = off, 1 = on
			
		}

	}
	
	/// <summary>
	/// Applies and saves the gameplay options. FOV goes to the game camera. Sensitivity is split,
	/// with horizontal on this component and vertical on lookScr. invert 0 gives Inversion 1, and
	/// any other value gives -1. theme and dialogue are only saved here. ResetGameplay and
	/// SetGameplayVarToCurrentSettings do not set theme.
	/// </summary>
	public void ApplyGameplay()
	{
		gameCam.fieldOfView = fov;
		SensX = sensitivity;
		lookScr.SensY = sensitivity;

		if (invert == 0) { lookScr.Inversion = 1; }
		else { lookScr.Inversion = -1; }

		// The toggle booleans are saved as 1/0 ints, which SetGameplayVarToCurrentSettings turns
		// back into booleans by comparing with 1.
		if (isCrouchToggle) { PlayerPrefs.SetInt("CrouchToggle", 1); }
		else { PlayerPrefs.SetInt("CrouchToggle", 0); }
		
		if (isSneakToggle) { PlayerPrefs.SetInt("SneakToggle", 1); }
		else { PlayerPrefs.SetInt("SneakToggle", 0); }

		PlayerPrefs.SetInt("Theme", theme);
		PlayerPrefs.SetInt("Dialogue", dialogue);
		PlayerPrefs.SetInt("Invert", invert);
		PlayerPrefs.SetFloat("FOV", fov);
		PlayerPrefs.SetFloat("Sensitivity", sensitivity);
		
		PlayerPrefs.SetInt("SetGameplay", 1);
			
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Menu defaults for gameplay: both toggles on, dialogue 1, no inversion, FOV 80 and
	/// sensitivity 400. They match the first-run branch of SetGameplayVarToCurrentSettings.
	/// </summary>
	public void ResetGameplay()
	{
		isCrouchToggle = true;
		isSneakToggle = true;
		dialogue = 1;
		invert = 0;
		fov = 80f;
		sensitivity = 400f;
	}
	
	/// <summary>
	/// Loads saved gameplay options when SetGameplay is 1; otherwise it uses the same values as
	/// ResetGameplay.
	/// </summary>
	void SetGameplayVarToCurrentSettings()
	{

		if (PlayerPrefs.GetInt("SetGameplay") == 1) 
		{
			fov = PlayerPrefs.GetFloat("FOV");
			sensitivity = PlayerPrefs.GetFloat("Sensitivity");
			dialogue = PlayerPrefs.GetInt("Dialogue");
			invert = PlayerPrefs.GetInt("Invert");
			
			if (PlayerPrefs.GetInt("CrouchToggle") == 1) { isCrouchToggle = true; }
			else { isCrouchToggle = false;}
			
			if (PlayerPrefs.GetInt("SneakToggle") == 1) { isSneakToggle = true; }
			else { isSneakToggle = false;}

		} else {
		
			isCrouchToggle = true;
			isSneakToggle = true;
			dialogue = 1;
			invert = 0;
			fov = 80f;
			sensitivity = 400f;
		
		}

	}
	
	/// <summary>
	/// Sets the volumes of the music sources and of every tagged effect and ambient source, then
	/// sets the listener volume and saves. Example: with mastervol 0.5 and soundvol 0.8, an effect
	/// whose SoundEffectVolume.vol is 0.5 plays at 0.5 × 0.8 × 0.5 = 0.2. baseVol scales only the
	/// three music sources.
	/// </summary>
	public void ApplySound()
	{
		LoopMusic.volume = musicvol * baseVol * mastervol;		
		PauseMusic.volume = musicvol * baseVol * mastervol;
		AmbientMusic.volume = ambientvol * baseVol * mastervol;
		
		GameObject[] tempEffects = GameObject.FindGameObjectsWithTag("SoundEffect");
		for (int i = 0; i < tempEffects.Length; i++)
		{
			if (tempEffects[i].GetComponent<AudioSource>() != null)
				tempEffects[i].GetComponent<AudioSource>().volume = (tempEffects[i].GetComponent<SoundEffectVolume>().vol * soundvol * mastervol);
		}

		GameObject[] tempAmbient = GameObject.FindGameObjectsWithTag("AmbientSound");
		for (int i = 0; i < tempAmbient.Length; i++)
		{
			if (tempAmbient[i].GetComponent<AudioSource>() != null)
				tempAmbient[i].GetComponent<AudioSource>().volume = (tempAmbient[i].GetComponent<AmbientSoundVolume>().vol * ambientvol * mastervol);
		}
		
		
		// mute 1 turns the listener up to 1, but only once loadDelay has run out. While loadDelay
		// > 0 the listener volume is left as it is. mute 0 silences everything.
		if (mute == 1 && loadDelay <= 0)
		{
			AudioListener.volume = 1f;
		} else if (mute == 0) {
			AudioListener.volume = 0f;
		}

		PlayerPrefs.SetFloat("MasterVol", mastervol);
		PlayerPrefs.SetFloat("MusicVol", musicvol);		
		PlayerPrefs.SetFloat("SoundVol", soundvol);
		PlayerPrefs.SetFloat("AmbientVol", ambientvol);
		
		PlayerPrefs.SetInt("Mute", mute);
					
		PlayerPrefs.SetInt("SetSound", 1);
				
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Sound defaults. mute 1 here means the listener is audible under ApplySound's rule.
	/// </summary>
	public void ResetSound()
	{
		mastervol = 1f;
		musicvol = 0.7f;		
		soundvol = 0.8f;
		ambientvol = 0.75f;
		
		mute = 1;
	}
	
	/// <summary>
	/// When SetSound is 1, master and ambient volumes fall back to 1 and 0.75 if their keys are
	/// missing. Music, sound and mute have no fallback and read as 0.
	/// </summary>
	void SetSoundVarToCurrentSettings()
	{

		if (PlayerPrefs.GetInt("SetSound") == 1)
		{
			mastervol = PlayerPrefs.GetFloat("MasterVol", 1f);
			musicvol = PlayerPrefs.GetFloat("MusicVol");		
			soundvol = PlayerPrefs.GetFloat("SoundVol");
			ambientvol = PlayerPrefs.GetFloat("AmbientVol", 0.75f);
			
			mute = PlayerPrefs.GetInt("Mute");
		} else {
			mastervol = 1f;
			musicvol = 0.7f;		
			soundvol = 0.8f;
			ambientvol = 0.75f;
			
			mute = 1;
		}

	}
	
	/// <summary>
	/// Turns KeyCode names into menu labels: top-row digits become the bare digit, and
	/// Mouse0/Mouse1 become click names. Every other name is shown unchanged, e.g. "LeftShift".
	/// </summary>
	string ConvertKeyText(string txt)
	{
		if (txt == "Alpha1") { return "1"; }
		else if (txt == "Alpha2") { return "2"; }
		else if (txt == "Alpha3") { return "3"; }
		else if (txt == "Alpha4") { return "4"; }
		else if (txt == "Alpha5") { return "5"; }
		else if (txt == "Alpha6") { return "6"; }
		else if (txt == "Alpha7") { return "7"; }
		else if (txt == "Alpha8") { return "8"; }
		else if (txt == "Alpha9") { return "9"; }
		else if (txt == "Alpha0") { return "0"; }
		else if (txt == "Mouse0" ) { return "Left Click"; }
		else if (txt == "Mouse1" ) { return "Right Click"; }
		else { return txt; }

	}

	/// <summary>
	/// Rebinds the default slots through BindKey, so their labels update too. Slots 16–18 are not
	/// touched and keep their pending keys. Slots 19 and 24 both get Mouse1. Only the pending menu
	/// keys change; ApplyKeybinds must run to make them live and saved.
	/// </summary>
	public void ResetKeybinds()
	{
		BindKey(0, KeyCode.W);
		BindKey(1, KeyCode.S);
		BindKey(2, KeyCode.D);
		BindKey(3, KeyCode.A);
		BindKey(4, KeyCode.Space);
		BindKey(5, KeyCode.LeftControl);
		BindKey(6, KeyCode.R);
		BindKey(7, KeyCode.F);
		BindKey(8, KeyCode.T);
		BindKey(9, KeyCode.LeftShift);
		BindKey(10, KeyCode.Q);
		BindKey(11, KeyCode.E);
		BindKey(12, KeyCode.Mouse0);
		BindKey(13, KeyCode.Alpha1);
		BindKey(14, KeyCode.Alpha2);
		BindKey(15, KeyCode.Alpha3);
		BindKey(19, KeyCode.Mouse1);
		BindKey(20, KeyCode.Tab);
		BindKey(21, KeyCode.C);
		BindKey(22, KeyCode.Y);
		BindKey(23, KeyCode.U);
		BindKey(24, KeyCode.Mouse1);
	}
	
	/// <summary>
	/// Slot numbers 0–24 each map to one pending menu key and the KeyText label at the same index,
	/// so KeyText needs at least keyToBind + 1 entries. Any other slot number changes nothing but
	/// still ends binding mode.
	/// </summary>
	void BindKey(int keyToBind, KeyCode newKey)
	{
		if (keyToBind == 0)
		{
			menuforward = newKey;
			KeyText[0].text = ConvertKeyText(menuforward.ToString());
		} else if (keyToBind == 1)
		{
			menuback = newKey;
			KeyText[1].text = ConvertKeyText(menuback.ToString());
		} else if (keyToBind == 2)
		{
			menuright = newKey;
			KeyText[2].text = ConvertKeyText(menuright.ToString());
		} else if (keyToBind == 3)
		{
			menuleft = newKey;
			KeyText[3].text = ConvertKeyText(menuleft.ToString());
		} else if (keyToBind == 4)
		{
			menujump = newKey;
			KeyText[4].text = ConvertKeyText(menujump.ToString());
		} else if (keyToBind == 5)
		{
			menucrouch = newKey;
			KeyText[5].text = ConvertKeyText(menucrouch.ToString());
		} else if (keyToBind == 6)
		{
			menureload = newKey;
			KeyText[6].text = ConvertKeyText(menureload.ToString());
		} else if (keyToBind == 7)
		{
			menuuse = newKey;
			KeyText[7].text = ConvertKeyText(menuuse.ToString());
		} else if (keyToBind == 8)
		{
			menuTap = newKey;
			KeyText[8].text = ConvertKeyText(menuTap.ToString());
		} else if (keyToBind == 9)
		{
			menuMelee = newKey;
			KeyText[9].text = ConvertKeyText(menuMelee.ToString());
		} else if (keyToBind == 10)
		{
			menuLeanL = newKey;
			KeyText[10].text = ConvertKeyText(menuLeanL.ToString());
		} else if (keyToBind == 11)
		{
			menuLeanR = newKey;
			KeyText[11].text = ConvertKeyText(menuLeanR.ToString());
		} else if (keyToBind == 12)
		{
			menuShoot = newKey;
			KeyText[12].text = ConvertKeyText(menuShoot.ToString());
		} else if (keyToBind == 13)
		{
			menuweapon1 = newKey;
			KeyText[13].text = ConvertKeyText(menuweapon1.ToString());
		} else if (keyToBind == 14)
		{
			menuweapon2 =newKey;
			KeyText[14].text = ConvertKeyText(menuweapon2.ToString());
		} else if (keyToBind == 15)
		{
			menuweapon3 = newKey;
			KeyText[15].text = ConvertKeyText(menuweapon3.ToString());
		} else if (keyToBind == 16)
		{
			menuweapon4 = newKey;
			KeyText[16].text = ConvertKeyText(menuweapon4.ToString());
		} else if (keyToBind == 17)
		{
			menuweapon5 = newKey;
			KeyText[17].text = ConvertKeyText(menuweapon5.ToString());
		} else if (keyToBind == 18)
		{
			menuweapon6 = newKey;
			KeyText[18].text = ConvertKeyText(menuweapon6.ToString());
		} else if (keyToBind == 19)
		{
			menuDodge = newKey;
			KeyText[19].text = ConvertKeyText(menuDodge.ToString());
		} else if (keyToBind == 20)
		{
			menutoggleSpeed = newKey;
			KeyText[20].text = ConvertKeyText(menutoggleSpeed.ToString());
		} else if (keyToBind == 21)
		{
			menuHoller = newKey;
			KeyText[21].text = ConvertKeyText(menuHoller.ToString());
		} else if (keyToBind == 22)
		{
			menuNextWheel = newKey;
			KeyText[22].text = ConvertKeyText(menuNextWheel.ToString());
		} else if (keyToBind == 23)
		{
			menuPreviousWheel = newKey;
			KeyText[23].text = ConvertKeyText(menuPreviousWheel.ToString());
		} else if (keyToBind == 24)
		{
			menuDrop = newKey;
			KeyText[24].text = ConvertKeyText(menuDrop.ToString());
		}
		
		
		// Runs after every call, matching slot or not, so binding mode ends once one key is
		// handled.
		isBindingKeys = false;
	}
	
	/// <summary>
	/// Copies all 25 pending menu keys into the live key fields, refreshes the labels and saves
	/// each live key.
	/// </summary>
	public void ApplyKeybinds()
	{
		forward = menuforward;
		back = menuback;
		right = menuright;
		left = menuleft;
		jump = menujump;
		crouch = menucrouch;
		reload = menureload;
		use = menuuse;
		tap = menuTap;
		Melee = menuMelee;
		LeanLeft = menuLeanL;
		LeanRight = menuLeanR;
		Shoot = menuShoot;
		weapon1 = menuweapon1;
		weapon2 = menuweapon2;
		weapon3 = menuweapon3;
		weapon4 = menuweapon4;
		weapon5 = menuweapon5;
		weapon6 = menuweapon6;
		toggleSpeed = menutoggleSpeed;
		Dodge = menuDodge;
		Holler = menuHoller;
		NextWheel = menuNextWheel;
		PreviousWheel = menuPreviousWheel;
		Drop = menuDrop;
		
		// Labels 16–18 are not refreshed here, unlike in BindKey.
		KeyText[0].text = ConvertKeyText(menuforward.ToString());
		KeyText[1].text = ConvertKeyText(menuback.ToString());
		KeyText[2].text = ConvertKeyText(menuright.ToString());
		KeyText[3].text = ConvertKeyText(menuleft.ToString());
		KeyText[4].text = ConvertKeyText(menujump.ToString());
		KeyText[5].text = ConvertKeyText(menucrouch.ToString());
		KeyText[6].text = ConvertKeyText(menureload.ToString());
		KeyText[7].text = ConvertKeyText(menuuse.ToString());
		KeyText[8].text = ConvertKeyText(menuTap.ToString());
		KeyText[9].text = ConvertKeyText(menuMelee.ToString());
		KeyText[10].text = ConvertKeyText(menuLeanL.ToString());
		KeyText[11].text = ConvertKeyText(menuLeanR.ToString());
		KeyText[12].text = ConvertKeyText(menuShoot.ToString());
		KeyText[13].text = ConvertKeyText(menuweapon1.ToString());
		KeyText[14].text = ConvertKeyText(menuweapon2.ToString());
		KeyText[15].text = ConvertKeyText(menuweapon3.ToString());
		KeyText[19].text = ConvertKeyText(menuDodge.ToString());
		KeyText[20].text = ConvertKeyText(menutoggleSpeed.ToString());
		KeyText[21].text = ConvertKeyText(menuHoller.ToString());
		KeyText[22].text = ConvertKeyText(menuNextWheel.ToString());
		KeyText[23].text = ConvertKeyText(menuPreviousWheel.ToString());
		KeyText[24].text = ConvertKeyText(menuDrop.ToString());
		
		
		
		// Keys are stored as KeyCode names such as "Alpha1" or "LeftControl", not the display text
		// from ConvertKeyText. The lean keys use the short names "LeanL" and "LeanR".
		PlayerPrefs.SetString("forward", forward.ToString());
		PlayerPrefs.SetString("back", back.ToString());
		PlayerPrefs.SetString("right", right.ToString());
		PlayerPrefs.SetString("left", left.ToString());
		PlayerPrefs.SetString("jump", jump.ToString());
		PlayerPrefs.SetString("crouch", crouch.ToString());
		PlayerPrefs.SetString("reload", reload.ToString());
		PlayerPrefs.SetString("use", use.ToString());
		PlayerPrefs.SetString("tap", tap.ToString());
		PlayerPrefs.SetString("Melee", Melee.ToString());
		PlayerPrefs.SetString("LeanL", LeanLeft.ToString());
		PlayerPrefs.SetString("LeanR", LeanRight.ToString());
		PlayerPrefs.SetString("Shoot", Shoot.ToString());
		PlayerPrefs.SetString("weapon1", weapon1.ToString());
		PlayerPrefs.SetString("weapon2", weapon2.ToString());
		PlayerPrefs.SetString("weapon3", weapon3.ToString());
		PlayerPrefs.SetString("weapon4", weapon4.ToString());
		PlayerPrefs.SetString("weapon5", weapon5.ToString());
		PlayerPrefs.SetString("weapon6", weapon6.ToString());
		PlayerPrefs.SetString("Dodge", Dodge.ToString());
		PlayerPrefs.SetString("toggleSpeed", toggleSpeed.ToString());
		PlayerPrefs.SetString("Holler", Holler.ToString());
		PlayerPrefs.SetString("NextWheel", NextWheel.ToString());
		PlayerPrefs.SetString("PreviousWheel", PreviousWheel.ToString());
		PlayerPrefs.SetString("Drop", Drop.ToString());
		
		PlayerPrefs.SetInt("SetKeys", 1);
				
		PlayerPrefs.Save();
	}
	
}
