// The host's Player part, built in code: the player PC1 on a CharacterController with its camera rig, arms and legs,
// HUD, in-game menu (GUIscr), music, sounds and prefabs.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	static T Add<T>(string name, Transform parent, Vector3 position = default(Vector3)) where T : Component
	{
		return Obj(name, parent, position).AddComponent<T>();
	}

	// A legacy Animation with placeholder clips of these names (length 0.5 s).
	static Animation Anim(string name, Transform parent, params string[] clips)
	{
		Animation anim = Add<Animation>(name, parent);
		foreach (string c in clips)
			anim.AddClip(new AnimationClip(c, 0.5f), c);
		return anim;
	}

	static GameObject Player()
	{
		GameObject player = Obj("Player", null, new Vector3(0f, 1.02f, 0f));
		player.layer = 8;
		player.AddComponent<CharacterController>();
		PC1 pc = player.AddComponent<PC1>();
		pc.CurrentLevel = 1; // the menu's settings holder; a level sets its own (LevelValues)
		pc.loadDelay = 0.5f; // the loading screen's time (PC1 counts it down, then starts the level)
		pc.fov = 70f;
		pc.GunMask = ~(1 << 8 | 1 << 23 | 1 << IgnoreRaycast);
		pc.EnemyMask = 1 << 10;
		pc.fallMask = 1;
		pc.wallMask = 1 << 11;
		pc.ignorePlayerMask = ~(1 << 8);
		Transform p = player.transform;

		// The camera rig: "Look" carries the pitch; on it "Lean", whose local y is the side axis along which leaning (Q/E) slides
		// the aim between CamL and CamR, holds the main camera and the aim; the arms and the carry points hang on them.
		// The player walks along its local +x: the rig is turned a quarter to face it.
		pc.look = Obj("Look", p, new Vector3(0f, 0.7f, 0f)).transform;
		pc.look.localRotation = Quaternion.Euler(0f, 90f, 0f);
		pc.look.gameObject.AddComponent<Look>();
		Transform lean = Obj("Lean", pc.look).transform;
		lean.localRotation = Quaternion.Euler(0f, 0f, -90f);
		pc.lookNode1 = Obj("LookNode1", p, new Vector3(0f, 0.7f, 0f)).transform;
		pc.lookNode2 = Obj("LookNode2", p, new Vector3(0f, 0.2f, 0f)).transform;
		pc.unCrouchCheck = Obj("UnCrouchCheck", p, new Vector3(0f, 0.5f, 0f)).transform;
		pc.FootNode = Obj("FootNode", p, new Vector3(0f, -0.95f, 0f)).transform;
		GameObject cam = Obj("Camera", lean);
		cam.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		pc.camMain = cam.transform;
		pc.gameCam = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<Blur>().enabled = false;
		pc.bloomScript = cam.AddComponent<Bloom>();
		pc.chromScript = cam.AddComponent<VignetteAndChromaticAberration>();
		pc.camL = Obj("CamL", lean, new Vector3(0f, -0.5f, 0f)).transform;
		pc.camR = Obj("CamR", lean, new Vector3(0f, 0.5f, 0f)).transform;
		pc.camForward = Obj("CamForward", pc.look, new Vector3(0f, 0f, 1f)).transform;
		pc.specialCamForward = Obj("SpecialCamForward", pc.look, new Vector3(0f, 0f, 1f)).transform;
		pc.aimNode = Obj("AimNode", lean).transform;
		pc.aimNode.localRotation = cam.transform.localRotation;
		pc.enemyAimNode = pc.aimNode;
		pc.carryPoint1 = Obj("CarryPoint1", pc.aimNode, new Vector3(0f, 0f, 1.5f)).transform;
		pc.carryPoint2 = Obj("CarryPoint2", pc.aimNode, new Vector3(0f, 0f, 2f)).transform;
		pc.CameraAnim = Anim("CameraAnim", pc.look, "Flinch1", "Flinch2", "Shake1", "Shake2").gameObject;
		// The arms, with the events of their clips passed on to PC1 (ArmsEvents).
		Animation arms = Anim("Arms", pc.look);
		pc.pcanim = arms.gameObject;
		arms.gameObject.AddComponent<ArmsEvents>().pc = pc;
		string[,] events = { { "ReloadPistol", "FillClip" }, { "LoadShotgun", "LoadShell" }, { "SwingBlackjack", "StartDamage" },
			{ "UnEquipBlackjack", "SwitchWeapons" }, { "UnEquipPistol", "SwitchWeapons" }, { "UnEquipShotgun", "SwitchWeapons" },
			{ "IntroHands", "FadeOutOpening" } };
		for (int i = 0; i < events.GetLength(0); i++)
		{
			AnimationClip c = new AnimationClip(events[i, 0], 0.5f);
			c.AddEvent(new AnimationEvent { functionName = events[i, 1], time = 0.4f });
			if (i == 2)
				c.AddEvent(new AnimationEvent { functionName = "StopDamage", time = 0.45f });
			arms.AddClip(c, events[i, 0]);
		}
		Renderer[][] rends = new Renderer[3][];
		string[] guns = { "Blackjack", "Pistol", "Shotgun" };
		for (int i = 0; i < 3; i++)
		{
			Renderer r = Add<Renderer>(guns[i], pc.pcanim.transform);
			rends[i] = new[] { r };
		}
		pc.BlackjackRends = rends[0];
		pc.PistolRends = rends[1];
		pc.ShotgunRends = rends[2];
		pc.ArmLRend = Add<Renderer>("ArmL", pc.pcanim.transform);
		pc.ArmRRend = Add<Renderer>("ArmR", pc.pcanim.transform);
		pc.shellRend = Add<Renderer>("Shell", pc.pcanim.transform);
		pc.muzzle = new Transform[4];
		for (int i = 0; i < 4; i++)
			pc.muzzle[i] = Obj("Muzzle", pc.aimNode, new Vector3(0f, 0f, 0.5f)).transform;
		pc.clipSize = new[] { 0, 0, 8, 6 };
		pc.clip = new[] { 0, 0, 8, 6 };
		pc.ammo = new[] { 0, 0, 24, 12 };
		// The legs' Animation is the player's own, so that the kick clips' events reach PC1 (StartDamage, StopDamage).
		pc.leganim = player;
		Animation legs = player.AddComponent<Animation>();
		foreach (string c in new[] { "Kick", "Stomp" })
		{
			AnimationClip kick = new AnimationClip(c, 0.6f);
			kick.AddEvent(new AnimationEvent { functionName = "StartDamage", time = 0.15f });
			kick.AddEvent(new AnimationEvent { functionName = "StopDamage", time = 0.45f });
			legs.AddClip(kick, c);
		}
		pc.KickCol1 = Obj("KickCol1", p, new Vector3(1.2f, -0.5f, 0f));
		pc.KickCol2 = Obj("KickCol2", p, new Vector3(1.2f, -0.9f, 0f));
		foreach (GameObject k in new[] { pc.KickCol1, pc.KickCol2 })
		{
			BoxCollider box = k.AddComponent<BoxCollider>();
			k.layer = IgnoreRaycast;
			box.isTrigger = true;
			box.center = new Vector3(0f, 0f, 0.8f);
			box.size = new Vector3(0.4f, 0.4f, 0.4f);
			k.AddComponent<Melee>();
			k.transform.localRotation = pc.look.localRotation;
			k.SetActive(false);
		}
		pc.KickCol2.GetComponent<Melee>().meleeType = 2;
		pc.DodgeHolder = Obj("DodgeHolder", p);

		// Music and sounds.
		pc.LoopMusic = Add<AudioSource>("LoopMusic", p);
		pc.PauseMusic = Add<AudioSource>("PauseMusic", p);
		pc.AmbientMusic = Add<AudioSource>("AmbientMusic", p);
		pc.AmbientMusic.clip = new AudioClip("Ambient", 60f);
		pc.Music = new AudioClip[8];
		for (int i = 0; i < 8; i++)
			pc.Music[i] = new AudioClip("Music" + i, i == 1 ? 3f : 60f); // 1: the boss's short opening before its loop
		pc.LoopMusic.clip = pc.Music[0];
		pc.sounds = new AudioClip[37];
		for (int i = 0; i < 37; i++)
			pc.sounds[i] = new AudioClip("Sound" + i, 0.5f);

		// Prefabs: children of an inactive holder.
		Transform prefabs = Obj("Player Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		pc.Sound2D = SoundPrefab("Sound2D", prefabs);
		pc.Sound3D = SoundPrefab("Sound3D", prefabs);
		pc.ToiletNoises = SoundPrefab("ToiletNoises", prefabs);
		pc.MoveHolder = Obj("MoveHolder", prefabs);
		pc.Line = Obj("Line", prefabs);
		pc.Line.AddComponent<LineRenderer>();
		pc.Line.AddComponent<Destroy>().timer = 0.1f;
		pc.HitRing = Obj("HitRing", prefabs);
		pc.HitRing.AddComponent<Destroy>().timer = 1f;
		pc.HitEffect = Obj("HitEffect", prefabs);
		pc.HitEffect.AddComponent<Destroy>().timer = 1f;
		pc.navTemp = Obj("NavTemp", prefabs);
		pc.navTemp.AddComponent<Destroy>().timer = 5f;
		// The free camera: its root (renamed "FreeCamera" when made) and its child "FreeCam" both carry a Look.
		pc.FreeCam = Obj("FreeCam Prefab", prefabs);
		pc.FreeCam.AddComponent<Look>();
		Add<Look>("FreeCam", pc.FreeCam.transform).gameObject.AddComponent<Camera>();
		for (int i = 0; i < 14; i++)
			pc.fools[i] = Obj("Fool", prefabs);
		pc.ventMat = new Material(new Shader());

		// HUD, screens and headers.
		pc.HUDMaster = Obj("HUD", p);
		Transform hud = pc.HUDMaster.transform;
		pc.healthWindow = Obj("HealthWindow", hud);
		pc.healthText = Add<Text>("Health", pc.healthWindow.transform);
		pc.healthMeter = Obj("HealthMeter", pc.healthWindow.transform).transform;
		pc.ammoWindow = Obj("AmmoWindow", hud);
		pc.clipText = Add<Text>("Clip", pc.ammoWindow.transform);
		pc.ammoText = Add<Text>("Ammo", pc.ammoWindow.transform);
		pc.ammoMeter = Obj("AmmoMeter", pc.ammoWindow.transform).transform;
		pc.clearanceText = Add<Text>("Clearance", hud);
		pc.keycardText = Add<Text>("Keycards", hud);
		pc.sneakText = Add<Text>("Sneak", hud);
		pc.tooltipWindow = Obj("TooltipWindow", hud);
		pc.tooltipText = Add<Text>("Tooltip", pc.tooltipWindow.transform);
		pc.enemyWindow = Obj("EnemyWindow", hud);
		Add<Text>("EnemyName", pc.enemyWindow.transform);
		Add<Image>("EnemyMeter", pc.enemyWindow.transform);
		pc.BossMeter = Obj("BossMeter", hud);
		pc.charName = Add<Text>("CharName", hud);
		pc.dialogueText = Add<Text>("Dialogue", hud);
		pc.charPortrait = Add<Image>("CharPortrait", hud);
		pc.charSprites = new[] { new Sprite(), new Sprite(), new Sprite() };
		// Shell's lines: talks of two lines, each ended by an empty one.
		pc.words = new string[40];
		for (int i = 0; i < 40; i++)
			pc.words[i] = i % 3 == 2 ? "" : "Shell line " + i;
		pc.hatness = new GUISkin();
		pc.HUD = new Object[] { new Texture2D(), new Texture2D(), new Texture2D() };
		pc.BlackBarTex = new Texture2D();
		pc.LevelHeader = Obj("LevelHeader", hud);
		pc.ChapterHeader = Obj("ChapterHeader", hud);
		pc.ChapterHeaderImg = Add<Image>("ChapterHeaderImg", pc.ChapterHeader.transform);
		pc.ChapterHeaderText = Add<Text>("ChapterHeaderText", pc.ChapterHeader.transform);
		pc.Codeblood = Obj("Codeblood", hud);
		pc.Codeblood.AddComponent<Renderer>();
		pc.Codeblood.AddComponent<AlphaSwap>().tex = new Texture[] { new Texture2D(), new Texture2D() };
		pc.guiCam = Obj("GuiCam", hud);
		pc.hudCam = Obj("HudCam", hud);
		pc.FadeFromBlack = Obj("FadeFromBlack", hud);
		pc.FadeToBlack = Obj("FadeToBlack", hud);
		pc.Credits = Obj("Credits", hud);
		Add<Text>("Credits", pc.Credits.transform).text = "Credits";
		pc.TELVILIOLogo = Obj("TELVILIOLogo", hud);
		pc.BELLAVANLogo = Obj("BELLAVANLogo", hud);
		pc.ROOTLogo = Obj("ROOTLogo", hud);
		foreach (GameObject go in new[] { pc.tooltipWindow, pc.enemyWindow, pc.BossMeter, pc.LevelHeader, pc.ChapterHeader, pc.FadeFromBlack, pc.FadeToBlack, pc.Credits, pc.TELVILIOLogo, pc.BELLAVANLogo, pc.ROOTLogo })
			go.SetActive(false);

		// The in-game menu (GUIscr): the menu canvas under ConfigMaster, as a level shows it (the pause menu's panel on, no logo),
		// with the key texts of the bindings.
		pc.ConfigMaster = Obj("ConfigMaster", p);
		pc.GUIscr = MenuControl("Menu", pc.ConfigMaster.transform);
		pc.GUIscr.pcscr = pc;
		pc.GUIscr.LogoScreen.SetActive(false);
		pc.GUIscr.MainMenu.SetActive(true);
		for (int i = 0; i < 25; i++)
			pc.KeyText[i] = Add<Text>("KeyText" + i, pc.GUIscr.SettingsMenu.transform);
		pc.blackTheme = Obj("BlackTheme", pc.ConfigMaster.transform);
		pc.classicTheme = Obj("ClassicTheme", pc.ConfigMaster.transform);

		pc.LightMaster = Obj("LightMaster");
		Add<Light>("Light", pc.LightMaster.transform);
		GameObject kill = Obj("KillPlane", null, new Vector3(0f, -50f, 0f));
		kill.AddComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
		kill.GetComponent<BoxCollider>().isTrigger = true;
		kill.layer = IgnoreRaycast;
		KillPlane killPlane = kill.AddComponent<KillPlane>();
		killPlane.Destination = Obj("Spawn", null, new Vector3(0f, 1.02f, 0f)).transform;
		killPlane.Destination2 = Obj("Spawn2", null, new Vector3(0f, 1.02f, 5f)).transform;
		return player;
	}

	static GameObject SoundPrefab(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<AudioSource>();
		go.AddComponent<Destroy>();
		return go;
	}
}

// The arms rig's receiver of its clips' events (the art is missing): passes them on to the player.
public class ArmsEvents : MonoBehaviour
{
	public PC1 pc;
	// The first level's opening overlay: the hands' opening clip ends with its fade (as the art sets its fields).
	public FadeOutMaterial opening;

	void FillClip() { pc.FillClip(); }

	void LoadShell() { pc.LoadShell(); }

	void StartDamage() { pc.StartDamage(); }

	void StopDamage() { pc.StopDamage(); }

	void SwitchWeapons() { pc.SwitchWeapons(pc.weaponSwitch); }

	void FadeOutOpening()
	{
		if (opening != null)
			opening.fadingOut = opening.enabled = true;
	}
}
