using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// PC1's fields (set in the scene) and the methods its other pieces and the level scripts call.
public partial class PC1 : MonoBehaviour
{
	// Level, story and state
	public int CurrentLevel, GameDifficulty, Detections, Clearance, reqClearance, RecentKills, menu, KeyToBeBound;
	public int pickupAmount, pickupWords, pickupGroup, isNewTalk, currentWords, dialogueGroup, speaker, UnpauseFXDelay;
	public bool Testing, IsSteamBuild, pubIsSteamBuild, LongerLoadToFixFrameDrop, hasFlyCam, canAttractEnemies, inWraithFight;
	public bool dead, isPaused, isPreLoad, endTutorial, justUnpaused, dontExit, noHUD, KeepCrosshair = true, isBindingKeys;
	public bool OpeningSequence, talkAtStart, ShowTitle, continueLevelHeader, continueChapterHeader, isBossTriggered, BossTime;
	public bool isShellTalking, isEOF, shellTalkedOfClear, SetByElevator;
	public float health = 100f, maxHealth = 100f, edsdeadTimer = 2f, justDiedTimer = 3f, loadDelay, tutorialEndTimer = -20f;
	public float logoTimer, startLoadTime, lastVolChange, blackFadeDelay, beginEpilogueFade, fadeToBlackDelay, ElevatorDelay, TitleDelay, titleTimer;
	public float LevelRunTime, LevelLongRunTime, DoubleKillTimer, bossHealth, bossMaxHealth;
	public float enemyCheckDelay, EnemyMeterTimer, fightingCheckTimer, beginCombatFadeTimer, postBossSilence, ventCheckTimer;
	public string levelToLoad, thePickup, specialMessage;
	public string[] words;
	public Enemy CurrentEnemy;
	public Elevator elscr;
	public MainMenuControl GUIscr;

	// Settings
	public int dialogue, invert, theme, textres, antialiasing, vsync, aniso, lights, shadows, bloom, chrom, vignette, mute;
	public bool useCustColors, isCrouchToggle, isSneakToggle, RunByDefault;
	public float fov, sensitivity, mastervol, musicvol, soundvol, ambientvol, baseVol = 0.55f;
	public float tilePrimR, tilePrimG, tilePrimB, tileSecR, tileSecG, tileSecB;
	public Color PrimeColor, SecondaryColor, CustomPrime, CustomSec;
	public Behaviour bloomScript;
	public VignetteAndChromaticAberration chromScript;
	public Blur PauseBlur;
	public Camera gameCam;
	public Material TileMat, ventMat;
	public GameObject LevelGeo;

	// Keys (defaults as ResetKeybinds) and the settings menu's copies
	public KeyCode forward = KeyCode.W, back = KeyCode.S, right = KeyCode.D, left = KeyCode.A, jump = KeyCode.Space, crouch = KeyCode.LeftControl;
	public KeyCode reload = KeyCode.R, use = KeyCode.F, tap = KeyCode.T, Melee = KeyCode.LeftShift, LeanLeft = KeyCode.Q, LeanRight = KeyCode.E, Shoot = KeyCode.Mouse0;
	public KeyCode weapon1 = KeyCode.Alpha1, weapon2 = KeyCode.Alpha2, weapon3 = KeyCode.Alpha3, weapon4 = KeyCode.Alpha4, weapon5 = KeyCode.Alpha5, weapon6 = KeyCode.Alpha6;
	public KeyCode Dodge = KeyCode.Mouse1, toggleSpeed = KeyCode.Tab, Holler = KeyCode.C, NextWheel = KeyCode.Y, PreviousWheel = KeyCode.U, Drop = KeyCode.Mouse1, Pause = KeyCode.Escape;
	public KeyCode menuforward, menuback, menuright, menuleft, menujump, menucrouch, menureload, menuuse, menuTap, menuMelee, menuLeanL, menuLeanR, menuShoot;
	public KeyCode menuweapon1, menuweapon2, menuweapon3, menuweapon4, menuweapon5, menuweapon6, menuDodge, menutoggleSpeed, menuHoller, menuNextWheel, menuPreviousWheel, menuDrop;
	public Text[] KeyText = new Text[25];

	// Movement and look
	public bool jumping, moving, isRunning = true, beingSneaky, crouching, staggering, isRolling, canJump, sliding, rollJump, swingHold, wasCrouching, isDodging;
	public bool lockVerticalLooking, specialLook, BlackBars;
	public float speed = 5f, speedMax = 5f, Jump, Gravity = 10f, FallDamp = 1f, normalHeight = 2f, crouchHeight = 1f, lookHeight1, uncrouchFallDelay;
	public float dodgeDelay, dodgeTimer = 0.2f, justRolled, jokeJumpTimer, moveAngle, moveAngle2, dif, dif2, xMove, zMove;
	public float staggerRate, staggerTime, slideSpeed, slideLength, RotationX, RotationY, SensX, SensY, MinY = -60f, MaxY = 60f;
	public int lean, step, jokeJumps, rollDir, slideDir;
	public RotationAxis RotXY = RotationAxis.MouseX;
	public Quaternion OriginalRotation, kickStart;
	public Vector3 moveDirection, moveDirection3, contactPoint;
	public RaycastHit fallHit, ceilHit, hitCeiling, cast, checkUncrouch, checkUncrouch2;
	public LayerMask GunMask, EnemyMask, fallMask, wallMask, ignorePlayerMask;
	public Transform Player, aimNode, enemyAimNode, camMain, camL, camR, camForward, specialCamForward, look, lookNode1, lookNode2, unCrouchCheck, FootNode;
	public Transform LookTarget, moveHold, currentHold, staggerHold, carryPoint1, carryPoint2;
	public Look lookScr;

	// Weapons, melee and carrying
	public int weapon = 1, weaponSwitch, availableWeapons = 3, spellType;
	public int[] clip = new int[4], ammo = new int[4], clipSize = new int[4];
	public bool[] keys = new bool[10];
	public bool hasPistol, hasShotgun, casting, weaponDown, reloading, isDisarmed, isLoadingShotgun, stopLoadingShotgun, stoppingLoadShotgun;
	public bool canHoldUpWeapon, isHoldingUpWeapon, isKicking, isKickPowered, isBlackJacking;
	public bool isCarrying, justThrew, isBody, isCarriedHeavy, dontAddForce;
	public float delay, maxKickAngle, kickReach;
	public GameObject pcanim, leganim, CameraAnim, KickCol1, KickCol2, DodgeHolder, carriedObject, newSound;
	public GameObject Line, HitRing, HitEffect, MoveHolder, Sound2D, Sound3D, ToiletNoises, FreeCam, navTemp;
	public GameObject[] gunAnim = new GameObject[4], fools = new GameObject[14];
	public Transform[] muzzle;
	public Renderer ArmLRend, ArmRRend, shellRend;
	public Renderer[] BlackjackRends = new Renderer[0], PistolRends = new Renderer[0], ShotgunRends = new Renderer[0];

	// Audio
	public AudioSource LoopMusic, PauseMusic, AmbientMusic;
	public AudioClip CurrentAmbientTrack;
	public AudioClip[] sounds, Music;
	public float musicFade, ambientFade, fallacyFade = 1f, SongPausedPoint, stepDelay;
	public bool musicToUnpause, SwitchingAmbient, AmbientFadingOut, ventSounds, CanPlayVentSound, isFadingMusic, battleMusic;

	// HUD, screens and menus
	public GameObject HUDMaster, ConfigMaster, LightMaster, InaccDoor, NormDoor, blackTheme, classicTheme, guiCam, hudCam, Codeblood, BossMeter;
	public GameObject tooltipWindow, enemyWindow, healthWindow, ammoWindow, LevelHeader, ChapterHeader;
	public GameObject FadeFromBlack, FadeToBlack, Credits, TELVILIOLogo, BELLAVANLogo, ROOTLogo;
	public Animation ElevatorAnim;
	public Text healthText, clipText, ammoText, clearanceText, keycardText, sneakText, tooltipText, dialogueText, charName, ChapterHeaderText;
	public Image charPortrait, ChapterHeaderImg;
	public Sprite[] charSprites;
	public Transform healthMeter, ammoMeter;
	public GUISkin hatness;
	public Object BlackBarTex;
	public Object[] HUD;
	public float aHitTimer, hitTickSize, HeadshotTimer, HeadshotSize, MessageTimer, barSize, HUDSize = 1f;
	public int message;

	public void DisableHUD()
	{
		HUDMaster.SetActive(false);
		healthWindow.SetActive(false);
		ammoWindow.SetActive(false);
	}

	public void EnableHUD()
	{
		HUDMaster.SetActive(true);
		healthWindow.SetActive(true);
		ammoWindow.SetActive(true);
	}

	// A Shell talk shows words[] from line firstLine to the line before the next empty one (or the end).
	public void BeginShellTalk(int firstLine, int group)
	{
		if (dialogue == 0)
			return;
		isShellTalking = true;
		currentWords = firstLine;
		dialogueGroup = group;
		speaker = group;
		isNewTalk = 3;
		checkEOF(group);
	}

	public void checkEOF(int group)
	{
		isEOF = currentWords + 1 >= words.Length || words[currentWords + 1] == "";
	}

	public void EndFile()
	{
		isShellTalking = false;
		isEOF = false;
		if (SetByElevator)
		{
			elscr.wordsFirst = false;
			SetByElevator = false;
		}
	}

	public void UpdateCurrentEnemy()
	{
		enemyWindow.GetComponentInChildren<Text>().text = CurrentEnemy.enemyName;
		enemyWindow.GetComponentInChildren<Image>().fillAmount = CurrentEnemy.health / CurrentEnemy.maxHealth;
	}

	public void CheckForEnemyAndSetMeter()
	{
		RaycastHit hit;
		if (Physics.Raycast(aimNode.position, aimNode.forward, out hit, 1000f, GunMask))
		{
			Enemy enemy = hit.transform.root.gameObject.GetComponent<Enemy>();
			if (enemy != null && enemy.health > 0f)
			{
				CurrentEnemy = enemy;
				enemyWindow.SetActive(true);
				EnemyMeterTimer = 3f;
				UpdateCurrentEnemy();
			}
		}
	}

	// Battle music (Music[4]) fades in while an alerted enemy is near; after it the music fades to Music[3].
	public void CheckIfInCombat()
	{
		fightingCheckTimer = 1f;
		bool inCombat = false;
		Collider[] near = Physics.OverlapSphere(transform.position, 40f, EnemyMask);
		for (int i = 0; i < near.Length; i++)
		{
			Enemy enemy = near[i].transform.root.gameObject.GetComponent<Enemy>();
			if (enemy != null && enemy.health > 0f && enemy.isAggro())
			{
				inCombat = true;
			}
		}
		if (inCombat && !battleMusic && !BossTime)
		{
			battleMusic = true;
			LoopMusic.clip = Music[4];
			LoopMusic.Play();
			musicFade = 0f;
			isFadingMusic = true;
			beginCombatFadeTimer = 0f;
		}
		else if (!inCombat && battleMusic)
		{
			battleMusic = false;
			isFadingMusic = true;
			beginCombatFadeTimer = 5f;
		}
	}

	// While the kick is powered, the active kick collider (whose Melee does the damage) reaches out along the aim
	// to kickReach, or to the first thing in the way.
	public void KickCast()
	{
		RaycastHit hit;
		float reach = kickReach;
		if (Physics.Raycast(aimNode.position, aimNode.forward, out hit, kickReach, GunMask))
		{
			reach = hit.distance;
		}
		(KickCol1.activeSelf ? KickCol1 : KickCol2).transform.position = aimNode.position + aimNode.forward * reach;
	}

	// Animation events of the kick, stomp and swing clips: the hit is live from StartDamage to StopDamage.
	public void StartDamage()
	{
		isKickPowered = true;
		KickCol1.GetComponent<Melee>().isKickPowered = true;
		KickCol2.GetComponent<Melee>().isKickPowered = true;
	}

	public void StopDamage()
	{
		isKickPowered = false;
		isKicking = false;
		isBlackJacking = false;
		kickReach = 0f;
		KickCol1.GetComponent<Melee>().isKickPowered = false;
		KickCol2.GetComponent<Melee>().isKickPowered = false;
	}

	// Animation events of the reloads: the pistol's fills the clip from the ammo, each shotgun load adds a shell.
	public void FillClip()
	{
		clip[weapon] = System.Math.Min(clipSize[weapon], ammo[weapon]);
	}

	public void LoadShell()
	{
		shellRend.enabled = true;
		clip[weapon]++;
	}

	// A powered blackjack swing: from behind on a "Knockout" collider it knocks out, else it hurts.
	public void BlackJackCast()
	{
		RaycastHit hit;
		if (Physics.Raycast(aimNode.position, aimNode.forward, out hit, 2f, GunMask))
		{
			Enemy enemy = hit.transform.root.gameObject.GetComponent<Enemy>();
			if (enemy != null)
			{
				float stamina = hit.collider.gameObject.tag == "Knockout" && enemy.PCAngle > 120f ? 3000f : 30f;
				enemy.GetHit(15f, stamina, false, hit.collider, hit.point, aimNode.forward, 100f, Enemy.DamageType.PLAYER);
				MakeNoise(transform.position, false, 1f, sounds[6]);
			}
			else
			{
				MakeNoise(transform.position, false, 1f, sounds[3]);
			}
			isKickPowered = false;
			isBlackJacking = false;
		}
	}

	public void DestroyVent(GameObject vent, Vector3 dir)
	{
		if (vent.transform.FindChild("ventCoverBroken") != null)
		{
			GameObject chunks = vent.transform.FindChild("ventCoverBroken").gameObject;
			if (vent.transform.FindChild("vent") != null)
			{
				chunks.transform.position = vent.transform.FindChild("vent").position;
				vent.transform.FindChild("vent").gameObject.SetActive(false);
			}
			chunks.transform.parent = null;
			if (vent.transform.FindChild("frame").gameObject.GetComponent<Door>() != null)
			{
				Destroy(vent.transform.FindChild("frame").gameObject.GetComponent<Door>());
			}
			Rigidbody[] rigs = chunks.GetComponentsInChildren<Rigidbody>();
			for (int i = 0; i < rigs.Length; i++)
			{
				rigs[i].gameObject.AddComponent<Destroy>().timer = 10f;
				rigs[i].isKinematic = false;
				rigs[i].GetComponent<Renderer>().enabled = true;
				Vector3 rot = new Vector3(Random.Range(-0.8f, 0.8f), Random.Range(-0.8f, 0.8f), Random.Range(-0.8f, 0.8f));
				rigs[i].AddForce((dir + Vector3.up * Random.Range(-0.4f, 0.4f)) * 100f * Random.Range(0.8f, 1.2f));
				rigs[i].AddTorque(rot * 200f);
			}
		}
	}

	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;
		return System.Math.Clamp(angle, min, max);
	}

	public void GetHit(float damage, int hitType)
	{
		if (health <= 0f)
			return;
		health -= damage;
		if (health <= 0f)
		{
			PlayerPrefs.SetInt("HasDied", 1);
		}
		else if (hitType == 2)
		{
			CameraAnim.GetComponent<Animation>().Play("Flinch2");
		}
		else
		{
			CameraAnim.GetComponent<Animation>().Play("Flinch1");
		}
	}

	public void Stagger(Transform dir, float rate, float duration)
	{
		staggering = true;
		staggerHold = dir;
		staggerRate = rate;
		staggerTime = duration;
	}

	public void FadeInAmbientMusic()
	{
		AmbientMusic.enabled = true;
		AmbientMusic.Play();
		ambientFade = 0f;
		AmbientFadingOut = false;
		SwitchingAmbient = true;
	}
}
