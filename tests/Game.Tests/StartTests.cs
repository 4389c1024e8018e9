/*
 * Each test loads one of the host's scenes, advances simulated time with Run (seconds) or Step
 * (one frame), then checks objects, components and the captured output lines. The base class gives
 * every test a fresh engine, prefs file and output list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// S1-S5: the logo screen and the engine-only scripts, run through the host's scenes and frames.
public class StartTests : SceneTest
{
	[Fact]
	public void LogoScreenLoadsTheMainMenuAfterItsTimeOrAtAKey()
	{
		EngineHost.LoadScene("LogoScreen");
		// The menu must load between 6.6 s and 7.8 s after the logo scene starts.
		EngineHost.Run(6.6f);
		Assert.Equal("LogoScreen", EngineHost.CurrentScene);
		EngineHost.Run(1.2f);
		Assert.Contains("[scene] loading Main Menu", Output);

		EngineHost.LoadScene("LogoScreen");
		EngineHost.Step();
		// Cleared so the load line from the timed run above can't satisfy the key-press check.
		Output.Clear();
		Press(KeyCode.Space);
		EngineHost.Run(1.1f);
		Assert.Contains("[scene] loading Main Menu", Output);
	}

	[Fact]
	public void ConveyorMovesGrowthEndsAndMarkerFollows()
	{
		EngineHost.LoadScene("Level_1");
		EngineHost.Run(1f);
		Transform crate = Find("Conveyor Crate").transform;
		Assert.InRange(crate.position.z, 1.9f, 2.1f);
		Assert.Equal(crate.position, Find("Crate Marker").transform.position);
		Assert.Null(Find("Shockwave"));
	}

	[Fact]
	public void TimersDestroyTheirObjectsAndPauseAtTimeScaleZero()
	{
		EngineHost.LoadScene("Level_1");
		EngineHost.Step();
		Assert.Equal(120, GameObject.FindGameObjectsWithTag("Debris").Length);
		EngineHost.Run(1.1f);
		Assert.Null(Find("Explosion"));
		Time.timeScale = 0f;
		// At time scale zero even 25 s leaves the casing, so its timer counts scaled time only.
		EngineHost.Run(25f);
		Assert.NotNull(Find("Shell Casing"));
		Time.timeScale = 1f;
		EngineHost.Run(20f);
		Assert.Null(Find("Shell Casing"));
	}

	[Fact]
	public void CullTriggerSwapsRoomsRenderersAndPhysics()
	{
		EngineHost.LoadScene("Level_1");
		EngineHost.Step();
		GameObject roomA = Find("Room A");
		Renderer lamp = Find("Lamp").GetComponent<Renderer>();
		Assert.False(Find("Crate").activeSelf);
		EngineHost.Run(5f);
		Assert.False(roomA.activeSelf);
		Assert.False(lamp.enabled);
		Assert.True(Find("Room B").activeSelf);
		// Find returns only the first "Crate", so the count checks every copy.
		Assert.Equal(3, EngineHost.AllObjects.Count(go => go.name == "Crate" && go.activeInHierarchy));
	}

	[Fact]
	public void ParticlesFadeOutAndCameraResolvesOnlyMatchingFormats()
	{
		EngineHost.LoadScene("Level_1");
		EngineHost.Run(1f);
		Assert.Equal(1f, Find<ParticleSystem>().startColor.a);
		EngineHost.Run(3.5f);
		Assert.Null(Find("Sparks"));
		Assert.DoesNotContain(Output, l => l.Contains("Cant resolve texture"));
		// A half-float target is the mismatched format that should log the resolve warning.
		RenderTexture.active = new RenderTexture { format = RenderTextureFormat.ARGBHalf };
		EngineHost.Step();
		Assert.Contains(Output, l => l.Contains("Cant resolve texture"));
	}
}
