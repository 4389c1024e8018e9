/*
 * Drives one game level scene at a time through simulated keys, mouse shots and timed engine runs,
 * then asserts on doors, elevators, pickups, triggers, breakables and the intro and end sequences.
 * At loads a scene and places the player during its first frame, then stores the player component
 * and the walking keys that the other helpers and later asserts read. Walk holds a key for a set
 * time, and Heard scans every live object for a spawned sound clone playing a given clip. Every At
 * or LoadLevel call reloads, so pc, ahead and back always belong to the latest load.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// L1-L10: the level objects in the host's level scene, reached by the player's keys.
public class LevelObjectTests : SceneTest
{
	/// <summary>
	/// Replaced by every At or LoadLevel call, so references from an earlier load must not be
	/// reused after a reload.
	/// </summary>
	PC1 pc;
	/// <summary>
	/// Set inside At's load callback from the aim node's facing and read by Walk when it gets no
	/// key.
	/// </summary>
	KeyCode ahead, back;

	// The level with the player at a station from its first frame (setup then too), aiming +z (or -z), run past its load;
	// ahead/back are the keys that walk that way.
	void At(float x, float z, bool turned = false, Action setup = null, string scene = "Level_2")
	{
		pc = LoadLevel(scene, () => {
			Transform player = Find("Player").transform;
			Vector3 aim = Find("AimNode").transform.forward;
			// An aim whose forward is mostly along x, for example (1,0,0), chooses W/S; one mostly
			// along z chooses A/D.
			bool forward = Math.Abs(aim.x) > 0.5f;
			ahead = forward ? KeyCode.W : KeyCode.A;
			back = forward ? KeyCode.S : KeyCode.D;
			// Every station uses the same height; only x and z vary between tests.
			player.position = new Vector3(x, 1.02f, z);
			// With aim (1,0,0), Atan2 gives 90 degrees, so the yaw is -90, or 90 when turned adds
			// 180.
			player.eulerAngles = new Vector3(0f, (turned ? 180f : 0f) - (float)(Math.Atan2(aim.x, aim.z) * 180.0 / Math.PI), 0f);
			// Runs after placement and inside the load, so prefs and object edits are in place
			// before the level's first update.
			setup?.Invoke();
		});
	}

	void Walk(float seconds, KeyCode key = KeyCode.None)
	{
		// KeyCode.None is the default, so Walk(t) walks ahead and Walk(t, back) walks back.
		EngineHost.Hold(key == KeyCode.None ? ahead : key);
		EngineHost.Run(seconds);
		// The argument-less Hold follows the run, so the key is held only for the given seconds.
		EngineHost.Hold();
	}

	static Door DoorOf(string name)
	{
		return Find(name).GetComponent<Door>();
	}

	static bool Heard(string sound, AudioClip clip)
	{
		// Matches the "(Clone)" suffix Unity gives instantiated objects and checks every live
		// clone, so any matching sound still present counts.
		return EngineHost.AllObjects.Any(go => go.name == sound + "(Clone)" && go.GetComponent<AudioSource>().clip == clip);
	}

	// The use ray meets the doorway's sensor (the frame's Door): F opens, a second F while it rises sends it back down, F closes it
	// open.
	[Fact]
	public void DoorOpensAndClosesOnUseThenClosesItselfAndReopensOnEntry()
	{
		At(-20f, 40.9f);
		Door door = DoorOf("Door");
		Transform panel = Find("Door Panel").transform;
		Press(KeyCode.F);
		Assert.True(door.isOpening);
		Assert.True(Heard("Sound3D", pc.sounds[8]));
		// After 0.1 s the door is still rising, so the next F reverses it instead of finishing the
		// opening.
		EngineHost.Run(0.1f);
		Press(KeyCode.F);
		Assert.True(door.isClosing && !door.isOpening);
		Assert.True(Heard("Sound3D", pc.sounds[7]));
		EngineHost.Run(0.1f);
		Press(KeyCode.F);
		// One second is enough for the full rise; the panel then rests between 5 and 5.2 in y.
		EngineHost.Run(1f);
		Assert.True(door.isOpen);
		Assert.InRange(panel.position.y, 5f, 5.2f);
		Press(KeyCode.F);
		Assert.True(door.isClosing && !door.isOpen);
		EngineHost.Run(1f);
		Assert.InRange(panel.position.y, 1.3f, 1.5f);
		Press(KeyCode.F);
		// 6.8 s after the last F the door has begun closing by itself; walking ahead 0.1 s into
		// the doorway then reopens it.
		EngineHost.Run(6.8f);
		Assert.True(door.isClosing);
		Assert.True(Heard("Sound3D", pc.sounds[7]));
		Walk(0.1f);
		Assert.True(door.isOpening);
	}

	[Fact]
	public void LockedDoorsOpenWithTheirKeyOrWhenTheirWardenDies()
	{
		At(-30f, 40.9f);
		Door door = DoorOf("Locked Door");
		Press(KeyCode.F);
		// Message 2 comes from using the locked door; message 3 below comes after the key was
		// taken.
		Assert.Equal(2, pc.message);
		Assert.True(door.isLocked && !door.isOpening);
		// Walking back one second reaches the key, which sets slot 3 and removes the Key object.
		Walk(1f, back);
		Assert.True(pc.keys[3]);
		Assert.Null(Find("Key"));
		Walk(0.5f);
		Press(KeyCode.F);
		Assert.Equal(3, pc.message);
		Assert.True(!door.isLocked && door.isOpening);

		// The fight door's warden comes out at its approach; two pistol shots in the head kill it, which unlocks the door.
		At(-52f, 34f, false, () => PlayerPrefs.SetInt("PistolLevel", 1));
		Door fight = DoorOf("Fight Door");
		Walk(0.5f);
		Warden warden = Find("Door Warden").GetComponent<Warden>();
		Assert.True(warden.gameObject.activeSelf);
		Press(KeyCode.Alpha2);
		EngineHost.Run(0.5f);
		for (int i = 0; i < 2; i++)
		{
			// Checked before each shot, so the door must stay locked after the first head shot and
			// unlock only after the second.
			Assert.True(fight.isLocked && fight.FightToOpen);
			Press(KeyCode.Mouse0);
			EngineHost.Run(0.3f);
		}
		// Health lands on exactly zero.
		Assert.Equal(0f, warden.health);
		Assert.False(fight.isLocked || fight.FightToOpen);
		// A fixed D sidestep, not back, then ahead to reach the fight door's use range.
		Walk(1f, KeyCode.D);
		Walk(2.5f);
		Press(KeyCode.F);
		Assert.True(fight.isOpening);
	}

	[Fact]
	public void OneSidedDoorOpensOnlyFromItsSide()
	{
		At(-40f, 40.9f);
		Press(KeyCode.F);
		// Using it from the wrong side shows message 6 and does not start opening.
		Assert.Equal(6, pc.message);
		Assert.False(DoorOf("One Side Door").isOpening);

		// turned adds 180 to the yaw, so the player faces the door from its other side.
		At(-40f, 46.42f, true); // at its trigger's back edge, the use ray starts outside the trigger
		Door door = DoorOf("One Side Door");
		Assert.True(door.onTheSide);
		Press(KeyCode.F);
		Assert.Equal(3, pc.message);
		Assert.True(door.sideUnlocked && door.isOpening);
	}

	// Level_3's door is inaccessible with the story on; with it off (saved: the first run saved
	// its settings) the normal door is there and opens.
	[Fact]
	public void Level3sDoorIsInaccessibleUnlessTheStoryIsOff()
	{
		At(-10f, 40.9f, false, null, "Level_3");
		Press(KeyCode.F);
		// With the story on, using the door gives a tooltip and a 2D sound rather than opening it.
		Assert.Equal("Inaccessible", pc.tooltipText.text);
		Assert.True(Heard("Sound2D", pc.sounds[31]));
		Assert.False(DoorOf("InaccDoor").isOpening);

		// Dialogue 0, set before the load, removes the inaccessible door and leaves NormDoor to
		// open.
		At(-10f, 40.9f, false, () => PlayerPrefs.SetInt("Dialogue", 0), "Level_3");
		Assert.False(Find("InaccDoor").activeSelf);
		Press(KeyCode.F);
		Assert.True(DoorOf("NormDoor").isOpening);
	}

	[Fact]
	public void VentCoverSlidesForFourSecondsAndWallVentBreaks()
	{
		At(-60f, 40.9f);
		Door vent = Find("Vent Cover").GetComponent<Door>();
		Press(KeyCode.F);
		Assert.True(vent.isOpening);
		Assert.True(Heard("Sound3D", pc.sounds[9]));
		// The cover stays open between 4.1 s and 4.3 s after use, then starts closing again.
		EngineHost.Run(4.1f);
		Assert.True(vent.isOpen);
		EngineHost.Run(0.2f);
		Assert.True(vent.isClosing);

		At(-63f, 40.9f);
		Transform chunks = Find("ventCoverBroken").transform;
		Press(KeyCode.F);
		// Breaking detaches the chunks, hides the vent, strips the frame's Door and makes every
		// chunk rigidbody dynamic.
		Assert.Null(chunks.parent);
		Assert.False(Find("vent").activeSelf);
		Assert.Null(Find("frame").GetComponent<Door>());
		Assert.All(chunks.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
	}

	[Fact]
	public void CloseAndLockDoorShutsTheDoorBehindThePlayer()
	{
		At(-20f, 40.9f);
		Door door = DoorOf("Door");
		Press(KeyCode.F);
		// 2.7 s carries the player through the opened door onto the close trigger, which is used
		// up.
		Walk(2.7f);
		Assert.Null(Find("Close Door Trigger"));
		Assert.False(door.isOpen);
		Assert.True(Heard("Sound3D", pc.sounds[7]));
		// Includes the door's own component, so the door and every child Door become one-sided.
		Assert.All(door.GetComponentsInChildren<Door>(), d => Assert.True(d.oneSide));
	}

	[Fact]
	public void ElevatorRideSavesTheLevelGrantsItsAchievementAndLoadsTheNext()
	{
		At(-70f, 40.4f, false, () => PlayerPrefs.SetInt("SetGameplay", 1));
		Animation doors = Find("Elevator Doors").GetComponent<Animation>();
		Elevator ride = Find("Elevator Trigger").GetComponent<Elevator>();
		// Before any F the doors loop StayClosed and the timer still reads its starting 20.
		EngineHost.Run(1.2f);
		Assert.True(doors.IsPlaying("StayClosed"));
		Assert.Equal(20f, ride.timer);
		Press(KeyCode.F);
		Assert.True(doors.IsPlaying("Open"));
		EngineHost.Run(1.1f);
		Assert.True(doors.IsPlaying("Close"));
		// 1.1 s after F the doors close and the countdown has dropped to 3.5 to 4; four more
		// seconds finish the ride.
		Assert.InRange(ride.timer, 3.5f, 4f);
		EngineHost.Run(4f);
		Assert.Equal(2, pc.CurrentLevel);
		Assert.Equal(2, PlayerPrefs.GetInt("SetDetections"));
		Assert.Equal(2, PlayerPrefs.GetInt("LatestLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("StartWords"));
		// Matched by prefix, unlike the exact "Unculled" line checked elsewhere.
		Assert.Contains(Output, l => l.StartsWith("Level2Achieve - Achieved"));
		EngineHost.Run(2.5f);
		// 2.5 s after the ride ends the next scene, Level_3, is current.
		Assert.Equal("Level_3", EngineHost.CurrentScene);
	}

	[Fact]
	public void ElevatorWaitsForItsBossAndForShellsWords()
	{
		// The boss stands behind the elevator, 3 m to the left: a shot wakes it, and once it is awake two more kill it.
		At(-80f, 40.4f, false, () => PlayerPrefs.SetInt("PistolLevel", 1));
		Elevator ride = Find("Boss Elevator Trigger").GetComponent<Elevator>();
		HammerBoss boss = Find("Elevator Boss").GetComponent<HammerBoss>();
		Press(KeyCode.F);
		EngineHost.Run(1.2f);
		// Using the elevator with its boss alive leaves the timer at 20.
		Assert.Equal(20f, ride.timer);
		Walk(1.5f, KeyCode.A);
		Press(KeyCode.Alpha2);
		EngineHost.Run(0.5f);
		// Five shots 0.4 s apart cover the waking shot and the killing ones with spare presses.
		for (int i = 0; i < 5; i++)
		{
			Press(KeyCode.Mouse0);
			EngineHost.Run(0.4f);
		}
		Assert.Equal(0f, boss.health);
		Walk(1.5f, KeyCode.D);
		Walk(0.5f, back);
		Walk(0.5f);
		// Back at the elevator after the kill, the countdown has started without another F.
		Assert.InRange(ride.timer, 3.5f, 4f);

		At(-70f, 40.4f);
		Press(KeyCode.F);
		EngineHost.Run(5.2f);
		Assert.Equal(1, pc.CurrentLevel);
		Assert.True(pc.isShellTalking && pc.SetByElevator);
		// At most four Space presses; the loop stops as soon as the talk ends, and only then does
		// the level advance to 2.
		for (int i = 0; i < 4 && pc.isShellTalking; i++)
		{
			Press(KeyCode.Space);
			EngineHost.Run(0.1f);
		}
		Assert.False(pc.isShellTalking);
		Assert.Equal(2, pc.CurrentLevel);
	}

	[Fact]
	public void PickupsHealArmAndGrantClearance()
	{
		At(-90f, 40f, false, () => Find("Player").GetComponent<PC1>().health = 50f);
		Walk(1.9f);
		// One pack takes health from 50 to 75.
		Assert.Equal(75f, pc.health);
		Assert.True(pc.hasPistol && pc.hasShotgun);
		// Compared element by element, so ammo holds exactly four slots, the last two 32 and 16.
		Assert.Equal(new[] { 32, 16 }, pc.ammo.Skip(2));
		Assert.Equal(1, pc.Clearance);
		Assert.Equal("Clearance", pc.thePickup);
		Assert.True(new[] { "Health Pack", "Pistol Pickup", "Shotgun Shells", "Clearance Card" }.All(n => Find(n) == null));

		// A plant dropped on a health pack on the floor leaves it for the player.
		At(-85f, -30.1f, false, () => {
			Find("Player").GetComponent<PC1>().health = 50f;
			Find("Health Pack").transform.position = new Vector3(-85f, 0.5f, -28.2f);
		});
		// F picks up the plant and the right mouse drops it onto the moved pack.
		Press(KeyCode.F);
		Press(KeyCode.Mouse1);
		EngineHost.Run(1f);
		// Health staying at 50 and the pack surviving show the dropped plant did not consume it.
		Assert.Equal(50f, pc.health);
		Assert.NotNull(Find("Health Pack"));
	}

	[Fact]
	public void FullHealthLeavesThePackAndAHeldKeysPickupBobsThenGoes()
	{
		At(-90f, 40f);
		Walk(0.4f);
		// At full health the walk over the pack leaves it in place.
		Assert.Equal(100f, pc.health);
		Assert.NotNull(Find("Health Pack"));
		// A y other than 1 shows the key is moving while it is still available.
		Assert.NotEqual(1f, Find("Key").transform.position.y);
		pc.keys[3] = true;
		// One step after the key is held is enough for the pickup to remove itself.
		EngineHost.Step();
		Assert.Null(Find("Key"));
	}

	[Fact]
	public void CheckPointSavesAndKillPlanesTeleportOrKill()
	{
		At(-20f, -29.45f);
		Walk(1.2f);
		Assert.Null(Find("CheckPoint"));
		// The checkpoint is used up and the saved pistol ammo reads 24.
		Assert.Equal(24, PlayerPrefs.GetInt("PistolAmmo"));
		// The kill plane now sends the player to Spawn2, and the player ends within 1 m of the
		// teleport destination.
		Assert.Same(Find("Spawn2").transform, Find("KillPlane").GetComponent<KillPlane>().Destination);
		Assert.InRange((pc.transform.position - Find("Teleport Destination").transform.position).magnitude, 0f, 1f);
		Assert.True(Find("Far Room").GetComponent<Renderer>().enabled);
		// Output is a list of lines, so this needs a line equal to "Unculled".
		Assert.Contains("Unculled", Output);

		At(-25f, -29.45f);
		Walk(0.5f);
		// At this station the kill plane kills instead of teleporting and records HasDied 1.
		Assert.True(pc.health <= 0f);
		Assert.Equal(1, PlayerPrefs.GetInt("HasDied"));
	}

	[Fact]
	public void CorridorTriggersMessageMusicSoundFallAchievementExtinguisherAndPush()
	{
		At(-30f, -29.45f);
		Walk(1.9f);
		Assert.Equal(12, pc.message);
		Assert.Equal("Find the elevator", pc.specialMessage);
		Assert.True(pc.LoopMusic.isPlaying && pc.LoopMusic.clip.name == "Tension");
		Assert.True(Heard("Sound2D", pc.sounds[26]));
		// Partway through the fall zone the damping is between 0.2 and 0.99; two seconds later it
		// is back near 1.
		Assert.InRange(pc.FallDamp, 0.2f, 0.99f);
		Walk(2f);
		Assert.InRange(pc.FallDamp, 0.99f, 1f);
		// Each one-shot trigger here is destroyed after it fires.
		Assert.Null(Find("Fall Slow"));
		Assert.Null(Find("Achievement Trigger"));
		Assert.True(Find("Dropped Extinguisher").activeSelf);
		Assert.True(pc.staggering);
		Assert.Same(Find("Push Direction").transform, pc.staggerHold);
		Assert.True(Heard("Sound2D", pc.sounds[34]));
		Assert.Null(Find("Push Trigger"));
	}

	[Fact]
	public void FirewallLetsTheClearedPlayerThrough()
	{
		At(-60f, -33f);
		Walk(2.7f);
		GameObject firewall = Find("Firewall");
		// The walk picks up clearance 1, so the firewall grants passage with message 5.
		Assert.Equal(1, pc.Clearance);
		Assert.Equal(5, pc.message);
		Assert.False(firewall.GetComponent<MeshCollider>().enabled);
		Assert.Equal("Granted", firewall.GetComponent<Renderer>().sharedMaterial.name);
		Assert.Null(Find("Firewall Hum"));
		Assert.Contains(EngineHost.AllObjects, go => go.name == "Firewall Sound(Clone)" && go.GetComponent<AudioSource>().clip.name == "Granted");
		EngineHost.Run(0.3f);
		// The wall object is removed 0.3 s after the grant.
		Assert.Null(Find("Firewall Wall"));
	}

	[Fact]
	public void FirewallTurnsBackTooLowAClearanceAndItsUnlockTriggerBypassesIt()
	{
		At(-60f, -30.7f);
		Walk(1.6f);
		// Message 4 with required clearance 1 shows the player had too little; the firewall stays
		// solid and pushes the player back.
		Assert.Equal(4, pc.message);
		Assert.Equal(1, pc.reqClearance);
		Assert.True(Find("Firewall").GetComponent<MeshCollider>().enabled);
		Assert.True(pc.staggering);
		Assert.Same(Find("Firewall Push").transform, pc.staggerHold);
		Assert.True(Find("Firewall Wall").GetComponent<Renderer>().enabled);
		Walk(1f, back);
		// Walking back away from the firewall hides its wall again.
		Assert.False(Find("Firewall Wall").GetComponent<Renderer>().enabled);

		At(-60f, -21f);
		// One step on the unlock trigger disables the collider with no clearance.
		EngineHost.Step();
		Assert.Equal(5, pc.message);
		Assert.False(Find("Firewall").GetComponent<MeshCollider>().enabled);
	}

	[Fact]
	public void KickShattersTheVaseAndCrumblesTheTileInStages()
	{
		At(-70f, -27.9f);
		// Left shift kicks; 0.6 s lets the kick land.
		Press(KeyCode.LeftShift);
		EngineHost.Run(0.6f);
		Assert.Null(Find("Vase"));
		// Every debris piece has been given a velocity.
		Assert.All(Find("Vase Debris(Clone)").GetComponentsInChildren<Rigidbody>(), r => Assert.NotEqual(Vector3.zero, r.velocity));

		At(-73f, -27.8f);
		Press(KeyCode.LeftShift);
		EngineHost.Run(0.6f);
		Assert.False(Find("Tile Whole").activeSelf);
		Assert.True(Find("Tile Stage2").activeSelf);
		// The first kick shows stage 2 and removes the box collider.
		Assert.Null(Find("TileBig").GetComponent<BoxCollider>());
		// 2.7 s later the tile is at stage 0 and its Breakable is gone, so it cannot break again.
		EngineHost.Run(2.7f);
		Assert.True(Find("Tile Stage0").activeSelf);
		Assert.Null(Find("TileBig").GetComponent<Breakable>());
		Assert.True(Heard("Sound3D", pc.sounds[27]) && Heard("Sound3D", pc.sounds[28]));

		// A shotgun blast's pellets crumble it to its last stage at once, and no further.
		At(-73f, -29.5f, false, () => PlayerPrefs.SetInt("ShotgunLevel", 1));
		Press(KeyCode.Alpha3);
		EngineHost.Run(0.8f);
		Press(KeyCode.Mouse0);
		// Checked with no run after the shot, so the pellets reach stage 0 in the same frame.
		Assert.True(Find("Tile Stage0").activeSelf);
	}

	[Fact]
	public void ToiletFlushesOnceTurretWatchesAndADroppedPlantIsHeard()
	{
		At(-80f, -28.5f);
		Press(KeyCode.F);
		Assert.True(Find("Toilet Anim").GetComponent<Animation>().IsPlaying("interact"));
		// The Interact component is removed on use, which limits the flush to once.
		Assert.Null(Find("Toilet").GetComponent<Interact>());
		Assert.Contains(EngineHost.AllObjects, go => go.name == "ToiletNoises(Clone)" && go.GetComponent<AudioSource>().clip.name == "Flush");
		// The turret's yaw sits within a degree of 180.
		Assert.InRange(Find("Turret").transform.eulerAngles.y, 179f, 181f);

		// The plant, flush with its shelf's edges, sinks through it in the stand-in's physics during the load: 1 cm off them.
		At(-85f, -30.1f, false);
		Press(KeyCode.F);
		Assert.True(pc.isCarrying);
		Press(KeyCode.Mouse1);
		EngineHost.Run(0.8f);
		// The drop's noise marks the guard with a new sound and spawns a navigation clone.
		Assert.True(Find("Listening Guard").GetComponent<Enemy>().newSound);
		Assert.NotNull(Find("NavTemp(Clone)"));
	}

	// The first level entered from the menu (which writes StartWords 1) opens with Shell's talk: the player held and his HUD off,
	// the hands' opening clip playing, whose end fades the overlay out, which hands over; Ed stands up meanwhile.
	[Fact]
	public void IntroStandsEdUpAndTheOpeningsOverlayHandsOver()
	{
		// Loaded directly rather than through At, so the player keeps the scene's own start spot
		// at x 0.
		pc = LoadLevel("Level_1", () => PlayerPrefs.SetInt("StartWords", 1));
		Animation ed = Find("Ed").GetComponent<Animation>();
		FadeOutMaterial overlay = Find("Intro Overlay").GetComponent<FadeOutMaterial>();
		Assert.Equal(0f, pc.transform.position.x);
		Assert.True(pc.OpeningSequence && !pc.HUDMaster.activeSelf);
		Assert.True(pc.pcanim.GetComponent<Animation>().IsPlaying("IntroHands"));
		Assert.True(ed.IsPlaying("Crouched"));
		// At 1.6 s the overlay is fading, alpha 0.3 to 0.5, and Ed is standing up.
		EngineHost.Run(1.6f);
		Assert.True(overlay.enabled && overlay.fadingOut);
		Assert.InRange(overlay.partSyst.color.a, 0.3f, 0.5f);
		Assert.True(ed.IsPlaying("StandUp"));
		EngineHost.Run(1.2f);
		Assert.False(Find("Ed").activeSelf);
		Assert.True(pc.ArmRRend.enabled && pc.guiCam.activeSelf && pc.AmbientMusic.isPlaying);
		Assert.Equal("MainCamera", pc.PauseBlur.gameObject.tag);
		// At 2.8 s Ed is gone and the view is restored, yet the opening sequence still holds until
		// the overlay is removed at 3.8 s.
		Assert.True(pc.OpeningSequence);
		EngineHost.Run(1f);
		Assert.Null(Find("Intro Overlay"));
		Assert.False(pc.OpeningSequence);
		Assert.True(pc.HUDMaster.activeSelf);

		// Reloaded after a death (StartWords 0) it skips the talk: the player starts past its beginning door, now one-sided, and
		// the level fades in from black.
		pc = LoadLevel("Level_1", () => PlayerPrefs.SetInt("StartWords", 0));
		// A StartWords 0 load starts the player at x -104.
		Assert.Equal(-104f, pc.transform.position.x);
		Assert.True(DoorOf("BeginningDoor").oneSide);
		Assert.True(pc.FadeFromBlack.activeSelf && !pc.OpeningSequence);
	}

	// The player comes in with the vase far ahead (an Enemy: the meter holds it) as the scene hides the HUD.
	[Fact]
	public void EndSceneGuardsFireThenTheCameraReturnsAndTheTutorialEndPauses()
	{
		At(-50f, -63.45f);
		// A single step with a small mouse X turns the player slightly; the axis is zeroed so the
		// turn is not repeated.
		EngineHost.SetAxis("Mouse X", -0.0719f);
		EngineHost.Step();
		EngineHost.SetAxis("Mouse X", 0f);
		Walk(0.3f);
		Assert.True(Find("End Scene").activeSelf);
		// The vase's Enemy component is the current enemy when the end scene starts.
		Assert.Same(Find("Vase").GetComponent<Enemy>(), pc.CurrentEnemy);
		EngineHost.Run(1.1f);
		Assert.NotNull(Find("Enemy Line(Clone)"));
		Assert.NotNull(Find("End Hit Ring(Clone)"));
		Assert.True(Heard("Sound2D", Find("End Scene").GetComponent<EndScene>().Sounds[1]));
		// Two more seconds end the scene, which removes itself and restores the HUD.
		EngineHost.Run(2f);
		Assert.Null(Find("End Scene"));
		Assert.True(pc.HUDMaster.activeSelf);

		At(-90f, -29.45f);
		Walk(0.4f);
		// Reaching the end trigger sets timeScale to 0, pauses with the tutorial menu open and
		// removes the trigger.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pc.isPaused && pc.GUIscr.TutorialCompleteMenu.activeSelf);
		Assert.Null(Find("EndTrigger"));
	}
}
