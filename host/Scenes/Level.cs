// The level scene: the player PC1 with its HUD and menu, and the level objects and enemies joined to it; the floor is the
// level geometry that the settings' colour preview tints (PC1.LevelGeo).
using UnityEngine;

public static partial class Scenes
{
	static void Level()
	{
		GameObject floor = Obj("Floor", null, new Vector3(0f, -0.5f, 0f));
		floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		floor.AddComponent<Renderer>();
		LoBox("Walkway", null, new Vector3(145f, -0.5f, -35f), new Vector3(90f, 1f, 6f), false); // to the enemies' hall (LevelEnemies)
		GameObject player = Player();
		player.GetComponent<PC1>().LevelGeo = floor;
		LevelObjects(player);
		LevelEnemies(player);
		LevelEffects();
		PlayerRange();
	}

	// The player's range, west of the spawn, each prop 2-6 m ahead (+x) of a spot (-60, 1.02, z): a target (an Enemy with a head and a
	// rigidbody) at z 80, a locked door (key 2) at z 90, a light crate at z 100.
	static void PlayerRange()
	{
		GameObject target = Obj("Range Target", null, new Vector3(-54f, 1f, 80f));
		target.layer = 10;
		target.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.2f, 0.8f);
		target.AddComponent<Rigidbody>().useGravity = false;
		target.AddComponent<Enemy>().enemyName = "Target";
		GameObject head = Obj("Head", target.transform, new Vector3(0f, 0.72f, 0f));
		head.tag = "Head";
		head.layer = 10;
		head.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.6f, 0.5f);

		Door door = Obj("Range Door", null, new Vector3(-58f, 1.5f, 90f)).AddComponent<Door>();
		door.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 2f);
		door.mainDoor = door.gameObject;
		door.door = door.transform;
		door.parts = 1;
		door.isLocked = door.wasLocked = true;
		door.lockType = 2;

		GameObject crate = Obj("Range Crate", null, new Vector3(-58f, 1.72f, 100f));
		crate.layer = 16;
		crate.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		crate.AddComponent<Rigidbody>().useGravity = false;
	}
}
