using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh engine with the host's scenes, a fresh prefs file, and the output captured; a script's exception
// printed in its run fails it.
public abstract class SceneTest : IDisposable
{
	protected readonly List<string> Output = new List<string>();
	readonly string prefs = Path.GetTempFileName();

	protected SceneTest()
	{
		EngineHost.Reset();
		// GetTempFileName creates an empty file, so it is deleted here and the engine starts with
		// no prefs file rather than an empty one.
		File.Delete(prefs);
		EngineHost.PrefsPath = prefs;
		// Every line the engine prints lands in Output, which the tests and Dispose search.
		EngineHost.Output = Output.Add;
		Scenes.RegisterAll();
	}

	public void Dispose()
	{
		File.Delete(prefs);
		// Runs after the prefs file is gone, so a failing check here still leaves no temp file
		// behind.
		Assert.DoesNotContain(Output, line => line.Contains("Exception: "));
	}

	protected static GameObject Find(string name)
	{
		return EngineHost.AllObjects.FirstOrDefault(go => go.name == name);
	}

	protected static T Find<T>() where T : Component
	{
		return EngineHost.AllObjects.Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	// Loads a level (setup run on its objects before the first frame) and runs its frames past the player's load delay
	// (the loading screen), to the player in control.
	protected static PC1 LoadLevel(string scene = "Level_2", Action setup = null)
	{
		EngineHost.LoadScene(scene);
		// Taken before setup, so setup sees the level's objects before any frame has run.
		PC1 pc = Find<PC1>();
		setup?.Invoke();
		while (pc.loadDelay > 0f)
			EngineHost.Step();
		return pc;
	}

	// The VR arena loaded, its controllers fresh, its first frame run.
	protected static void LoadArena()
	{
		SteamVR_Controller.Reset();
		EngineHost.LoadScene("Arena");
		EngineHost.Step();
	}

	// The arena's game started: its first wave's first enemy, once dropped in.
	protected static GameObject FirstWaveEnemy()
	{
		Find<VRMenu>().StartGame();
		WaveMaster wm = Find<WaveMaster>();
		// At most 600 frames. The length is checked before the index because WaveMembers is empty
		// until the wave spawns.
		for (int i = 0; i < 600 && (wm.WaveMembers.Length == 0 || wm.WaveMembers[0] == null); i++)
			EngineHost.Step();
		return wm.WaveMembers[0];
	}

	// The first wave's guard, dropped in from the sky, fighting on the centre node 15 m ahead; then the wave spawner off.
	protected static Guard FirstWaveGuard()
	{
		Guard guard = FirstWaveEnemy().GetComponent<Guard>();
		for (int i = 0; i < 1200 && guard.action != 2; i++)
			EngineHost.Step();
		// Off so no further waves spawn while the test handles this guard.
		Find<WaveMaster>().enabled = false;
		return guard;
	}

	protected static void Press(params KeyCode[] keys)
	{
		// Keys held for exactly one frame, then all released by the empty Hold.
		EngineHost.Hold(keys);
		EngineHost.Step();
		EngineHost.Hold();
	}
}
