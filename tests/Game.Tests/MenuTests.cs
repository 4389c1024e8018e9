using System.Linq;
using UnityEngine;
using Xunit;

// M1-M6: the menus through their button handlers (the host's click and gui lines) and keys.
public class MenuTests : SceneTest
{
	MainMenuControl menu;

	// The main menu at its title: past the logo and "press any key".
	void Title()
	{
		EngineHost.LoadScene("Main Menu");
		EngineHost.Step();
		menu = Find<MainMenuControl>();
		Press(KeyCode.Space);
		EngineHost.Step();
		Press(KeyCode.Space);
	}

	// A UI button clicked: the host's `click` line.
	static void Click(string handler, string arg = null)
	{
		Program.Feed("click MainMenuControl." + handler + (arg == null ? "" : " " + arg));
	}

	// Frames until the game loads another scene (at most 3 s).
	static void UntilLoaded()
	{
		string scene = EngineHost.CurrentScene;
		for (int i = 0; i < 180 && EngineHost.CurrentScene == scene; i++)
			EngineHost.Step();
	}

	static int[] Prefs(params string[] keys)
	{
		return keys.Select(k => PlayerPrefs.GetInt(k)).ToArray();
	}

	static void Gui(string label)
	{
		EngineHost.PressGuiButton(label);
		EngineHost.Step();
	}

	[Fact]
	public void TitleShowsTheLogoThenPressAnyKeyThenTheTitle()
	{
		EngineHost.LoadScene("LogoScreen");
		EngineHost.Step();
		Press(KeyCode.Space);
		EngineHost.Run(1.1f);
		menu = Find<MainMenuControl>();
		Assert.True(menu.LogoScreen.activeSelf && menu.MusicLoop.isPlaying);
		Press(KeyCode.Return);
		Assert.False(menu.LogoScreen.activeSelf || menu.MusicLoop.isPlaying);
		Assert.True(menu.WaitingScreen.activeInHierarchy && !menu.Title.activeSelf);
		EngineHost.Step();
		Press(KeyCode.Space);
		Assert.True(menu.Title.activeInHierarchy && menu.PauseMenu.activeInHierarchy && !menu.WaitingScreen.activeSelf);
		Assert.False(Screen.lockCursor);
		EngineHost.Run(2f);
		Assert.Equal(menu.menuMusic, menu.MusicLoop.clip);
		Assert.True(menu.MusicLoop.loop && menu.MusicLoop.isPlaying);
	}

	[Fact]
	public void NewGameSetsTheDifficultyResetsTheRunAndLoadsPreLevel1()
	{
		PlayerPrefs.SetInt("FurthestLevel", 4);
		PlayerPrefs.SetInt("HasDied", 1);
		Title();
		Click("OpenDifficultyMenu");
		Click("SetDifficultyLong", "3");
		Assert.True(menu.HardDesc.activeSelf && !menu.NormalDesc.activeSelf);
		Click("OpenTutorialPrompt");
		Click("NewGame");
		Assert.True(menu.LoadingScreen.activeSelf);
		Assert.Equal(new[] { 3, 11, 1, 0, 0 }, Prefs("GameDifficulty", "ShotgunLevel", "NewRunThrough", "FurthestLevel", "HasDied"));
		UntilLoaded();
		Assert.Equal("PreLevel1", EngineHost.CurrentScene);
		Assert.Equal(1, PlayerPrefs.GetInt("StartWords"));
	}

	[Fact]
	public void OneRunGoesFromTheLogoThroughTheMenuIntoATutorialLevel()
	{
		EngineHost.LoadScene("LogoScreen");
		EngineHost.Run(8f);
		EngineHost.Step();
		Press(KeyCode.Space);
		EngineHost.Step();
		Press(KeyCode.Space);
		Click("OpenTutorialMenu");
		Click("LoadTutorial", "Simple Sneak");
		UntilLoaded();
		EngineHost.Run(0.1f);
		Assert.Equal("Simple Sneak", EngineHost.CurrentScene);
		Assert.NotNull(Find("Player").GetComponent<PC1>());
		Assert.Equal(new[] { "[scene] loading LogoScreen", "[scene] loading Main Menu", "[scene] loading Simple Sneak" }, Output.FindAll(l => l.StartsWith("[scene]")));
	}

	[Fact]
	public void LevelSelectShowsStatsFromPrefsAndLoadsTheChosenLevel()
	{
		PlayerPrefs.SetInt("LatestLevel", 4);
		PlayerPrefs.SetInt("FurthestLevel", 4);
		PlayerPrefs.SetInt("ShotgunLevel", 5);
		PlayerPrefs.SetInt("SetDetections", 5);
		PlayerPrefs.SetInt("Level5Detections", 2);
		PlayerPrefs.SetFloat("Level5Time", 75.4f);
		Title();
		Click("OpenLevelMenu");
		Program.Feed("toggle HardToggle");
		Click("SelectLevel", "4");
		Click("SetScene", "Level_5");
		Assert.Equal(new[] { "14", "Medium", "5", "2", "9:00", "1:15" },
			new[] { menu.Hostiles.text, menu.Threat.text, menu.Detection.text, menu.BestDetection.text, menu.LevelTime.text, menu.BestLevelTime.text });
		Click("LoadLevel");
		UntilLoaded();
		Assert.Equal("Level_5", EngineHost.CurrentScene);
		Assert.Equal(5, PlayerPrefs.GetInt("ShotgunLevel"));
		EngineHost.Step();
		Assert.Equal(3, Find<PC1>().GameDifficulty);
	}

	[Fact]
	public void LockedLevelsDoNotLoadAndAnEarlierLevelRestartsTheRun()
	{
		PlayerPrefs.SetInt("LatestLevel", 1);
		PlayerPrefs.SetInt("FurthestLevel", 1);
		Title();
		Click("OpenLevelMenu");
		Assert.Equal("Encrypted", menu.levelNameText[2].text);
		Assert.True(menu.LevelLocks[2].activeSelf && !menu.LevelLocks[0].activeSelf);
		Click("SelectLevel", "2");
		Assert.Equal("????", menu.Hostiles.text);
		Click("LoadLevel");
		EngineHost.Run(1.1f);
		Assert.Equal("Main Menu", EngineHost.CurrentScene);
		Assert.True(menu.LevelMenu.activeSelf && !menu.LoadingScreen.activeSelf);

		Click("SelectLevel", "0");
		Click("SetScene", "Level_1");
		Click("LoadLevel");
		UntilLoaded();
		Assert.Equal("Level_1", EngineHost.CurrentScene);
		Assert.Equal(new[] { 11, 1, 0 }, Prefs("ShotgunLevel", "NewRunThrough", "FurthestLevel"));
	}

	[Fact]
	public void SettingsDialogSavesThroughPC1()
	{
		Title();
		PC1 pc = menu.pcscr;
		Click("OpenSettingsMenu");
		Assert.Equal("80", menu.fovText.text);
		Program.Feed("slide fovSlider");
		Click("SetFVO");
		Click("SetAA");
		Program.Feed("R:At=0,1,0");
		Assert.Equal(4, Output.Count(l => l.StartsWith("[host] no ")));
		Program.Feed("slide fovSlider 95");
		Assert.Equal("95", menu.fovText.text);
		Program.Feed("toggle crouchHold");
		Program.Feed("toggle storyOff");
		Click("OpenAudioTab");
		Program.Feed("slide masterSlider 0.5");
		Program.Feed("toggle Mute");
		Click("OpenRenderingTab");
		Program.Feed("toggle texLow");
		Program.Feed("toggle aa8");
		Click("BindKey", "0");
		Assert.True(menu.BindPopUp.activeSelf);
		Press(KeyCode.K);
		Assert.False(menu.BindPopUp.activeSelf);
		Click("ApplyGameplay");
		Assert.Equal(95f, PlayerPrefs.GetFloat("FOV"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MasterVol"));
		Assert.Equal(new[] { 0, 0, 0 }, Prefs("CrouchToggle", "Dialogue", "Mute"));
		Assert.Equal(new[] { 2, 8 }, Prefs("TextureRes", "AntiAliasing"));
		Assert.Equal("K", PlayerPrefs.GetString("forward"));
		Assert.Equal(95f, pc.gameCam.fieldOfView);
		Click("RestoreDefaults");
		Click("CancelButton");
		Click("SaveChanges");
		Assert.Equal(new[] { 0, 2 }, Prefs("TextureRes", "AntiAliasing"));
		Assert.False(menu.SettingsMenu.activeSelf);
		Assert.True(menu.Title.activeSelf && menu.PauseMenu.activeSelf);
	}

	[Fact]
	public void UnsavedChangesPromptAndDiscardedChangesAreNotSaved()
	{
		Title();
		PC1 pc = menu.pcscr;
		Click("OpenSettingsMenu");
		Click("OpenRenderingTab");
		Click("SetAA", "8");
		Click("ApplyGraphics");
		Click("RestoreDefaults");
		Click("CancelButton");
		Click("DiscardChanges");
		Click("OpenSettingsMenu");
		Assert.Equal(8, PlayerPrefs.GetInt("AntiAliasing"));
		Assert.True(menu.aa8.isOn && !menu.aa2.isOn);
		Click("OpenGameplayTab");
		Program.Feed("slide fovSlider 110");
		Click("CancelButton");
		Assert.True(menu.SaveChangesPopUp.activeSelf && menu.SettingsMenu.activeSelf);
		Click("DiscardChanges");
		Assert.False(menu.SettingsMenu.activeSelf);
		Assert.Equal(80f, PlayerPrefs.GetFloat("FOV"));
		Click("OpenSettingsMenu");
		Assert.Equal("80", menu.fovText.text);

		Color before = pc.PrimeColor;
		Click("OpenColorTab");
		Click("SetPrimeColor", "2");
		Click("CancelColors");
		Assert.True(menu.SaveColorsPopUp.activeSelf);
		Click("DiscardColors");
		Assert.Equal(before, pc.PrimeColor);
		Assert.Equal(before, menu.PreviewPrime);
		Assert.Equal(1, pc.menu);
		Assert.Equal(before.g, PlayerPrefs.GetFloat("PreTilePrimG"));
		Click("OpenColorTab");
		Click("SetPrimeColor", "3");
		Click("ToggleCustomColor");
		Click("SaveColors");
		Assert.Equal(1f, PlayerPrefs.GetFloat("PreTilePrimB"));
		Assert.Equal(1, PlayerPrefs.GetInt("UseCustomColors"));
		Assert.True(menu.RenderingTab.activeSelf && !menu.ColorTab.activeSelf);
	}

	[Fact]
	public void InLevelMenuShowsLoadingBindTutorialCompleteAndDeathAndQuitsToTheMenu()
	{
		EngineHost.LoadScene("Level_2");
		EngineHost.Step();
		PC1 pc = Find("Player").GetComponent<PC1>();
		MainMenuControl gui = pc.GUIscr;
		Assert.True(gui.LoadingScreen.activeInHierarchy && gui.SolidBackingClassic.activeSelf && !gui.PauseMenu.activeSelf);
		EngineHost.Run(0.5f);
		Assert.False(gui.LoadingScreen.activeSelf || gui.SolidBackingClassic.activeSelf || pc.ConfigMaster.activeSelf);
		Program.Feed("Escape");
		Assert.True(gui.PauseMenu.activeInHierarchy);
		Click("OpenSettingsMenu");
		Program.Feed("Escape");
		Assert.False(gui.SettingsMenu.activeSelf);
		Click("OpenSettingsMenu");
		Click("BindKey", "2");
		Assert.True(gui.BindPopUp.activeInHierarchy);
		Press(KeyCode.K);
		Assert.False(gui.BindPopUp.activeSelf);
		GameObject.Find("EndTrigger").GetComponent<EndTutorial>().EndTut();
		Assert.True(gui.TutorialCompleteMenu.activeInHierarchy && gui.Backing.activeSelf);
		Assert.Equal(9, pc.menu);
		Click("OpenMainMenu");
		Assert.Equal("Main Menu", EngineHost.CurrentScene);

		pc = LoadLevel();
		pc.transform.position = new Vector3(-25f, 1.02f, -28f); // into the level's death pit
		EngineHost.Run(2.1f);
		Assert.True(pc.GUIscr.EdsDeadMenu.activeInHierarchy && !pc.GUIscr.PauseMenu.activeSelf);
	}

	[Fact]
	public void OldMenuNewGameLoadsPreLevel1AfterTheMusicFades()
	{
		EngineHost.LoadScene("Old Main Menu");
		EngineHost.Step();
		MainMenu old = Find<MainMenu>();
		Gui("New Game");
		Gui("No");
		Assert.Equal(1, PlayerPrefs.GetInt("StartWords"));
		EngineHost.Run(1f);
		Assert.InRange(old.LoopMusic.volume, 0.01f, 0.3f);
		UntilLoaded();
		Assert.Equal("PreLevel1", EngineHost.CurrentScene);
	}

	[Fact]
	public void OldMenuLevelSelectFollowsLatestLevelAndTutorialsLoadByName()
	{
		PlayerPrefs.SetInt("LatestLevel", 7);
		PlayerPrefs.SetInt("AtWraith1", 1);
		EngineHost.LoadScene("Old Main Menu");
		EngineHost.Step();
		MainMenu old = Find<MainMenu>();
		Gui("Level Select");
		Gui("Level 9");
		Assert.Null(old.levelToLoad);
		Assert.Contains("[host] no button \"Level 9\"", Output);
		Gui("Level 7");
		Assert.Equal("Level7", old.levelToLoad);
		Assert.Equal(0, PlayerPrefs.GetInt("AtWraith1"));

		EngineHost.LoadScene("Old Main Menu");
		EngineHost.Step();
		Gui("Tutorial");
		Gui("Important Stuff");
		UntilLoaded();
		Assert.Equal("Bathroom", EngineHost.CurrentScene);
	}

	[Fact]
	public void OldMenuOptionsSaveOnlyOnApplyAndQuitAsksFirst()
	{
		EngineHost.LoadScene("Old Main Menu");
		EngineHost.Step();
		Gui("Options");
		Gui("Sound");
		Gui("Unmuted");
		Gui("Return");
		Assert.Equal(0, PlayerPrefs.GetInt("SetSound"));
		Gui("Sound");
		Gui("Unmuted");
		Gui("Apply");
		Assert.Equal(new[] { 1, 0 }, Prefs("SetSound", "Mute"));
		Assert.Equal(0f, AudioListener.volume);
		Press(KeyCode.Escape);
		Gui("Quit Game");
		Assert.False(EngineHost.QuitRequested);
		Gui("Yes");
		Assert.True(EngineHost.QuitRequested);
	}

	// P12, M5: a level's menu starts past the title intro: no logo sound, the pause menu stays on its keys (no "Press Any
	// Key", no title), and no menu music after it.
	[Fact]
	public void LevelMenuStartsPastTheIntro()
	{
		MainMenuControl gui = LoadLevel().GUIscr;
		Assert.False(gui.MusicLoop.isPlaying);
		Press(KeyCode.Escape);
		Press(KeyCode.W);
		Assert.True(gui.PauseMenu.activeInHierarchy);
		Assert.False(gui.WaitingScreen.activeSelf || gui.Title.activeSelf);
		Press(KeyCode.Escape);
		EngineHost.Run(3f);
		Assert.False(gui.MusicLoop.isPlaying);
	}

	// M1, M2, M4: Escape in the main menu is the menu's: it cancels a key binding with the menu running (no pause, no HUD
	// on a second Escape), and a tutorial then loads.
	[Fact]
	public void EscapeInTheMainMenuLeavesTheMenuRunning()
	{
		Title();
		PC1 pc = menu.pcscr;
		Click("OpenSettingsMenu");
		Click("BindKey", "0");
		Press(KeyCode.Escape);
		Assert.False(menu.BindPopUp.activeSelf || pc.isPaused);
		Assert.Equal(1f, Time.timeScale);
		Click("CancelButton");
		Click("DiscardChanges");
		Press(KeyCode.Escape);
		Assert.False(pc.HUDMaster.activeSelf);
		Click("OpenTutorialMenu");
		Click("LoadTutorial", "Movement");
		UntilLoaded();
		Assert.Equal("Movement", EngineHost.CurrentScene);
	}

	// M6 then a level: the older menu saves its 20 keys and SetKeys, and its dragged FOV; the level's player reads them,
	// keeps its own defaults for the keys that menu has not got, and saves those.
	[Fact]
	public void OldMenuKeybindsThenALevelStarts()
	{
		EngineHost.LoadScene("Old Main Menu");
		EngineHost.Step();
		Gui("Options");
		Gui("Keybinds");
		Gui("Forward- W");
		Press(KeyCode.K);
		Gui("Apply Keybinds");
		Gui("Gameplay");
		Program.Feed("gui Field of View=100");
		Gui("Apply");
		Gui("Sound");
		Gui("Apply");
		PC1 pc = LoadLevel();
		Assert.Equal(100f, pc.gameCam.fieldOfView);
		Assert.Equal(new[] { 1f, 0.75f }, new[] { pc.mastervol, pc.ambientvol });
		Assert.Equal(new[] { KeyCode.K, KeyCode.Tab, KeyCode.C }, new[] { pc.forward, pc.toggleSpeed, pc.Holler });
		Assert.Equal("Tab", PlayerPrefs.GetString("toggleSpeed"));
	}
}
