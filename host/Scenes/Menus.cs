// The menus: "Main Menu" (MainMenuControl with PC1 as the settings holder its pcscr names), the older IMGUI
// MainMenu ("Old Main Menu"), and MenuControl, MainMenuControl's whole uGUI canvas (a level's PC1.GUIscr is one too).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The scenes the menus and the player's loads ask for, each built as the level: the new game, MainMenuControl's and
	// the older menu's level names, the checkpoints' and the elevators' scenes, and the tutorials.
	static readonly string[] MenuLevels = {
		"PreLevel1", "Level_1", "Level_2", "Level_3", "Level_4", "Level_5", "Level_6", "Level_7", "Level_8", "Level_9", "Boss",
		"Level_7Point1", "Level_8Point1", "Level_8Point2", "PreBoss", "Epilogue",
		"Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "Level9",
		"Movement", "Simple Sneak", "Harder Sneak", "Knockout", "Shooting", "Bathroom",
	};

	// Where each of MainMenuControl's widgets sits ("Parent: children"); the rest sit on the canvas.
	static readonly string[] MenuLayout = {
		"MainMenu: Title PauseMenu WaitingScreen SettingsMenu QuitMenu DifficultyMenu TutorialPropmtMenu TutorialMenu",
		"SettingsMenu: TabsWindow ColorTab BindPopUp SaveChangesPopUp SaveColorsPopUp",
		"TabsWindow: GameplayTab AudioTab RenderingTab",
		"GameplayTab: fovSlider fovText sensSlider sensText crouchToggle sneakToggle crouchHold sneakHold themeClassic themeBlack storyOn storyOff invertOn invertOff",
		"RenderingTab: texHigh texMed texLow aa8 aa4 aa2 aaOff anisoOn anisoOff vsyncOn vsyncOff lightsOn lightsOff shadowsOn shadowsOff bloomOn bloomOff chromOn chromOff vignetteOn vignetteOff dofOn dofOff",
		"ColorTab: PrimSwatches SecSwatches useCustomColor usePresetColor primRSlider primGSlider primBSlider primRValue primGValue primBValue secRSlider secGSlider secBSlider secRValue secGValue secBValue",
		"AudioTab: masterSlider musicSlider fxSlider ambientSlider masterValue musicValue fxValue ambientValue Mute UnMute",
		"LevelMenu: Hostiles Threat Detection BestDetection LevelTime BestLevelTime Screenshot EasyToggle NormalToggle HardToggle EasyOn NormalOn HardOn EasyOff NormalOff HardOff",
		"DifficultyMenu: EasyDesc NormalDesc HardDesc",
	};
	static readonly string[] MenuShown = { "LogoScreen", "TabsWindow", "GameplayTab", "PrimSwatches", "SecSwatches" };
	// Panels' captions (a Text named as the panel), so that the host prints the screens the player sees.
	static readonly string[] MenuCaptions = {
		"LogoScreen:Logo", "WaitingScreen:Press Any Key", "Title:Title Screen", "LoadingScreen:Loading", "SettingsMenu:Settings",
		"LevelMenu:Level Select", "DifficultyMenu:Difficulty", "TutorialPropmtMenu:Play the Tutorial?", "TutorialMenu:Tutorials",
		"QuitMenu:Quit?", "Credits:Credits", "BindPopUp:Press a Key", "SaveChangesPopUp:Save Changes?", "SaveColorsPopUp:Save Colours?",
		"EdsDeadMenu:You Died", "TutorialCompleteMenu:Tutorial Complete",
	};

	// The menu canvas: every panel, tab, slider, toggle and text MainMenuControl names, placed per MenuLayout,
	// panels off but the logo, the widgets wired per MenuWidgets; 10 levels with their stats; colour swatches "0".."3"; music and sounds.
	static MainMenuControl MenuControl(string name, Transform under = null)
	{
		GameObject canvas = Obj(name, under);
		MainMenuControl menu = canvas.AddComponent<MainMenuControl>();
		var parentOf = new Dictionary<string, string>();
		foreach (string line in MenuLayout)
			foreach (string child in line.Substring(line.IndexOf(':') + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				parentOf[child] = line.Substring(0, line.IndexOf(':'));
		Func<string, Transform> parent = null;
		parent = field => {
			string p;
			if (!parentOf.TryGetValue(field, out p))
				return canvas.transform;
			FieldInfo f = typeof(MainMenuControl).GetField(p);
			if (f.GetValue(menu) == null)
				f.SetValue(menu, Obj(p, parent(p)));
			return ((GameObject)f.GetValue(menu)).transform;
		};
		foreach (FieldInfo f in typeof(MainMenuControl).GetFields())
		{
			Transform at = parent(f.Name);
			Type t = f.FieldType;
			if (f.GetValue(menu) == null)
				f.SetValue(menu, t == typeof(GameObject) ? Obj(f.Name, at) : t == typeof(Toggle) ? Obj(f.Name, at).AddComponent<Toggle>()
					: t == typeof(Slider) ? Obj(f.Name, at).AddComponent<Slider>() : t == typeof(Text) ? Obj(f.Name, at).AddComponent<Text>()
					: t == typeof(Image) ? (object)Obj(f.Name, at).AddComponent<Image>() : null);
			if (t == typeof(GameObject))
				((GameObject)f.GetValue(menu)).SetActive(Array.IndexOf(MenuShown, f.Name) >= 0);
		}
		foreach (string caption in MenuCaptions)
		{
			string panel = caption.Substring(0, caption.IndexOf(':'));
			GameObject go = (GameObject)typeof(MainMenuControl).GetField(panel).GetValue(menu);
			Obj(panel, go.transform).AddComponent<Text>().text = caption.Substring(panel.Length + 1);
		}
		menu.levelNameText = new Text[10];
		menu.LevelLocks = new GameObject[10];
		for (int i = 0; i < 10; i++)
		{
			menu.levelNameText[i] = Obj("Level " + (i + 1), menu.LevelMenu.transform).AddComponent<Text>();
			menu.levelNameText[i].text = "Level " + (i + 1);
			menu.LevelLocks[i] = Obj("Lock " + (i + 1), menu.LevelMenu.transform);
			menu.LevelLocks[i].SetActive(false);
		}
		menu.levelScreenshot = new Sprite[11];
		for (int i = 0; i < 11; i++)
			menu.levelScreenshot[i] = new Sprite();
		menu.levelHostiles = new[] { 6, 9, 12, 8, 14, 16, 18, 20, 22, 1 };
		menu.levelThreat = new[] { "Low", "Low", "Medium", "Medium", "Medium", "High", "High", "High", "Extreme", "Extreme" };
		menu.levelDetection = new[] { 3, 3, 4, 4, 5, 5, 6, 6, 7, 0 };
		menu.levelTime = new[] { "5:00", "6:00", "8:00", "8:00", "9:00", "10:00", "12:00", "12:00", "14:00", "6:00" };
		Color[] swatches = { new Color(0f, 1f, 1f, 1f), new Color(1f, 0f, 0f, 1f), new Color(0f, 1f, 0f, 1f), new Color(0f, 0f, 1f, 1f) };
		for (int i = 0; i < swatches.Length; i++)
		{
			Obj("" + i, menu.PrimSwatches.transform).AddComponent<Image>().color = swatches[i];
			Obj("" + i, menu.SecSwatches.transform).AddComponent<Image>().color = swatches[i];
		}
		menu.MusicLoop = canvas.AddComponent<AudioSource>();
		menu.logoSound = new AudioClip("Logo Sound", 4f);
		menu.menuMusic = new AudioClip("Menu Music", 90f);
		menu.LockedSound = new AudioClip("Locked", 0.5f);
		WireMenu(menu);
		return menu;
	}

	// The newer main menu: the menu canvas over the menu's level geometry (the player stands on it), and the player PC1
	// as the settings holder, with no level load delay, held in its opening sequence (no play, no pause: Escape is the
	// menu's), its HUD and its own in-level menu off; its bind pop-up is the main menu's, which PC1 closes once it binds
	// a key.
	static void MainMenuScene()
	{
		MainMenuControl menu = MenuControl("Menu Canvas");
		menu.pcscr = Player().GetComponent<PC1>();
		menu.pcscr.loadDelay = 0f;
		menu.pcscr.OpeningSequence = true;
		menu.pcscr.GUIscr.gameObject.SetActive(false);
		menu.pcscr.GUIscr.BindPopUp = menu.BindPopUp;
		menu.pcscr.HUDMaster.SetActive(false);
		menu.pcscr.LevelGeo = Obj("Menu Geometry", null, new Vector3(0f, -0.5f, 0f));
		menu.pcscr.LevelGeo.AddComponent<Renderer>();
		menu.pcscr.LevelGeo.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);
	}

	// The older IMGUI main menu: its buttons are pressed by label (EngineHost.PressGuiButton, the host's `gui` line).
	static void OldMainMenu()
	{
		GameObject go = Obj("Main Menu");
		MainMenu menu = go.AddComponent<MainMenu>();
		menu.LoopMusic = go.AddComponent<AudioSource>();
		menu.LoopMusic.clip = new AudioClip("Menu Music", 90f);
		menu.LoopMusic.loop = true;
		menu.LoopMusic.Play();
		menu.menuStyle = new GUISkin();
		menu.bindBox = new GUISkin();
		menu.LoadScreen = new Texture2D();
		menu.Version = menu.Credits = new Texture2D();
		menu.title = Obj("Title");
		menu.title.AddComponent<Renderer>();
		menu.ColorName = new[] { "Cyan", "Red", "Green", "Blue", "Purple", "Orange", "White" };
	}
}
