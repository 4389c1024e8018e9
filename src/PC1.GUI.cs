/*
 * Loads key bindings from PlayerPrefs, copies them into the menu's editable set, starts a level
 * load, and draws the in-game HUD from OnGUI. SetKeybindsToPrefs fills the live KeyCode fields,
 * and SetKeybindsToCurrentSettings then copies those into the menu* fields. StartLoad sets
 * loadDelay to 10, and OnGUI skips its HUD and input block until something else brings loadDelay
 * down to zero or below. OnGUI also shares timer and size fields (barSize, aHitTimer,
 * HeadshotTimer, MessageTimer) that other code sets and that it counts down here, and it captures
 * the next key or mouse press while a rebind is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class PC1 : MonoBehaviour
{
	/// <summary>
	/// Values start at 1, so the default value of this enum, 0, matches neither member.
	/// </summary>
	public enum RotationAxis 
	{
		MouseX = 1,
		MouseY = 2
	}
	
	/// <summary>
	/// Each stored string must be a KeyCode member name. The first group has no fallback, so
	/// Enum.Parse throws on a missing entry, which PlayerPrefs returns as an empty string. Those
	/// keys must already be saved before this runs.
	/// </summary>
	public void SetKeybindsToPrefs()
	{
		//reload keybind prefs
		forward = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("forward"));
		back = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("back"));
		right = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("right"));
		left = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("left"));

		jump = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("jump"));
		crouch = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("crouch"));
		reload = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("reload"));
		use = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("use"));
		tap = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("tap"));

		Melee = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Melee"));
		LeanLeft = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("LeanL"));
		LeanRight = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("LeanR"));
		Shoot = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Shoot"));
		Dodge = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Dodge"));
		
		weapon1 = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("weapon1"));
		weapon2 =  (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("weapon2"));
		weapon3 =  (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("weapon3"));
		weapon4 =  (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("weapon4"));
		weapon5 =  (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("weapon5"));
		weapon6 =  (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("weapon6"));

		// A missing key reads back as an empty string. In that case the field's current value is
		// saved as the default; for example, a toggleSpeed of LeftShift is stored as "LeftShift".
		// Otherwise the stored name replaces the field, and the same pattern repeats for the next
		// four keys.
		if(PlayerPrefs.GetString("toggleSpeed") == System.String.Empty)
		{
			PlayerPrefs.SetString("toggleSpeed", toggleSpeed.ToString());
		}
		else
		{
			toggleSpeed = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("toggleSpeed"));
		}

		if(PlayerPrefs.GetString("Holler") == System.String.Empty)
		{
			PlayerPrefs.SetString("Holler", Holler.ToString());
		}
		else
		{
			Holler = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Holler"));
		}
		if(PlayerPrefs.GetString("NextWheel") == System.String.Empty)
		{
			PlayerPrefs.SetString("NextWheel", NextWheel.ToString());
		}
		else
		{
			NextWheel = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("NextWheel"));
		}
		if(PlayerPrefs.GetString("PreviousWheel") == System.String.Empty)
		{
			PlayerPrefs.SetString("PreviousWheel", PreviousWheel.ToString());
		}
		else
		{
			PreviousWheel = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("PreviousWheel"));
		}
		if(PlayerPrefs.GetString("Drop") == System.String.Empty)
		{
			PlayerPrefs.SetString("Drop", Drop.ToString());
		}
		else
		{
			Drop = (KeyCode) System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("Drop"));
		}
	}
	
	/// <summary>
	/// Copies each live binding into its menu counterpart so the menu starts from the bindings in
	/// use. The live fields themselves are left unchanged here.
	/// </summary>
	public void SetKeybindsToCurrentSettings()
	{
		//set to current in reset
		menuforward = forward;
		menuback = back;
		menuright = right;
		menuleft = left;

		menujump = jump;
		menucrouch = crouch;
		menureload = reload;
		menuuse = use;
		menuTap = tap;

		menuMelee = this.Melee;
		menuLeanL = LeanLeft;
		menuLeanR = LeanRight;
		menuShoot = Shoot;
		menuweapon1 = weapon1;

		menuweapon2 =  weapon2;
		menuweapon3 =  weapon3;
		menuweapon4 =  weapon4;
		menuweapon5 =  weapon5;
		menuweapon6 =  weapon6;
		menutoggleSpeed = toggleSpeed;
		
		menuDodge = Dodge;
		menuHoller = Holler;
		menuNextWheel = NextWheel;
		menuPreviousWheel = PreviousWheel;
		menuDrop = Drop;
	}

	/// <summary>
	/// Hides the HUD, frees the cursor, and shows the config panel with one of two themes. A theme
	/// of 1 picks black; any other value picks classic.
	/// </summary>
	public void StartLoad(string LevelToLoad)
	{
			DisableHUD();
			Screen.lockCursor = false;
			menu = 0;
			ConfigMaster.SetActive(true);
			if(theme == 1)
			{
				blackTheme.SetActive(true);
				classicTheme.SetActive(false);
			}
			else
			{
				blackTheme.SetActive(false);
				classicTheme.SetActive(true);
			}
			GUIscr.LoadDelay();
			// A positive loadDelay makes OnGUI skip its whole HUD and input block. The start time
			// uses realtimeSinceStartup, which keeps counting when Time.timeScale is zero.
			loadDelay = 10;
			isPreLoad = true;
			musicFade = 1;
			levelToLoad = LevelToLoad;
			startLoadTime = Time.realtimeSinceStartup;
	}

	public void OnGUI()
	{
		var width = Screen.width;
		var height = Screen.height;

		// With the HUD hidden, only the crosshair is drawn, and only when KeepCrosshair is set. A
		// CurrentLevel of -20 never gets a crosshair.
		if(noHUD && KeepCrosshair)
		{
			if(!OpeningSequence || HUDMaster.activeSelf)
			{
				if(healthWindow.activeSelf && CurrentLevel!=-20)
				{
					GUI.skin = hatness;
					GUI.color = Color.white;
					// The size is a fraction of each screen side. With HUDSize 1 on a 1920x1080
					// screen the rect is about 20.4 by 11.4 pixels, and ScaleToFit keeps the
					// texture's aspect inside it. Subtracting half the size centres the rect on
					// the screen.
					float crosshairSize = 0.0106f*HUDSize;
					float crosshairHalf = crosshairSize/2;
					GUI.DrawTexture(new Rect(Screen.width*0.5f-Screen.width*(crosshairHalf),Screen.height*0.5f-Screen.height*(crosshairHalf),Screen.width*crosshairSize,Screen.height*crosshairSize),HUD[0] as Texture, ScaleMode.ScaleToFit, true);
				}
			}
		}

		if(!noHUD)
		{
			Rect healthRect = new Rect(width *0.05f,height *0.9f,width *0.01f,height *0.04f);
			GUI.skin = hatness;
			float fontScale = 1;
			GUI.color = new Color(0.2f, 1, 1, 1);
			
			// The HUD and input handling run only after the load delay has ended, while the player
			// is alive.
			if(loadDelay<=0)
			{
				if(!dead)
				{
					if(!isPaused)
					{
						// HUD text is refreshed only while no bars are shown and barSize has fully
						// returned to 0. During dialogue and bar transitions the widgets keep
						// their last values.
						if(!BlackBars && barSize==0 && !isShellTalking)
						{
							healthText.text = "" + health;
							// Only the x scale tracks health; y and z are carried over from the
							// current scale.
							healthMeter.localScale = new Vector3(health/maxHealth,healthMeter.localScale.y,healthMeter.localScale.z);

							// Only weapons 2 and 3 show ammo. The spare count is ammo minus clip,
							// clamped at 0; for example, ammo 30 with clip 12 shows 18.
							if(weapon == 2 || weapon == 3)
							{
								hatness.label.fontSize = Mathf.RoundToInt(15*fontScale);
								clipText.text = "" + clip[weapon];
								int spareAmmo = ammo[weapon]-clip[weapon];
								if(spareAmmo<0)
									spareAmmo = 0;
	
								ammoText.text = "" + spareAmmo ;
								// Copying into float locals makes the division floating-point, so
								// a clip of 6 out of 12 sets the meter to 0.5.
								float clipNum = clip[weapon];
								float clipSizeNum = clipSize[weapon];
								ammoMeter.localScale = new Vector3(clipNum/clipSizeNum,ammoMeter.localScale.y,ammoMeter.localScale.z);
							}
							else if(weapon == 1)
							{
								// Weapon 1 shows a full meter and blank text. Any other weapon
								// number leaves the meter and text as they were.
								ammoMeter.localScale = new Vector3(1,1,1);
								clipText.text = " ";
								ammoText.text = " ";
							}

							hatness.label.fontSize = Mathf.RoundToInt(12*fontScale);
							clearanceText.text = "" + Clearance;

							
							
							// Counts how many of the six key slots (0 to 5) are set.
							int keycards = 0;
							
							if(keys[0]) 
							{
								keycards++;
							}
							if(keys[1]) 
							{
								keycards++;
							}
							if(keys[2]) 
							{
								keycards++;
							}
							if(keys[3]) 
							{
								keycards++;
							}
							if(keys[4]) 
							{
								keycards++;
							}
							if(keys[5]) 
							{
								keycards++;
							}
							keycardText.text = "" + keycards;
							GUI.skin = hatness;
							GUI.color = Color.white;
							float crosshairSize = 0.0106f*HUDSize;
							float crosshairHalf = crosshairSize/2;
							if(KeepCrosshair || !noHUD)
							{
								if(!OpeningSequence || HUDMaster.activeSelf)
								{
									if(healthWindow.activeSelf && CurrentLevel!=-20)
									{
								   		GUI.DrawTexture(new Rect(Screen.width*0.5f-Screen.width*(crosshairHalf),Screen.height*0.5f-Screen.height*(crosshairHalf),Screen.width*crosshairSize,Screen.height*crosshairSize),HUD[0] as Texture, ScaleMode.ScaleToFit, true);
									}
								}
							}
						}
						
						//black bar crap
						if(BlackBars)
						{
							// Bars grow by 0.1 of the screen height per second and stop at 0.1,
							// reaching full size after about one second. Each bar covers that
							// fraction at the top and at the bottom.
							if(barSize<0.1f)
							{
								barSize+=0.1f*Time.deltaTime;
							}
							if(barSize>0.1f)
							{
								barSize = 0.1f;
							}
							
							GUI.DrawTexture(new Rect(0,0,width,height*barSize),BlackBarTex as Texture, ScaleMode.StretchToFill, true);	
							GUI.DrawTexture(new Rect(0,height-height*barSize,width,height*barSize),BlackBarTex as Texture, ScaleMode.StretchToFill, true);	

						}
						else
						{
							// Once BlackBars is cleared, the bars shrink at the same rate and
							// clamp at 0. At 0 the HUD refresh block above runs again.
							if(barSize>0)
							{
								GUI.DrawTexture(new Rect(0,0,width,height*barSize),BlackBarTex as Texture, ScaleMode.StretchToFill, true);	
								GUI.DrawTexture(new Rect(0,height-height*barSize,width,height*barSize),BlackBarTex as Texture, ScaleMode.StretchToFill, true);	
								barSize-=0.1f*Time.deltaTime;
								if(barSize<0)
								{
									barSize=0;
								}
							}
						}
						
						///end bars
						
				
						if(!BlackBars && !isShellTalking)
						{
							hatness.label.fontSize = Mathf.RoundToInt(15*fontScale);
							if(!isRunning)
							{
								sneakText.text = "SNEAKING";
							}
							else
							{
								sneakText.text = "RUNNING";
							}
							
							hatness.label.fontSize = Mathf.RoundToInt(22*fontScale);
						}
						
						// aHitTimer counts down in seconds while hitTickSize shrinks by 0.5 per
						// second. With a starting size of 1 and HUDSize 1 the marker covers 8% of
						// each screen side, and half a second later it covers 6%.
						if(aHitTimer>0 && KeepCrosshair && healthWindow.activeSelf && CurrentLevel!=-20)
						{
							aHitTimer-=1*Time.deltaTime;
							hitTickSize -= 0.5f*Time.deltaTime;
							float hs = 0.08f*hitTickSize*HUDSize;
							GUI.DrawTexture(new Rect(Screen.width*0.5f-Screen.width*(hs/2),Screen.height*0.5f-Screen.height*(hs/2),Screen.width*hs,Screen.height*hs),HUD[1] as Texture, ScaleMode.ScaleToFit, true);
						}
						
						if(HeadshotTimer>0 && KeepCrosshair && healthWindow.activeSelf && CurrentLevel!=-20)
						{
							HeadshotTimer-=1*Time.deltaTime;
							HeadshotSize -= 0.5f*Time.deltaTime;
							float hd = 0.07f*HeadshotSize*HUDSize;
							// The headshot marker is centred 0.05*HUDSize of the screen height
							// above the middle.
							GUI.DrawTexture(new Rect(Screen.width*0.5f-Screen.width*(hd/2),Screen.height*(0.5f-0.05f*HUDSize)-Screen.height*(hd/2),Screen.width*hd,Screen.height*hd), HUD[2] as Texture, ScaleMode.ScaleToFit, true);
						}
						
						// Because this sits inside the unpaused branch, the message timer stops
						// while paused. Once it reaches 0 it is held at 0 and the tooltip is
						// hidden.
						if(MessageTimer>0)
						{
							MessageTimer-=1*Time.deltaTime;
						}
						else if(MessageTimer<=0)
						{
							MessageTimer = 0;
							tooltipWindow.SetActive(false);
						}
					
						///critical message
						if(MessageTimer>0 && !BossTime){	
							if(!tooltipWindow.activeSelf)
							{
								tooltipWindow.SetActive(true);
							}
							if(message == 1)
							{
								tooltipText.text = "Inaccessible";
							}
							if(message == 2)
							{
								tooltipText.text = "It's Locked!";
							}
							if(message == 3)
							{
								tooltipText.text = "It's Unlocked!";
							}
							if(message == 4)
							{
								// Code 4 reads reqClearance, codes 7 and 8 read thePickup and
								// pickupAmount, and code 12 shows specialMessage verbatim; all
								// must be set before the code is shown.
								tooltipText.text = "Access Denied. Level "+reqClearance+" Clearance Required";	
							}
							if(message == 5)
							{
								tooltipText.text = "Access Granted...";	
							}
							if(message == 6)
							{
								tooltipText.text = "It's Locked From The Other Side!";	
							}
							if(message == 7)
							{
								tooltipText.text = "You Got The "+thePickup;	
							}
							if(message == 8)
							{
								tooltipText.text = "You Got "+pickupAmount+" "+thePickup;	
							}
							if(message == 9)
							{
								tooltipText.text = "You Got The Key";	
							}
							if(message == 10)
							{
								tooltipText.text = "Dark Wraith Has Invaded!";	
							}
							if(message == 11)
							{
								tooltipText.text = "The Doors Are Unlocked";	
							}
							if(message == 12)
							{
								tooltipText.text = specialMessage;	
							}
							hatness.label.fontSize = Mathf.RoundToInt(22*fontScale);
						}
					}
		
					///end critical

					//shell overworld
					if(isShellTalking)
					{
						charName.text = "Shell";
						if(CurrentLevel<0)
						{
							charPortrait.sprite = charSprites[0];
							charName.text = "Informative Entity";
						}else if(speaker == 0)
						{
							charPortrait.sprite = charSprites[1];
							charName.text = "Unknown";
						}
						else if(speaker == 1)
						{
							charPortrait.sprite = charSprites[2];
							charName.text = "ESummerton";
						}
						// currentWords must be a valid index into words.
						dialogueText.text = "" + words[currentWords];
					}
					else if (isBindingKeys && Input.anyKeyDown)
					{
						
						if(Event.current.isKey|| Event.current.isMouse)
						{
							// Any key other than Escape, or any mouse button, is bound to
							// KeyToBeBound and the popup is closed.
							if(Event.current.keyCode != KeyCode.Escape)
							{
								if(Event.current.isKey)
								{
									BindKey(KeyToBeBound,Event.current.keyCode);
								}
								else if(Event.current.isMouse)
								{
									// Buttons 0 to 5 map to Mouse0 to Mouse5. Any higher index
									// keeps the Mouse0 default.
									KeyCode buttonKey = KeyCode.Mouse0;
									int button = Event.current.button;
									if(button==0)
									{
										buttonKey=KeyCode.Mouse0;
									}
									else if(button==1)
									{
										buttonKey=KeyCode.Mouse1;
									}
									else if(button==2)
									{
										buttonKey=KeyCode.Mouse2;
									}
									else if(button==3)
									{
										buttonKey=KeyCode.Mouse3;
									}
									else if(button==4)
									{
										buttonKey=KeyCode.Mouse4;
									}
									else if(button==5)
									{
										buttonKey=KeyCode.Mouse5;
									}
						
									BindKey(KeyToBeBound,buttonKey);
								}
								GUIscr.CloseBindPopUp();
							}
							else if(Event.current.keyCode == KeyCode.Escape)
							{
								// Escape cancels the rebind without binding anything. dontExit is
								// set so the same press is not also taken as leaving the menu.
								isBindingKeys = false;
								dontExit = true;	
								GUIscr.CloseBindPopUp();
							}
						}
					}
				}
			}
		}
	}
}
