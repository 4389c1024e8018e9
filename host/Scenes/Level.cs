// The level scene, built for each level name with that level's inspector values (LevelValues): the player PC1 with its HUD and
// menu, and the level objects and enemies joined to it; the floor is the level geometry that the settings' colour preview tints
// (PC1.LevelGeo).
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] Tutorials = { "Movement", "Simple Sneak", "Harder Sneak", "Knockout", "Shooting", "Bathroom" };

	static void Level(string scene)
	{
		GameObject floor = Obj("Floor", null, new Vector3(0f, -0.5f, 0f));
		floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		floor.AddComponent<Renderer>();
		// West of it, the first level's spot past its beginning door (x -104), where PC1.Start puts a player who skips the talk.
		Obj("West Floor", null, new Vector3(-110f, -0.5f, 0f)).AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 200f);
		LoBox("Walkway", null, new Vector3(145f, -0.5f, -35f), new Vector3(90f, 1f, 6f), false); // to the enemies' hall (LevelEnemies)
		GameObject player = Player();
		PC1 pc = player.GetComponent<PC1>();
		pc.LevelGeo = floor;
		LevelValues(pc, scene);
		LevelObjects(player);
		LevelEnemies(player);
		LevelFoes();
		// The Boss level's Blind Sentinel, asleep south-east of the spawn.
		if (scene == "Boss")
			HammerBossAt(new Vector3(40f, 1f, -30f)).name = "Boss";
		LevelEffects();
		PlayerRange();
	}

	// A level's inspector values by its scene name. CurrentLevel as the game's death reload names the scenes (Level_Backup PC1.cs:
	// Level_1 is 0 .. Level_9 8, Boss 9, the checkpoints' Level_7PointN 6 and Level_8PointN 7, the tutorials -1 to -6), the older
	// menu's LevelN and PreLevel1 as their Level_N, and the story scenes (PreBoss, Epilogue) -20. The first level opens with Shell's
	// talk (PreLevel1 after the publishers' logos) and its Level_1 has the debug free camera; the later levels start in an elevator
	// that opens; the tutorials end on their timer; the epilogue fades to the credits. Steam as the menu has it (MainMenuControl).
	static void LevelValues(PC1 pc, string scene)
	{
		int tutorial = Array.IndexOf(Tutorials, scene);
		pc.CurrentLevel = tutorial >= 0 ? -1 - tutorial : scene == "Boss" ? 9 : scene.Any(char.IsDigit) ? scene.First(char.IsDigit) - '1' : -20;
		pc.IsSteamBuild = true;
		pc.blackFadeDelay = 2f;
		pc.talkAtStart = pc.CurrentLevel == 0;
		pc.hasFlyCam = scene == "Level_1";
		if (scene == "PreLevel1")
		{
			pc.TELVILIOLogo.SetActive(true);
			pc.logoTimer = 3f;
		}
		if (pc.CurrentLevel > 0)
			pc.ElevatorAnim = Anim("Arrival Elevator", null, "OpenPermanent");
		if (tutorial >= 0)
			pc.tutorialEndTimer = 30f;
		if (scene == "Epilogue")
			pc.beginEpilogueFade = 5f;
	}

	// The player's range, west of the spawn, each prop 1-6 m ahead (+x) of a spot (-60, 1.02, z), those carried at aim height
	// (on shelves): an ambient sound's emitter at z 60, a corpse at z 70, a heavy barrel at z 75, a target (an Enemy with a head and
	// a rigidbody) at z 80, a downed guard slumped over a desk with his key (2) at z 85, the door it unlocks at z 90, a boombox at
	// z 100.
	static void PlayerRange()
	{
		GameObject ambient = Obj("Ambient Emitter", null, new Vector3(-58f, 1f, 60f));
		ambient.tag = "AmbientSound";
		ambient.AddComponent<AudioSource>().clip = new AudioClip("Hum", 30f);
		ambient.AddComponent<AmbientSoundVolume>().vol = 0.5f;

		GameObject target = Obj("Range Target", null, new Vector3(-54f, 1f, 80f));
		target.layer = 10;
		target.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.2f, 0.8f);
		target.AddComponent<Rigidbody>().useGravity = false;
		target.AddComponent<Enemy>().enemyName = "Target";
		GameObject head = Obj("Head", target.transform, new Vector3(0f, 0.72f, 0f));
		head.tag = "Head";
		head.layer = 10;
		head.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.6f, 0.5f);

		Guard guard = Obj("Downed Guard", null, new Vector3(-58.5f, 1.2f, 85f)).AddComponent<Guard>();
		guard.enabled = false;
		guard.hasKey = 2;
		guard.Key = Obj("GuardKey", guard.transform, new Vector3(-0.3f, 0.52f, 0f));
		guard.Key.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);

		Door door = Obj("Range Door", null, new Vector3(-58f, 1.5f, 90f)).AddComponent<Door>();
		door.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 2f);
		door.mainDoor = door.gameObject;
		door.door = door.transform;
		door.parts = 1;
		door.isLocked = door.wasLocked = true;
		door.lockType = 2;

		string[] props = { "Boombox", "Corpse", "Barrel" };
		int[] layers = { 16, 22, 20 };
		float[] spots = { 100f, 70f, 75f };
		for (int i = 0; i < 3; i++)
		{
			LoBox(props[i] + " Shelf", null, new Vector3(-58f, 0.73f, spots[i]), new Vector3(1f, 1.46f, 1f), false);
			GameObject prop = Obj(props[i], null, new Vector3(-58f, 1.72f, spots[i]));
			prop.layer = layers[i];
			prop.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
			Rigidbody body = prop.AddComponent<Rigidbody>();
			if (i == 2)
				body.mass = 20f;
		}
	}
}
