using System;
using System.Linq;
using UnityEngine;
using Valve.VR;
using Xunit;

// A1-A13: the stealth enemies in the level scene, each in its cell east of the start, run through the host's frames;
// OutGuard (A10) and Projectile (A12) in the VR arena, where PC2 is.
public class EnemyTests : SceneTest
{
	/// <summary>
	/// Looked up on every use rather than stored, so after each LoadLevel it names the player of
	/// the scene loaded last.
	/// </summary>
	static PC1 pc { get { return Find<PC1>(); } }
	static SteamVR_Controller.Device R { get { return SteamVR_Controller.Input(Scenes.RightHand); } }

	static T Get<T>(string name) where T : Component
	{
		return Find(name).GetComponent<T>();
	}

	// The object of that name in the enemies' cells (east of x 150).
	static GameObject Mine(string name)
	{
		// Names repeat across the scene ("Warden", "vent" are also used west of the cells), so the
		// x bound picks the cell's copy; First throws if nothing matches.
		return EngineHost.AllObjects.First(go => go.name == name && go.transform.position.x > 150f);
	}

	// Puts the player at a spot, as a scene variant would start him.
	static void PlacePlayer(float x, float z)
	{
		// 1.02 is the standing height; the east wall test expects him to stay within 0.9 to 1.1.
		Find("Player").transform.position = new Vector3(x, 1.02f, z);
	}

	// Loads the level (setup run on its objects before the first frame) and comes into the cell at x through its door
	// (x - 40, -30), waking its enemies, then stands at (x + dx, z).
	static void Enter(float x, float dx, float z, Action setup = null)
	{
		LoadLevel("Level_2", setup);
		// A cell's door is at (x - 40, -30), so the cell at 300 is entered at (260, -30).
		PlacePlayer(x - 40f, -30f);
		// One frame at the door is what wakes the cell's enemies; placed straight inside, the
		// player would meet them still asleep.
		EngineHost.Step();
		PlacePlayer(x + dx, z);
	}

	// The mouse moved for a frame: turns the player (Mouse X, degrees / 400) and pitches his view (Mouse Y).
	static void Mouse(float x, float y)
	{
		// An axis unit is 400 degrees: -0.225 turns a quarter (90), -0.12 pitches the view 48
		// down.
		EngineHost.SetAxis("Mouse X", x);
		EngineHost.SetAxis("Mouse Y", y);
		EngineHost.Step();
		// Reset after the single step, so each call turns by exactly one frame's input.
		EngineHost.SetAxis("Mouse X", 0f);
		EngineHost.SetAxis("Mouse Y", 0f);
	}

	// The Melee key pressed, and the kick's time.
	static void Kick()
	{
		Press(KeyCode.LeftShift);
		// 0.6 s lets the kick's clip, and its collider, play out before the next input.
		EngineHost.Run(0.6f);
	}

	// A stomp from behind an enemy walking north at x: the player faces +z, his view pitched to RotationY -48, 1.5 m behind it.
	static void StompFromBehind(float x, Transform enemy)
	{
		// 0.225 × 400 = 90 degrees to face +z; 0.12 × 400 = 48 down, past the -45 stomp angle.
		Mouse(-0.225f, -0.12f);
		EngineHost.Run(0.2f);
		// The enemy walks north (+z), so 1.5 m less z puts the player behind it.
		PlacePlayer(x, enemy.position.z - 1.5f);
		Kick();
	}

	// The walkway from the player's floor to the hall, and a cell's doorway: walking east (running) then north through it
	// wakes the cell's Warden.
	[Fact]
	public void ThePlayerWalksOverTheWalkwayIntoTheWardensCell()
	{
		LoadLevel();
		PlacePlayer(90f, -35f);
		// Tab makes the walk a run; the 34 s are timed at running speed.
		Press(KeyCode.Tab);
		EngineHost.Hold(KeyCode.W);
		EngineHost.Run(34f);
		Mouse(-0.225f, 0f);
		EngineHost.Hold(KeyCode.W);
		EngineHost.Run(2f);
		// The Warden's cell at 300 has its door at x 260 (300 - 40); z past -29 means he went
		// through it.
		Assert.InRange(pc.transform.position.x, 259f, 261f);
		Assert.True(pc.transform.position.z > -29f);
		Assert.True(Get<Warden>("Warden").gameObject.activeSelf);
	}

	[Fact]
	public void WardenSeesThePlayerInFrontFillsItsMeterAndAttacks()
	{
		Enter(300f, 0f, 8f);
		Warden w = Get<Warden>("Warden");
		// At 1.3 s the meter is part filled and the Warden still patrols (1); by 2.3 s it has
		// filled and it attacks (2).
		EngineHost.Run(1.3f);
		Assert.Equal(1, w.action);
		Assert.InRange(w.RingMeter.fillAmount, 0.05f, 0.99f);
		EngineHost.Run(1f);
		Assert.Equal(2, w.action);
		Assert.Equal(1, pc.Detections);
	}

	[Fact]
	public void WardenSeesNoOneBehindItOrBehindCover()
	{
		Enter(300f, 0f, -18f);
		Warden w = Get<Warden>("Warden");
		EngineHost.Run(1.5f);
		// Behind the cover north of the Warden; the meter must stay exactly 0, not just below
		// full.
		PlacePlayer(306f, 22f);
		EngineHost.Run(1f);
		Assert.Equal(1, w.action);
		Assert.Equal(0f, w.RingMeter.fillAmount);
	}

	// The player's holler (the C key) carries 30 m.
	[Fact]
	public void WardenHearsASoundInRangeAndGoesToLook()
	{
		Enter(300f, 0f, -55f);
		Warden w = Get<Warden>("Warden");
		EngineHost.Step();
		// From z -55 the holler is out of the Warden's hearing, so it keeps patrolling (1).
		Press(KeyCode.C);
		EngineHost.Run(0.6f);
		Assert.Equal(1, w.action);
		PlacePlayer(300f, -28f);
		EngineHost.Step();
		Press(KeyCode.C);
		// Capped at 100 frames, waiting for the Warden to act on the sound and clear soundHeard.
		for (int i = 0; i < 100 && w.soundHeard; i++)
			EngineHost.Step();
		Assert.Equal(5, w.action);
		// The search ends at the holler's spot, z -28, to one decimal.
		Assert.Equal(-28f, w.searchRoute.Last().z, 1);
	}

	// The combo: after a Thrust a Chop, after a Chop a Thrust or Sweep (each swing's StopNoTurn lets the next be chosen), the
	// swings hurting.
	[Fact]
	public void WardenMeleeComboHurtsThePlayer()
	{
		Enter(300f, 0f, -6f);
		Animation anim = Get<Animation>("Warden");
		string swings = "";
		for (int i = 0; i < 360; i++)
		{
			string[] was = new[] { "Thrust", "Chop", "Sweep" }.Where(anim.IsPlaying).ToArray();
			EngineHost.Step();
			foreach (string swing in new[] { "Thrust", "Chop", "Sweep" })
				if (anim.IsPlaying(swing) && !was.Contains(swing))
					swings += swing;
		}
		Assert.Contains("ThrustChop", swings);
		Assert.Matches("Chop(Thrust|Sweep)", swings);
		// At least 30 health taken by the combo's swings.
		Assert.True(pc.health <= 70f);
	}

	[Fact]
	public void EnemyPassesAHitToItsAIWhichDiesAndDropsItsWeapons()
	{
		Enter(300f, -30f, 0f);
		Warden w = Get<Warden>("Warden");
		EngineHost.Step();
		w.GetComponent<Enemy>().GetHit(500f, 0f, false, w.GetComponent<Collider>(), w.transform.position, Vector3.forward, 100f, 1);
		Assert.Equal(0f, w.health);
		Assert.Equal(1f, pc.aHitTimer);
		EngineHost.Run(2f);
		Assert.True(w == null);
		Assert.Equal(16, Find("Sword Hitbox").layer);
	}

	// The culled Warden's triggers: out of its cell's doorway the player lets it cull, back in he brings it back.
	[Fact]
	public void EnemyCullsToASimpleBotAtItsTriggerAndComesBackAtTheOther()
	{
		Enter(1000f, -30f, 0f);
		// Set before the cull, so the Warden rebuilt from the bot shows whether the route's kind
		// is carried through both swaps.
		Get<Warden>("Culled Warden").circularRoute = true;
		EngineHost.Step();
		// z -33 is south of the door at z -30 (out of the cell); -27 is back inside.
		PlacePlayer(960f, -33f);
		EngineHost.Run(0.1f);
		Assert.Null(Find("Culled Warden"));
		SimpleAI bot = Get<SimpleAI>("SimpleBot(Clone)");
		Assert.Equal(1, bot.formerAction);
		Assert.Equal(1, bot.enemyType);
		PlacePlayer(960f, -27f);
		EngineHost.Run(0.1f);
		Assert.True(bot == null);
		Warden back = Find("Warden(Clone)").GetComponent<Warden>();
		Assert.Equal(1, back.action);
		Assert.True(back.circularRoute);
		Assert.True(back.GetComponent<Enemy>().CullWhenPossible);
	}

	// The easternmost cell has floor up to its east wall (x 1050): the player walks (running) east to it and stays on it.
	[Fact]
	public void ThePlayerWalksToTheEastWallOfTheLastCell()
	{
		// Starts at x 1020, 30 m short of the east wall at 1050.
		Enter(1000f, 20f, 0f);
		Press(KeyCode.Tab);
		EngineHost.Hold(KeyCode.W);
		EngineHost.Run(7f);
		Assert.InRange(pc.transform.position.x, 1045f, 1050f);
		Assert.InRange(pc.transform.position.y, 0.9f, 1.1f);
	}

	[Fact]
	public void SimpleBotWalksItsRouteAndWakesAsAWardenWhenItHears()
	{
		Enter(1000f, -30f, 0f);
		// Set before the cull, to show isTough survives the bot and the Warden it wakes as.
		Get<Warden>("Culled Warden").isTough = true;
		EngineHost.Step();
		PlacePlayer(960f, -33f);
		EngineHost.Run(0.1f);
		SimpleAI bot = Get<SimpleAI>("SimpleBot(Clone)");
		float z = bot.transform.position.z;
		EngineHost.Run(0.5f);
		// The bot is walking its route north.
		Assert.True(bot.transform.position.z > z);
		PlacePlayer(990f, -33f);
		Press(KeyCode.C);
		Warden w = Find("Warden(Clone)").GetComponent<Warden>();
		Assert.True(w.soundHeard);
		Assert.Equal(-33f, w.soundPos.z, 0);
		Assert.True(w.isTough);
	}

	// A Warden whose patrol route is a single point stands there, its route's index kept on that point.
	[Fact]
	public void WardenOnAOnePointRouteStaysOnIt()
	{
		Warden w = null;
		Enter(300f, -40f, -33f, () =>
		{
			w = Mine("Warden").GetComponent<Warden>();
			// Cut to one point in setup, before the Warden's first frame reads its route.
			w.route = new[] { w.route[0] };
		});
		EngineHost.Run(3f);
		Assert.Equal(1, w.action);
		// The route index must stay on 0, the only point.
		Assert.Equal(0, w.currentPoint);
	}

	// The stealth challenge's Orc sees the player ahead: the challenge is lost; it comes at him and its dagger's swing (its
	// clip's StartDamage) takes 10. As he runs off it leaps after him: still, then a spring of 15 m/s (its clip's SetSpeed0
	// and SetSpeed15). Killed, it falls as a ragdoll that comes to rest on the floor (none of it falls on to the kill plane,
	// which sends the player to the spawn), and counts a kill.
	[Fact]
	public void OrcSeesThePlayerLosesTheStealthChallengeStabsLeapsAndDiesAsARagdoll()
	{
		Enter(400f, 0f, -4f);
		Orc o = Get<Orc>("Orc");
		EngineHost.Run(2f);
		Assert.Equal(2, o.action);
		Assert.True(Find<StealthChallenge>().isTriggered);
		Assert.Equal(1, pc.Detections);
		// Capped at 600 frames; exits on the first damage so the dagger's 10 is checked alone.
		for (int i = 0; i < 600 && pc.health == 100f; i++)
			EngineHost.Step();
		Assert.Equal(90f, pc.health);
		Press(KeyCode.Tab);
		EngineHost.Hold(KeyCode.A);
		Animation anim = o.GetComponent<Animation>();
		// Capped at 120 frames, waiting for either leap clip to start.
		for (int i = 0; i < 120 && !anim.IsPlaying("Leap") && !anim.IsPlaying("LeapHor"); i++)
			EngineHost.Step();
		// Releases every key so the player's movement doesn't add to the leap's.
		EngineHost.Hold();
		Vector3 from = o.transform.position;
		EngineHost.Run(0.19f);
		// For the first 0.19 s the leap's speed is 0 (SetSpeed0).
		Assert.Equal(from, o.transform.position);
		EngineHost.Run(0.1f);
		// After the SetSpeed15 spring, 15 m/s × 0.1 s = 1.5 m, within 1.2 to 1.6.
		Assert.InRange(Vector3.Distance(from, o.transform.position), 1.2f, 1.6f);
		o.GetComponent<Enemy>().GetHit(300f, 0f, false, o.GetComponent<Collider>(), o.transform.position, Vector3.forward, 100f, 1);
		EngineHost.Step();
		Assert.True(o == null);
		Transform body = Find("PelvisCol").transform;
		Assert.Null(body.parent);
		Assert.Equal(1, pc.RecentKills);
		EngineHost.Run(4f);
		// The pelvis at rest on the floor, 0.16 to two decimals.
		Assert.Equal(0.16f, body.position.y, 2);
		// Still at x 400: no ragdoll part reached the kill plane, which would have moved him to
		// the spawn.
		Assert.Equal(400f, pc.transform.position.x, 0);
	}

	// In the fight, its dagger drawn from its belt, the player's kicks (30 stamina each) knock the Orc out: it sheathes the
	// dagger; one more kick wakes it.
	[Fact]
	public void OrcKnockedOutByKicksInAFightSheathesItsDaggerAndAKickWakesIt()
	{
		Enter(400f, 0f, -4f);
		Orc o = Get<Orc>("Orc");
		Mouse(0.225f, 0f); // faces -z, the Orc
		// Capped at 600 frames until the dagger is drawn.
		for (int i = 0; i < 600 && !o.Sword.activeSelf; i++)
			EngineHost.Step();
		Assert.False(o.SwordBelt.activeSelf);
		// At most 20 kicks; stops as soon as the Orc is out.
		for (int i = 0; i < 20 && o.isConscious; i++)
			Kick();
		Assert.False(o.isConscious);
		Assert.True(o.SwordBelt.activeSelf);
		Assert.False(o.Sword.activeSelf);
		EngineHost.Run(1.1f);
		Kick();
		Assert.True(o.isConscious);
		Assert.True(o.GetComponent<Animation>().IsPlaying("WakeUp"));
	}

	// The plain Orc (the challenge's ignores sounds) hears the player's holler in the doorway and runs there (5), sees him
	// (2), loses him as he backs off behind the cover beside the doorway and searches his last spot (5), where it finds him.
	[Fact]
	public void OrcHearsAHollerSeesThePlayerLosesHimBehindCoverAndSearches()
	{
		// At x 360, the cell's door: the holler carries from the doorway.
		Enter(400f, -40f, -28f);
		Orc plain = Get<Orc>("Plain Orc"), challenger = Get<Orc>("Orc");
		EngineHost.Step();
		Press(KeyCode.C);
		EngineHost.Hold(KeyCode.S);
		string actions = "";
		for (int i = 0; i < 140; i++)
		{
			EngineHost.Step();
			// A new action is added only when it changes, so "1525" reads as patrol, run to sound,
			// see, search.
			if (!actions.EndsWith(plain.action.ToString()))
				actions += plain.action;
		}
		EngineHost.Hold();
		Assert.Equal("1525", actions);
		// The search ends within 1.5 m of where the player now stands.
		Assert.InRange(Vector3.Distance(plain.searchRoute.Last(), pc.transform.position), 0f, 1.5f);
		Assert.Equal(1, challenger.action);
		for (int i = 0; i < 600 && plain.action == 5; i++)
			EngineHost.Step();
		Assert.Equal(2, plain.action);
	}

	[Fact]
	public void GridBugIgnoresAStillPlayerAndShootsAMovingOne()
	{
		Enter(500f, 0f, 0f);
		GridBug g = Get<GridBug>("GridBug");
		EngineHost.Run(1.5f);
		// A player standing still is not reacted to.
		Assert.Equal(1, g.action);
		EngineHost.Hold(KeyCode.W);
		EngineHost.Run(2f);
		Assert.Equal(2, g.action);
		Assert.NotNull(Find("Enemy Shot(Clone)"));
	}

	// The player's stomp from behind on the GridBug's "Knockout" spot knocks it out (3); his kicks kill it: its body
	// ("deadCol") is let go as physics, flung up.
	[Fact]
	public void GridBugKnockedOutByAStompFromBehindAndKickedToDeath()
	{
		Enter(500f, 0f, -14f);
		GridBug g = Get<GridBug>("GridBug");
		StompFromBehind(500f, g.transform);
		Assert.Equal(3, g.action);
		// +0.12 undoes the stomp's -0.12 pitch: the view is level again.
		Mouse(0f, 0.12f); // level
		for (int i = 0; i < 4 && g != null; i++)
			Kick();
		Assert.True(g == null);
		Transform body = Find("deadCol").transform;
		Assert.Null(body.parent);
		Assert.True(body.position.y > 2f);
	}

	// A GridBug set to investigate (action 4, searchStage 1) runs its search route to each point in turn, then looks around
	// (LookAround) and goes back to its patrol (action 1).
	[Fact]
	public void GridBugRunsItsSearchRouteLooksAroundAndPatrols()
	{
		GridBug g = null;
		// Set in setup, before the GridBug's first frame, so it starts investigating.
		Enter(500f, 0f, -25f, () =>
		{
			g = Get<GridBug>("GridBug");
			g.action = 4;
			g.searchStage = 1;
			// Both points lie at x 502, so x past 501 shows it went there and didn't just stand.
			g.searchRoute = new[] { new Vector3(502f, 1f, -10f), new Vector3(502f, 1f, -8f) };
		});
		EngineHost.Run(1f);
		Assert.Equal(1, g.searchStage);
		Assert.Equal(0, g.searchPoint);
		// Capped at 900 frames while it investigates.
		for (int i = 0; i < 900 && g.action == 4; i++)
			EngineHost.Step();
		Assert.Equal(1, g.searchPoint);
		Assert.Equal(1, g.action);
		Assert.True(g.transform.position.x > 501f);
	}

	// A moving player seen out of the GridBug's shot range (100 m): the shot that cannot reach him still waits out its
	// cooldown, not a shot's sound every frame.
	[Fact]
	public void GridBugShootsAtAPlayerOutOfRangeOnlyAsItsCooldownAllows()
	{
		Enter(500f, -48f, 98f);
		GridBug g = Get<GridBug>("GridBug");
		EngineHost.Hold(KeyCode.W);
		// Walks until seen (2), capped at 600 frames.
		for (int i = 0; i < 600 && g.action != 2; i++)
			EngineHost.Step();
		EngineHost.Hold();
		EngineHost.Run(3f);
		Assert.Equal(2, g.action);
		Assert.Null(Find("Enemy Shot(Clone)"));
		// Over 3 s, 2 to 4 shot sounds: one per cooldown, not one per frame.
		Assert.InRange(EngineHost.AllObjects.Count(go => go.name == "EnemySound3D(Clone)"), 2, 4);
	}

	// A11: the player's kicks through his keys and the Kick/Stomp clips' events. With the view pitched to Look.RotationY
	// -45 or less (the game's stomp angle) the Melee key stomps (KickCol2, meleeType 2): from behind, on the Orc's
	// "Knockout" box, it knocks the Orc out. A kick (KickCol1, meleeType 1) on the Warden's "Head" takes 60 health and 90
	// stamina (a first kick, pitched up into the air, leaves KickCol1 up where it reached, off the Warden's body).
	[Fact]
	public void A11_StompKnocksOutTheOrcFromBehindAndAKickHurtsTheWardensHead()
	{
		Enter(400f, 0f, -14f);
		Orc o = Get<Orc>("Orc");
		StompFromBehind(400f, o.transform);
		Assert.True(pc.KickCol2.activeSelf);
		Assert.False(o.isConscious);
		Assert.Equal(235f, o.health);

		PlacePlayer(260f, -30f);
		EngineHost.Step();
		PlacePlayer(300f, 0f);
		// 0.45 × 400 = 180 to face -z; the pitch goes from -48 by 0.22 × 400 = 88 to 40, so this
		// kick flies up and misses.
		Mouse(0.45f, 0.22f); // faces -z, the Warden coming; RotationY 40
		Kick();
		// -0.1 × 400 = -40 takes RotationY from 40 back to 0.
		Mouse(0f, -0.1f); // level
		Warden w = Get<Warden>("Warden");
		PlacePlayer(300f, w.transform.position.z + 2.4f);
		Kick();
		Assert.True(pc.KickCol1.activeSelf);
		// 340 and 10 are 400 health less the kick's 60 and 100 stamina less its 90.
		Assert.Equal(340f, w.health);
		Assert.Equal(10f, w.stamina);
	}

	// A11's vent: the kick's collider, at its first reach (low, 2 m ahead), breaks a vent cover (DieHardAchieve).
	[Fact]
	public void KickBreaksAVentCover()
	{
		Enter(300f, -2f, 30f);
		Kick();
		Assert.Contains(Output, l => l.StartsWith("DieHardAchieve"));
		Assert.False(Mine("vent").activeSelf);
	}

	// The lantern (FireLantern, the Lantern clip's event), thrown at a player seen farther than 10 m: the level's shot flies
	// on (12 m/s) and is gone after its 3 s; on easy it carries the Warden's easy damage.
	[Fact]
	public void WardenThrowsItsLanternAtAFarPlayerAndItFliesAndExpires()
	{
		Enter(300f, 0f, 22f);
		// 1 is easy, giving the lantern the Warden's easy damage of 15.
		pc.GameDifficulty = 1;
		GameObject lantern = null;
		for (int i = 0; i < 600 && lantern == null; i++)
		{
			EngineHost.Step();
			lantern = Find("Enemy Shot(Clone)");
		}
		Assert.Equal(15f, lantern.GetComponent<Projectile>().damage);
		float z = lantern.transform.position.z;
		EngineHost.Run(0.5f);
		// 12 m/s × 0.5 s = 6 m, with slack for frame timing.
		Assert.InRange(lantern.transform.position.z - z, 5.5f, 6.1f);
		// 0.5 + 2.6 = 3.1 s, past the shot's 3 s life.
		EngineHost.Run(2.6f);
		Assert.True(lantern == null);
	}

	// In the Boss level the player's kick wakes the Blind Sentinel ("WakeUp" calls Woken): its HUD and music; its slam (Smash)
	// on the ground ahead takes 15 health from a player stepped back out of its hammer's reach. While it lives its elevator
	// 27 m north stands closed and solid; its death opens it, and its ride, walked into, loads the epilogue.
	[Fact]
	public void HammerBossWakesToAKickSlamsAndItsDeathOpensTheElevatorToTheEpilogue()
	{
		LoadLevel("Boss");
		PlacePlayer(38f, -30f);
		HammerBoss b = Get<HammerBoss>("Boss");
		WalkIntoTheElevator();
		// Still at x 38: the closed elevator blocked the walk east.
		Assert.InRange(pc.transform.position.x, 37.5f, 38.5f);
		EngineHost.Hold(KeyCode.S);
		// Back south to z -30, level with the Sentinel; capped at 1200 frames.
		for (int i = 0; i < 1200 && pc.transform.position.z > -30f; i++)
			EngineHost.Step();
		EngineHost.Hold();
		Mouse(0.225f, 0f); // faces +x
		Kick();
		// The step back puts him outside the hammer's reach, so only the slam's 15 can hurt.
		EngineHost.Hold(KeyCode.S);
		EngineHost.Run(0.6f);
		EngineHost.Hold();
		EngineHost.Run(0.4f);
		Assert.True(b.isAwakened);
		Assert.True(pc.BossTime);
		Assert.True(pc.BossMeter.activeSelf);
		Assert.Equal("Blind Sentinel", b.BossName.text);
		Assert.Same(pc.Music[1], pc.LoopMusic.clip);
		for (int i = 0; i < 180 && pc.health == 100f; i++)
			EngineHost.Step();
		Assert.True(b.GetComponent<Animation>().IsPlaying("Slam"));
		// 100 less the slam's 15.
		Assert.Equal(85f, pc.health);
		b.GetComponent<Enemy>().GetHit(900f, 0f, false, b.GetComponent<Collider>(), b.transform.position, Vector3.forward, 100f, 1);
		Assert.False(pc.BossMeter.activeSelf);
		// 4.1 s lets the death open the elevator before walking in.
		EngineHost.Run(4.1f);
		Assert.True(b.Elv2.activeSelf);
		Assert.False(b.Elv1.activeSelf);
		Assert.False(b.Elv2.GetComponent<Animation>().IsPlaying("Close"));
		WalkIntoTheElevator();
		Assert.True(b.Elv2.GetComponent<Animation>().IsPlaying("Close"));
		// 6.5 s covers the ride's close and the load.
		EngineHost.Run(6.5f);
		Assert.Equal("Epilogue", EngineHost.CurrentScene);
	}

	// From the Sentinel's side, north to its elevator's mouth and east into it.
	static void WalkIntoTheElevator()
	{
		Mouse(-0.225f, 0f); // faces +z
		EngineHost.Hold(KeyCode.W);
		// North to z -1.5, the elevator's mouth, then east into it.
		for (int i = 0; i < 1200 && pc.transform.position.z < -1.5f; i++)
			EngineHost.Step();
		EngineHost.Hold(KeyCode.D);
		EngineHost.Run(1f);
		EngineHost.Hold();
	}

	// Sentinels awake from the start (set so) plan their patrols from their nav nodes: the one with a single node walks to it
	// and looks around there, the one with none stands. With no second hitbox (melscr2) the Sentinel lets go of its hammer.
	[Fact]
	public void HammerBossPatrolsOneNavNodeOrNoneAndReleasesItsHammerWithOneHitbox()
	{
		HammerBoss b = null;
		Enter(600f, 0f, -20f, () =>
		{
			b = Get<HammerBoss>("HammerBoss");
			// Awake before the first frame, so both plan patrols at once instead of waiting for a
			// kick.
			b.isAwakened = Get<HammerBoss>("Elevator Boss").isAwakened = true;
			// A single node kept; the Elevator Boss gets none.
			b.GetComponent<Navigate>().Nodes = new[] { b.GetComponent<Navigate>().Nodes[1] };
			Get<Navigate>("Elevator Boss").Nodes = new Transform[0];
			// Cleared so ReleaseHammer runs with only one hitbox.
			b.melscr2 = null;
		});
		EngineHost.Run(6f);
		Assert.InRange(b.transform.position.x, 608.5f, 610.5f);
		b.ReleaseHammer();
		Assert.Null(b.Hammer.parent);
	}

	// Coming into its cell wakes the Wraith: its entrance (its default clip) calls Enemy.WakeUp; it screams (a detection),
	// rises from under the floor, comes at the player behind its shield, off which a pistol shot bounces (the ricochet's
	// sound, its health kept), and its scythe hurts. Its death saves the checkpoint, gains the achievement (not the one for a
	// fight without damage) and unlocks its door.
	[Fact]
	public void WraithEntersFightsAndOnDeathSavesAndUnlocksItsDoor()
	{
		// Set before loading, as the level reads it at its start.
		PlayerPrefs.SetInt("PistolLevel", 1);
		Enter(700f, -10f, 0f);
		Wraith w = Get<Wraith>("Wraith");
		EngineHost.Run(0.2f);
		Assert.True(w.awake);
		Assert.Equal(1, pc.Detections);
		Press(KeyCode.Alpha2);
		// 2.6 s of rising ends with the Wraith at floor height, y 1.
		EngineHost.Run(2.6f);
		Assert.Equal(1f, w.transform.position.y, 1);
		EngineHost.Run(0.6f);
		// Fired while the shield is up: it must bounce, health kept at 200.
		Press(KeyCode.Mouse0);
		Assert.True(w.shieldTime);
		Assert.Equal(200f, w.health);
		Assert.Contains(EngineHost.AllObjects, g => g.name == "Sound3D(Clone)" && g.GetComponent<AudioSource>().clip == pc.sounds[30]);
		for (int i = 0; i < 600 && pc.health == 100f; i++)
			EngineHost.Step();
		// 100 less the scythe's 10.
		Assert.Equal(90f, pc.health);
		w.GetComponent<Enemy>().GetHit(300f, 0f, false, w.GetComponent<Collider>(), w.transform.position, Vector3.forward, 100f, 1);
		// Boss time ends on the hit itself, before the death's frame runs.
		Assert.False(pc.BossTime);
		EngineHost.Run(1f);
		Assert.True(w == null);
		Assert.Contains(Output, l => l.StartsWith("WraithAchieve -"));
		Assert.DoesNotContain(Output, l => l.StartsWith("WraithAchieve3"));
		Assert.False(Find("Wraith Door").GetComponent<Door>().isLocked);
	}

	[Fact]
	public void SymlinkScreamsAtAMovingPlayerSummonsAWardenThatHearsItAndDiesInOneHit()
	{
		Enter(800f, 0f, 18f);
		Symlink s = Get<Symlink>("Symlink");
		EngineHost.Hold(KeyCode.W);
		EngineHost.Run(1.6f);
		Assert.True(s.playerSeen);
		Assert.True(Find("Warden(Clone)").GetComponent<Warden>().soundHeard);
		// 1 damage is enough: the Symlink dies in one hit.
		s.GetComponent<Enemy>().GetHit(1f, 0f, false, s.GetComponent<Collider>(), s.transform.position, Vector3.forward, 10f, 1);
		Assert.Equal(0f, s.health);
		Assert.True(s.GetComponent<Animation>().IsPlaying("Die"));
	}

	[Fact]
	public void MimicRevealsWhenThePlayerRunsChasesAndExplodes()
	{
		// Set before loading, which reads them.
		PlayerPrefs.SetInt("SetGameplay", 1);
		PlayerPrefs.SetInt("Theme", 1);
		PlayerPrefs.SetFloat("FOV", 70f);
		PlayerPrefs.SetFloat("Sensitivity", 5f);
		Enter(900f, 0f, 5f);
		ExtinguisherMimic m = Get<ExtinguisherMimic>("Mimic");
		EngineHost.Hold(KeyCode.W);
		EngineHost.Run(0.3f);
		EngineHost.Hold();
		Assert.True(m.isRevealed);
		Assert.True(m.limbsRender.enabled);
		EngineHost.Run(2f);
		Assert.True(m == null);
		// 100 less the explosion's 40.
		Assert.Equal(60f, pc.health);
	}

	// The VR arena in a fight (the wave spawner off), past PC2's first 3 s (no shield before).
	static PC2 Fight()
	{
		LoadArena();
		Find<VRMenu>().StartGame();
		// Off so no wave spawns into the fight.
		Find<WaveMaster>().enabled = false;
		// Past PC2's first 3 s, when the shield isn't yet given.
		EngineHost.Run(3f);
		return Find<PC2>();
	}

	// The VR arena's first wave's guard, fighting.
	static Guard WaveGuard()
	{
		LoadArena();
		return FirstWaveGuard();
	}

	// The right trigger pulled for frames, aimed at a point (the controller's tracked pose).
	static void Shoot(PC2 pc, Vector3 at, float seconds = 0f)
	{
		pc.HandR.LookAt(at);
		R.SetPress(EVRButtonId.k_EButton_SteamVR_Trigger, true);
		// With seconds 0 the trigger is held for one frame only.
		EngineHost.Run(seconds);
		EngineHost.Step();
		R.SetPress(EVRButtonId.k_EButton_SteamVR_Trigger, false);
		// One frame released so the press is seen to end before the next call.
		EngineHost.Step();
	}

	// A knock-out blow (a stamina loss past the guard's, as a melee hit deals) leaving the health given.
	static OutGuard KnockOut(Guard g, float health)
	{
		// 100 - health leaves the given health on a guard starting at 100, as a wave guard does;
		// 3000 stamina guarantees the knock-out.
		g.GetComponent<Enemy>().GetHit(100f - health, 3000f, false, g.Spine2Col.GetComponent<Collider>(), g.transform.position, Vector3.forward, 10f, 1);
		return g.PelvisCol.GetComponent<OutGuard>();
	}

	// The guard a downed body gets up as (the arena's patrol aside).
	static Guard Woken()
	{
		// Inactive guards and the arena's patrol are skipped, leaving only the one just risen.
		return EngineHost.AllObjects.Select(go => go.GetComponent<Guard>()).FirstOrDefault(g => g != null && g.gameObject.activeInHierarchy && g.name != "Patrol Guard");
	}

	// A10: a knocked-out guard lies as a ragdoll whose PelvisCol holds OutGuard, counting down from 90 s; the player's
	// pistol shot on the body (10) wakes it: a new Guard, fighting, with the body's health less the shot.
	[Fact]
	public void A10_KnockedOutGuardCountsDownAndAShotWakesIt()
	{
		Guard g = WaveGuard();
		PC2 pc = Find<PC2>();
		Transform spine = g.Spine2Col;
		OutGuard body = KnockOut(g, 100f);
		EngineHost.Run(1f);
		Assert.True(g == null);
		// 90 s less the 1 s run.
		Assert.InRange(body.timer, 88.9f, 89.1f);
		Assert.False(body.isDead);
		Shoot(pc, spine.position);
		Assert.True(body == null);
		Guard woken = Woken();
		Assert.Equal(2, woken.action);
		// 100 less the pistol's 10.
		Assert.Equal(90f, woken.health);
		Assert.Equal(95f, woken.stamina);
	}

	// A10: a wall (in the guard's InTheWayMask) 0.8 m on the player's right of the body: the guard gets up where it lay.
	[Fact]
	public void A10_AShotGuardGetsUpClearOfAWallOnThePlayersRight()
	{
		Guard g = WaveGuard();
		Transform spine = g.Spine2Col;
		OutGuard body = KnockOut(g, 100f);
		EngineHost.Run(1f);
		float x = body.transform.position.x;
		// At +0.9 m with 0.2 thickness, its near face is 0.8 m from the body.
		GameObject wall = Scenes.Obj("Wall", null, body.transform.position + new Vector3(0.9f, 1f, 0f));
		// Layer 8 puts the wall in the guard's InTheWayMask.
		wall.layer = 8;
		wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2f, 2f);
		Shoot(Find<PC2>(), spine.position);
		Assert.InRange(Woken().transform.position.x, x - 0.1f, x + 0.1f);
	}

	// A10's rule: a lethal shot on a downed guard kills it (its Enemy removed, no guard back, the OutGuard gone after 5 s).
	[Fact]
	public void A10_ALethalHitKillsTheDownedGuard()
	{
		Guard g = WaveGuard();
		Transform spine = g.Spine2Col;
		// 10 health left, so the pistol's 10 is lethal.
		OutGuard body = KnockOut(g, 10f);
		EngineHost.Step();
		Shoot(Find<PC2>(), spine.position);
		Assert.Equal(0f, body.health);
		Assert.Null(body.GetComponent<Enemy>());
		Assert.Null(Woken());
		// The body is gone after 5 s.
		EngineHost.Run(5f);
		Assert.True(body == null);
	}

	// A12: a guard's shot (Projectile) flies at the player, who holds his right shield up (the hand put behind the back,
	// then forward, turned at the guard): it bounces off the "Shield" (a 2000 pulse) along the hand into the guard.
	[Fact]
	public void A12_GuardShotBouncesOffTheShieldIntoTheGuard()
	{
		Guard g = WaveGuard();
		PC2 pc = Find<PC2>();
		// Behind the back, then forward, raises the right shield.
		pc.HandR.position = pc.BehindTheBack.position;
		EngineHost.Step();
		pc.HandR.localPosition = new Vector3(0f, 1.05f, 0.5f);
		// Capped at 360 frames, until the bounced shot lands.
		for (int i = 0; i < 360 && g.health == 100f; i++)
		{
			pc.HandR.LookAt(g.Spine2Col.position);
			EngineHost.Step();
		}
		// 100 less the bounced shot's 20.
		Assert.Equal(80f, g.health);
		Assert.Equal(3f, pc.health);
		Assert.Contains((ushort)2000, R.HapticPulses);
	}

	// A12's vent: the player's lasers (the wheel's right: rapid fire) break the vent cover on his right: the plate hidden, the
	// chunks loosed (their holder unparented, falling, shown), the frame's Door removed.
	[Fact]
	public void A12_PlayerLasersBreakAVentCover()
	{
		PC2 pc = Fight();
		R.SetTouch(EVRButtonId.k_EButton_SteamVR_Touchpad, true);
		// Right on the wheel picks rapid fire; the touch ends next frame.
		R.SetAxis(EVRButtonId.k_EButton_SteamVR_Touchpad, new Vector2(1f, 0f));
		EngineHost.Step();
		R.SetTouch(EVRButtonId.k_EButton_SteamVR_Touchpad, false);
		Shoot(pc, Find("vent").transform.position, 0.3f);
		EngineHost.Run(0.3f);
		Assert.False(Find("vent").activeSelf);
		Transform chunk = Find("Chunk").transform;
		// The chunks' holder is unparented.
		Assert.Null(chunk.parent.parent);
		Assert.False(chunk.GetComponent<Rigidbody>().isKinematic);
		Assert.True(chunk.GetComponent<Renderer>().enabled);
		Assert.Null(Find("frame").GetComponent<Door>());
	}

	// A3 with P23: the shotgun kills the Orc in the enemy meter: its death clears the meter's enemy, the shot's later
	// pellets hit its loosed ragdoll (no Enemy at their root), and the shot and the game run on.
	[Fact]
	public void ShotgunKillOfTheOrcInTheMeterRunsOn()
	{
		PlayerPrefs.SetInt("ShotgunLevel", 1);
		Enter(400f, -3f, -10f);
		Orc o = Get<Orc>("Orc");
		Press(KeyCode.Alpha3);
		EngineHost.Run(0.5f);
		Assert.Same(o.GetComponent<Enemy>(), pc.CurrentEnemy);
		for (int i = 0; i < 6 && o != null; i++)
		{
			// Kept 3 m west of the Orc, as it moves between shots.
			PlacePlayer(o.transform.position.x - 3f, o.transform.position.z);
			Press(KeyCode.Mouse0);
			EngineHost.Run(1f);
		}
		Assert.True(o == null);
		Assert.Null(pc.CurrentEnemy);
	}
}
