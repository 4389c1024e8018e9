using System.Linq;
using UnityEngine;
using Xunit;

// A1-A13: the stealth enemies in the level scene, each in its cell east of the start, run through the host's frames.
public class EnemyTests : SceneTest
{
	static PC1 pc { get { return Find<PC1>(); } }

	static T Get<T>(string name) where T : Component
	{
		return Find(name).GetComponent<T>();
	}

	// The object of that name in the enemies' cells (east of x 150).
	static GameObject Mine(string name)
	{
		return EngineHost.AllObjects.First(go => go.name == name && go.transform.position.x > 150f);
	}

	// Puts the player at a spot, as a scene variant would start him.
	static void PlacePlayer(float x, float z)
	{
		Find("Player").transform.position = new Vector3(x, 1.02f, z);
	}

	// Loads the level and comes into the cell at x through its door (waking its enemies), then stands at (x + dx, z).
	static void Enter(float x, float dx, float z)
	{
		EngineHost.LoadScene("Level_1");
		EngineHost.Step();
		PlacePlayer(x - 40f, 0f);
		EngineHost.Step();
		PlacePlayer(x + dx, z);
	}

	[Fact]
	public void WardenSeesThePlayerInFrontFillsItsMeterAndAttacks()
	{
		Enter(300f, 0f, 8f);
		Warden w = Get<Warden>("Warden");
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
		PlacePlayer(306f, 22f);
		EngineHost.Run(1f);
		Assert.Equal(1, w.action);
		Assert.Equal(0f, w.RingMeter.fillAmount);
	}

	[Fact]
	public void WardenHearsASoundInRangeAndGoesToLook()
	{
		Enter(300f, 0f, -55f);
		Warden w = Get<Warden>("Warden");
		EngineHost.Step();
		pc.MakeSound(pc.transform, 40f);
		EngineHost.Run(0.6f);
		Assert.Equal(1, w.action);
		PlacePlayer(300f, -30f);
		EngineHost.Step();
		pc.MakeSound(pc.transform, 40f);
		for (int i = 0; i < 100 && w.soundHeard; i++)
			EngineHost.Step();
		Assert.Equal(5, w.action);
		Assert.Equal(-30f, w.searchRoute.Last().z, 1);
	}

	[Fact]
	public void WardenMeleeComboHurtsThePlayer()
	{
		Enter(300f, 0f, -6f);
		float health = pc.health;
		EngineHost.Run(2.5f);
		Assert.True(pc.health < health);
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

	[Fact]
	public void EnemyCullsToASimpleBotAtItsTriggerAndComesBackAtTheOther()
	{
		Enter(1000f, -30f, 0f);
		EngineHost.Step();
		PlacePlayer(970f, 20f);
		EngineHost.Run(0.1f);
		Assert.Null(Find("Culled Warden"));
		SimpleAI bot = Get<SimpleAI>("SimpleBot(Clone)");
		Assert.Equal(1, bot.formerAction);
		Assert.Equal(1, bot.enemyType);
		PlacePlayer(970f, -20f);
		EngineHost.Run(0.1f);
		Assert.True(bot == null);
		Warden back = Find("Warden(Clone)").GetComponent<Warden>();
		Assert.Equal(1, back.action);
		Assert.True(back.GetComponent<Enemy>().CullWhenPossible);
	}

	[Fact]
	public void SimpleBotWalksItsRouteAndWakesAsAWardenWhenItHears()
	{
		Enter(1000f, -30f, 0f);
		EngineHost.Step();
		PlacePlayer(970f, 20f);
		EngineHost.Run(0.1f);
		SimpleAI bot = Get<SimpleAI>("SimpleBot(Clone)");
		float z = bot.transform.position.z;
		EngineHost.Run(0.5f);
		Assert.True(bot.transform.position.z > z);
		bot.GetComponent<Enemy>().DetectSound(pc.transform.position, null, 0.5f);
		EngineHost.Step();
		Warden w = Find("Warden(Clone)").GetComponent<Warden>();
		Assert.True(w.soundHeard);
		Assert.Equal(0.5f, w.soundReactTimer, 1);
	}

	[Fact]
	public void OrcSeesThePlayerLosesTheStealthChallengeAndDiesAsARagdoll()
	{
		Enter(400f, 0f, -4f);
		Orc o = Get<Orc>("Orc");
		EngineHost.Run(2f);
		Assert.Equal(2, o.action);
		Assert.True(Find<StealthChallenge>().isTriggered);
		Assert.Equal(1, pc.Detections);
		o.GetComponent<Enemy>().GetHit(300f, 0f, false, o.GetComponent<Collider>(), o.transform.position, Vector3.forward, 100f, 1);
		EngineHost.Step();
		Assert.True(o == null);
		Assert.Null(Find("PelvisCol").transform.parent);
		Assert.Equal(1, pc.RecentKills);
	}

	[Fact]
	public void OrcKnockedOutByAStaminaBlowWakesWhenHitAgain()
	{
		Enter(400f, 0f, -20f);
		Orc o = Get<Orc>("Orc");
		EngineHost.Step();
		Collider head = Find("HeadCol").GetComponent<Collider>();
		o.GetComponent<Enemy>().GetHit(15f, 3000f, false, head, o.transform.position, Vector3.forward, 100f, Enemy.DamageType.PLAYER);
		Assert.False(o.isConscious);
		Assert.InRange(o.unconsciousTimer, 15f, 19f);
		EngineHost.Run(1.1f);
		o.GetComponent<Enemy>().GetHit(1f, 0f, false, head, o.transform.position, Vector3.forward, 100f, 1);
		Assert.True(o.isConscious);
		Assert.True(o.GetComponent<Animation>().IsPlaying("WakeUp"));
	}

	[Fact]
	public void GridBugIgnoresAStillPlayerAndShootsAMovingOne()
	{
		Enter(500f, 0f, 0f);
		GridBug g = Get<GridBug>("GridBug");
		EngineHost.Run(1.5f);
		Assert.Equal(1, g.action);
		EngineHost.Hold(KeyCode.W);
		EngineHost.Run(2f);
		Assert.Equal(2, g.action);
		Assert.NotNull(Find("Enemy Shot(Clone)"));
	}

	[Fact]
	public void KickBreaksAVentCover()
	{
		Enter(300f, -2.4f, 30f);
		EngineHost.Step();
		pc.KickCol1.SetActive(true);
		pc.kickReach = 1.5f;
		pc.KickCast();
		pc.StartDamage();
		EngineHost.Run(0.1f);
		Assert.Contains(Output, l => l.StartsWith("DieHardAchieve"));
		Assert.False(Mine("vent").activeSelf);
	}

	[Fact]
	public void WardenLanternFliesAndBreaksAVentCover()
	{
		Enter(300f, 0f, -40f);
		Warden w = Get<Warden>("Warden");
		EngineHost.Run(0.1f);
		w.FireLantern();
		Transform lantern = Find("Enemy Shot(Clone)").transform;
		EngineHost.Step();
		Assert.True(lantern.position.z > -8.9f);
		EngineHost.Run(2.5f);
		Assert.False(Mine("vent").activeSelf);
		Assert.Null(Mine("ventCoverBroken").transform.parent);
	}

	[Fact]
	public void HammerBossWakesWithItsHudAndMusicAndItsDeathOpensTheElevator()
	{
		Enter(600f, 0f, 16f);
		HammerBoss b = Get<HammerBoss>("HammerBoss");
		EngineHost.Step();
		b.GetComponent<Enemy>().WakeUp();
		EngineHost.Run(1f);
		Assert.True(b.isAwakened);
		Assert.True(pc.BossTime);
		Assert.True(pc.BossMeter.activeSelf);
		Assert.Equal("Blind Sentinel", b.BossName.text);
		Assert.Same(pc.Music[1], pc.LoopMusic.clip);
		b.GetComponent<Enemy>().GetHit(900f, 0f, false, b.GetComponent<Collider>(), b.transform.position, Vector3.forward, 100f, 1);
		Assert.False(pc.BossMeter.activeSelf);
		EngineHost.Run(4.1f);
		Assert.True(Find("Elevator Open").activeSelf);
		Assert.False(Find("Elevator Closed").activeSelf);
	}

	[Fact]
	public void WraithEntersAndOnDeathSavesAndUnlocksItsDoor()
	{
		Enter(700f, 0f, 16f);
		Wraith w = Get<Wraith>("Wraith");
		EngineHost.Step();
		w.GetComponent<Enemy>().WakeUp();
		EngineHost.Run(0.2f);
		Assert.Equal(1, pc.Detections);
		Assert.True(w.transform.position.y > 1f);
		w.GetComponent<Enemy>().GetHit(300f, 0f, false, w.GetComponent<Collider>(), w.transform.position, Vector3.forward, 100f, 1);
		Assert.False(pc.BossTime);
		EngineHost.Run(1f);
		Assert.True(w == null);
		Assert.Contains(Output, l => l.StartsWith("WraithAchieve -"));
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
		s.GetComponent<Enemy>().GetHit(1f, 0f, false, s.GetComponent<Collider>(), s.transform.position, Vector3.forward, 10f, 1);
		Assert.Equal(0f, s.health);
		Assert.True(s.GetComponent<Animation>().IsPlaying("Die"));
	}

	[Fact]
	public void MimicRevealsWhenThePlayerRunsChasesAndExplodes()
	{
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
		Assert.Equal(60f, pc.health);
	}
}
