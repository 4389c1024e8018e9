// The host's VR arena, built in code: the player PC2 with its two SteamVR controllers, VRMenu with its buttons,
// toggles and texts, WaveMaster with its formation nodes, and the prefabs it spawns (guards, dogs, drones); a guard on
// patrol behind the formation; a vent cover on the right.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	// Layers: 2 the dog's bite box, 5 menu buttons, 8 ground, 9 the player's body and shields, 10 enemies' controllers (hit boxes
	// are on 0).
	public const int RightHand = 1, LeftHand = 2;
	/// <summary>
	/// GunMask is every layer except the player's (9), the enemies' controllers (10) and
	/// IgnoreRaycast, so a gun ray passes the player's own body and shields and the enemies'
	/// CharacterControllers and stops on hit boxes (layer 0) or the ground. GroundMask is 1
	/// &lt;&lt; 8 = 256 and PlayerMask is 1 &lt;&lt; 9 = 512.
	/// </summary>
	const int GroundMask = 1 << 8, PlayerMask = 1 << 9, GunMask = ~(PlayerMask | 1 << 10 | 1 << IgnoreRaycast);

	/// <summary>
	/// The holder that every prefab is built under. Arena sets it first, and Prefab uses it, so no
	/// prefab can be made before Arena has run.
	/// </summary>
	static Transform prefabs;

	static void Arena()
	{
		prefabs = Obj("Prefabs").transform;
		// The holder is deactivated before anything is put under it, so no prefab part is ever
		// active in the scene; only the clones made from the prefabs run.
		prefabs.gameObject.SetActive(false);
		Obj("Floor", null, new Vector3(0f, -0.5f, 0f)).AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		// Layer 8 is the layer that GroundMask selects, so projectiles and the enemies'
		// InTheWayMask both see the floor.
		GameObject.Find("Floor").layer = 8;
		// The player and the menu are built before WaveMaster, so the menu and WaveMaster can be
		// given references to each other.
		PC2 pc = ArenaPlayer();
		VRMenu menu = ArenaMenu();
		GameObject wave = Obj("WaveMaster");
		// WaveMaster is made inactive before its component is added, so the component waits while
		// all the fields below are filled in.
		wave.SetActive(false);
		WaveMaster wm = wave.AddComponent<WaveMaster>();
		wm.menuscr = menu;
		menu.wavescr = wm;
		wm.WaveMembers = new GameObject[0];
		wm.SpawnNodeCenter = Obj("SpawnNodeCenter", wave.transform, new Vector3(0f, 0f, 20f)).transform;
		wm.RunToNodeCenter = Obj("RunToNodeCenter", wave.transform, new Vector3(0f, 0f, 15f)).transform;
		wm.RunToNodeCenter.gameObject.AddComponent<EnemyNode>();
		// Example: Nodes with x 3 and a count of 5 gives SpawnNodeR0..4 at x 3, 6, 9, 12 and 15,
		// at z 20. The L rows use a negative x and mirror them from -3 to -15.
		wm.SpawnNodesR = Nodes(wave, "SpawnNodeR", 5, 3f, 0f, 20f);
		wm.SpawnNodesL = Nodes(wave, "SpawnNodeL", 5, -3f, 0f, 20f);
		wm.RunToNodesR = Nodes(wave, "RunToNodeR", 5, 3f, 0f, 15f);
		wm.RunToNodesL = Nodes(wave, "RunToNodeL", 5, -3f, 0f, 15f);
		// Only the run-to nodes carry an EnemyNode. The spawn nodes and the transit nodes stay
		// plain transforms.
		foreach (Transform t in wm.RunToNodesR) t.gameObject.AddComponent<EnemyNode>();
		foreach (Transform t in wm.RunToNodesL) t.gameObject.AddComponent<EnemyNode>();
		// The transit rows use a step of 1.5 m (x 1.5 to 7.5). They lie at z 13 and z 17, on
		// either side of the run-to line at z 15.
		wm.TransitNodesOutR = Nodes(wave, "TransitOutR", 5, 1.5f, 0f, 13f);
		wm.TransitNodesInR = Nodes(wave, "TransitInR", 5, 1.5f, 0f, 17f);
		wm.TransitNodesOutL = Nodes(wave, "TransitOutL", 5, -1.5f, 0f, 13f);
		wm.TransitNodesInL = Nodes(wave, "TransitInL", 5, -1.5f, 0f, 17f);
		// The drones have four nodes to a row, at x 5, 10, 15 and 20 (or the negatives) and 4 m
		// up. They spawn at z 40 and pass through z 25.
		wm.DroneSpawnsR = Nodes(wave, "DroneSpawnR", 4, 5f, 4f, 40f);
		wm.DroneSpawnsL = Nodes(wave, "DroneSpawnL", 4, -5f, 4f, 40f);
		wm.DroneTransitR = Nodes(wave, "DroneTransitR", 4, 5f, 4f, 25f);
		wm.DroneTransitL = Nodes(wave, "DroneTransitL", 4, -5f, 4f, 25f);
		// The drones' fight nodes, 2 m up and 12 m or more ahead: the pitch down to the player's LookNode2 stays under the 6
		// degrees the drone's turning lets be.
		for (int i = 1; i <= 8; i++)
			typeof(WaveMaster).GetField("DroneFightNodes" + i).SetValue(wm, Nodes(wave, "DroneFight" + i, 4, 2f * i - 9f, 2f, 12f));
		// Guard, the base enemy, uses weapon 1 and has no helmet. The other three prefabs differ
		// from it only in weapon 3 and/or a helmet.
		wm.Guard = GuardPrefab("Guard", 1, false);
		// The prefab a downed guard wakes as (OutGuard.Respawn): a copy, as a prefab's reference to itself would become the clone.
		wm.Guard.GetComponent<Guard>().selfPrefab = GuardPrefab("Guard", 1, false);
		wm.ShotgunGuard = GuardPrefab("ShotgunGuard", 3, false);
		wm.HelmetGuard = GuardPrefab("HelmetGuard", 1, true);
		wm.HelmetShotgunGuard = GuardPrefab("HelmetShotgunGuard", 3, true);
		// ShieldGuard is the same prefab object as Guard, not a copy. Spawning either one clones
		// the same GameObject, and that includes its selfPrefab.
		wm.ShieldGuard = wm.Guard;
		wm.Dog = DogPrefab();
		wm.Drone = DronePrefab();
		wm.SpawnUnfreezer = Prefab("SpawnUnfreezer");
		// No Target is set on the unfreezer prefab here.
		wm.SpawnUnfreezer.AddComponent<ActivateAfterDelay>();
		// The patrol: a helmeted guard walking two points (action 1), let in by an unfreezer of WaveMaster's as the game starts.
		Guard patrol = ((GameObject)UnityEngine.Object.Instantiate(wm.HelmetGuard, new Vector3(-6f, 0f, 30f), Quaternion.identity)).GetComponent<Guard>();
		patrol.name = "Patrol Guard";
		// The patrol walks back and forth 12 m along x at z 30, which is 10 m behind the spawn row
		// at z 20.
		patrol.route = Route(new Vector3(-6f, 0f, 30f), new Vector3(6f, 0f, 30f));
		patrol.action = 1;
		// The patrol stays hidden until letIn activates it. letIn is a child of the inactive
		// WaveMaster, so it cannot run until WaveMaster is switched on.
		patrol.gameObject.SetActive(false);
		ActivateAfterDelay letIn = Obj("Patrol Unfreezer", wave.transform).AddComponent<ActivateAfterDelay>();
		letIn.Target = patrol.gameObject;
		// The vent cover is turned a quarter turn about y, so it faces along x. It stands 6 m to
		// the right and 1 m up.
		VentCover(new Vector3(6f, 1f, 0.2f)).transform.rotation = Quaternion.Euler(0f, 90f, 0f);
	}

	// Transforms in a row along x (from x, a step of x a node) at height y and depth z.
	static Transform[] Nodes(GameObject parent, string name, int count, float x, float y, float z)
	{
		var nodes = new Transform[count];
		for (int i = 0; i < count; i++)
			nodes[i] = Obj(name + i, parent.transform, new Vector3(x * (i + 1), y, z)).transform;
		return nodes;
	}

	// For each field of c named: a child object of that name, and the field set to it (the object, its transform, or a
	// new component of the field's type on it).
	static GameObject Parts(Component c, Transform parent, params string[] fields)
	{
		// With no field names, nothing is created and null is returned.
		GameObject go = null;
		foreach (string name in fields)
		{
			// Only public instance fields are found. A name that is not one makes f null, and the
			// next use of f throws.
			FieldInfo f = c.GetType().GetField(name);
			go = Obj(name, parent);
			Type t = f.FieldType;
			// A field of any component type, such as Text, AudioSource or SpriteAnimator, gets a
			// new component of exactly that type on its child.
			f.SetValue(c, t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform
				: typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null));
		}
		// Returns the child made for the last name. With a single name, the caller gets that
		// part's object; for example, Hand uses it to get the hand.
		return go;
	}

	// A prefab: a child of the inactive holder (Instantiate gives an active copy), gone after lifetime if given.
	static GameObject Prefab(string name, float lifetime = 0f)
	{
		// Its own active flag stays on, but it is inactive in the hierarchy because its parent,
		// the holder, is inactive.
		GameObject go = Obj(name, prefabs);
		// With the default lifetime of 0 no Destroy is added, so clones of the prefab stay until
		// something else removes them.
		if (lifetime > 0f)
			go.AddComponent<Destroy>().timer = lifetime;
		return go;
	}

	static GameObject Sound(string name)
	{
		// Every sound prefab is removed 2 s after it is cloned.
		GameObject go = Prefab(name, 2f);
		go.AddComponent<AudioSource>();
		return go;
	}

	// Placeholder clips: "Name" loops, "Name=length" plays once (others: 1 s); events as "Clip:Method@time".
	static Animation Anim(GameObject go, string[] clips, params string[] events)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string c in clips)
		{
			string[] p = c.Split('=');
			// Example: "Fire=0.2" becomes a clip named Fire, 0.2 s long, with WrapMode.Once.
			// "Still" becomes a 1 s clip with WrapMode.Loop.
			anim.AddClip(new AnimationClip(p[0], p.Length > 1 ? Float(p[1]) : 1f) { wrapMode = p.Length > 1 ? WrapMode.Once : WrapMode.Loop }, p[0]);
		}
		foreach (string e in events)
		{
			string[] p = e.Split(':', '@');
			anim.GetClip(p[0]).AddEvent(new AnimationEvent { functionName = p[1], time = Float(p[2]) });
		}
		return anim;
	}

	static float Float(string s)
	{
		// The invariant culture makes "0.5" parse the same whatever the machine's locale is.
		return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	static AudioClip[] AudioClips(string name, int count)
	{
		var clips = new AudioClip[count];
		// The clips are named "name 0", "name 1" and so on, and each is 0.5 s long; for example,
		// Sound 0 to Sound 39 for the player.
		for (int i = 0; i < count; i++)
			clips[i] = new AudioClip(name + " " + i, 0.5f);
		return clips;
	}

	static PC2 ArenaPlayer()
	{
		GameObject player = Obj("Player");
		PC2 pc = player.AddComponent<PC2>();
		GameObject body = Obj("Body", player.transform);
		// The body is on layer 9, the same layer as the shields. PlayerMask covers layer 9, so
		// enemy shots and SuicideMask hit the body and the shields, and GunMask skips both.
		body.layer = 9;
		CapsuleCollider capsule = body.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 0.9f, 0f);
		capsule.radius = 0.3f;
		// The capsule's center is 0.9 and its height 1.8, so it spans 0 to 1.8 m and stands on the
		// floor.
		capsule.height = 1.8f;
		// LookNode2 is not stored in any PC2 field here. The drones aim at it by its place 1 m up.
		Obj("LookNode2", player.transform, new Vector3(0f, 1f, 0f));
		pc.aimNode = Obj("AimNode", player.transform, new Vector3(0f, 1.6f, 0f)).transform;
		pc.BehindTheBack = Obj("BehindTheBack", player.transform, new Vector3(0f, 1.2f, -0.4f)).transform;
		pc.GunMask = GunMask;
		pc.SuicideMask = PlayerMask;
		pc.sounds = AudioClips("Sound", 40);
		pc.Sound3D = Sound("Sound3D");
		pc.Sound2D = Sound("Sound2D");
		// Each of these fields gets a child of the same name. Glass1 and Glass2 are GameObjects;
		// the others get a component of their field's type.
		Parts(pc, player.transform, "Glass1", "Glass2", "TipR", "TipL", "DDOSCanvas", "bloomscr", "MusicPlayer", "AmbientPlayer");
		pc.Glass1.SetActive(false);
		pc.Glass2.SetActive(false);
		pc.bloomscr.bloomIntensity = 2f;
		pc.Songs = new[] { new AudioClip("Song 0", 3f), new AudioClip("Song 1", 4f), new AudioClip("Song 2", 2f) };
		// Each delay matches the length of the song at the same index (3, 4 and 2 s).
		pc.SongDelays = new[] { 3f, 4f, 2f };
		pc.MusicPlayer.clip = pc.Songs[0];
		foreach (string fx in new[] { "MuzzleFlash", "MuzzleFlashPurple", "DDOSHitEffect", "PurpleLaserHit", "ChargeLaser" })
			typeof(PC2).GetField(fx).SetValue(pc, Prefab(fx, fx == "ChargeLaser" ? 1.2f : 0.5f));
		pc.PlayerLaser = ProjectilePrefab("PlayerLaser", true);
		pc.ScorePopup = Popup("ScorePopup");
		pc.CritPopup = Popup("CritPopup");
		// The right hand is 0.3 m to the right and uses device index 1; the left hand mirrors it
		// at -0.3 with index 2. Program's Controllers finds each hand by this index.
		Hand(pc, "R", 0.3f, RightHand);
		Hand(pc, "L", -0.3f, LeftHand);
		return pc;
	}

	static GameObject Popup(string name)
	{
		GameObject go = Prefab(name, 2f);
		// The popup shows its score through a single Text child named Score.
		go.AddComponent<ScorePopup>().ScoreHolders = new[] { Obj("Score", go.transform).AddComponent<Text>() };
		return go;
	}

	// A tracked controller: the hand, its gun (muzzle, laser sight, heat HUD, weapon wheel) and its shield.
	static void Hand(PC2 pc, string s, float x, int device)
	{
		GameObject hand = Parts(pc, pc.transform, "Hand" + s);
		hand.transform.localPosition = new Vector3(x, 1.2f, 0.2f);
		// The device number is cast straight to the index enum. trackedObjR/L is then read back
		// from the component just added.
		hand.AddComponent<SteamVR_TrackedObject>().index = (SteamVR_TrackedObject.EIndex)device;
		typeof(PC2).GetField("trackedObj" + s).SetValue(pc, hand.GetComponent<SteamVR_TrackedObject>());
		Parts(pc, hand.transform, "Gun" + s, "Muzzle" + s, "LaserPointer" + s, "LaserEnd" + s, "LaserMat" + s, "Wheel" + s, "HeatHud" + s, "Shield" + s, "ShieldBounce" + s);
		// The muzzle and the laser start both sit 0.15 m ahead of the hand. LaserEnd is 10 m past
		// them, at 10.15, so the sight line is 10 m long.
		Find(hand, "Muzzle" + s).localPosition = Find(hand, "LaserPointer" + s).localPosition = new Vector3(0f, 0f, 0.15f);
		Find(hand, "LaserEnd" + s).localPosition = new Vector3(0f, 0f, 10.15f);
		GameObject gun = Find(hand, "Gun" + s).gameObject;
		// Still and OverheatStill loop. The five clips with lengths play once.
		typeof(PC2).GetField("GunAnim" + s).SetValue(pc, Anim(gun, new[] { "Still", "OverheatStill", "Fire=0.2", "StartOverheat=0.3", "StopOverheat=0.3", "OverheatFire=0.3", "FireLaser=0.4" }));
		typeof(PC2).GetField("LaserSight" + s).SetValue(pc, Find(hand, "LaserMat" + s).gameObject);
		GameObject wheel = Find(hand, "Wheel" + s).gameObject;
		wheel.AddComponent<Image>();
		// The SpriteAnimator read here is the one Parts put on the wheel for the Wheel field. Its
		// four frames are Pistol, Laser, Heavy and Charge, at indexes 0 to 3.
		wheel.GetComponent<SpriteAnimator>().Frames = new[] { new Sprite { name = "Pistol" }, new Sprite { name = "Laser" }, new Sprite { name = "Heavy" }, new Sprite { name = "Charge" } };
		wheel.SetActive(false);
		GameObject hud = Find(hand, "HeatHud" + s).gameObject;
		Parts(pc, hud.transform, "HeatFill" + s, "OverHeat" + s, "BackingFill" + s);
		// The heat HUD and its three parts start hidden.
		hud.SetActive(false);
		GameObject shield = Find(hand, "Shield" + s).gameObject;
		shield.layer = 9;
		// The shield shares the body's layer 9, so enemy shots (MeanMask) stop on it while the
		// player's own rays (GunMask) pass through. Its "Shield" tag is what sets it apart from
		// the body.
		shield.tag = "Shield";
		BoxCollider box = shield.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0f, 0.3f);
		// The box is a 0.6 by 0.8 m plate, 0.1 m thick, held 0.3 m in front of the hand.
		box.size = new Vector3(0.6f, 0.8f, 0.1f);
		Obj("ShieldLoop", shield.transform).AddComponent<AudioSource>();
		shield.SetActive(false);
	}

	static Transform Find(GameObject root, string name)
	{
		// The search includes inactive objects and goes depth-first, so it still finds parts under
		// hidden objects. The first match by name wins, and null is returned when nothing matches.
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			if (t.name == name)
				return t;
		return null;
	}

	// Shots: the player's laser (hits enemies) or an enemy's (hits the player, breaks on the ground).
	static GameObject ProjectilePrefab(string name, bool players)
	{
		GameObject go = Prefab(name, 5f);
		Projectile p = go.AddComponent<Projectile>();
		p.sphereNode = go.transform;
		p.radius = 0.2f;
		// The player's laser ignores the player, and an enemy's shot ignores the enemies. The two
		// flags are always opposite.
		p.isPlayerLaser = p.IgnorePlayer = players;
		p.IgnoreEnemies = !players;
		// FriendlyMask is 1 | 256 = 257: hit boxes on layer 0 and the ground. MeanMask is 512 |
		// 256 = 768: the player's body and shields, and the ground.
		p.FriendlyMask = 1 | GroundMask;
		p.MeanMask = PlayerMask | GroundMask;
		// 1 << 5 = 32 is the menu buttons' layer, the one Button puts each button on.
		p.UIMask = 1 << 5;
		// Each call makes its own ShotHit prefab, so the player's shots, the guards' and the
		// drones' do not share one.
		p.HitEffect = Prefab("ShotHit", 0.5f);
		return go;
	}

	static VRMenu ArenaMenu()
	{
		GameObject root = Obj("VRMenu");
		VRMenu menu = root.AddComponent<VRMenu>();
		Parts(menu, root.transform, "MainMenu", "Keyboard", "GameOver", "HealthScore", "NewWave");
		Parts(menu, menu.MainMenu.transform, "SpawnGuards", "SpawnDogs", "SpawnDrones", "GripShield", "ScorePopups", "SoundEffects", "Music", "LoggingScores", "NotLoggingScores");
		Parts(menu, menu.HealthScore.transform, "Health1", "Health2", "Health3", "KeyboardScoreText", "KeyboardCritText");
		Parts(menu, menu.Keyboard.transform, "Letter1Text", "Letter2Text", "Letter3Text", "ActualKeyboardScoreText");
		Parts(menu, menu.NewWave.transform, "NewWaveText");
		menu.ScoreNames = new Text[10];
		menu.HighScores = new Text[10];
		menu.ScoreCrits = new Text[10];
		// Ten high-score rows, each with a name, a score and a crits Text, all under MainMenu.
		for (int i = 0; i < 10; i++)
		{
			menu.ScoreNames[i] = Obj("ScoreName" + i, menu.MainMenu.transform).AddComponent<Text>();
			menu.HighScores[i] = Obj("HighScore" + i, menu.MainMenu.transform).AddComponent<Text>();
			menu.ScoreCrits[i] = Obj("ScoreCrits" + i, menu.MainMenu.transform).AddComponent<Text>();
		}
		// Buttons face the player 3 m ahead; Start straight ahead of the right hand.
		Button(menu.MainMenu, "Start", 0.3f, 1.2f, menu.StartGame);
		Button(menu.MainMenu, "Quit", 0.3f, 0.6f, menu.QuitGame);
		Button(menu.MainMenu, "Guards", -1.5f, 2f, menu.ToggleGuards);
		Button(menu.MainMenu, "Dogs", -1f, 2f, menu.ToggleDogs);
		Button(menu.MainMenu, "Drones", -0.5f, 2f, menu.ToggleDrones);
		Button(menu.MainMenu, "Grip Shield", 0f, 2f, menu.ToggleGripShield);
		Button(menu.MainMenu, "Popups", 0.5f, 2f, menu.ToggleScorePopups);
		Button(menu.MainMenu, "Sound Effects", 1f, 2f, menu.ToggleSoundEffects);
		Button(menu.MainMenu, "Music Toggle", 1.5f, 2f, menu.ToggleMusic);
		Button(menu.MainMenu, "Twitter", -1f, 0.6f, menu.OpenTwitter);
		Button(menu.MainMenu, "Soundcloud", -0.5f, 0.6f, menu.OpenSoundcloud);
		string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		// Eleven letters to a row, 0.3 m apart: A is at (-1.5, 2), K at (1.5, 2), L starts the
		// next row at (-1.5, 1.7), and Z at (-0.6, 1.4).
		for (int i = 0; i < letters.Length; i++)
		{
			// The letter is copied into a fresh local for each pass. A for loop's i is a single
			// variable shared by every lambda, so capturing i would make every key type past the
			// end of the string.
			string letter = letters[i].ToString();
			Button(menu.Keyboard, letter, -1.5f + 0.3f * (i % 11), 2f - 0.3f * (i / 11), () => menu.TypeLetter(letter));
		}
		Button(menu.Keyboard, "Delete!", 1.2f, 1.4f, () => menu.TypeLetter("Delete!"));
		// Submit and Close sit at the same spot as Start, (0.3, 1.2), but on their own panels, so
		// only the panel that is showing offers the button there.
		Button(menu.Keyboard, "Submit", 0.3f, 1.2f, menu.SubmitHighScore);
		Button(menu.GameOver, "Close", 0.3f, 1.2f, menu.CloseGameOverScreen);
		// Only MainMenu starts visible.
		foreach (GameObject go in new[] { menu.Keyboard, menu.GameOver, menu.HealthScore, menu.NewWave })
			go.SetActive(false);
		return menu;
	}

	static void Button(GameObject panel, string name, float x, float y, UnityEngine.Events.UnityAction action)
	{
		// Every button is 3 m ahead of the player, at the x and height given.
		GameObject go = Obj(name, panel.transform, new Vector3(x, y, 3f));
		// Layer 5 is the one that Projectile's UIMask selects.
		go.layer = 5;
		go.AddComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.1f);
		go.AddComponent<RootVRButton>().OnPress.AddListener(action);
	}

	// The parts an enemy of the wave looks up: pointers, health bar, landing effects, sounds, nav helpers.
	static void EnemyCommon(Component ai, Enemy enemy, GameObject go)
	{
		Parts(ai, go.transform, "CoverCheck", "PathCheck", "Pointer", "Pointer2", "HeadForward", "pointPointer", "pointPointer2", "HealthMeter", "LandEffect", "FallingTrail");
		Find(go, "Pointer").gameObject.AddComponent<LookAtPC>();
		// Pointer turns toward the player, and Pointer2 is given Pointer as its Target.
		Find(go, "Pointer2").gameObject.AddComponent<LookAtPC>().Target = Find(go, "Pointer");
		Parts(ai, Find(go, "HealthMeter"), "HealthMain", "HealthChip");
		Find(go, "HealthMeter").gameObject.SetActive(false);
		Find(go, "LandEffect").gameObject.SetActive(false);
		// The controller is 1 m up with a radius of 0.4. On layer 10 it is left out of GunMask, so
		// shots pass it and reach the hit boxes on layer 0.
		CharacterController cc = go.AddComponent<CharacterController>();
		cc.center = new Vector3(0f, 1f, 0f);
		cc.radius = 0.4f;
		go.layer = 10;
		enemy.InTheWayMask = GroundMask;
		// Enemies steer around the ground (InTheWayMask) and swerve around other enemies'
		// controllers on layer 10 (SwerveMask).
		enemy.SwerveMask = 1 << 10;
		enemy.Sound2D = Sound("EnemySound2D");
		enemy.Sound3D = Sound("EnemySound3D");
		// Each clone of navTemp is removed after 5 s.
		enemy.navTemp = Prefab("NavTemp", 5f);
		enemy.PointHolder = Prefab("PointHolder");
		enemy.Icon = Prefab("Icon");
		Obj("IconSprite", enemy.Icon.transform).AddComponent<Renderer>();
		GameObject nav = Prefab("NavPrefab");
		nav.AddComponent<NavMeshAgent>();
		foreach (string f in new[] { "InTheWayMask", "Sound2D", "Sound3D", "navTemp", "PointHolder", "Icon" })
			ai.GetType().GetField(f).SetValue(ai, typeof(Enemy).GetField(f).GetValue(enemy));
		ai.GetType().GetField("NavPrefab").SetValue(ai, nav);
		// The route, search route and renderers start as empty arrays, not null. The seven clips
		// are named after the enemy, for example Guard 0 to Guard 6.
		ai.GetType().GetField("route").SetValue(ai, new Transform[0]);
		ai.GetType().GetField("searchRoute").SetValue(ai, new Vector3[0]);
		ai.GetType().GetField("clips").SetValue(ai, AudioClips(go.name, 7));
		ai.GetType().GetField("MeshRends").SetValue(ai, new Renderer[0]);
	}

	// Hit boxes: a body box and a head sphere (tag "Head"), each with a kinematic rigidbody for the ragdoll.
	static void HitBox(Transform col, Vector3 at, float size, bool head)
	{
		col.localPosition = at;
		// The kinematic rigidbody means physics does not move the hit box until something makes it
		// non-kinematic.
		col.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		if (head)
		{
			// A head is a sphere whose radius is size. A body hit box is a box 0.5 m wide and 0.4
			// m deep with a height of size.
			col.tag = "Head";
			col.gameObject.AddComponent<SphereCollider>().radius = size;
		}
		else
			col.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, size, 0.4f);
	}

	static GameObject GuardPrefab(string name, int weapon, bool helmet)
	{
		GameObject go = Prefab(name);
		Guard g = go.AddComponent<Guard>();
		Enemy enemy = go.AddComponent<Enemy>();
		g.anim = Anim(go, new[] { "PZAZFalling", "PZAZRun", "PZAZRunShotgun" }, "PZAZFire1:FireGun@0.5", "PZAZFire2:FireGun@0.5", "PZAZFire1Shotgun:FireGun@0.5", "PZAZFire2Shotgun:FireGun@0.5",
			"PZAZStopRun1:SetPZAZSpeedLow@0.15", "PZAZStopRun1:SetPZAZSpeed0@0.4", "PZAZStopRun1Shotgun:SetPZAZSpeedLow@0.15", "PZAZStopRun1Shotgun:SetPZAZSpeed0@0.4");
		// EnemyCommon runs before the bone parts are added. It sets the shared parts and the
		// CharacterController that the dog later resizes.
		EnemyCommon(g, enemy, go);
		Parts(g, go.transform, "PelvisCol", "HeadCol", "Spine1Col", "Spine2Col", "Spine3Col", "ShoulderRCol", "ShoulderLCol", "ArmR1Col", "ArmR2Col", "HandRCol", "WeaponCol", "PickupCol", "ArmL1Col", "ArmL2Col", "HandLCol", "LegR1Col", "LegR2Col", "FootRCol", "LegL1Col", "LegL2Col", "FootLCol",
			"Origin", "Pelvis", "Head", "Spine1", "Spine2", "Spine3", "ShoulderR", "ShoulderL", "ArmR1", "ArmR2", "HandR", "ArmL1", "ArmL2", "HandL", "Weapon", "LegR1", "LegR2", "FootR", "LegL1", "LegL2", "FootL",
			"Barrel", "Effect", "DetectCanvas", "Exclamation");
		// The body box spans 0.75 to 1.65 m, and the head sphere spans 1.6 to 1.9 m, so the two
		// overlap by 0.05 m.
		HitBox(g.Spine2Col, new Vector3(0f, 1.2f, 0f), 0.9f, false);
		HitBox(g.HeadCol, new Vector3(0f, 1.75f, 0f), 0.15f, true);
		// Spine3 gets a kinematic rigidbody but no collider of its own.
		g.Spine3Col.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		// The shots leave 0.3 m to the right, 1.4 m up and 0.5 m ahead of the guard.
		g.Barrel.localPosition = new Vector3(0.3f, 1.4f, 0.5f);
		g.PickupCol.gameObject.SetActive(false);
		g.weapon = weapon;
		// All three shotgun barrels are the same transform, so every pellet starts from one point.
		g.ShotgunBarrels = new[] { g.Barrel, g.Barrel, g.Barrel };
		g.GuardPostTime = new float[0];
		g.NodesToClear = new EnemyNode[0];
		g.TacticalClips = AudioClips("Tactical", 2);
		// The red, yellow and white material fields all share one empty array.
		g.RedMats = g.YellowMats = g.WhiteMats = new Material[0];
		g.ddosProjectile = ProjectilePrefab("GuardShot", false);
		if (helmet)
		{
			Parts(g, go.transform, "HelmetCol");
			// The helmet sphere (radius 0.2) has the same center as the head sphere (radius 0.15),
			// so it encloses the head.
			HitBox(g.HelmetCol, new Vector3(0f, 1.75f, 0f), 0.2f, true);
			// HitBox tagged the helmet "Head"; resetting the tag keeps the helmet from carrying
			// the head's tag.
			g.HelmetCol.tag = "Untagged";
			g.HelmetCol.gameObject.AddComponent<FixedJoint>();
			Parts(g, g.HelmetCol, "helmetRend1", "helmetRend2");
			g.isHelmeted = true;
		}
		return go;
	}

	static GameObject DogPrefab()
	{
		GameObject go = Prefab("Dog");
		Dog d = go.AddComponent<Dog>();
		Enemy enemy = go.AddComponent<Enemy>();
		Anim(go, new[] { "PZAZFalling", "Run", "Idle" }, "QuickBite:SetLeapSpeed8@0.1", "QuickBite:StartDamage@0.2", "QuickBite:SetLeapSpeed0@0.4",
			"LeapAttack:SetLeapSpeed18@0.2", "LeapAttack:StartDamage@0.3", "LeapAttack:SetLeapSpeed0@0.7", "LeapL:SetLateral8L@0.1", "LeapL:SetLateral0@0.4",
			"LeapR:SetLateral8R@0.1", "LeapR:SetLateral0@0.4");
		EnemyCommon(d, enemy, go);
		go.GetComponent<CharacterController>().height = 1f;
		// The controller is resized to 1 m tall with its center at 0.5, so it spans 0 to 1 m for
		// the lower body.
		go.GetComponent<CharacterController>().center = new Vector3(0f, 0.5f, 0f);
		Parts(d, go.transform, "PelvisCol", "HeadCol", "Spine1Col", "Spine2Col", "ShoulderRCol", "ArmR1Col", "ArmR2Col", "HandRCol", "ShoulderLCol", "ArmL1Col", "ArmL2Col", "HandLCol", "LegR1Col", "LegR2Col", "FootRCol", "LegL1Col", "LegL2Col", "FootLCol",
			"Origin", "Pelvis", "Head", "Neck", "Spine1", "Spine2", "ShoulderR", "ArmR1", "ArmR2", "HandR", "ShoulderL", "ArmL1", "ArmL2", "HandL", "LegR1", "LegR2", "FootR", "LegL1", "LegL2", "FootL", "melscr1");
		HitBox(d.Spine1Col, new Vector3(0f, 0.6f, 0f), 0.5f, false);
		HitBox(d.HeadCol, new Vector3(0f, 0.8f, 0.5f), 0.15f, true);
		d.PelvisCol.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.6f); // the ragdoll's pelvis bone
		d.PelvisCol.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		// The bite box is 0.8 m ahead of the dog and 0.6 m up.
		d.melscr1.transform.localPosition = new Vector3(0f, 0.6f, 0.8f);
		// IgnoreRaycast is excluded from GunMask, so gun rays pass through the bite trigger.
		d.melscr1.gameObject.layer = IgnoreRaycast;
		SphereCollider bite = d.melscr1.gameObject.AddComponent<SphereCollider>();
		bite.isTrigger = true;
		bite.radius = 0.6f;
		// The kinematic rigidbody carries the trigger along with the dog and lets it report
		// contacts.
		d.melscr1.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	// A drone: its pointers turn toward the target (LookAtPC) and the angles to them steer it; hit by its sphere. A second
	// pointer, a quarter turn off each, gives the side: the yaw one turned left, so a target on the right reads under 90 degrees,
	// the side the drone turns right for.
	static GameObject DronePrefab()
	{
		GameObject go = Prefab("Drone");
		Drone d = go.AddComponent<Drone>();
		go.AddComponent<Enemy>();
		// The drone is hit on a single sphere with a radius of 0.5.
		go.AddComponent<SphereCollider>().radius = 0.5f;
		d.phys = go.AddComponent<Rigidbody>();
		// Without gravity, the drone hovers wherever its own code moves it.
		d.phys.useGravity = false;
		Parts(d, go.transform, "DriftDirection", "FireNode", "StraightenFireNode", "Explosion", "Shrapnel", "HealthMeter");
		// With a null parent these two parts sit at the scene root, so they do not turn with the
		// drone.
		Parts(d, null, "VerticalStationary", "HorizontalStationary"); // world-fixed: the level the drone's tilts are measured from
		string[] pointers = { "Pointer", "HorizontalPointer", "VerticalPointer" }, looks = { "looky", "lookx", "lookz" };
		for (int i = 0; i < 3; i++)
		{
			GameObject p = Parts(d, go.transform, pointers[i]);
			LookAtPC look = p.AddComponent<LookAtPC>();
			// The straightening axes are 2 for Pointer, 1 for HorizontalPointer and 3 for
			// VerticalPointer. The same pointers go to looky, lookx and lookz.
			look.straighteningAxis = i == 0 ? 2 : i == 1 ? 1 : 3;
			typeof(Drone).GetField(looks[i]).SetValue(d, look);
			// Each second pointer is turned a quarter turn about one axis: Pointer2 by -90 degrees
			// in yaw, HorizontalPointer2 by 90 in pitch, and VerticalPointer2 by 90 in roll.
			Parts(d, p.transform, pointers[i] + "2").transform.localRotation = Quaternion.Euler(i == 1 ? 90f : 0f, i == 0 ? -90f : 0f, i == 2 ? 90f : 0f);
		}
		Parts(d, d.HealthMeter.transform, "HealthMain", "HealthChip");
		foreach (GameObject part in new[] { d.Explosion, d.Shrapnel, d.HealthMeter })
			part.SetActive(false);
		d.Explosion.AddComponent<Destroy>().timer = 3f;
		d.ChargeEffect = Prefab("ChargeEffect", 4f);
		// The flash starts hidden inside the charge effect, which is removed 4 s after it is
		// cloned.
		Obj("flash", d.ChargeEffect.transform).SetActive(false);
		d.PointHolder = Prefab("PointHolder");
		d.ddosProjectile = ProjectilePrefab("DroneShot", false);
		// The drone uses the player's gun mask, so its rays also pass through enemy controllers
		// and IgnoreRaycast.
		d.GunMask = GunMask;
		return go;
	}
}
