// The level objects joined to the player: doors, elevators, pickups, kill planes and checkpoints, triggers, a firewall,
// breakables, interactables and the intro/outro sequences. One station per kind, 10 m apart on the floor's -x half:
// row z=40 doors, elevators and pickups; row z=-30 hazards, triggers and props; row z=-60 the sequences.
using UnityEngine;

public static partial class Scenes
{
	static void LevelObjects(GameObject player)
	{
		// Inactive holder for the level's templates.
		Transform prefabs = Obj("Level Prefabs").transform;
		prefabs.gameObject.SetActive(false);

		// L1 doors: a sliding door (frame with the doorway sensor, panel used), a locked one and its key, a one-sided one,
		// one opened when its warden dies, a vent cover and a breakable wall vent. L2: the trigger behind the first door.
		Door door = LoDoor("Door", -20f);
		// Sits 4 m behind the door frame at z 43, on the far side of the doorway.
		CloseAndLockDoor closer = LoBox("Close Door Trigger", null, new Vector3(-20f, 1f, 47f), new Vector3(3f, 2f, 1f), true).AddComponent<CloseAndLockDoor>();
		closer.doorscr = door;
		// GetComponentsInChildren includes the frame itself, so the Doors of both the frame and
		// the panel are listed.
		closer.doors = door.GetComponentsInChildren<Door>();
		Door locked = LoDoor("Locked Door", -30f);
		// Lock both Doors of the pair, frame and panel alike.
		foreach (Door d in locked.GetComponentsInChildren<Door>())
		{
			d.isLocked = true;
			d.lockType = 3;
		}
		// 4.5 m in front of the locked door's frame.
		LoPickup("Key", new Vector3(-30f, 1f, 38.5f), 4, 0, 3);
		Door oneSide = LoDoor("One Side Door", -40f);
		foreach (Door d in oneSide.GetComponentsInChildren<Door>())
			d.oneSide = true;
		// Local (0, -0.5, 2.5) from the frame at (-40, 1.5, 43) puts this trigger at (-40, 1,
		// 45.5), beyond the doorway.
		GameObject side = LoBox("Door Side", oneSide.transform, new Vector3(0f, -0.5f, 2.5f), new Vector3(3f, 2f, 1.5f), true);
		side.layer = IgnoreRaycast;
		side.AddComponent<DoorTrigger>();
		// Its warden (LevelFoes) comes out when the player reaches the approach's trigger.
		Door fight = LoDoor("Fight Door", -50f);
		// LevelFoes finds this door by the name "Fight Door" to set KillToOpen1, so keep the name.
		foreach (Door d in fight.GetComponentsInChildren<Door>())
		{
			d.isLocked = true;
			d.lockType = 8;
			d.FightToOpen = true;
		}
		// A one-part door that is its own main door and moving part.
		GameObject vent = LoBox("Vent Cover", null, new Vector3(-60f, 1.7f, 42f), new Vector3(1f, 1f, 0.1f), false);
		Door ventDoor = vent.AddComponent<Door>();
		ventDoor.mainDoor = vent;
		ventDoor.door = vent.transform;
		ventDoor.parts = 1;
		ventDoor.max = 1f;
		// Uses the same child names as VentCover: "vent", "frame" and "ventCoverBroken".
		GameObject wallVent = Obj("Vent Cover", null, new Vector3(-63f, 1.7f, 42f));
		Obj("vent", wallVent.transform).AddComponent<Renderer>();
		GameObject frame = LoBox("frame", wallVent.transform, Vector3.zero, new Vector3(1f, 1f, 0.1f), false);
		Door frameDoor = frame.AddComponent<Door>();
		frameDoor.mainDoor = frame;
		frameDoor.door = frame.transform;
		frameDoor.parts = 1;
		frameDoor.CeilingVent = true;
		GameObject chunks = Obj("ventCoverBroken", wallVent.transform);
		for (int i = 0; i < 3; i++)
		{
			// Three chunks, at x -0.3, 0 and 0.3.
			GameObject chunk = Obj("Vent Chunk", chunks.transform, new Vector3(i * 0.3f - 0.3f, 0f, 0f));
			chunk.AddComponent<Rigidbody>().isKinematic = true;
			chunk.AddComponent<Renderer>().enabled = false;
		}

		// L3 elevators: the doors' animation, the call panel used (Open) and the ride trigger before it; the second one
		// waits for its boss (LevelFoes).
		Elevator elevator = LoElevator("Elevator", -70f);
		elevator.wordsFirst = true;
		// LevelFoes looks up "Boss Elevator" and "Boss Elevator Trigger" by name, and LoElevator
		// derives the second name from the first.
		LoElevator("Boss Elevator", -80f);

		// L4 pickups in a row: a health pack, the pistol, shotgun shells, a clearance card that Shell talks of (words 3-4).
		LoPickup("Health Pack", new Vector3(-90f, 1f, 41f), 1, 0, 25).isSpinning = true;
		LoPickup("Pistol Pickup", new Vector3(-90f, 1f, 42f), 3, 2, 8);
		LoPickup("Shotgun Shells", new Vector3(-90f, 1f, 43f), 3, 3, 4);
		Pickup card = LoPickup("Clearance Card", new Vector3(-90f, 1f, 44f), 5, 0, 1);
		card.shellOnPickup = true;
		card.shellWords = new[] { 3 };
		card.shellWordGroup = new[] { 1 };

		// L5: a checkpoint, a teleporting kill plane that re-culls the level, and a lethal pit.
		LoBox("CheckPoint", null, new Vector3(-20f, 1f, -28f), new Vector3(3f, 2f, 1f), true).AddComponent<CheckPoint>();
		// A second checkpoint only on level 7, 5 m east and numbered 2.
		if (player.GetComponent<PC1>().CurrentLevel == 7)
			LoBox("CheckPoint 2", null, new Vector3(-15f, 1f, -28f), new Vector3(3f, 2f, 1f), true).AddComponent<CheckPoint>().checkpointNum = 2;
		KillPlane pad = LoBox("Teleport Plane", null, new Vector3(-20f, 1f, -26.5f), new Vector3(3f, 2f, 1f), true).AddComponent<KillPlane>();
		// 14.5 m south of the pad, 0.02 m above the pad's y 1, facing +x.
		pad.Destination = Obj("Teleport Destination", null, new Vector3(-20f, 1.02f, -40f)).transform;
		pad.Destination.eulerAngles = new Vector3(0f, 90f, 0f);
		pad.ChangeRenderOnTeleport = true;
		pad.rendscr = pad.gameObject.AddComponent<CullRender>();
		pad.rendscr.Cull = new Renderer[0];
		pad.rendscr.UnCull = new[] { Obj("Far Room", null, new Vector3(-20f, 3f, -45f)).AddComponent<Renderer>() };
		// The far room starts hidden, and the pad's CullRender lists it to show.
		pad.rendscr.UnCull[0].enabled = false;
		LoBox("Death Pit", null, new Vector3(-25f, 1f, -28f), new Vector3(3f, 2f, 1f), true).AddComponent<KillPlane>().Teleport = false;

		// L6 triggers along a corridor: message, music, falling sound, fall damping on and off, achievement, revealed
		// extinguisher, and the push last.
		LoTrigger("Message Trigger", -30f, -28f).AddComponent<MessageTrigger>().message = "Find the elevator";
		LoTrigger("Music Trigger", -30f, -27f).AddComponent<MusicTrigger>().Track = new AudioClip("Tension", 90f);
		LoTrigger("Fall Sound", -30f, -26f).AddComponent<FallSound>();
		GameObject slow = LoTrigger("Fall Slow", -30f, -25f);
		slow.AddComponent<FallSlow>();
		FallSlow restore = LoTrigger("Fall Restore", -30f, -24f).AddComponent<FallSlow>();
		// The restore trigger (type 1) acts on the slow trigger's object.
		restore.type = 1;
		restore.target = slow;
		LoTrigger("Achievement Trigger", -30f, -23f).AddComponent<AchievementTrigger>().AchievementName = "FoundAchieve";
		GameObject extinguisher = Obj("Dropped Extinguisher", null, new Vector3(-32f, 0.5f, -22f));
		// Starts hidden; the trigger at z -22 holds it as Target.
		extinguisher.SetActive(false);
		LoTrigger("Extinguisher Trigger", -30f, -22f).AddComponent<DropExtinguisher>().Target = extinguisher;
		GameObject push = LoTrigger("Push Trigger", -30f, -21f);
		push.AddComponent<PushPlayerTrigger>().StaggerDir = Obj("Push Direction", push.transform).transform;
		// A world rotation of 180 about y turns the direction to face -z.
		push.GetComponent<PushPlayerTrigger>().StaggerDir.eulerAngles = new Vector3(0f, 180f, 0f);

		// L7 firewall: the barrier (root: renderer, mesh collider), its sensor with FireWall, the flickering wall; an unlock
		// trigger behind it; a clearance card beside the approach.
		GameObject firewall = LoBox("Firewall", null, new Vector3(-60f, 1.5f, -25f), Vector3.one, false);
		// The box that LoBox adds is replaced by a mesh collider.
		Object.Destroy(firewall.GetComponent<BoxCollider>());
		firewall.AddComponent<MeshCollider>();
		firewall.AddComponent<Renderer>();
		firewall.transform.localScale = new Vector3(4f, 3f, 0.2f);
		// Under the scaled root (4, 3, 0.2), the sensor's 1 x 1 x 10 box spans 4 x 3 x 2 m in the
		// world.
		FireWall fire = LoBox("Firewall Sensor", firewall.transform, new Vector3(0f, 0f, -7.5f), new Vector3(1f, 1f, 10f), true).AddComponent<FireWall>();
		fire.wall = Obj("Firewall Wall", firewall.transform);
		fire.wall.AddComponent<Renderer>().enabled = false;
		fire.wall.AddComponent<AlphaSwap>().tex = new Texture[] { new Texture2D(), new Texture2D(), new Texture2D(), new Texture2D() };
		fire.Sound = Obj("Firewall Sound", prefabs);
		fire.Sound.AddComponent<AudioSource>();
		// Each sound copy removes itself after 2 s.
		fire.Sound.AddComponent<Destroy>().timer = 2f;
		fire.clips = new[] { new AudioClip("Denied", 1f), new AudioClip("Granted", 1f) };
		fire.GrantedMat = new Material((Shader)null) { name = "Granted" };
		fire.LoopSound = Add<AudioSource>("Firewall Hum", firewall.transform).gameObject;
		fire.StaggerDir = Obj("Firewall Push", null, new Vector3(-60f, 1f, -25f)).transform;
		fire.StaggerDir.eulerAngles = new Vector3(0f, 90f, 0f);
		// 4 m beyond the firewall at z -25.
		LoTrigger("Firewall Unlock", -60f, -21f).AddComponent<FirewallUnlock>().wallscr = fire;
		// On the approach side, 6.5 m south of the firewall.
		LoPickup("Firewall Card", new Vector3(-60f, 1f, -31.5f), 5, 0, 1);

		// L8 breakables (an Enemy passes hits to them; kinematic bodies for the kick's trigger): a vase shattering into debris, a floor tile crumbling in stages.
		GameObject vase = LoBox("Vase", null, new Vector3(-70f, 1.7f, -27f), new Vector3(0.6f, 0.6f, 0.6f), false);
		vase.AddComponent<Rigidbody>().isKinematic = true;
		vase.AddComponent<Enemy>();
		Breakable shatter = vase.AddComponent<Breakable>();
		shatter.Replacement = Obj("Vase Debris", prefabs);
		for (int i = 0; i < 3; i++)
		{
			GameObject piece = Obj("Shard", shatter.Replacement.transform, new Vector3(i * 0.2f - 0.2f, 0f, 0f));
			piece.tag = "Debris";
			// Shards float, with gravity off.
			piece.AddComponent<Rigidbody>().useGravity = false;
		}
		GameObject tile = LoBox("TileBig", null, new Vector3(-73f, 1.7f, -27f), new Vector3(1f, 1f, 0.2f), false);
		tile.AddComponent<Rigidbody>().isKinematic = true;
		tile.AddComponent<Enemy>();
		Breakable crumble = tile.AddComponent<Breakable>();
		crumble.BreakType = 2;
		crumble.CurrentState = Obj("Tile Whole", tile.transform);
		// Three stages, all hidden at the start.
		crumble.Replacements = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			crumble.Replacements[i] = Obj("Tile Stage" + i, tile.transform);
			crumble.Replacements[i].AddComponent<Renderer>();
			crumble.Replacements[i].SetActive(false);
		}
		// Only the first stage holds a chunk.
		Obj("Tile Chunk", crumble.Replacements[0].transform).AddComponent<Rigidbody>().useGravity = false;

		// L9: a toilet to use, a plant on a shelf that is heard where it lands, a guard to hear it, a turret facing the player.
		GameObject toilet = LoBox("Toilet", null, new Vector3(-80f, 1.5f, -27f), Vector3.one, false);
		Interact interact = toilet.AddComponent<Interact>();
		interact.useSound = new AudioClip("Flush", 2f);
		interact.Anim = Anim("Toilet Anim", toilet.transform, "interact").gameObject;
		LoBox("Shelf", null, new Vector3(-85f, 0.7f, -27.6f), new Vector3(1f, 1.4f, 0.4f), false);
		GameObject plant = LoBox("Plant", null, new Vector3(-85f, 1.6f, -27.6f), new Vector3(0.4f, 0.4f, 0.4f), false);
		plant.layer = 16;
		// A non-kinematic body, so physics moves the plant.
		plant.AddComponent<Rigidbody>();
		// The box spans x -86.5 to -83.5, z -30.2 to -27.8 and y 0 to 1: the floor in front of the
		// shelf.
		DroppedObjectAlertTrigger alert = LoBox("Plant Alert", null, new Vector3(-85f, 0.5f, -29f), new Vector3(3f, 1f, 2.4f), true).AddComponent<DroppedObjectAlertTrigger>();
		alert.AlertZone = alert.transform;
		alert.AlertSpot = alert.transform;
		GameObject listener = LoBox("Listening Guard", null, new Vector3(-85f, 1f, -10f), Vector3.one, false);
		// Layer 10 is EnemyLayer in LevelEnemies.
		listener.layer = 10;
		listener.AddComponent<Enemy>();
		Obj("Turret", null, new Vector3(-80f, 2f, -20f)).AddComponent<LookAtPC>();

		// L10: the end scene's animation (the player's view turned onto it, guards fire and fall, then the camera returns),
		// shown by a trigger; the tutorial's end trigger.
		GameObject end = Obj("End Scene", null, new Vector3(-60f, 1f, -60f));
		EndScene endScene = end.AddComponent<EndScene>();
		endScene.Places = new[] { Obj("Barrel1", end.transform, new Vector3(-1f, 0f, 0f)).transform, Obj("Barrel2", end.transform, new Vector3(1f, 0f, 0f)).transform };
		endScene.Sounds = new[] { new AudioClip("GuardShot", 0.5f), new AudioClip("GuardDeath", 1f) };
		// ~0 selects every layer.
		endScene.MostThingsMask = ~0;
		endScene.EnemyLine = Obj("Enemy Line", prefabs);
		endScene.EnemyLine.AddComponent<LineRenderer>();
		endScene.HitRing = Obj("End Hit Ring", prefabs);
		endScene.HitEffect = Obj("End Hit Effect", prefabs);
		LoBox("End Wall", end.transform, new Vector3(0f, 0f, 5f), new Vector3(4f, 2f, 0.2f), false);
		Animation endAnim = end.AddComponent<Animation>();
		// Events on the 3 s clip: StartSpecialCam at 0.1 s, GuardFire1 at 0.5, GuardDeathSound1 at
		// 1.0, GuardFire2 at 1.5, GuardDeathSound2 at 2.0, and FinishScene at 3.0.
		AnimationClip endClip = LoClip(endAnim, "EndScene", 3f, "FinishScene");
		endClip.AddEvent(new AnimationEvent { functionName = "StartSpecialCam", time = 0.1f });
		// Receives StartSpecialCam.
		end.AddComponent<EndSceneEvents>();
		string[] endEvents = { "GuardFire1", "GuardDeathSound1", "GuardFire2", "GuardDeathSound2" };
		for (int i = 0; i < 4; i++)
			endClip.AddEvent(new AnimationEvent { functionName = endEvents[i], time = 0.5f * (i + 1) });
		endAnim.Play("EndScene");
		// Played and then hidden. The trigger's UnCull shows it once (DestroyAfterUse).
		end.SetActive(false);
		GameobjectCull endTrigger = LoTrigger("End Scene Trigger", -50f, -62f).AddComponent<GameobjectCull>();
		endTrigger.Cull = new GameObject[0];
		endTrigger.UnCull = new[] { end };
		endTrigger.DestroyAfterUse = true;
		LoTrigger("EndTrigger", -90f, -28f).AddComponent<EndTutorial>();

		// Level_3's door on the row: inaccessible, and in its doorway the normal door that PC1.Start swaps in with the story off.
		PC1 pc = player.GetComponent<PC1>();
		// Only on level 2. Both doors stand at x -10, so whichever is active fills the doorway.
		if (pc.CurrentLevel == 2)
		{
			pc.InaccDoor = LoDoor("InaccDoor", -10f).gameObject;
			foreach (Door d in pc.InaccDoor.GetComponentsInChildren<Door>())
				d.inaccessible = true;
			pc.NormDoor = LoDoor("NormDoor", -10f).gameObject;
			pc.NormDoor.SetActive(false);
		}

		// The first level's: its beginning door (one-sided once the player skips Shell's talk, PC1.Start), Ed's intro (Crouched,
		// then StandUp, then the player takes over), and the opening's overlay, faded out at the end of the hands' opening clip.
		if (pc.CurrentLevel != 0)
			return;
		LoDoor("BeginningDoor", -10f);
		GameObject ed = Obj("Ed", null, new Vector3(-40f, 1f, -60f));
		ed.AddComponent<Level1Intro>();
		Animation edAnim = ed.AddComponent<Animation>();
		// Each clip's last event hands on: Crouched (2 s) ends with Standup, and StandUp (1 s)
		// ends with EndSequence.
		LoClip(edAnim, "Crouched", 2f, "Standup");
		LoClip(edAnim, "StandUp", 1f, "EndSequence");
		edAnim.Play("Crouched");
		FadeOutMaterial overlay = Obj("Intro Overlay").AddComponent<FadeOutMaterial>();
		overlay.partSyst = new Material((Shader)null);
		// pcanim must carry ArmsEvents, or this line throws.
		pc.pcanim.GetComponent<ArmsEvents>().opening = overlay;
	}

	// The level objects' enemies, built as LevelEnemies builds its own (after it): the fight door's warden, kept out until the
	// player reaches the door's approach, and the boss that holds the second elevator. Each is weaker than the enemies' own.
	static void LevelFoes()
	{
		// Runs after LevelEnemies, because Wire reads common and HammerBossAt parents to
		// enemyPrefabs, and both are set only there. It also runs after LevelObjects, whose doors
		// and elevators it finds by name.
		Warden warden = WardenAt(new Vector3(-52f, 1f, 39f), null);
		warden.name = "Door Warden";
		// Faces -z, toward its approach trigger 4 m south.
		warden.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		// The same action as the Warden template in LevelEnemies.
		warden.action = 6;
		warden.health = warden.maxHealth = 40f;
		// GameObject.Find sees only active objects, so the fight door must be active and keep the
		// name it was built with.
		foreach (Door d in GameObject.Find("Fight Door").GetComponentsInChildren<Door>())
			d.KillToOpen1 = warden;
		GameobjectCull approach = LoTrigger("Fight Trigger", -52f, 35f).AddComponent<GameobjectCull>();
		approach.Cull = new GameObject[0];
		approach.UnCull = new[] { warden.gameObject };
		approach.DestroyAfterUse = true;
		// Inactive until the approach trigger wakes it.
		warden.gameObject.SetActive(false);
		// HammerBossAt puts this boss's own elevator 27 m north, at (-83, 75).
		HammerBoss boss = HammerBossAt(new Vector3(-83f, 1f, 48f));
		boss.name = "Elevator Boss";
		boss.health = 20f;
		// Both the call panel and the ride trigger of the boss elevator hold the boss.
		GameObject.Find("Boss Elevator").GetComponent<Elevator>().boss = boss;
		GameObject.Find("Boss Elevator Trigger").GetComponent<Elevator>().boss = boss;
	}

	static GameObject LoBox(string name, Transform parent, Vector3 position, Vector3 size, bool trigger)
	{
		GameObject go = Obj(name, parent, position);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	// A 3 m wide, 1 m deep trigger across the walk at (x, 1, z).
	static GameObject LoTrigger(string name, float x, float z)
	{
		GameObject go = LoBox(name, null, new Vector3(x, 1f, z), new Vector3(3f, 2f, 1f), true);
		go.layer = IgnoreRaycast;
		return go;
	}

	static AnimationClip LoClip(Animation anim, string name, float length, string endEvent)
	{
		AnimationClip clip = new AnimationClip(name, length);
		// The end event fires at exactly the clip's length.
		clip.AddEvent(new AnimationEvent { functionName = endEvent, time = length });
		anim.AddClip(clip, name);
		return clip;
	}

	// A door 3 m ahead of (x, 40): the frame (main Door, doorway sensor) and its panel (Door, solid, the one used).
	static Door LoDoor(string name, float x)
	{
		// The frame trigger is 3 m deep, spanning z 41.5 to 44.5, and the 0.2 m panel sits at its
		// centre.
		GameObject frame = LoBox(name, null, new Vector3(x, 1.5f, 43f), new Vector3(2f, 3f, 3f), true);
		GameObject panel = LoBox(name + " Panel", frame.transform, Vector3.zero, new Vector3(2f, 3f, 0.2f), false);
		foreach (GameObject go in new[] { frame, panel })
		{
			// Both Doors name the frame as main door and the panel as the moving part; the frame's
			// Door is returned.
			Door d = go.AddComponent<Door>();
			d.mainDoor = frame;
			d.door = panel.transform;
		}
		return frame.GetComponent<Door>();
	}

	static Pickup LoPickup(string name, Vector3 position, int type, int ammoType, int power)
	{
		// A 0.5 m trigger cube.
		Pickup pickup = LoBox(name, null, position, new Vector3(0.5f, 0.5f, 0.5f), true).AddComponent<Pickup>();
		pickup.PickupType = type;
		pickup.AmmoType = ammoType;
		pickup.power = power;
		return pickup;
	}

	// An elevator 3 m ahead of (x, z): the doors' animation (StayClosed and StayOpen hold), the call panel (Elevator, used) and
	// the ride trigger (Elevator, isTheTrigger) in front of it.
	static Elevator LoElevator(string name, float x, float z = 40f)
	{
		// The doors and call panel stand at z + 3, and the 2 m ride trigger at z + 1.8 just in
		// front. Both Elevators share the doors' object, and the ride is returned.
		Animation doors = Add<Animation>(name + " Doors", null);
		doors.transform.position = new Vector3(x, 1.5f, z + 3f);
		foreach (string c in new[] { "StayClosed", "StayOpen" })
		{
			AnimationClip hold = new AnimationClip(c, 1f);
			hold.wrapMode = WrapMode.Loop;
			doors.AddClip(hold, c);
		}
		Elevator panel = LoBox(name, null, new Vector3(x, 1.5f, z + 3f), new Vector3(2f, 3f, 0.2f), false).AddComponent<Elevator>();
		Elevator ride = LoBox(name + " Trigger", null, new Vector3(x, 1f, z + 1.8f), new Vector3(2f, 2f, 2f), true).AddComponent<Elevator>();
		ride.isTheTrigger = true;
		foreach (Elevator e in new[] { panel, ride })
			e.anim = doors.gameObject;
		return ride;
	}
}

// The end scene's receiver of its clip's first event (the art is missing): turns the player's view onto the scene.
public class EndSceneEvents : MonoBehaviour
{
	/// <summary>
	/// Needs an active object named "Player" that holds PC1.
	/// </summary>
	void StartSpecialCam() { GameObject.Find("Player").GetComponent<PC1>().StartSpecialCam(transform); }
}
