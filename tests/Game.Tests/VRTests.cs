using System.Linq;
using UnityEngine;
using Valve.VR;
using Xunit;

// V1-V9: the VR wave game in the host's arena (PC2 and its SteamVR controllers, VRMenu, WaveMaster and its enemies).
public class VRTests : SceneTest
{
	const EVRButtonId TriggerButton = EVRButtonId.k_EButton_SteamVR_Trigger, Pad = EVRButtonId.k_EButton_SteamVR_Touchpad;
	PC2 pc;
	VRMenu menu;
	WaveMaster wm;
	/// <summary>
	/// Read on every use, so after LoadArena resets the controllers this still returns the current
	/// right-hand device.
	/// </summary>
	SteamVR_Controller.Device R { get { return SteamVR_Controller.Input(Scenes.RightHand); } }

	void Arena()
	{
		LoadArena();
		pc = Find<PC2>();
		menu = Find<VRMenu>();
		wm = Find<WaveMaster>();
	}

	// The right controller pointed at a point (the pose it reports: the host's R:Aim word).
	static void Aim(Vector3 at)
	{
		// Invariant so the decimals use '.' under any culture. A comma decimal separator would
		// split the x,y,z list wrongly.
		Program.Feed(System.FormattableString.Invariant($"R:Aim={at.x},{at.y},{at.z}"));
	}

	// The right trigger pulled for a frame (aimed at a point first), then let go: the host's lines.
	static void Shoot(Vector3 at)
	{
		Aim(at);
		Program.Feed("R:Trigger");
		Program.Feed("");
	}

	static void ShootButton(string name)
	{
		Shoot(Find(name).transform.position);
		// A quarter second lets the shot button's action run before the next check.
		EngineHost.Run(0.25f);
	}

	void Thumb(float x, float y)
	{
		R.SetTouch(Pad, true);
		R.SetAxis(Pad, new Vector2(x, y));
		EngineHost.Step();
		R.SetTouch(Pad, false);
		EngineHost.Step();
	}

	static GameObject Live(string name)
	{
		// activeInHierarchy, so inactive copies of the same name are skipped.
		return EngineHost.AllObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
	}

	[Fact]
	public void ArenaStartsAndRuns10Seconds()
	{
		Arena();
		EngineHost.Run(10f);
		Assert.Equal("Arena", EngineHost.CurrentScene);
		Assert.Equal(3f, pc.health);
		Assert.True(menu.MainMenu.activeSelf);
	}

	[Fact]
	public void V1_WheelPicksShotTypesHeatOverheatsAndTheLaserChargesAndFires()
	{
		Arena();
		Vector3 floor = new Vector3(0.3f, 0f, 4f);
		// Wheel directions used here: (0,1) picks type 2, Heavy; (1,0) picks 3, rapid lasers;
		// (0,-1) picks 4, the charge laser.
		Thumb(0f, 1f);
		Assert.Equal(2, pc.shotTypeR);
		Assert.Equal("Heavy", pc.WheelR.GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Contains((ushort)1500, R.HapticPulses);
		Shoot(floor);
		Assert.True(pc.GunHeatR >= 100f);
		Assert.True(pc.GunAnimR.IsPlaying("StartOverheat"));
		Assert.True(pc.HeatHudR.activeSelf);
		// The floor point has y = 0, so the sight's end lies on the floor.
		Assert.InRange(pc.LaserEndR.position.y, -0.01f, 0.01f);
		EngineHost.Run(1f);
		// One second cools a full 100 heat down to 0.
		Assert.Equal(0f, pc.GunHeatR);
		Thumb(0f, -1f);
		Assert.Equal(4, pc.shotTypeR);
		Assert.False(pc.LaserSightR.activeSelf);
		Aim(floor);
		R.SetPress(TriggerButton, true);
		EngineHost.Run(0.5f);
		// Holding the charge adds no heat. Heat only jumps to 100 or more once the trigger is let
		// go after 1.2 s.
		Assert.Equal(0f, pc.GunHeatR);
		Assert.NotNull(Live("ChargeLaser(Clone)"));
		EngineHost.Run(0.7f);
		R.SetPress(TriggerButton, false);
		Assert.True(pc.GunHeatR >= 100f);
		Assert.Contains((ushort)3800, R.HapticPulses);
	}

	[Fact]
	public void V1_OverheatBlocksFiringUntilItCoolsAndRapidFireShootsLasers()
	{
		Arena();
		for (int i = 0; i < 20; i++)
			Shoot(new Vector3(0.3f, 0f, 4f));
		// Twenty shots leave heat at 100, so heat stops there however many shots follow.
		Assert.Equal(100f, pc.GunHeatR, 1);
		EngineHost.Run(1f);
		float heat = pc.GunHeatR;
		// After 1 s of cooling heat is still above 0, and a shot in that state plays OverheatFire
		// and lowers the heat.
		Shoot(new Vector3(0.3f, 0f, 4f));
		Assert.True(pc.GunHeatR < heat);
		Assert.True(pc.GunAnimR.IsPlaying("OverheatFire"));
		EngineHost.Run(2f);
		Assert.Equal(0f, pc.GunHeatR);
		Thumb(1f, 0f);
		Assert.Equal(3, pc.shotTypeR);
		Aim(new Vector3(0.3f, 20f, 5f));
		R.SetPress(TriggerButton, true);
		EngineHost.Run(0.5f);
		R.SetPress(TriggerButton, false);
		// 0.5 s held in rapid fire gives between 3 and 6 lasers.
		Assert.InRange(EngineHost.AllObjects.Count(go => go.name == "PlayerLaser(Clone)"), 3, 6);
	}

	[Fact]
	public void V2_HeadshotsScoreCritsAndTheShieldBehindTheBackHitsBreakTheGlass()
	{
		Arena();
		Guard guard = FirstWaveGuard();
		Shoot(guard.HeadCol.position);
		Assert.Equal(1, pc.Crits);
		// One headshot counts one crit and scores 20, and the guard's health reads 80.
		Assert.Equal(20, pc.Score);
		Assert.Equal(80f, guard.health);
		GameObject popup = pc.DDOSCanvas.transform.Find("CritPopup").gameObject;
		Assert.Equal("+20", popup.GetComponent<ScorePopup>().ScoreHolders[0].text);

		// A hand behind the back (z = -0.4) swaps the gun for the shield. Going forward and back
		// again within one frame swaps back to the gun.
		Program.Feed("R:At=0,1.2,-0.4");
		EngineHost.Step();
		Assert.True(pc.ShieldR.activeSelf);
		Assert.False(pc.GunR.activeSelf);
		Program.Feed("R:At=0.3,1.2,0.2");
		Program.Feed("R:At=0,1.2,-0.4");
		EngineHost.Step();
		Assert.True(pc.GunR.activeSelf);

		pc.GetHit(1, 1);
		Assert.True(pc.Glass1.activeSelf);
		// The second hit replaces Glass1 with Glass2 rather than showing both.
		pc.GetHit(1, 1);
		Assert.True(pc.Glass2.activeSelf);
		Assert.False(pc.Glass1.activeSelf);
	}

	[Fact]
	public void V3_ShotButtonsRunTheirMenuAction()
	{
		Arena();
		ShootButton("Dogs");
		Assert.Equal(0, PlayerPrefs.GetInt("SpawnDogs"));
		Assert.False(menu.SpawnDogs.isOn);
		ShootButton("Start");
		Assert.True(pc.IsFighing);
		Assert.False(menu.MainMenu.activeSelf);
		Assert.True(menu.HealthScore.activeSelf);
		Assert.True(wm.gameObject.activeSelf);
	}

	[Fact]
	public void V4_GameOverWithAHighScoreTakesInitialsIntoTheLeaderboard()
	{
		// Set before the arena loads, so the menu reads them when it builds the board.
		PlayerPrefs.SetInt("LocalHighScore0", 1000);
		PlayerPrefs.SetString("ScoreName0", "TOP");
		PlayerPrefs.SetInt("LocalHighScore1", 300);
		PlayerPrefs.SetString("ScoreName1", "OLD");
		Arena();
		Assert.Equal("TOP", menu.ScoreNames[0].text);
		// An unused slot shows "---".
		Assert.Equal("---", menu.ScoreNames[2].text);
		ShootButton("Start");
		EngineHost.Run(0.5f);
		Assert.Equal("000000", menu.KeyboardScoreText.text);
		Assert.Equal("WAVE 1", menu.NewWaveText.text);
		pc.Score = 420;
		pc.Crits = 7;
		EngineHost.Step();
		Assert.Equal("420", menu.KeyboardScoreText.text);
		for (int i = 0; i < 3; i++)
			pc.GetHit(1, 1);
		EngineHost.Step();
		Assert.True(menu.Keyboard.activeSelf);
		Assert.False(menu.HealthScore.activeSelf);
		Assert.Equal("420", menu.ActualKeyboardScoreText.text);
		foreach (string key in new[] { "A", "B", "C", "Submit" })
			ShootButton(key);
		// 420 falls between 1000 and 300, so it takes slot 1 and OLD moves down to slot 2.
		Assert.Equal("ABC", PlayerPrefs.GetString("ScoreName1"));
		Assert.Equal("420", menu.HighScores[1].text);
		Assert.Equal("7", menu.ScoreCrits[1].text);
		Assert.Equal("OLD", menu.ScoreNames[2].text);
		Assert.True(menu.MainMenu.activeSelf);
		Assert.Equal(2f, pc.bloomscr.bloomIntensity);
	}

	// An initial typed, then deleted, is not saved with the score.
	[Fact]
	public void V4_ADeletedInitialIsNotSaved()
	{
		Arena();
		menu.StartGame();
		pc.Score = 420;
		pc.GetHit(3, 1);
		EngineHost.Step();
		foreach (string key in new[] { "A", "B", "C", "Delete!", "Submit" })
			ShootButton(key);
		// Delete! removes C, and the unfilled third initial is saved as "-".
		Assert.Equal("AB-", PlayerPrefs.GetString("ScoreName0"));
	}

	// The options shot, then Quit: Unity writes the prefs as it quits, so the next start (a fresh engine reading the prefs
	// file) has them.
	[Fact]
	public void V4_OneEnemyTypeStaysOnOptionsAreKeptAfterQuitAndLinksOpenOnce()
	{
		Arena();
		foreach (string button in new[] { "Guards", "Dogs", "Drones", "Grip Shield", "Popups", "Twitter", "Twitter", "Soundcloud" })
			ShootButton(button);
		// Turning all three off leaves drones on, since one enemy type must stay enabled.
		Assert.Equal(new[] { 0, 0, 1 }, new[] { "SpawnGuards", "SpawnDogs", "SpawnDrones" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.True(menu.SpawnDrones.isOn);
		Assert.Equal(0, PlayerPrefs.GetInt("LoggingScores"));
		Assert.True(menu.NotLoggingScores.activeSelf);
		// Two Twitter shots and one Soundcloud shot open only two links, so a link opens once.
		Assert.Equal(2, EngineHost.OpenedUrls.Count);
		ShootButton("Quit");
		Assert.True(EngineHost.QuitRequested);
		EngineHost.Reset();
		// Reset drops the output hook, so it is set again as in the constructor.
		EngineHost.Output = Output.Add;
		Arena();
		Assert.False(menu.SpawnGuards.isOn);
		Assert.True(pc.ShieldNeedsGrip);
		Assert.False(pc.UsePopups);
	}

	[Fact]
	public void V4_NoHighScoreWithoutLoggingOrBelowTheBoard()
	{
		Arena();
		menu.ToggleGuards();
		menu.StartGame();
		pc.Score = 900;
		// One hit of 3 ends a game that starts at 3 health.
		pc.GetHit(3, 1);
		EngineHost.Step();
		Assert.True(menu.GameOver.activeSelf);
		Assert.False(menu.Keyboard.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("LocalHighScore0"));
		menu.CloseGameOverScreen();
		Assert.True(menu.MainMenu.activeSelf);
	}

	[Fact]
	public void V5_WavesSpawnFromTheTableWithDelaysAndEndWhenTheirEnemiesAreGone()
	{
		Arena();
		// Testing mode starts at TestingWave 2, so clearing it moves CurrentWave to 3.
		wm.isTesting = true;
		wm.TestingWave = 2;
		menu.StartGame();
		Assert.Equal("Left", wm.RunToNodesL[0].GetComponent<EnemyNode>().Side);
		Assert.Equal(wm.RunToNodesR[0].GetComponent<EnemyNode>(), wm.RunToNodeCenter.GetComponent<EnemyNode>().OutNeighbor);
		EngineHost.Run(4.1f);
		Assert.True(menu.NewWave.activeSelf);
		Assert.Equal(3, wm.WaveMembers.Length);
		Assert.True(wm.WaveMembers[0].activeSelf);
		// The second member is held back and appears one second after the first.
		Assert.False(wm.WaveMembers[1].activeSelf);
		Assert.NotNull(Live("SpawnUnfreezer(Clone)"));
		Assert.Equal(wm.RunToNodesR[2], wm.WaveMembers[1].GetComponent<Guard>().formationNode);
		Assert.Equal("Drone", wm.WaveMembers[2].name);
		EngineHost.Run(1f);
		Assert.True(wm.WaveMembers[1].activeSelf);
		foreach (GameObject member in wm.WaveMembers)
		{
			Enemy enemy = member.GetComponent<Enemy>();
			enemy.GetHit(500, 0, false, member.GetComponentInChildren<Collider>(), member.transform.position, Vector3.forward, 10, 1);
		}
		// Killing all three members scores 300 in total.
		Assert.Equal(300, pc.Score);
		EngineHost.Run(1f);
		Assert.Equal(3, wm.CurrentWave);
	}

	// The game started from the menu with the enemy kinds left on by the menu's toggles (shot), and its first wave's enemy
	// once dropped in.
	GameObject FirstWave(params string[] toggles)
	{
		Arena();
		foreach (string toggle in toggles)
			ShootButton(toggle);
		return FirstWaveEnemy();
	}

	// The first wave's guard falls in from the sky, runs to the centre node and stops on it (PZAZStopRun1's SetPZAZSpeedLow
	// and SetPZAZSpeed0: under a metre past), shoots the player, and a headshot kills it, freeing the node.
	[Fact]
	public void V6_GuardFallsInTakesItsNodeShootsAndDies()
	{
		Guard guard = FirstWave().GetComponent<Guard>();
		// At most 900 frames for the drop and the run to the node.
		for (int i = 0; i < 900 && guard.action != 2; i++)
			EngineHost.Step();
		EnemyNode node = wm.RunToNodeCenter.GetComponent<EnemyNode>();
		Assert.True(node.IsOccupied);
		Assert.Equal(guard.GetComponent<Enemy>(), node.CurrEnemy);
		EngineHost.Run(0.5f);
		Assert.InRange(guard.transform.position.z, 14f, 15f);
		for (int i = 0; i < 600 && pc.health == 3f; i++)
			EngineHost.Step();
		Assert.Equal(2f, pc.health);
		Thumb(0f, 1f);
		Shoot(guard.HeadCol.position);
		// Unity's == reports a destroyed object as null, so this checks the guard was destroyed.
		Assert.True(guard == null);
		Assert.True(EngineHost.AllObjects.First(go => go.GetComponent<OutGuard>() != null).GetComponent<OutGuard>().isDead);
		Assert.False(node.IsOccupied);
		Assert.Equal(200, pc.Score);
	}

	// The arena's patrol, let in as the game starts, walks its two points back and forth; a heavy shot takes its helmet off.
	[Fact]
	public void V6_PatrolGuardWalksItsRouteBackAndForthAndLosesItsHelmet()
	{
		Arena();
		menu.StartGame();
		wm.enabled = false;
		EngineHost.Step();
		Guard guard = Live("Patrol Guard").GetComponent<Guard>();
		EngineHost.Run(3.5f);
		Assert.Equal(0, guard.currentPoint);
		Assert.Equal(2, guard.routeDir);
		for (int i = 0; i < 300 && guard.transform.position.x > 0f; i++)
			EngineHost.Step();
		Assert.InRange(guard.transform.position.x, -0.5f, 0f);
		Thumb(0f, 1f);
		Shoot(guard.HelmetCol.position);
		Assert.False(guard.isHelmeted);
		Assert.Null(guard.HelmetCol.parent);
	}

	// With guards and drones toggled off the first wave is a dog: it drops in and chases, a shot at its running head crits (the
	// bite box around the head lets the shot through), and its leap (LeapAttack's SetLeapSpeed18/0) carries its bite to the
	// player; killed, it scores and falls as a ragdoll onto the floor.
	[Fact]
	public void V7_DogDropsInChasesAndItsLeapBitesThenDies()
	{
		Dog dog = FirstWave("Guards", "Drones").GetComponent<Dog>();
		for (int i = 0; i < 600 && dog.transform.position.z > 10f; i++)
			EngineHost.Step();
		Shoot(dog.HeadCol.position);
		Assert.Equal(1, pc.Crits);
		Assert.Equal(80f, dog.health);
		for (int i = 0; i < 900 && pc.health == 3f; i++)
			EngineHost.Step();
		Assert.Equal(2f, pc.health);
		Assert.True(dog.GetComponent<Animation>().IsPlaying("LeapAttack"));
		Thumb(0f, 1f);
		Transform pelvis = dog.PelvisCol;
		Shoot(dog.HeadCol.position);
		Assert.Equal(2, pc.Crits);
		Assert.True(dog == null);
		Assert.True(EngineHost.AllObjects.First(go => go.GetComponent<OutGuard>() != null).GetComponent<OutGuard>().isDead);
		Assert.Equal(220, pc.Score);
		EngineHost.Run(3f);
		Assert.InRange(pelvis.position.y, 0f, 0.5f);
	}

	// With guards and dogs toggled off the first wave is a drone: it flies in and hovers; a shot at its edge staggers it, turned
	// and knocked far from its fight node, it flies back (its tilts measured from the world-fixed VerticalStationary/
	// HorizontalStationary) and hovers there level, turning to face the player; a heavy shot drops its shrapnel, and it
	// explodes for its score.
	[Fact]
	public void V8_DroneFliesInHoversRelocatesDropsShrapnelAndExplodes()
	{
		Drone drone = FirstWave("Guards", "Dogs").GetComponent<Drone>();
		for (int i = 0; i < 1800 && drone.action != 2; i++)
			EngineHost.Step();
		Vector3 toPlayer = pc.transform.position - drone.transform.position;
		// The up × toPlayer cross product points sideways, so the shot lands 0.4 m off the drone's
		// centre, at its edge.
		Shoot(drone.transform.position + 0.4f * Vector3.Cross(Vector3.up, toPlayer).normalized);
		for (int i = 0; i < 900 && drone.action != 3; i++)
			EngineHost.Step();
		Transform next = drone.FormationNode;
		Assert.True(Vector3.Distance(drone.transform.position, next.position) > 10f);
		// 100 is only a starting upper bound; the closest approach over the return flight must be
		// within 1.5 m.
		float nearest = 100f;
		for (int i = 0; i < 900 && drone.action != 2; i++)
		{
			EngineHost.Step();
			nearest = System.Math.Min(nearest, Vector3.Distance(drone.transform.position, next.position));
		}
		Assert.InRange(nearest, 0f, 1.5f);
		EngineHost.Run(2f);
		toPlayer = pc.transform.position - drone.transform.position;
		// The angle is measured with y dropped, so only the drone's heading counts, not its
		// height.
		Assert.InRange(Vector3.Angle(drone.transform.forward, new Vector3(toPlayer.x, 0f, toPlayer.z)), 0f, 15f);
		// Hand in front of the body, so the gun is out rather than the shield.
		Program.Feed("R:At=-0.3,1.2,0.2");
		Thumb(0f, 1f);
		Shoot(drone.transform.position);
		Assert.Equal(50f, drone.health);
		Assert.True(drone.Shrapnel.activeSelf);
		Assert.Null(drone.Shrapnel.transform.parent);
		drone.GetComponent<Enemy>().GetHit(100, 0, false, drone.GetComponent<Collider>(), drone.transform.position, Vector3.forward, 10, 1);
		EngineHost.Step();
		Assert.True(drone == null);
		Assert.NotNull(Live("Explosion"));
		Assert.Equal(100, pc.Score);
	}

	[Fact]
	public void V9_MusicPlaysItsPlaylistStopsAndSoundsFollowTheOptions()
	{
		Arena();
		menu.StartGame();
		wm.enabled = false;
		Assert.Equal(1, PlayerPrefs.GetInt("HasPlayedBefore"));
		Assert.True(pc.MusicPlayer.isPlaying);
		EngineHost.Run(3.1f);
		Assert.NotEqual(pc.Songs[0], pc.MusicPlayer.clip);
		menu.ToggleMusic();
		Assert.False(pc.MusicPlayer.enabled);
		Assert.False(pc.MusicOn);
		menu.ToggleMusic();
		Assert.True(pc.MusicPlayer.enabled);
		Assert.True(pc.MusicPlayer.isPlaying);
		pc.MakeNoise(Vector3.zero, true, 0.5f, pc.sounds[3], false);
		EngineHost.Step();
		GameObject sound = GameObject.FindGameObjectsWithTag("SoundEffect").Single();
		// A requested 0.5 plays at 0.35, which is 0.7 times the request.
		Assert.Equal(0.35f, sound.GetComponent<AudioSource>().volume, 3);
		Assert.Equal(0.5f, sound.GetComponent<SoundEffectVolume>().vol);
		menu.ToggleSoundEffects();
		Assert.False(pc.AmbientPlayer.enabled);
		// 2.1 s lets the earlier effect finish, so an empty list shows that no new effect was
		// made.
		EngineHost.Run(2.1f);
		pc.MakeNoise(Vector3.zero, true, 0.5f, pc.sounds[3], false);
		Assert.Empty(GameObject.FindGameObjectsWithTag("SoundEffect"));
	}
}
