// The level's enemies, east of the player's start, each in a cell of its own (100 m apart, walls between, x 250-1050, z -30
// to 100), its door on the hall south of the cells (z -30) that the walkway from the player's floor reaches: a Warden on a
// patrol route, two Orcs (one the stealth challenge's), a GridBug, the HammerBoss, the Wraith, a Symlink, an
// ExtinguisherMimic, and a culled Warden with its cull triggers. Each cell wakes when the player comes through its door.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Layer of enemy bodies, heads and shields. Wire builds EnemyMask from it and leaves it out of
	/// the sight and shot masks.
	/// </summary>
	const int EnemyLayer = 10;
	static Transform enemyPrefabs;
	/// <summary>
	/// Shared templates, keyed by the field name they fill. Wire reads this for every field it
	/// wires, so it must be filled before the first Foe call.
	/// </summary>
	static Dictionary<string, Object> common;

	static void LevelEnemies(GameObject player)
	{
		Obj("PlayerNodeLow", player.transform, new Vector3(0f, -0.6f, 0f));
		// The floor's top is at y 0. A centre of x 620 and a width of 860 span x 190 to 1050, and
		// z runs from -100 to 100.
		Obj("Enemy Floor", null, new Vector3(620f, -0.5f, 0f)).AddComponent<BoxCollider>().size = new Vector3(860f, 1f, 200f);
		// Walls stand at x 150, 250 ... 1050, each from z -30 to 100, so an enemy at x 300 is 50 m
		// from the wall on either side.
		for (int i = 0; i < 10; i++)
			LoBox("Enemy Wall", null, new Vector3(150f + 100f * i, 10f, 35f), new Vector3(1f, 20f, 130f), false);
		// Inactive, so the templates parked under it stay dormant in place.
		enemyPrefabs = Obj("Enemy Prefabs").transform;
		enemyPrefabs.gameObject.SetActive(false);
		common = new Dictionary<string, Object>();
		common["PointHolder"] = Obj("PointHolder", enemyPrefabs);
		// One object serves both field names.
		common["StartHold"] = common["PointHolder"];
		common["NavPrefab"] = Add<NavMeshAgent>("NavAgent", enemyPrefabs).gameObject;
		common["Sound2D"] = SoundPrefab("EnemySound2D", enemyPrefabs);
		common["Sound3D"] = SoundPrefab("EnemySound3D", enemyPrefabs);
		GameObject navTemp = Obj("EnemyNavTemp", enemyPrefabs);
		navTemp.AddComponent<Destroy>().timer = 10f;
		common["navTemp"] = navTemp;
		// The stored value is the KOIcon parent; the Renderer sits on its child "Icon".
		common["Icon"] = Add<Renderer>("Icon", Obj("KOIcon", enemyPrefabs).transform).transform.parent.gameObject;
		// One shot template answers all four field names.
		common["lanternAttack"] = common["ProjectileAttack"] = common["Fireball"] = common["waveAttack"] = Shot("Enemy Shot");

		Warden warden = WardenAt(new Vector3(300f, 1f, -10f), null);
		// A second Warden, built under the inactive holder, is the template. This Warden, the
		// culled one and the Symlink's SummonedGuard all point at it.
		warden.selfPrefab = WardenAt(Vector3.zero, enemyPrefabs).gameObject;
		warden.selfPrefab.GetComponent<Warden>().action = 6;
		// Replaces the empty route WardenAt gives with two points 20 m apart. GuardPostTime holds
		// one value per point.
		warden.route = Route(new Vector3(300f, 1f, -10f), new Vector3(300f, 1f, 10f));
		warden.GuardPostTime = new[] { 0f, 1f };
		// lanternSpawn is the child Wire made at head height; this moves it 1 m forward.
		warden.lanternSpawn.localPosition = new Vector3(0f, 0.6f, 1f);
		Obj("Cover", null, new Vector3(306f, 1.5f, 20f)).AddComponent<BoxCollider>().size = new Vector3(4f, 3f, 1f);
		VentCover(new Vector3(300f, 1f, 30f));

		Orc orc = OrcAt(new Vector3(400f, 1f, -10f));
		StealthChallenge challenge = Obj("Stealth Challenge").AddComponent<StealthChallenge>();
		challenge.Orcs = new[] { orc };
		// The challenge lists the Orc and the Orc points back at the challenge, so both sides are
		// set.
		orc.isStealthChallenge = true;
		orc.StealthMaster = challenge;
		// The plain Orc shares the cell, 20 m west, but stays out of the challenge.
		Orc plainOrc = OrcAt(new Vector3(380f, 1f, -10f));
		plainOrc.name = "Plain Orc";
		LoBox("Cover", null, new Vector3(357f, 1.5f, -25f), new Vector3(1f, 3f, 4f), false);
		GridBug bug = GridBugAt(new Vector3(500f, 1f, -10f));
		Warden culled = WardenAt(new Vector3(1000f, 1f, -10f), null);
		culled.name = "Culled Warden";
		// Shares the first Warden's template rather than building another.
		culled.selfPrefab = warden.selfPrefab;
		culled.route = Route(new Vector3(1000f, 1f, -10f), new Vector3(1000f, 1f, 10f));
		Enemy cullable = culled.GetComponent<Enemy>();
		cullable.CullWhenPossible = cullable.setTriggers = true;
		// Both triggers straddle the cell door at x 960 (1000 - 40). Cull sits 3 m out in the hall
		// (z -33) and uncull sits 3 m inside (z -27).
		cullable.CullTriggers = new[] { CullTrigger("AI Cull Trigger", new Vector3(960f, 1f, -33f)) };
		cullable.UnCullTriggers = new[] { CullTrigger("AI Uncull Trigger", new Vector3(960f, 1f, -27f)) };
		// Under the inactive holder, so this bot is only a template.
		GameObject bot = Obj("SimpleBot", enemyPrefabs);
		bot.layer = EnemyLayer;
		bot.AddComponent<CharacterController>();
		Wire(bot.AddComponent<Enemy>());
		bot.AddComponent<SimpleAI>();
		cullable.SimpleBot = bot;

		HammerBoss boss = HammerBossAt(new Vector3(600f, 1f, 0f));
		// y -1 puts the Wraith 1 m below the floor's top at y 0.
		Wraith wraith = WraithAt(new Vector3(700f, -1f, 0f));
		Symlink symlink = Foe<Symlink>("Symlink", new Vector3(800f, 1f, 0f), null, "Scream:1:SummonGuard@0.2:Scream@0.5", "Die:1:Destroy@0.9");
		// Three nodes 12 to 14 m north of the Symlink.
		symlink.gameObject.AddComponent<Navigate>().Nodes = Route(new Vector3(800f, 1f, 12f), new Vector3(810f, 1f, 12f), new Vector3(790f, 1f, 14f));
		foreach (Transform node in symlink.GetComponent<Navigate>().Nodes)
		{
			// Nodes go on layer 12, and navMask selects only layer 12, so change both together.
			node.gameObject.layer = 12;
			node.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		}
		symlink.navMask = 1 << 12;
		symlink.GetComponent<Enemy>().enemyName = "Symlink";
		symlink.SummonedGuard = warden.selfPrefab;
		ExtinguisherMimic mimic = Foe<ExtinguisherMimic>("Mimic", new Vector3(900f, 1f, 0f), null, "JumpDown:0.5", "Run:1");
		// Run loops, while JumpDown plays once.
		mimic.GetComponent<Animation>()["Run"].clip.wrapMode = WrapMode.Loop;
		mimic.mimicExplosion = Obj("Mimic Explosion", enemyPrefabs);
		// Each explosion copy removes itself after 3 s.
		mimic.mimicExplosion.AddComponent<Destroy>().timer = 3f;
		mimic.bodyCol = Obj("Body", mimic.transform).AddComponent<MeshCollider>();
		mimic.bodyCol.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		// limbsRender is the Renderer child Wire made; it is hidden from the start.
		mimic.limbsRender.enabled = false;
		mimic.GetComponent<Enemy>().enemyName = "Mimic";

		// Cells come after every enemy is fully set up, because Cell deactivates its enemies until
		// the player enters. Each cell is independent of the others.
		Cell(300f, warden.gameObject);
		Cell(600f, boss.gameObject);
		Cell(700f, wraith.gameObject);
		Cell(800f, symlink.gameObject);
		Cell(900f, mimic.gameObject);
		Cell(1000f, culled.gameObject);
		// One door wakes both Orcs together.
		Cell(400f, orc.gameObject, plainOrc.gameObject);
		Cell(500f, bug.gameObject);
	}

	// A breakable vent cover: its plate "vent", its "frame" (a Door), and the hidden chunks of "ventCoverBroken".
	static GameObject VentCover(Vector3 position)
	{
		GameObject vent = Obj("Vent Cover", null, position);
		GameObject plate = Obj("vent", vent.transform);
		plate.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.2f);
		plate.AddComponent<Rigidbody>().isKinematic = true;
		Obj("frame", vent.transform).AddComponent<Door>().enabled = false;
		Transform broken = Obj("ventCoverBroken", vent.transform).transform;
		GameObject chunk = Obj("Chunk", broken);
		chunk.AddComponent<Rigidbody>().isKinematic = true;
		chunk.AddComponent<Renderer>().enabled = false;
		return vent;
	}

	// A culling trigger across a cell's doorway: out in the hall (cull) or in the cell (uncull).
	static CullAI CullTrigger(string name, Vector3 position)
	{
		GameObject go = LoBox(name, null, position, new Vector3(4f, 2f, 1f), true);
		go.layer = IgnoreRaycast;
		CullAI cull = go.AddComponent<CullAI>();
		cull.Cull = new Enemy[2];
		cull.UnCull = new Enemy[2];
		return cull;
	}

	// A cell's wall on the hall, with its doorway at (x - 40, -30); its enemies wait inactive until the player comes through:
	// a culling trigger in the doorway wakes them.
	static void Cell(float x, params GameObject[] enemies)
	{
		// The two pieces run from x-50 to x-42 and from x-38 to x+50. That leaves a 4 m doorway,
		// for example x 258 to 262 when x is 300.
		LoBox("Cell Wall", null, new Vector3(x - 46f, 10f, -30f), new Vector3(8f, 20f, 1f), false);
		LoBox("Cell Wall", null, new Vector3(x + 6f, 10f, -30f), new Vector3(88f, 20f, 1f), false);
		// This trigger fills the 4 m doorway exactly. It sits on Ignore Raycast, which the sight
		// and shot masks from Wire leave out.
		GameObject door = LoBox("Cell Door", null, new Vector3(x - 40f, 1f, -30f), new Vector3(4f, 2f, 2f), true);
		door.layer = IgnoreRaycast;
		// UnCull takes the caller's params array; Cull is empty rather than null.
		door.AddComponent<GameobjectCull>().UnCull = enemies;
		door.GetComponent<GameobjectCull>().Cull = new GameObject[0];
		foreach (GameObject e in enemies)
			e.SetActive(false);
	}

	// A hostile shot (lantern, cauldron, fireball, wave): an engine-only mover flying forward (Move), gone after 3 s (Destroy).
	// It holds the game's Projectile, whose damage the enemies set on easy; disabled, as Projectile follows only PC2.
	static GameObject Shot(string name)
	{
		GameObject shot = Obj(name, enemyPrefabs);
		shot.AddComponent<Projectile>().enabled = false;
		shot.AddComponent<Move>().speed = 12f;
		// Each shot copy removes itself after 3 s.
		shot.AddComponent<Destroy>().timer = 3f;
		return shot;
	}

	/// <summary>
	/// Makes one scene-root Transform per point, in order; no points gives an empty array.
	/// </summary>
	static Transform[] Route(params Vector3[] points)
	{
		Transform[] route = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
			route[i] = Obj("Route Point", null, points[i]).transform;
		return route;
	}

	// An enemy's body on the enemy layer: CharacterController, Enemy, Animation with these clips ("Name:length:Event@time..."),
	// and the script T, wired as the inspector would (see Wire).
	static T Foe<T>(string name, Vector3 position, Transform parent, params string[] clips) where T : MonoBehaviour
	{
		GameObject go = Obj(name, parent, position);
		go.layer = EnemyLayer;
		go.AddComponent<CharacterController>().radius = 0.4f;
		Animation anim = go.AddComponent<Animation>();
		foreach (string c in clips)
		{
			// The spec is "Name:length:Event@time...". parts[0] names the clip, parts[1] is its
			// length in seconds, and each further part adds an event. A spec without a length, or
			// an event without "@", throws.
			string[] parts = c.Split(':');
			// Invariant culture, so "0.5" parses the same under any machine locale.
			AnimationClip clip = new AnimationClip(parts[0], float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
			for (int i = 2; i < parts.Length; i++)
			{
				string[] evt = parts[i].Split('@');
				clip.AddEvent(new AnimationEvent { functionName = evt[0], time = float.Parse(evt[1], System.Globalization.CultureInfo.InvariantCulture) });
			}
			// Added under its own name, so anim["Run"] finds it.
			anim.AddClip(clip, parts[0]);
		}
		Wire(go.AddComponent<Enemy>());
		T script = go.AddComponent<T>();
		Wire(script);
		return script;
	}

	/// <summary>
	/// Transform fields for which Wire makes no child.
	/// </summary>
	static readonly HashSet<string> setInStart = new HashSet<string> { "Player", "lowPlayer", "highPlayer", "lowCoverCheck", "LastSeen", "StaggerHold" };

	// As the inspector would: each unset Transform a child named after its field (at head height; "Pointer"s look at the
	// player), empty arrays (as Unity serializes them), UI objects and texts, renderers, materials, clips, the shared prefabs by field name, and the masks (the
	// enemies on their layer; sight sees all else; the rest on the default layer).
	static void Wire(MonoBehaviour s)
	{
		Transform t = s.transform;
		// Only public instance fields are wired; private ones stay as they are.
		foreach (FieldInfo f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// This is null both for unset references and for fields that are not Unity Objects,
			// such as masks and arrays.
			Object value = f.GetValue(s) as Object;
			Object given;
			// Masks are always overwritten. EnemyMask = 1 << 10 = 1024. coverAndPlayerMask and
			// shotMask take every layer except the enemies' and Ignore Raycast. PlayerMask = 1 <<
			// 8 = 256. Any other mask is 1, the default layer alone.
			if (f.FieldType == typeof(LayerMask))
				f.SetValue(s, (LayerMask)(f.Name == "EnemyMask" ? 1 << EnemyLayer : f.Name == "coverAndPlayerMask" || f.Name == "shotMask" ? ~(1 << EnemyLayer | 1 << IgnoreRaycast) : f.Name == "PlayerMask" ? 1 << 8 : 1));
			else if (f.FieldType == typeof(AudioClip[]) && (f.GetValue(s) == null || ((AudioClip[])f.GetValue(s)).Length == 0))
			{
				// A missing or empty AudioClip array gets 12 one-second clips named after the
				// script, for example "Warden0" to "Warden11".
				AudioClip[] clips = new AudioClip[12];
				for (int i = 0; i < clips.Length; i++)
					clips[i] = new AudioClip(s.GetType().Name + i, 1f);
				f.SetValue(s, clips);
			}
			else if (f.FieldType.IsArray && f.GetValue(s) == null)
				f.SetValue(s, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
			else if (value != null)
				continue;
			else if (common.TryGetValue(f.Name, out given))
				f.SetValue(s, given);
			else if (f.FieldType == typeof(Transform) && !setInStart.Contains(f.Name))
			{
				// 0.6 m up, the head height used throughout this file.
				GameObject child = Obj(f.Name, t, new Vector3(0f, 0.6f, 0f));
				if (f.Name.StartsWith("Pointer"))
					child.AddComponent<LookAtPC>();
				f.SetValue(s, child.transform);
			}
			else if (f.FieldType == typeof(GameObject) && (f.Name == "DetectCanvas" || f.Name == "RingIcon" || f.Name == "Exclamation" || f.Name == "PlayerCollider"))
				f.SetValue(s, Obj(f.Name, t));
			else if (f.FieldType == typeof(Image) || f.FieldType == typeof(Text) || f.FieldType == typeof(RectTransform) || f.FieldType == typeof(Renderer))
				f.SetValue(s, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(Obj(f.Name, t), null));
			else if (f.FieldType == typeof(Material))
				f.SetValue(s, new Material(new Shader()) { name = f.Name });
			else if (f.FieldType == typeof(AudioClip))
				f.SetValue(s, new AudioClip(f.Name, 1f));
		}
	}

	// A weapon's hitbox in front of the body at waist height: a kinematic trigger with EnemyMelee.
	static EnemyMelee Weapon(Transform body, string name)
	{
		// Set 1.2 m ahead with a depth of 1.6 m, the box reaches from 0.4 to 2 m in front of the
		// body.
		GameObject w = Obj(name, body, new Vector3(0f, 0f, 1.2f));
		w.layer = IgnoreRaycast;
		w.AddComponent<BoxCollider>().isTrigger = true;
		w.GetComponent<BoxCollider>().size = new Vector3(1f, 0.6f, 1.6f);
		// A trigger reports contacts only with a Rigidbody on one side; kinematic keeps it riding
		// with the body.
		w.AddComponent<Rigidbody>().isKinematic = true;
		return w.AddComponent<EnemyMelee>();
	}

	// A prop that drops as physics (sword, lantern).
	static GameObject Prop(string name, Transform parent)
	{
		GameObject go = Obj(name, parent, new Vector3(0f, 0.2f, 0.5f));
		go.AddComponent<Renderer>();
		go.AddComponent<MeshCollider>().enabled = false;
		go.AddComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	// The Grave Warden: float, patrol, discover, the sword combo (StartDamage, and StopNoTurn ending each swing from the art)
	// and the lantern throw (FireLantern), the search spin (StartRot, RotSpeed) and death (DropStuff, FinishDeath).
	static Warden WardenAt(Vector3 position, Transform parent)
	{
		// Each event time lies within its clip. For example, Chop runs 1.3 s and ends its swing at
		// 1.2 s, and EndOfRoute steps RotSpeed every 0.4 s from 0.6 to 2.2 s.
		Warden w = Foe<Warden>("Warden", position, parent, "Walk:1", "Run:1", "Float:2", "FloatSlow:2",
			"Thrust:1:StartDamage@0.3:StopNoTurn@0.9", "Chop:1.3:StartDamage@0.4:StopNoTurn@1.2", "Sweep:1.1:StartDamage@0.3:StopNoTurn@1",
			"Lantern:1:FireLantern@0.5",
			"EndOfRoute:2.4:StartRot@0.1:RotSpeed@0.6:RotSpeed@1:RotSpeed@1.4:RotSpeed@1.8:RotSpeed@2.2", "LostHim:1",
			"Discover:0.5:NoticeAlert@0.3", "Die:2:DropStuff@0.5:FinishDeath@1.9");
		// Locomotion loops; attacks, Discover and Die play once.
		foreach (string c in new[] { "Walk", "Run", "Float", "FloatSlow" })
			w.GetComponent<Animation>()[c].clip.wrapMode = WrapMode.Loop;
		w.walkSpeed = 2f;
		w.GetComponent<Enemy>().enemyName = "Grave Warden";
		// The head, a bone's sphere tagged "Head" a little forward of the body.
		w.Head.localPosition = new Vector3(0f, 0.6f, 0.35f);
		w.Head.gameObject.tag = "Head";
		w.Head.gameObject.layer = EnemyLayer;
		w.Head.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
		w.Head.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		w.melscr1 = Weapon(w.transform, "Sword Hitbox");
		// The sword hangs on the sword hitbox and moves with it.
		w.Sword = Prop("Sword", w.melscr1.transform);
		w.Lantern = Prop("Lantern", w.transform);
		w.DroppedMaterial = new Material(new Shader());
		// Both arrays are empty, not null, until a caller supplies a route.
		w.route = new Transform[0];
		w.GuardPostTime = new float[0];
		return w;
	}

	// The Blind Sentinel, asleep ("Waiting") until woken ("WakeUp" calls Woken), its attacks (the hammer's StartDamage, the
	// slam's Smash on the ground 4 m ahead, the range swing's FireWave), with the elevator its death opens 27 m north: closed
	// (Elv1, solid over the elevator's mouth and ride) and the elevator that takes the player on (Elv2, its doors; its ride
	// waits for the boss).
	static HammerBoss HammerBossAt(Vector3 position)
	{
		HammerBoss b = Foe<HammerBoss>("HammerBoss", position, null, "WakeUp:1:Woken@0.9", "Die:2", "Slam:1.5:StartDamage@0.7:Smash@0.75",
			"Swing1:1.3:StartDamage@0.7", "Swing2:1.4:StartDamage@0.75", "RunningSwing:1.2:Smash@0.5", "RangeSwing:1.5:FireWave@0.8");
		// With the boss at y 1, a local y of -1 puts the slam node on the floor's top at y 0.
		b.slamNode.localPosition = new Vector3(0f, -1f, 4f);
		// Two nodes, 10 m west and 10 m east.
		b.gameObject.AddComponent<Navigate>().Nodes = Route(position + new Vector3(-10f, 0f, 0f), position + new Vector3(10f, 0f, 0f));
		b.melscr1 = Weapon(b.transform, "Hammer Hitbox");
		b.melscr2 = Weapon(b.transform, "Hammer Head Hitbox");
		// One object fills both ring fields, and each copy removes itself after 1 s.
		b.RingEffect = b.StepRingEffect = Obj("Ring Effect", enemyPrefabs);
		b.RingEffect.AddComponent<Destroy>().timer = 1f;
		// For a boss at (600, 1, 0), the ride trigger stands at z 28.8 and the doors at z 30.
		Elevator ride = LoElevator("Sentinel Elevator", position.x, position.z + 27f);
		// A 2.6 x 3 x 2.8 m solid block centred 0.5 m above the ride trigger, covering its 2 m
		// cube.
		b.Elv1 = LoBox("Elevator Closed", null, ride.transform.position + new Vector3(0f, 0.5f, 0f), new Vector3(2.6f, 3f, 2.8f), false);
		ride.boss = b;
		// Elv2 is the doors' object, hidden at the start.
		b.Elv2 = ride.anim;
		b.Elv2.SetActive(false);
		return b;
	}

	// Maxwell's Daemon, under the floor: its entrance (its default clip, played as its cell wakes it into the scene) calls
	// Enemy.WakeUp and it rises; its scythe swings and lunge (StartDamage, StartLunge, EndAttack); its death ("Die" calls
	// DestroyWraith) unlocks its door.
	static Wraith WraithAt(Vector3 position)
	{
		Wraith w = Foe<Wraith>("Wraith", position, null, "Entrance:2.75:WakeUp@0", "SwingH:1:StartDamage@0.4:StopDamage@0.6:EndAttack@0.9",
			"SwingV:1:StartDamage@0.4:StopDamage@0.6:EndAttack@0.9", "LungeSwing:1:StartLunge@0.2:StartDamage@0.3:EndAttack@0.9", "Die:1:DestroyWraith@0.9");
		Animation anim = w.GetComponent<Animation>();
		// Entrance is the default clip, and its WakeUp event at 0 s fires as it starts.
		anim.clip = anim.GetClip("Entrance");
		anim.Play();
		w.shield = Obj("Shield", w.transform);
		w.shield.tag = "Shield";
		w.shield.layer = EnemyLayer;
		w.shield.AddComponent<SphereCollider>().radius = 1.2f; // a bubble round the body that the player's shots hit
		w.melscr1 = Weapon(w.transform, "Scythe Hitbox");
		w.melscr2 = Weapon(w.transform, "Scythe Blade Hitbox");
		w.melscr2.transform.localPosition = new Vector3(0f, 0f, 2f); // the blade's reach: 2.8 m
		// From the Wraith at y -1, the door stands 30 m north at floor level, y 0.
		Door door = Obj("Wraith Door", null, position + new Vector3(0f, 1f, 30f)).AddComponent<Door>();
		door.enabled = false;
		door.mainDoor = door.gameObject;
		// A single-part locked door, listed in DeathDoors.
		door.parts = 1;
		door.isLocked = true;
		w.DeathDoors = new[] { door.gameObject };
		return w;
	}

	// The knockout spot: a bone's box at the back of the head.
	static void KnockoutSpot(GameObject bone)
	{
		bone.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		// The box centre sits 0.35 m behind the bone's origin.
		bone.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, -0.35f);
		bone.AddComponent<Rigidbody>().isKinematic = true;
		bone.tag = "Knockout";
	}

	// An Orc walking 20 m north and back: its dagger drawn from its belt and sheathed (DrawDagger, SheatheDagger), its
	// swings (StartDamage) and its leaps' speeds (still, the spring at 15, landed: SetSpeed0/15), from the art.
	static Orc OrcAt(Vector3 position)
	{
		// In each leap, SetSpeed15 at 0.2 s and SetSpeed0 at 0.45 s leave 0.25 s at speed 15.
		// StartDamage at 0.35 s falls inside that window.
		Orc o = Foe<Orc>("Orc", position, null, "Walk:1", "Draw:0.6:DrawDagger@0.3", "Sheathe:0.6:SheatheDagger@0.3",
			"DrawLeap:1:DrawDagger@0.1:SetSpeed15@0.2:StartDamage@0.35:SetSpeed0@0.45", "Leap:1:SetSpeed0@0:SetSpeed15@0.2:StartDamage@0.35:SetSpeed0@0.45",
			"LeapHor:1:SetSpeed0@0:SetSpeed15@0.2:StartDamage@0.35:SetSpeed0@0.45",
			"VertSwing:0.8:StartDamage@0.25", "Stab:0.8:StartDamage@0.25");
		o.route = Route(position, position + new Vector3(0f, 0f, 20f));
		o.GetComponent<Enemy>().enemyName = "Orc";
		// Two post times, one for each of the route's two points.
		o.GuardPostTime = new float[2];
		o.melscr1 = Weapon(o.transform, "Blade Hitbox");
		Object.Destroy(o.melscr1.GetComponent<Rigidbody>()); // it meets the player's CharacterController: no body for the ragdoll to drop
		o.Sword = Obj("Sword", o.melscr1.transform);
		// Hidden until drawn.
		o.Sword.SetActive(false);
		o.SwordBelt = Obj("SwordBelt", o.transform);
		o.WeaponCol.gameObject.AddComponent<MeshCollider>().enabled = false;
		o.PelvisCol.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.3f, 0.3f); // the ragdoll's pelvis bone
		o.PelvisCol.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		KnockoutSpot(o.HeadCol.gameObject);
		return o;
	}

	// A GridBug walking 20 m north and back, with its knockout spot and the body its death drops ("deadCol").
	static GridBug GridBugAt(Vector3 position)
	{
		GridBug g = Foe<GridBug>("GridBug", position, null, "Walk:1");
		g.route = Route(position, position + new Vector3(0f, 0f, 20f));
		g.GetComponent<Enemy>().enemyName = "Security Spider";
		g.GuardPostTime = new float[2];
		// The box sits 0.6 m up and, through KnockoutSpot, 0.35 m behind.
		KnockoutSpot(Obj("Knockout", g.transform, new Vector3(0f, 0.6f, 0f)));
		g.deadCol = Obj("deadCol", g.transform);
		g.deadCol.AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 1f);
		g.deadCol.AddComponent<Rigidbody>();
		// Kept inactive so its non-kinematic body stays still until shown.
		g.deadCol.SetActive(false);
		return g;
	}
}
