/*
 * Runs the title screen. OnGUI draws one page at a time, chosen by the integer menu. Update
 * handles the Pause and Shoot shortcuts, and StartLoad begins a scene change that Update finishes
 * after fading out the music. The settings pages edit working values; each Apply method writes
 * them to PlayerPrefs, sets a Set* flag to 1 and saves, and Start reloads a group only when its
 * flag is 1. Key binding keeps two sets of KeyCodes: the menu* copies change while the player
 * rebinds, and ApplyKeybinds moves them into the public fields and stores their names.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	//graphics
	public Texture2D LoadScreen;
	public GUISkin menuStyle;
	public GUISkin bindBox;
	public GameObject title;
	public AudioSource LoopMusic;
	/// <summary>
	/// Indexed by tileColPrim and tileColSec, which cycle from 0 to 6, so it needs at least seven
	/// entries or the graphics page throws an index-out-of-range error when it builds its labels.
	/// </summary>
	public string[] ColorName;
	/// <summary>
	/// Drawn over the whole screen while menu is 11; Update returns to the main page on Shoot or
	/// Pause.
	/// </summary>
	public Texture Credits;
	/// <summary>
	/// Drawn at the bottom right on every page, at 80% of the width and 90% of the height, sized
	/// 10% by 5% of the screen width.
	/// </summary>
	public Texture Version;
	public GameObject cred;

	//graphics rects
	private Rect box0 = new Rect(Screen.width * .35f, Screen.height * .08f, Screen.width * .3f, Screen.height * .1f);
	private Rect box1 = new Rect(Screen.width * .35f, Screen.height * .20f, Screen.width * .3f, Screen.height * .1f);
	private Rect altbox1 = new Rect(Screen.width * .35f, Screen.height * .2f, Screen.width * .3f, Screen.height * .1f);
	private Rect box2 = new Rect(Screen.width * .35f, Screen.height * .32f, Screen.width * .3f, Screen.height * .1f);
	private Rect box3 = new Rect(Screen.width * .35f, Screen.height * .44f, Screen.width * .3f, Screen.height * .1f);
	private Rect box4 = new Rect(Screen.width * .35f, Screen.height * .56f, Screen.width * .3f, Screen.height * .1f);
	private Rect box5 = new Rect(Screen.width * .35f, Screen.height * .68f, Screen.width * .3f, Screen.height * .1f);
	private Rect box6 = new Rect(Screen.width * .35f, Screen.height * .79f, Screen.width * .3f, Screen.height * .1f);
	private Rect box7 = new Rect(Screen.width * .35f, Screen.height * .9f, Screen.width * .3f, Screen.height * .1f);
	
	private Rect box0l = new Rect(Screen.width * .05f, Screen.height * .08f, Screen.width * .3f, Screen.height * .1f);
	private Rect box1l = new Rect(Screen.width * .05f, Screen.height * .20f, Screen.width * .3f, Screen.height * .1f);
	private Rect box2l = new Rect(Screen.width * .05f, Screen.height * .32f, Screen.width * .3f, Screen.height * .1f);
	private Rect box3l = new Rect(Screen.width * .05f, Screen.height * .44f, Screen.width * .3f, Screen.height * .1f);
	private Rect box4l = new Rect(Screen.width * .05f, Screen.height * .56f, Screen.width * .3f, Screen.height * .1f);
	private Rect box5l = new Rect(Screen.width * .05f, Screen.height * .68f, Screen.width * .3f, Screen.height * .1f);
	private Rect box6l = new Rect(Screen.width * .05f, Screen.height * .79f, Screen.width * .3f, Screen.height * .1f);
	private Rect box7l = new Rect(Screen.width * .05f, Screen.height * .9f, Screen.width * .3f, Screen.height * .1f);
	
	private Rect altbox1L;
	private Rect box2L;
	private Rect box3L;
	private Rect box4L;
	private Rect box5L;
	private Rect box6L;
	private Rect box7L;
	
	private Rect box0r = new Rect(Screen.width * .65f, Screen.height * .08f, Screen.width * .3f, Screen.height * .1f);
	private Rect box1r = new Rect(Screen.width * .65f, Screen.height * .20f, Screen.width * .3f, Screen.height * .1f);
	private Rect box2r = new Rect(Screen.width * .65f, Screen.height * .32f, Screen.width * .3f, Screen.height * .1f);
	private Rect box3r = new Rect(Screen.width * .65f, Screen.height * .44f, Screen.width * .3f, Screen.height * .1f);
	private Rect box4r = new Rect(Screen.width * .65f, Screen.height * .56f, Screen.width * .3f, Screen.height * .1f);
	private Rect box5r = new Rect(Screen.width * .65f, Screen.height * .68f, Screen.width * .3f, Screen.height * .1f);
	private Rect box6r = new Rect(Screen.width * .65f, Screen.height * .79f, Screen.width * .3f, Screen.height * .1f);
	private Rect box7r = new Rect(Screen.width * .65f, Screen.height * .9f, Screen.width * .3f, Screen.height * .1f);
	
	
	//menuvariables
	private int menu = 1;
	private int levelPage;
	/// <summary>
	/// Seconds of scaled time left on the full-screen LoadScreen. While it is above 0, OnGUI draws
	/// nothing else, so no button can be pressed. It starts at 0, so the menu shows at once.
	/// </summary>
	private float loadDelay;
	/// <summary>
	/// Stored straight into QualitySettings.antiAliasing; the graphics page cycles it 0, 2, 4, 8
	/// and back to 0.
	/// </summary>
	private int antialiasing = 2;
	private int vsync = 1;
	private int aniso = 1;
	/// <summary>
	/// Used as QualitySettings.masterTextureLimit: 0 shows "Full", 1 "1/2", 2 "1/4", and clicking
	/// cycles 0 to 1 to 2 to 0.
	/// </summary>
	private int textres;
	/// <summary>
	/// Indices into ColorName, in the range 0 to 6; they are only saved to PlayerPrefs here.
	/// </summary>
	private int tileColPrim;
	private int tileColSec;
	/// <summary>
	/// 1 shows "Dialogue On" and 0 "Dialogue Off"; only saved to the Dialogue pref.
	/// </summary>
	private int dialogue = 1;
	/// <summary>
	/// 1 means sound plays (AudioListener volume 1, button reads "Unmuted"), and 0 silences
	/// everything.
	/// </summary>
	private int mute;
	private float fov = 70;
	private float sensitivity = 400;
	/// <summary>
	/// Slider value from 0 to 1, scaled by baseVol before it reaches LoopMusic.
	/// </summary>
	private float musicvol = .6f;
	public  float soundvol = .7f;
	/// <summary>
	/// While true, the keybinds page hides its buttons and waits for the next key or mouse press;
	/// BindKey and the Pause key both clear it.
	/// </summary>
	private bool isBindingKeys = false;
	/// <summary>
	/// Which binding the next press replaces: 0 to 19, matching the branches in BindKey.
	/// </summary>
	private int KeyToBeBound = 0;
	
	//MusicVariables
	private float baseVol = .55f;
	/// <summary>
	/// Set by StartLoad; makes Update fade the music and then load levelToLoad.
	/// </summary>
	private bool isPreLoad;
	public string levelToLoad;
	/// <summary>
	/// Real time when StartLoad ran; Update loads the scene once more than 2 seconds have passed
	/// since then.
	/// </summary>
	private float startLoadTime;
	/// <summary>
	/// Fade multiplier from 1 down toward 0, lowered 0.018 per step during a preload.
	/// </summary>
	private float musicFade = 1;
	/// <summary>
	/// Real time of the last fade step; keeps steps at least 0.03 s apart whatever the frame rate.
	/// </summary>
	private float lastVolChange;
	
	//Keys
	public KeyCode forward = KeyCode.W;
	public KeyCode left = KeyCode.A;
	public KeyCode right = KeyCode.D;
	public KeyCode back = KeyCode.S;
	public KeyCode jump = KeyCode.Space;
	public KeyCode crouch = KeyCode.LeftControl;
	public KeyCode reload = KeyCode.R;
	public KeyCode use = KeyCode.F;
	public KeyCode tap = KeyCode.T;
	public KeyCode toggleSpeed = KeyCode.G;
	public KeyCode LeanLeft = KeyCode.Q;
	public KeyCode LeanRight = KeyCode.E;
	public KeyCode Melee = KeyCode.F;
	public KeyCode Pause = KeyCode.Escape;
	public KeyCode Slide = KeyCode.LeftShift;
	public KeyCode Shoot = KeyCode.Mouse0;
	public KeyCode Dodge = KeyCode.Mouse1;
	public KeyCode weapon1 = KeyCode.Alpha1;
	public KeyCode weapon2 = KeyCode.Alpha2;
	public KeyCode weapon3 = KeyCode.Alpha3;
	public KeyCode weapon4 = KeyCode.Alpha4;
	public KeyCode weapon5 = KeyCode.Alpha5;
	public KeyCode weapon6 = KeyCode.Alpha6;
	public KeyCode weapon7 = KeyCode.Alpha7;
	public KeyCode weapon8 = KeyCode.Alpha8;
	public KeyCode weapon9 = KeyCode.Alpha9;
	public KeyCode weapon0 = KeyCode.Alpha0;
	//new Keys for binding
	private KeyCode menuforward = KeyCode.W;
	private KeyCode menuleft = KeyCode.A;
	private KeyCode menuright = KeyCode.D;
	private KeyCode menuback = KeyCode.S;
	private KeyCode menujump = KeyCode.Space;
	private KeyCode menucrouch = KeyCode.LeftControl;
	private KeyCode menureload = KeyCode.R;
	private KeyCode menuuse = KeyCode.F;
	private KeyCode menuTap = KeyCode.T;
	private KeyCode menuMelee = KeyCode.LeftShift;
	private KeyCode menuLeanL = KeyCode.Q;
	private KeyCode menuLeanR = KeyCode.E;
	private KeyCode menuPause = KeyCode.Escape;
	private KeyCode menuShoot = KeyCode.Mouse0;
	private KeyCode menuDodge = KeyCode.Mouse1;
	private KeyCode menuweapon1 = KeyCode.Alpha1;
	private KeyCode menuweapon2 = KeyCode.Alpha2;
	private KeyCode menuweapon3 = KeyCode.Alpha3;
	private KeyCode menuweapon4 = KeyCode.Alpha4;
	private KeyCode menuweapon5 = KeyCode.Alpha5;
	private KeyCode menuweapon6 = KeyCode.Alpha6;
	
	
	
	
	void Start()
	{
		// loadDelay counts down by Time.deltaTime, which is 0 while timeScale is 0; resetting it
		// to 1 keeps the load screen countdown running.
		Time.timeScale = 1f;

		// Frees the cursor so the IMGUI buttons can be clicked.
		Screen.lockCursor = false;
		
		//setting stuff
		if(PlayerPrefs.GetInt("SetGraphics", 0) == 1)
		{
			// Runs only after ApplyGraphics has saved once, so the first launch keeps the field
			// defaults. ApplyGraphics below pushes the values into QualitySettings and saves them
			// again.
			textres = PlayerPrefs.GetInt("TextureRes", 0);
			antialiasing = PlayerPrefs.GetInt("AntiAliasing", 0);
			vsync = PlayerPrefs.GetInt("VSync", 0);
			aniso = PlayerPrefs.GetInt("Aniso", 0);
			tileColPrim = PlayerPrefs.GetInt("TileColorPrimary", 0);
			tileColSec = PlayerPrefs.GetInt("TileColorSecondary", 0);
			ApplyGraphics();
		}
		if(PlayerPrefs.GetInt("SetGameplay", 0) == 1)
		{
			// The 0 defaults here only matter if a key is missing while SetGameplay is 1.
			dialogue = PlayerPrefs.GetInt("Dialogue", 0);
			fov = PlayerPrefs.GetFloat("FOV", 0);
			sensitivity = PlayerPrefs.GetFloat("Sensitivity", 0);
			ApplyGameplay();
		}
		if(PlayerPrefs.GetInt("SetSound", 0) == 1)
		{
			// ApplySound then sets the music volume and the listener volume from these values.
			musicvol = PlayerPrefs.GetFloat("MusicVol", 0);
			soundvol = PlayerPrefs.GetFloat("SoundVol", 0);
			mute = PlayerPrefs.GetInt("Mute");
			ApplySound();
		}
		if(PlayerPrefs.GetInt("SetKeys", 0) == 1)
		{
			// Order matters: the prefs fill the public keys, these are copied into the menu*
			// fields, and ApplyKeybinds copies them back and re-saves. Both sets then agree.
			SetKeybindsToPrefs();
			SetKeybindsToCurrentSettings();
			ApplyKeybinds();
		}
	}
	
	void Update()
	{		
		if(isPreLoad == true)
		{
			// Uses real time, so the 2-second wait and the fade steps do not depend on timeScale.
			if(Time.realtimeSinceStartup - startLoadTime > 2f)
			{
				Application.LoadLevel(levelToLoad);
			}
			else if(LoopMusic.volume > 0f && Time.realtimeSinceStartup - lastVolChange > .03 && LoopMusic.volume > 0f)
			{
				// Each step lowers the fade by 0.018, so about 56 steps (roughly 1.7 s at 0.03 s
				// apart) reach zero. With musicvol 0.6, the volume goes 0.33, then about 0.32
				// after one step, and about 0.27 after ten. The load at 2 s usually comes after
				// the fade ends.
				musicFade -= .018f;
				LoopMusic.volume = musicvol * baseVol * musicFade;
				lastVolChange = Time.realtimeSinceStartup;
				// musicFade can go slightly below 0 on the last step, which would make the product
				// negative, so it is clamped here.
				if(LoopMusic.volume < 0f)
					LoopMusic.volume = 0f;
			}
		}
		
		//loadScreen
		loadDelay -= 1 * Time.deltaTime;
		
		///ESC menu references
		if(Input.GetKeyDown(Pause))
		{
			// Pressing Pause also cancels a rebind in progress; OnGUI never binds Escape.
			isBindingKeys = false;
			// From level select, options, quit, tutorials, new game or credits, Pause goes to the
			// main page. From graphics, gameplay, sound or keybinds (4 to 7), it goes back to
			// options. On the main page it does nothing.
			if(menu == 2 || menu == 3 || menu == 8 || menu == 9 || menu == 10 || menu == 11)
			{
				menu = 1;
			}
			else if(menu != 1 && menu != 2 && menu != 3)
			{
				menu = 3;
			}
		}
		// The Shoot key (Mouse0 unless rebound) closes the credits page.
		if(Input.GetKeyDown(Shoot) && menu == 11)
		{
			menu = 1;
		}
	}
	
	void OnGUI()
	{
		// GUI.color is set at the top of every OnGUI call, so a page that changes it, such as
		// level select setting white, only tints itself.
		Color menuColor = new Color(0.1f, 1, 1, 1);
		GUI.color =  menuColor;
		
		GUI.skin = menuStyle;
		GUI.color = menuColor;
		
		float width = Screen.width;
		float height = Screen.height;
		
		// During loading, only the stretched LoadScreen texture is drawn, which hides every
		// button. StartLoad sets this for 10 s, so it still covers the screen when the scene
		// changes at 2 s.
		if(loadDelay > 0)
		{
			GUI.DrawTexture(new Rect (0, 0,Screen.width,Screen.height), LoadScreen, ScaleMode.StretchToFill, false);
		}
		else
		{
			GUI.DrawTexture (new Rect (width * .8f, height * .9f, width * .1f, width * .1f/2), Version, ScaleMode.StretchToFill, true);
			//Menus///////////////////////////////////////////////////////
			
			if(menu == 1)
			{
				// Shows the title object whenever the main page is drawn.
				title.GetComponent<Renderer>().enabled = true;
				
				if(GUI.Button(box2, "New Game"))
				{
					menu = 10;
				}
				if(GUI.Button(box3, "Level Select"))
				{
					menu = 2;
				}
				if(GUI.Button(box4, "Tutorial"))
				{
					menu = 9;
				}
				if(GUI.Button(box5, "Options"))
				{
					menu = 3;
				}
				if(GUI.Button(box6, "Credits"))
				{
					menu = 11;
				}
				if(GUI.Button(box7, "Quit Game"))
				{
					menu = 8;
				}
			}
			//Level Select//////////////////////////////////////////////
			else if (menu == 2)
			{
				GUI.color = Color.white;
				
				// Highest level reached; a missing key reads as 0, so Level 1 always shows. Level
				// N appears once LatestLevel is at least N-1. Levels 1 to 5 use the left column
				// and 6 to 10 the centre column.
				int LevelProgress = PlayerPrefs.GetInt("LatestLevel");
				if(LevelProgress >= 0)
				{
					if(GUI.Button(box1l, "Level 1"))
					{
						// StartWords is set to 1 before each scene load from this menu, including
						// tutorials and New Game.
						PlayerPrefs.SetInt("StartWords",1);
						loadDelay = 10;
						StartLoad("Level1");
					}
				}
				if(LevelProgress >= 1)
				{
					if(GUI.Button(box2l, "Level 2"))
					{
						PlayerPrefs.SetInt("StartWords",1);
						loadDelay = 10;
						StartLoad("Level2");
					}
				}

				if(LevelProgress >= 2)
				{
					if(GUI.Button(box3l, "Level 3"))
					{
						loadDelay = 10;
						PlayerPrefs.SetInt("StartWords",1);
						StartLoad("Level3");
					}
				}
				if(LevelProgress >= 3)
				{
					if(GUI.Button(box4l, "Level 4"))
					{
						loadDelay = 10;
						PlayerPrefs.SetInt("StartWords",1);
						StartLoad("Level4");
					}
				}
				if(LevelProgress >= 4)
				{
					if(GUI.Button(box5l, "Level 5"))
					{
						loadDelay = 10;
						PlayerPrefs.SetInt("StartWords",1);
						StartLoad("Level5");
					}
				}
				if(LevelProgress >= 5)
				{
					if(GUI.Button(box1, "Level 6"))
					{
						loadDelay = 10;
						PlayerPrefs.SetInt("StartWords",1);
						StartLoad("Level6");
					}
				}
				if(LevelProgress >= 6)
				{
					if(GUI.Button(box2, "Level 7"))
					{
						// When progress is already past level 7, replaying it resets the AtWraith1
						// pref to 0. Levels 8 and 9 do the same with AtWraith2 and AtWraith3.
						if(LevelProgress > 6)
						{
							PlayerPrefs.SetInt("AtWraith1",0);
						}
						loadDelay = 10;
						PlayerPrefs.SetInt("StartWords",1);
						StartLoad("Level7");
					}
				}
				if(LevelProgress >= 7)
				{
					if(GUI.Button(box3, "Level 8"))
					{
						if(LevelProgress > 7)
						{
							PlayerPrefs.SetInt("AtWraith2",0);
						}
						loadDelay = 10;
						PlayerPrefs.SetInt("StartWords",1);
						StartLoad("Level8");
					}
				}
				if(LevelProgress >= 8)
				{
					if(GUI.Button(box4, "Level 9"))
					{
						if(LevelProgress > 8)
						{
							PlayerPrefs.SetInt("AtWraith3",0);
						}
						loadDelay = 10;
						PlayerPrefs.SetInt("StartWords",1);
						StartLoad("Level9");
					}
				}
				
				if(LevelProgress >=9)
				{
					if(GUI.Button(box5, "Level 10"))
					{
						PlayerPrefs.SetInt("StartWords",1);
						loadDelay = 10;
						// The tenth button loads the scene named "Boss".
						StartLoad("Boss");
					}
				}
				
				
				// Return sits in the row after Level 10, so the layout needs both columns filled
				// down to box5.
				if(GUI.Button(box6, "Return"))
				{
					menu = 1;
				}
				
			}
			
			//tutlevelse reference/////////////////////////////////////////////////////
			if(menu == 9)
			{
				// Each button loads one tutorial scene through the same StartLoad path as the
				// levels; the labels differ from the scene names.
				if(GUI.Button(box1, "Movement"))
				{
					loadDelay = 10;
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("Movement");
				}
				if(GUI.Button(box2, "Basic Sneaking"))
				{
					loadDelay = 10;
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("Simple Sneak");
				}
				if(GUI.Button(box3, "Sneaking"))
				{
					loadDelay = 10;
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("Harder Sneak");
				}
				if(GUI.Button(box4, "Takedowns"))
				{
					loadDelay = 10;
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("Knockout");
				}
				if(GUI.Button(box5, "Shooting"))
				{
					loadDelay = 10;
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("Shooting");
				}
				if(GUI.Button(box6, "Important Stuff"))
				{
					loadDelay = 10;
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("Bathroom");
				}
				
				if(GUI.Button(box7, "Return"))
				{
					menu = 1;
				}
			}
			
			//options reference///////////////////////////////////////////
			if(menu == 3)
			{
				// Each Set...ToCurrentSettings call reloads the working values before its page
				// opens. Changes left unapplied on a previous visit are therefore discarded.
				if(GUI.Button(box3, "Keybinds"))
				{
					SetKeybindsToCurrentSettings();
					menu = 7;
				}
				if(GUI.Button(box4, "Graphics"))
				{
					SetGraphicsVarToCurrentSettings();
					menu = 4;
				}
				if(GUI.Button(box5, "Gameplay"))
				{
					SetGameplayVarToCurrentSettings();
					menu = 5;
				}
				if(GUI.Button(box6, "Sound"))
				{
					SetSoundVarToCurrentSettings();
					menu = 6;
				}
				if(GUI.Button(box7, "Return"))
				{
					menu = 1;
				}
			}
			
			//graphics menu/////////////////////////////////////
			if(menu == 4)
			{
				// The graphics page uses a smaller button font on the shared skin and sets 38 back
				// at the end of the block, so other pages keep the larger size.
				menuStyle.button.fontSize = 28;
				// Each setting is a single button that shows the current state; clicking it moves
				// to the next value. Nothing takes effect until Apply.
				if(textres == 0)
				{
					if(GUI.Button(box0, "Texture Resolution Full"))
					{
						textres = 1;
					}
				}
				if(textres == 1)
				{
					if(GUI.Button(box0, "Texture Resolution 1/2"))
					{
						textres = 2;
					}
				}
				if(textres == 2)
				{
					if(GUI.Button(box0, "Texture Resolution 1/4"))
					{
						textres = 0;
					}
				}
				if(antialiasing == 0)
				{
					if(GUI.Button(box1, "AntiAliasing Off"))
					{
						antialiasing = 2;
					}
				}
				if(antialiasing == 2)
				{
					if(GUI.Button(box1, "AntiAliasing x2"))
					{
						antialiasing = 4;
					}
				}
				if(antialiasing == 4)
				{
					if(GUI.Button(box1, "AntiAliasing x4"))
					{
						antialiasing = 8;
					}
				}
				if(antialiasing == 8)
				{
					if(GUI.Button(box1, "AntiAliasing x8"))
					{
						antialiasing = 0;
					}
				}
				if(vsync == 1)
				{
					if(GUI.Button(box2, "VSync On"))
					{
						vsync = 0;
					}
				}
				if(vsync == 0)
				{
					if(GUI.Button(box2, "VSync Off"))
					{
						vsync = 1;
					}
				}
				if(aniso == 1)
				{
					if(GUI.Button(box3, "Anisotropic Filtering On"))
					{
						aniso = 0;
					}
				}
				if(aniso == 0)
				{
					if(GUI.Button(box3, "Anisotropic Filtering Off"))
					{
						aniso = 1;
					}
				}
				
				if(GUI.Button(box4, "Primary Color: "+ColorName[tileColPrim]))
				{
					// Wraps after 6: a click at 6 goes back to 0, keeping the index inside the
					// seven ColorName entries used.
					if(tileColPrim < 6)
					{
						tileColPrim++;
					}
					else
					{
						tileColPrim = 0;
					}
				}
				if(GUI.Button(box5, "Secondary Color: "+ColorName[tileColSec]))
				{
					if(tileColSec < 6)
					{
						tileColSec++;
					}
					else
					{
						tileColSec = 0;
					}
				}
				
				// Apply pushes and saves the graphics settings, then returns to options; Return
				// leaves the working values unsaved.
				if(GUI.Button(box6, "Apply"))
				{
					ApplyGraphics();
					menu = 3;
				}
				if(GUI.Button(box7, "Return"))
				{
					menu = 3;
				}
				menuStyle.button.fontSize = 38;
				
			}
			//gameplay menu///////////////////////////////////
			if(menu == 5)
			{
				// Field of view slider from 1 to 179 and sensitivity from 1 to 1000. The labels
				// beside each slider show the raw float.
				fov = GUI.HorizontalSlider(box3, fov, 1, 179);
				GUI.Label(new Rect(Screen.width * .25f, box3.y, Screen.width * .1f, box3.height), "Field of View" );
				GUI.Label(new Rect(Screen.width * .66f, box3.y, Screen.width * .1f, box3.height), ""+ fov);
				
				sensitivity = GUI.HorizontalSlider(box4, sensitivity, 1, 1000);
				GUI.Label(new Rect(Screen.width * .225f, box4.y, Screen.width * .15f, box4.height), "Mouse Sensitivity");
				GUI.Label(new Rect(Screen.width * .66f, box4.y, Screen.width * .1f, box4.height), ""+ sensitivity);
				
				if(dialogue == 1)
				{
					if(GUI.Button(box5, "Dialogue On"))
					{
						dialogue = 0;
					}
				}
				
				else if(dialogue == 0)
				{
					if(GUI.Button(box5, "Dialogue Off"))
					{
						dialogue = 1;
					}
				}
				
				// ApplyGameplay only writes these values to PlayerPrefs.
				if(GUI.Button(box6, "Apply"))
				{
					ApplyGameplay();
					menu = 3;
				}
				if(GUI.Button(box7, "Return"))
				{
					menu = 3;
				}
				
			}
			//sound menu///////////////////////////////
			if(menu == 6)
			{
				// Both volumes range from 0 to 1. Only musicvol takes effect here (through
				// ApplySound); soundvol is saved.
				musicvol = GUI.HorizontalSlider(box3, musicvol, 0, 1);
				GUI.Label(new Rect(Screen.width * .24f, box3.y, Screen.width * .12f, box3.height), "Music" );
				GUI.Label(new Rect(Screen.width * .66f, box3.y, Screen.width * .14f, box3.height), ""+ musicvol);
				
				soundvol = GUI.HorizontalSlider(box4, soundvol, 0, 1);
				GUI.Label(new Rect(Screen.width * .24f, box4.y, Screen.width * .12f, box4.height), "Sound Effects" );
				GUI.Label(new Rect(Screen.width * .66f, box4.y, Screen.width * .14f, box4.height), ""+ soundvol);
				
				
				
				// The label shows the current state: mute 1 reads "Unmuted", and clicking switches
				// to 0, "Muted".
				if(mute == 1)
				{
					if(GUI.Button(box5, "Unmuted"))
					{
						mute = 0;
					}
				}
				
				if(mute == 0)
				{
					if(GUI.Button(box5, "Muted"))
					{
						mute = 1;
					}
				}
				if(GUI.Button(box6, "Apply"))
				{
					ApplySound();
					menu = 3;
				}
				if(GUI.Button(box7, "Return"))
				{
					menu = 3;
				}
				
			}
			
			//Keybinds///////////////////////////////////////////
			if(menu == 7)
			{
				// Twenty bind buttons spread over three columns. Each records which slot to rebind
				// in KeyToBeBound and switches to capture mode.
				if(isBindingKeys == false)
				{
					if(GUI.Button(box0l, "Forward- "+ menuforward.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 0;
					}
					if(GUI.Button(box1l, "BackWard- "+menuback.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 1;
					}
					if(GUI.Button(box2l, "Right- "+menuright.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 2;
					}
					if(GUI.Button(box3l, "Left- "+menuleft.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 3;
					}
					if(GUI.Button(box4l, "Jump- "+menujump.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 4;
					}
					if(GUI.Button(box5l, "Crouch- "+menucrouch.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 5;
					}
					if(GUI.Button(box6l, "Reload- "+menureload.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 6;
					}
					if(GUI.Button(box5r, "Use/Pickup- "+menuuse.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 7;
					}
					
					if(GUI.Button(box0, "Tap- "+menuTap.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 8;
					}
					if(GUI.Button(box1, "Kick- "+ menuMelee.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 9;
					}
					if(GUI.Button(box2, "Lean Left- "+ menuLeanL.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 10;
					}
					if(GUI.Button(box3, "Lean Right- "+ menuLeanR.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 11;
					}
					if(GUI.Button(box4, "Fire- "+ menuShoot.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 12;
					}
					if(GUI.Button(box5, "Weapon 1- "+ menuweapon1.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 13;
					}
					if(GUI.Button(box6, "Weapon 2- "+ menuweapon2.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 14;
					}
					// Return leaves without applying; the menu* copies are reset from the live
					// keys the next time options opens this page.
					if(GUI.Button(box7, "Return"))
					{
						menu = 3;
					}
					
					if(GUI.Button(box0r, "Weapon 3- "+ menuweapon3.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 15;
					}
					if(GUI.Button(box1r, "Weapon 4- "+ menuweapon4.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 16;
					}
					if(GUI.Button(box2r, "Weapon 5- "+ menuweapon5.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 17;
					}
					if(GUI.Button(box3r, "Weapon 6- "+ menuweapon6.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 18;
					}
					if(GUI.Button(box4r, "Dodge- "+ menuDodge.ToString()))
					{
						isBindingKeys = true;
						KeyToBeBound = 19;
					}
					
					// Only this button makes the new bindings live and saves them.
					if(GUI.Button(box7r, "Apply Keybinds"))
					{
						ApplyKeybinds();
						menu = 3;
					}
						
					
				}
				else
				{
					// Capture mode: Input.anyKeyDown alone is not enough. The current IMGUI event
					// must also be a key or mouse event, so that its keyCode or button can be
					// read.
					if(Input.anyKeyDown)
					{
						if(Event.current.isKey || Event.current.isMouse)
						{
							// Escape is never bound here, so Pause stays free to cancel through
							// Update.
							if(Event.current.keyCode != KeyCode.Escape)
							{
								if(Event.current.isKey)
								{
									BindKey( KeyToBeBound, Event.current.keyCode);
								}
								else if (Event.current.isMouse)
								{
									KeyCode buttonKey = KeyCode.Mouse0;
									
									// The IMGUI button index maps to Mouse0 to Mouse5. Any other
									// index keeps the starting value Mouse0.
									switch (Event.current.button)
									{
									case 0:
										buttonKey = KeyCode.Mouse0;
										break;
									case 1:
										buttonKey = KeyCode.Mouse1;
										break;
									case 2:
										buttonKey = KeyCode.Mouse2;
										break;
									case 3:
										buttonKey = KeyCode.Mouse3;
										break;
									case 4:
										buttonKey = KeyCode.Mouse4;
										break;
									case 5:
										buttonKey = KeyCode.Mouse5;
										break;
									}
									BindKey(KeyToBeBound, buttonKey);
								}
							}
						}
					}
					// Switches to the bindBox skin just for the prompt and back to menuStyle, so
					// the buttons on later pages keep their style.
					GUI.skin = bindBox;
					GUI.Box(box3, "Press Any Key");
					GUI.skin = menuStyle;
				}
					
				
				
			}
			
			//quit menu////
			if(menu == 8)
			{
				// Yes calls Application.Quit; No goes back to the main page.
				GUI.Box(box3, "Are You Sure?");
				if(GUI.Button(box4, "Yes"))
				{
					Application.Quit();
				}
				
				if(GUI.Button(box5, "No"))
				{
					menu = 1;
				}
				
			}
			
			//new game
			if(menu==10)
			{
					GUI.Box(box3, "Play Tutorial?");
					if(GUI.Button(box4, "Yes"))
					{
					// Yes starts at the "Movement" tutorial scene and No at "PreLevel1"; both go
					// through StartLoad and its fade.
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("Movement");
					}
					
					if(GUI.Button(box5, "No"))
					{
					PlayerPrefs.SetInt("StartWords",1);
					StartLoad("PreLevel1");
					}
					
			}
			
			if(menu ==11)
			{
				// Credits cover the whole screen; the buttons for this page are the Shoot and
				// Pause keys handled in Update.
				GUI.DrawTexture( new Rect(0,0,Screen.width, Screen.height ),Credits, ScaleMode.StretchToFill);
			}
		}
		
	}///GUI
	
	//saving settingsfunctions/////////////////////////////////////////
	private void ApplyGraphics()
	{
		// Pushes the graphics values into QualitySettings and mirrors each one in PlayerPrefs. It
		// then sets SetGraphics so Start reloads them, and calls Save so they are written at once.
		QualitySettings.masterTextureLimit = textres;
		PlayerPrefs.SetInt("TextureRes", textres);
		
		QualitySettings.antiAliasing = antialiasing;
		PlayerPrefs.SetInt("AntiAliasing", antialiasing);
		
		// Only 0 and 1 are handled. Any other vsync value, such as a vSyncCount of 2 read back
		// from QualitySettings, leaves vSyncCount and the VSync pref unchanged.
		if(vsync == 1)
		{ 
			QualitySettings.vSyncCount = 1; 
			PlayerPrefs.SetInt("VSync", 1);
		}
		else if(vsync == 0)
		{
			QualitySettings.vSyncCount = 0;
			PlayerPrefs.SetInt("VSync", 0);
			
		}
		// Only the flags 1 and 0 are handled, matching the two states the button offers.
		if(aniso == 1)
		{ 
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable; 
			PlayerPrefs.SetInt("Aniso", 1);
		}
		else if(aniso == 0)
		{
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
			PlayerPrefs.SetInt("Aniso", 0);
		}
		
		PlayerPrefs.SetInt("TileColorPrimary", tileColPrim);
		PlayerPrefs.SetInt("TileColorSecondary", tileColSec);
		
		// This flag is what Start and SetGraphicsVarToCurrentSettings check before trusting the
		// stored values.
		PlayerPrefs.SetInt("SetGraphics", 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Fills the page's working values before the graphics page opens. Once graphics have been
	/// saved, it reads the live QualitySettings rather than the prefs, and the tile colours from
	/// prefs.
	/// </summary>
	private void SetGraphicsVarToCurrentSettings ()
	{
		if(PlayerPrefs.GetInt("SetGraphics", 0) == 1)
		{
			textres = QualitySettings.masterTextureLimit;
			antialiasing = QualitySettings.antiAliasing;
			vsync = QualitySettings.vSyncCount;
			// Enable and ForceEnable both count as on. Any other mode leaves aniso as it was.
			if(QualitySettings.anisotropicFiltering == AnisotropicFiltering.Enable || QualitySettings.anisotropicFiltering == AnisotropicFiltering.ForceEnable)
			{
				aniso = 1;
			}
			else if(QualitySettings.anisotropicFiltering == AnisotropicFiltering.Disable)
			{
				aniso = 0;
			}
			tileColPrim = PlayerPrefs.GetInt("TileColorPrimary", 0);
			tileColSec = PlayerPrefs.GetInt("TileColorSecondary", 0);
		}
		else
		{
			// Defaults used before anything has been saved. The secondary colour starts at 6 here,
			// not the field default of 0.
			textres = 0;
			antialiasing = 2;
			vsync = 1;
			aniso = 1;
			tileColPrim = 0;
			tileColSec = 6;
		}
	}
	
	
	/// <summary>
	/// Saves field of view, sensitivity and dialogue, and marks the group as set so Start and the
	/// page load them next time.
	/// </summary>
	private void ApplyGameplay()
	{
		PlayerPrefs.SetInt("Dialogue", dialogue);
		PlayerPrefs.SetFloat("FOV", fov);
		PlayerPrefs.SetFloat("Sensitivity",  sensitivity);
		
		PlayerPrefs.SetInt("SetGameplay", 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Loads the saved gameplay values when SetGameplay is 1; otherwise it sets the defaults 1, 70
	/// and 400.
	/// </summary>
	private void SetGameplayVarToCurrentSettings()
	{
		if(PlayerPrefs.GetInt("SetGameplay", 0) == 1)
		{
			dialogue = PlayerPrefs.GetInt("Dialogue", 0);
			fov = PlayerPrefs.GetFloat("FOV", 0);
			sensitivity = PlayerPrefs.GetFloat("Sensitivity", 0);
		}
		else
		{
			dialogue = 1;
			fov = 70;
			sensitivity = 400;
		}
	}
	
	/// <summary>
	/// Sets the music volume to musicvol * baseVol (for example, 0.5 gives 0.275), sets the global
	/// listener volume from mute, then saves all three values with the SetSound flag.
	/// </summary>
	private void ApplySound()
	{
		LoopMusic.volume = musicvol * baseVol;
		
		// The AudioListener volume is global, so mute 0 silences music and every other sound.
		if(mute == 1)
		{	
			AudioListener.volume = 1;
		}
		else if(mute == 0)
		{
			AudioListener.volume = 0;
		}
		
		PlayerPrefs.SetFloat("MusicVol", musicvol);
		PlayerPrefs.SetFloat("SoundVol", soundvol);
		PlayerPrefs.SetInt("Mute", mute);
		
		PlayerPrefs.SetInt("SetSound", 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Loads saved sound values when SetSound is 1. Otherwise it uses the defaults: 0.6 music, 0.7
	/// effects, and mute 1, which means sound on.
	/// </summary>
	private void SetSoundVarToCurrentSettings()
	{
		if(PlayerPrefs.GetInt("SetSound", 0) == 1)
		{
			musicvol = PlayerPrefs.GetFloat("MusicVol", 0);
			soundvol = PlayerPrefs.GetFloat("SoundVol", 0);
			mute = PlayerPrefs.GetInt("Mute", 0);
		}
		else
		{
			musicvol= .6f;
			soundvol = .7f;
			mute = 1;
		}
		
	}
	
	/// <summary>
	/// Stores newKey in the working copy for slot keyToBind, using the same 0 to 19 numbering as
	/// the keybinds buttons. An index outside that range changes nothing.
	/// </summary>
	private void BindKey(int keyToBind, KeyCode newKey)
	{
		if(keyToBind == 0)
		{
			menuforward = newKey;
		}
		else if(keyToBind == 1)
		{
			menuback = newKey;
		}
		else if(keyToBind == 2)
		{
			menuright = newKey;
		}
		else if(keyToBind == 3)
		{
			menuleft = newKey;
		}
		else if(keyToBind == 4)
		{
			menujump = newKey;
		}
		else if(keyToBind == 5)
		{
			menucrouch = newKey;
		}
		else if(keyToBind == 6)
		{
			menureload = newKey;
		}
		else if(keyToBind == 7)
		{
			menuuse = newKey;
		}
		else if(keyToBind == 8)
		{
			menuTap = newKey;
		}
		else if(keyToBind == 9)
		{
			menuMelee = newKey;
		}
		else if(keyToBind == 10)
		{
			menuLeanL = newKey;
		}
		else if(keyToBind == 11)
		{
			menuLeanR = newKey;
		}
		else if(keyToBind == 12)
		{
			menuShoot = newKey;
		}
		else if(keyToBind == 13)
		{
			menuweapon1 = newKey;
		}
		else if(keyToBind == 14)
		{
			menuweapon2 = newKey;
		}
		else if(keyToBind == 15)
		{
			menuweapon3 = newKey;
		}
		else if(keyToBind == 16)
		{
			menuweapon4 = newKey;
		}
		else if(keyToBind == 17)
		{
			menuweapon5 = newKey;
		}
		else if(keyToBind == 18)
		{
			menuweapon6 = newKey;
		}
		else if(keyToBind == 19)
		{
			menuDodge = newKey;
		}
		// Cleared for every call, so each captured press rebinds exactly one slot and the page
		// shows its buttons again.
		isBindingKeys = false;
	}
	
	/// <summary>
	/// Copies all 20 working bindings into the public fields, then saves each under its own pref
	/// key by enum name.
	/// </summary>
	private void ApplyKeybinds()
	{
		forward = menuforward;
		back = menuback;
		right = menuright;
		left = menuleft;
		jump = menujump;
		crouch = menucrouch;
		reload = menureload;
		use = menuuse;
		tap = menuTap;
		Melee = menuMelee;
		LeanLeft = menuLeanL;
		LeanRight = menuLeanR;
		Shoot = menuShoot;
		weapon1 = menuweapon1;
		weapon2 = menuweapon2;
		weapon3 = menuweapon3;
		weapon4 = menuweapon4;
		weapon5 = menuweapon5;
		weapon6 = menuweapon6;
		Dodge = menuDodge;
		
		// Saved as names, such as "LeftControl", not numbers; SetKeybindsToPrefs parses them back
		// with Enum.Parse.
		PlayerPrefs.SetString("forward", forward.ToString());
		PlayerPrefs.SetString("back", back.ToString());
		PlayerPrefs.SetString("right", right.ToString());
		PlayerPrefs.SetString("left", left.ToString());
		PlayerPrefs.SetString("jump", jump.ToString());
		PlayerPrefs.SetString("crouch", crouch.ToString());
		PlayerPrefs.SetString("reload", reload.ToString());
		PlayerPrefs.SetString("use", use.ToString());
		PlayerPrefs.SetString("tap", tap.ToString());
		PlayerPrefs.SetString("Melee", Melee.ToString());
		PlayerPrefs.SetString("LeanL", LeanLeft.ToString());
		PlayerPrefs.SetString("LeanR", LeanRight.ToString());
		PlayerPrefs.SetString("Shoot", Shoot.ToString());
		PlayerPrefs.SetString("weapon1", weapon1.ToString());
		PlayerPrefs.SetString("weapon2", weapon2.ToString());
		PlayerPrefs.SetString("weapon3", weapon3.ToString());
		PlayerPrefs.SetString("weapon4", weapon4.ToString());
		PlayerPrefs.SetString("weapon5", weapon5.ToString());
		PlayerPrefs.SetString("weapon6", weapon6.ToString());
		PlayerPrefs.SetString("Dodge", Dodge.ToString());
		
		// Start only restores bindings once this flag is 1, so the prefs read there were written
		// by this method.
		PlayerPrefs.SetInt("SetKeys", 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Restores the public bindings from their saved names. Enum.Parse throws if a stored string is
	/// not a KeyCode member name. The keys read here are the same 20 that ApplyKeybinds writes.
	/// </summary>
	private void SetKeybindsToPrefs()
	{
		forward = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("forward"));
		back = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("back"));
		right = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("right"));
		left = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("left"));
		jump = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("jump"));
		crouch = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("crouch"));
		reload = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("reload"));
		use = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("use"));
		tap= (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("tap"));
		Melee = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("Melee"));
		LeanLeft = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("LeanL"));
		LeanRight = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("LeanR"));
		Shoot = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("Shoot"));
		Dodge = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("Dodge"));
		weapon1 = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("weapon1"));
		weapon2 = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("weapon2"));
		weapon3 = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("weapon3"));
		weapon4 = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("weapon4"));
		weapon5 = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("weapon5"));
		weapon6 = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("weapon6"));
		weapon6 = (KeyCode)System.Enum.Parse( typeof(KeyCode), PlayerPrefs.GetString("weapon6"));

	}
	
	/// <summary>
	/// Copies the live bindings into the working copies. It runs before the keybinds page opens, so
	/// the page starts from what is actually in use.
	/// </summary>
	private void SetKeybindsToCurrentSettings()
	{
		menuforward = forward;
		menuback = back;
		menuright = right;
		menuleft = left;
		menujump = jump;
		menucrouch = crouch;
		menureload = reload;
		menuuse = use;
		menuTap = tap;
		menuMelee = Melee;
		menuLeanL = LeanLeft;
		menuLeanR = LeanRight;
		menuShoot = Shoot;
		menuweapon1 = weapon1;
		menuweapon2 = weapon2;
		menuweapon3 = weapon3;
		menuweapon4 = weapon4;
		menuweapon5 = weapon5;
		menuweapon6 = weapon6;
		menuDodge = Dodge;
	}
	
	/// <summary>
	/// Starts a scene change. It covers the screen for 10 s of scaled time, starts the music fade
	/// from full, and records the real start time; Update loads the scene once 2 s have passed.
	/// </summary>
	private void StartLoad(string LevelToLoad)
	{
		loadDelay = 10;
		
		isPreLoad = true;
		
		// Resetting the fade to 1 makes the music start each fade at its full applied volume.
		musicFade = 1;
		
		levelToLoad = LevelToLoad;
		// Real time, matching the realtimeSinceStartup check in Update.
		startLoadTime = Time.realtimeSinceStartup;
	}
}
