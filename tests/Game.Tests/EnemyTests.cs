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
		PlacePlayer(300f, 22f);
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
		SimpleAI bot = Find<SimpleAI>();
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
		SimpleAI bot = Find<SimpleAI>();
		float z = bot.transform.position.z;
		EngineHost.Run(0.5f);
		Assert.True(bot.transform.position.z > z);
		bot.GetComponent<Enemy>().DetectSound(pc.transform.position, null, 0.5f);
		EngineHost.Step();
		Warden w = Find("Warden(Clone)").GetComponent<Warden>();
		Assert.True(w.soundHeard);
		Assert.Equal(0.5f, w.soundReactTimer, 1);
	}
}
