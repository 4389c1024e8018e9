using UnityEngine;
using UnityEngine.UI;
using System;
#if !UNITY_WEBPLAYER
using Steamworks;
#endif

public partial class PC1 : MonoBehaviour
{	
	void Update()
	{
		//if Edsisko dies
		if (health <= 0f)
		{
			dead = true;
			DisableHUD();
			lockVerticalLooking = true;
			Screen.lockCursor = false;
		}

		if (health < 0f)
		{
			health = 0f;
		}

		if (dead || (CurrentLevel == -20 && isShellTalking))
		{
			if (Jump > -1f)
			{
				Jump -= 2f * Time.deltaTime;
				if (Jump < -1f)
				{
					Jump = -1f;
				}
			}
		}

		if (dead && edsdeadTimer > 0f && !isPreLoad)
		{
			edsdeadTimer -= 1f * Time.deltaTime;
			if (edsdeadTimer <= 0f)
			{
				ConfigMaster.SetActive(true);
				GUIscr.OpenEdsDead();
				if (LevelHeader.activeSelf)
				{
					LevelHeader.SetActive(false);
				}
			}
		}

		if (dead && loadDelay <= 0f && justDiedTimer <= 0f)
		{
			if (Input.anyKeyDown)
			{
				PlayerPrefs.SetInt("StartWords", 0);
				loadDelay = 10f;
				if (CurrentLevel == -1)
				{
					StartLoad("Movement");

				}
				else if (CurrentLevel == -2)
				{
					PlayerPrefs.SetInt("StartWords", 1);
					StartLoad("Simple Sneak");

				}
				else if (CurrentLevel == -3)
				{
					PlayerPrefs.SetInt("StartWords", 1);
					StartLoad("Harder Sneak");

				}
				else if (CurrentLevel == -4)
				{
					PlayerPrefs.SetInt("StartWords", 1);
					StartLoad("Knockout");

				}
				else if (CurrentLevel == -5)
				{
					StartLoad("Shooting");

				}
				else if (CurrentLevel == -6)
				{
					StartLoad("Bathroom");

				}
				else if (CurrentLevel == 0)
				{
					StartLoad("Level_1");

				}
				else if (CurrentLevel == 1)
				{
					StartLoad("Level_2");

				}
				else if (CurrentLevel == 2)
				{
					StartLoad("Level_3");

				}
				else if (CurrentLevel == 3)
				{
					StartLoad("Level_4");

				}
				else if (CurrentLevel == 4)
				{
					StartLoad("Level_5");

				}
				else if (CurrentLevel == 5)
				{
					StartLoad("Level_6");

				}
				else if (CurrentLevel == 6)
				{
					if (PlayerPrefs.GetInt("AtWraith1") == 0)
					{
						StartLoad("Level_7");
					}
					else
					{
						StartLoad("Level_7Point1");
					}
				}
				else if (CurrentLevel == 7)
				{
					if (PlayerPrefs.GetInt("AtWraith2") == 0)
					{
						StartLoad("Level_8");
					}
					else if (PlayerPrefs.GetInt("AtWraith2") == 1)
					{
						StartLoad("Level_8Point1");
					}
					else if (PlayerPrefs.GetInt("AtWraith2") == 2)
					{
						StartLoad("Level_8Point2");
					}
				}
				else if (CurrentLevel == 8)
				{
					StartLoad("Level_9");
				}
				else if (CurrentLevel == 9)
				{
					StartLoad("Boss");
				}
			}
		}

		if (UnpauseFXDelay > 0)
		{
			UnpauseFXDelay--;
		}

		if (tutorialEndTimer != -20f)
		{
			tutorialEndTimer -= 1f * Time.deltaTime;

			if (tutorialEndTimer <= 0)
			{
				tutorialEndTimer = -20f;
				GameObject.Find("EndTrigger").GetComponent<EndTutorial>().EndTut();
			}
		}

		if (!isShellTalking && endTutorial)
		{
			isPaused = true;
			Time.timeScale = 0f;
			Screen.lockCursor = false;
			menu = 9;
		}

		if (Input.GetKeyDown(Pause))
		{
			if (!isShellTalking && isPaused && !dead && !isPreLoad)
			{
				if (menu == 0)
				{
					//Blur background is off
					if (PauseBlur != null)
					{
						PauseBlur.enabled = false;
					}

					UnpauseFXDelay = 3;

					//Music ended
					if (CurrentLevel >= 0 || CurrentLevel == -20)
					{
						PauseMusic.Stop();

						if (musicToUnpause)
						{
							LoopMusic.time = SongPausedPoint;
							LoopMusic.Play();
							LoopMusic.time = SongPausedPoint;
							musicToUnpause = false;
						}
					}

					//Physics engine back in motion
					isPaused = false;

					if (!noHUD && CurrentLevel != -20)
					{
						EnableHUD();
					}

					Time.timeScale = 1f;

					ConfigMaster.SetActive(false);

					justUnpaused = true;

					Screen.lockCursor = true;
				}
				else if (!dontExit)
				{
					if (menu == 1)
					{
						if (GUIscr.UnsavedChanges)
						{
							GUIscr.SaveGameplayPrompt();
						}
						else
						{
							GUIscr.CloseSettingsMenu();
							menu = 0;
						}
					}
					else if (menu == 2)
					{

						if (GUIscr.UnsavedColors)
						{
							GUIscr.SaveColorsPrompt();
						}
						else
						{
							GUIscr.CloseColorTab();
							menu = 1;
						}
					}
				}
				dontExit = false;
			}
		}

		//Reduce just died timer to prevent skipping animation
		if (justDiedTimer > 0f && dead)
		{
			justDiedTimer -= 1f * Time.deltaTime;
		}

		//Load delay
		if (loadDelay > 0f && !dead)
		{
			tooltipWindow.SetActive(true);
			enemyWindow.SetActive(true);
			LevelHeader.SetActive(true);
			ChapterHeader.SetActive(true);
			ChapterHeaderImg.enabled = false;
			ChapterHeaderText.enabled = false;

			loadDelay -= 1f * Time.deltaTime;

			if (loadDelay <= 0f)
			{
				tooltipWindow.SetActive(false);
				enemyWindow.SetActive(false);

				LevelHeader.SetActive(false);
				ChapterHeaderImg.enabled = true;
				ChapterHeaderText.enabled = true;
				ChapterHeader.SetActive(false);
				
				if (noHUD)
				{
					DisableHUD();
				}

				gameObject.GetComponentInChildren<AudioListener>().enabled = true;
				GUIscr.LoadingScreen.SetActive(false);
				GUIscr.SolidBacking.SetActive(false);
				GUIscr.SolidBackingClassic.SetActive(false);

				if (PlayerPrefs.GetInt("StartWords") == 0 || ElevatorAnim == null)
				{
					GUIscr.PauseMenu.SetActive(true);
					ConfigMaster.SetActive(false);
					if (CurrentLevel == 0 && talkAtStart && dialogue == 1)
					{
						GUIscr.Backing.SetActive(false);

						ConfigMaster.SetActive(true);
						GUIscr.PauseMenu.SetActive(false);
						OpeningSequence = true;
						HUDMaster.SetActive(false);
						ConfigMaster.SetActive(false);
						GUIscr.PauseMenu.SetActive(true);
						pcanim.GetComponent<Animation>().Play("IntroHands");
						ArmRRend.enabled = true;
						ArmLRend.enabled = true;
						talkAtStart = false;
						AmbientMusic.volume = 0f;
                        AmbientMusic.enabled = false;
					}
					else if (CurrentLevel == 0)
					{
						healthWindow.SetActive(true);
						ammoWindow.SetActive(true);
						GUIscr.PauseMenu.SetActive(false);
						ConfigMaster.SetActive(true);
						GUIscr.Backing.SetActive(false);
						FadeFromBlack.SetActive(true);
					}
					else if (ElevatorAnim != null)
					{
						ElevatorAnim.CrossFade("OpenPermanent", 0.5f);
						MakeNoise(transform.position, false, 0.8f, sounds[33], false);
					}
				}
				else
				{
					ShowTitle = true;
					GUIscr.Backing.SetActive(false);
					ConfigMaster.SetActive(false);
					FadeFromBlack.SetActive(true);
				}
			}

			//Mute in game audio
			if (!isPreLoad)
			{
				AudioListener.volume = 0f;
			}
		}

		//Else unmute in game audio
		else if (mute == 1)
		{
			AudioListener.volume = 1f;
		}

		//Intro Logos
		if (TELVILIOLogo.activeSelf || BELLAVANLogo.activeSelf || ROOTLogo.activeSelf)
		{
			logoTimer -= 1f * Time.deltaTime;

			if (logoTimer <= 0f || Input.GetKeyDown(Shoot))
			{
				if (TELVILIOLogo.activeSelf)
				{
					ROOTLogo.SetActive(true);
					TELVILIOLogo.SetActive(false);
					logoTimer = 3f;
				}
				else if (BELLAVANLogo.activeSelf)
				{
					ROOTLogo.SetActive(true);
					BELLAVANLogo.SetActive(false);
					logoTimer = 5f;
				}
				else if (ROOTLogo.activeSelf)
				{
					ROOTLogo.SetActive(false);
					ConfigMaster.SetActive(false);
					GUIscr.PauseMenu.SetActive(true);
					pcanim.GetComponent<Animation>().Play("IntroHands");
					ArmRRend.enabled = true;
					ArmLRend.enabled = true;
					talkAtStart = false;
				}
			}
		}

		//Level Start transition
		if (isPreLoad)
		{
			if (Time.realtimeSinceStartup - startLoadTime > 2f && LoopMusic.volume <= 0f && soundvol <= 0f && AmbientMusic.volume <= 0f)
			{
				AudioListener.volume = 0f;
				Application.LoadLevel(levelToLoad);
			}
			else
			{
				if (LoopMusic.volume > 0f || soundvol > 0f || AmbientMusic.volume > 0f)
				{
					if (Time.realtimeSinceStartup - lastVolChange > 0.03)
					{
						musicFade -= 0.03f;

						LoopMusic.volume = musicvol * baseVol * musicFade * mastervol;
						PauseMusic.volume = musicvol * baseVol * musicFade * mastervol;
						AmbientMusic.volume = ambientvol * baseVol * musicFade * mastervol;

						if (soundvol != 0f)
						{
							soundvol = PlayerPrefs.GetFloat("SoundVol") * baseVol * musicFade * mastervol;
						}

						if (soundvol <= 0f)
						{
							soundvol = 0f;
						}

						lastVolChange = Time.realtimeSinceStartup;

						if (LoopMusic.volume < 0f)
						{
							LoopMusic.volume = 0f;
						}

						if (soundvol < 0f)
						{
							soundvol = 0f;
						}

						if (AmbientMusic.volume < 0f)
						{
							AmbientMusic.volume = 0f;
						}


						//Sfx
						GameObject[] sfx = GameObject.FindGameObjectsWithTag("SoundEffect");
						for (int i = 0; i < sfx.Length; i++)
						{
							if (sfx[i].GetComponent<AudioSource>() != null)
							{
								sfx[i].GetComponent<AudioSource>().volume = sfx[i].GetComponent<SoundEffectVolume>().vol * soundvol * mastervol;
							}
						}

						GameObject[] ambient = GameObject.FindGameObjectsWithTag("AmbientSound");
						for (int i = 0; i < ambient.Length; i++)
						{
							if (ambient[i].GetComponent<AudioSource>() != null)
							{
								ambient[i].GetComponent<AudioSource>().volume = ambient[i].GetComponent<AmbientSoundVolume>().vol * ambientvol * mastervol;
							}
						}
					}
				}
			}
		}

		//Prepare gameplay fade
		if (FadeFromBlack.activeSelf)
		{
			blackFadeDelay -= 1f * Time.deltaTime;

			if (blackFadeDelay <= 0f)
			{
				FadeFromBlack.SetActive(false);



				if (CurrentLevel == 0)
				{
					if (dialogue == 0)
					{
						ShowTitle = true;
						TitleDelay = 2f;
					}
					else
					{
						GUIscr.PauseMenu.SetActive(true);
						ConfigMaster.SetActive(false);
						GUIscr.Backing.SetActive(true);
					}
				}

				if (ElevatorAnim != null)
				{

					if (!talkAtStart || dialogue == 0)
					{
						ElevatorAnim.CrossFade("OpenPermanent", 0.5f);
						MakeNoise(transform.position, false, 0.8f, sounds[33], false);
					}
				}

				if (CurrentLevel != 0)
				{
					TitleDelay = 2f;
				}

				if (!talkAtStart)
				{
					TitleDelay = 2f;
				}
			}
		}

		if (beginEpilogueFade > 0f)
		{
			beginEpilogueFade -= 1f * Time.deltaTime;
			if (beginEpilogueFade <= 0f)
			{
				FadeToBlack.SetActive(true);
                fadeToBlackDelay = 1.5f;
			}
		}

		if (FadeToBlack.activeSelf)
		{
			fadeToBlackDelay -= 1f * Time.deltaTime;
			if (fadeToBlackDelay <= 0f)
			{
				ConfigMaster.SetActive(true);
				Credits.SetActive(true);
				FadeToBlack.SetActive(false);
			}
		}

		//Switch ambience
		if (SwitchingAmbient && OpeningSequence)
		{
			if (AmbientFadingOut)
			{
				ambientFade -= 0.55f * Time.deltaTime;

				AmbientMusic.volume = ambientvol * baseVol * mastervol * ambientFade;

				if (ambientFade <= 0.05f)
				{
					AmbientMusic.clip = CurrentAmbientTrack;
					AmbientMusic.time = UnityEngine.Random.Range(10, 300);
					AmbientMusic.Play();

					AmbientFadingOut = false;
					ambientFade = 0f;

					AmbientMusic.volume = ambientvol * baseVol * mastervol;
				}
			}
			else if (!AmbientFadingOut)
			{
				ambientFade += 0.1f * Time.deltaTime;
				AmbientMusic.volume = ambientvol * baseVol * mastervol * ambientFade;

				if (ambientFade >= 1f)
				{
					ambientFade = 1f;
					AmbientMusic.volume = ambientvol * baseVol * mastervol;
					SwitchingAmbient = false;
				}
			}
		}

		if (ElevatorDelay > 0f)
		{
			ElevatorDelay -= 1f * Time.deltaTime;

			if (ElevatorDelay <= 0f)
			{
				ElevatorDelay = 0f;

				ElevatorAnim.CrossFade("OpenPermanent", 0.5f);
				MakeNoise(transform.position, false, 0.8f, sounds[33], false);
			}
		}

		if (TitleDelay > 0f)
		{
			TitleDelay -= 1f * Time.deltaTime;

			if (TitleDelay <= 0f)
			{
				MakeNoise(transform.position, false, 1f, sounds[35], false);
				ConfigMaster.SetActive(false);
				LevelHeader.SetActive(true);
				titleTimer = 11f;
				ShowTitle = true;
			}
		}

		if (ShowTitle)
		{
			if (LevelHeader.activeSelf || ChapterHeader.activeSelf)
			{
				titleTimer -= 1f * Time.deltaTime;

				if (titleTimer <= 0f)
				{
					if (!ChapterHeader.activeSelf)
					{
						ShowTitle = false;
					}
					GUIscr.PauseMenu.SetActive(true);
					GUIscr.Backing.SetActive(true);
					LevelHeader.SetActive(false);
					ChapterHeader.SetActive(false);
					ConfigMaster.SetActive(false);
				}
			}
		}

        #region Camera

		if (loadDelay > 0f || dead)
		{
			lockVerticalLooking = true;
		}
		else if (!dead && !specialLook)
		{
			lockVerticalLooking = false;
		}

		if (dead)
		{
			lockVerticalLooking = true;


			//death weapon lower
			if (weapon == 1)
			{
				pcanim.GetComponent<Animation>().CrossFade("AwayBlackjack", 0.1f);
			}
			else if (weapon == 2)
			{
				pcanim.GetComponent<Animation>().CrossFade("AwayPistol", 0.1f);
			}
			else if (weapon == 3)
			{
				pcanim.GetComponent<Animation>().CrossFade("AwayShotgun", 0.1f);
			}
		}

		if (talkAtStart && loadDelay <= 0f && !FadeFromBlack.activeSelf)
		{
			if (CurrentLevel != 0)
			{
				BeginShellTalk(0, 0);
				talkAtStart = false;
			}
			else
			{
				talkAtStart = false;
			}
		}

		if (Input.GetKeyDown(Shoot) ||
			Input.GetKeyDown(jump) || (CurrentLevel == -20  && isEOF && Input.anyKeyDown))
		{
			if (isNewTalk <= 0 && isShellTalking)
			{

				if (CurrentLevel != -20 || !isEOF)
				{
					MakeNoise(transform.position, false, 0.5f, sounds[29], false);
				}

				if (isEOF)
				{
					EndFile();
				}
				else
				{
					isNewTalk = 3;
					currentWords += 1;
					checkEOF(dialogueGroup);
				}
			}
		}

		if (isNewTalk > 0)
		{
			isNewTalk -= 1;
		}

		if (Codeblood.GetComponent<AlphaSwap>().i >= Codeblood.GetComponent<AlphaSwap>().tex.Length - 1)
		{
			Codeblood.GetComponent<Renderer>().enabled = false;
		}

		#endregion

        moveDirection = new Vector3(xMove, 0f, zMove);
		if (!jumping)
		{
			moveDirection = transform.TransformDirection(moveDirection);
		}
		else if (moveHold != null)
		{
			moveDirection = moveHold.TransformDirection(moveDirection);
		}

		moveDirection3 = new Vector3(0f, Jump, 0f);
		moveDirection3 = transform.TransformDirection(moveDirection3);
		moveDirection3 *= Gravity;
		moveDirection3.y -= Gravity * Time.deltaTime;


		CharacterController controller = gameObject.GetComponent<CharacterController>();
		controller.Move(moveDirection3 * FallDamp * Time.deltaTime);

		if (Input.GetKeyDown(KeyCode.LeftShift) && isBindingKeys)
		{
			BindKey(KeyToBeBound, KeyCode.LeftShift);
			GUIscr.CloseBindPopUp();
		}

		if (specialLook && CurrentLevel == -20)
		{
			Quaternion newForward = Quaternion.LookRotation(LookTarget.position - transform.position);
			newForward.x = 0f;
			newForward.z = 0f;
			newForward.eulerAngles = new Vector3(newForward.eulerAngles.x, newForward.eulerAngles.y - 90, newForward.eulerAngles.z);
			transform.rotation = Quaternion.Slerp(transform.rotation, newForward, 6f * Time.deltaTime);
			specialCamForward.LookAt(LookTarget);
			aimNode.rotation = Quaternion.Slerp(aimNode.rotation, specialCamForward.rotation, 3f * Time.deltaTime);
		}

		if (!isPaused && health > 0f && loadDelay <= 0f && isNewTalk <= 0 && !OpeningSequence)
		{
			Player = transform;

			// normal rotation
			if (!specialLook)
			{
				aimNode.rotation = Quaternion.Slerp(aimNode.rotation, camForward.rotation, 6f * Time.deltaTime);
			}
			else if (!jumping)
			{
				Quaternion newForward = Quaternion.LookRotation(LookTarget.position - transform.position);
				newForward.x = 0f;
				newForward.z = 0f;
				newForward.eulerAngles = new Vector3(newForward.eulerAngles.x, newForward.eulerAngles.y - 90, newForward.eulerAngles.z);
				transform.rotation = Quaternion.Slerp(transform.rotation, newForward, 6f * Time.deltaTime);
				specialCamForward.LookAt(LookTarget);
				aimNode.rotation = Quaternion.Slerp(aimNode.rotation, specialCamForward.rotation, 3f * Time.deltaTime);
				if (weapon == 1)
				{
					pcanim.GetComponent<Animation>().CrossFade("IdleBlackjack", 0.1f);
				}
				else if (weapon == 2)
				{
					pcanim.GetComponent<Animation>().CrossFade("IdlePistol", 0.1f);
				}
				else if (weapon == 3)
				{
					pcanim.GetComponent<Animation>().CrossFade("IdleShotgun", 0.1f);
				}
			}
            
			LevelRunTime+=1f*Time.deltaTime;
			LevelLongRunTime+=1f*Time.deltaTime;
			if (Detections > 0)
			{
				PlayerPrefs.SetInt("HasBeenDetected" ,1);
			}

			if (DoubleKillTimer > 0f)
			{
				DoubleKillTimer -= 1f * Time.deltaTime;
				if (DoubleKillTimer <= 0f)
				{
					DoubleKillTimer = 0f;
					RecentKills = 0;
				}
			}

			if (dodgeDelay > 0f)
			{
				dodgeDelay -= 1f * Time.deltaTime;
			}

			//kick rotation measure
			if (isKicking)
			{
				float angle = 0f;
				angle = Quaternion.Angle(kickStart, transform.rotation);
				if (angle > maxKickAngle)
				{
					maxKickAngle = angle;
				}
				if (isKickPowered)
				{
					float maxReach = 1.75f;
					float maxStompReach = 2f;

					if (leganim.GetComponent<Animation>().IsPlaying("Kick") && kickReach < maxReach)
					{
						kickReach += 3f * Time.deltaTime;

						if (kickReach > maxReach)
						{
							kickReach = maxReach;
						}
					}
					else if (leganim.GetComponent<Animation>().IsPlaying("Stomp") && kickReach < maxStompReach)
					{
						kickReach += 6f * Time.deltaTime;

						if (kickReach > maxStompReach)
						{
							kickReach = maxStompReach;
						}
					}

					KickCast();
				}
			}
			//Blackjack cast
			if (isBlackJacking)
			{
				if (isKickPowered)
				{
					BlackJackCast();
				}
			}

			ventCheckTimer -= 1f * Time.deltaTime;

			if(ventCheckTimer <= 0f)
			{
				if(PlayerPrefs.GetInt("Headshots") > 10000)
				{
					GainAchievement("HeadshotAchieve");
				}
				if (Physics.Raycast(transform.position, transform.up * -1f, out fallHit, 4f, fallMask))
				{				
					if (fallHit.collider.gameObject.GetComponent<Renderer>() != null &&
						fallHit.collider.gameObject.GetComponent<Renderer>().material.mainTexture != null)
					{					
						//if floor is vent, reduce volume to 30%
						if (fallHit.collider.gameObject.GetComponent<Renderer>().material.shader == ventMat.shader && controller.height != normalHeight)
						{
							if (ventSounds == false && CanPlayVentSound == true)
							{
								ventSounds = true;
								step = 24;
							}
						}
						else
						{
							if (ventSounds == true)
							{
								step = 0;
							}
							ventSounds = false;
						}
					}
				}
				ventCheckTimer = 0.3f;
			}			

			if (Input.GetKeyDown(KeyCode.B) && hasFlyCam)
			{
				ActivateFreeCam();
			}
			if(Input.GetKeyDown(Holler))
			{
				MakeSound(transform, 30f);
				MakeNoise(transform.position, false, 0.5f, sounds[17], false);
			}

			//Switch ambience
			if (SwitchingAmbient)
			{
				if (AmbientFadingOut)
				{
					ambientFade -= 0.55f * Time.deltaTime;

					AmbientMusic.volume = ambientvol * baseVol * mastervol * ambientFade;

					if (ambientFade <= 0.05f)
					{
						AmbientMusic.clip = CurrentAmbientTrack;
						AmbientMusic.time = UnityEngine.Random.Range(10, 300);
						AmbientMusic.Play();

						AmbientFadingOut = false;
						ambientFade = 0f;

						AmbientMusic.volume = ambientvol * baseVol * mastervol;
					}
				}
				else if (!AmbientFadingOut)
				{
					ambientFade += 0.35f * Time.deltaTime;
					AmbientMusic.volume = ambientvol * baseVol * mastervol * ambientFade;

					if (ambientFade >= 1f)
					{
						ambientFade = 1f;
						AmbientMusic.volume = ambientvol * baseVol * mastervol;
						SwitchingAmbient = false;
					}
				}
			}

			if (fallacyFade != 1f)
			{
				fallacyFade -= 0.15f * Time.deltaTime;

				if (fallacyFade <= 0f)
				{
					fallacyFade = 1f;
					LoopMusic.Stop();
					LoopMusic.volume = musicvol * baseVol * fallacyFade * mastervol;
					LoopMusic.Play();
				}
				else
				{
					LoopMusic.volume = musicvol * baseVol * fallacyFade * mastervol;
				}
			}

			//Enemy meter update

			enemyCheckDelay -= 1f * Time.deltaTime;

			if (enemyCheckDelay <= 0f)
			{
				//Update current enemy
                if (CurrentEnemy != null)
                {
                    UpdateCurrentEnemy();
                }

                CheckForEnemyAndSetMeter();
				
				enemyCheckDelay = 0.1f;
			}

			if (EnemyMeterTimer > 0f)
			{
				EnemyMeterTimer -= 1f * Time.deltaTime;
				if (EnemyMeterTimer <= 0f)
				{
					CurrentEnemy = null;
					enemyWindow.SetActive(false);
					EnemyMeterTimer = -5f;
				}
			}

			fightingCheckTimer -= 1f * Time.deltaTime;
			beginCombatFadeTimer -= 1f * Time.deltaTime;
			if (fightingCheckTimer <= 0f)
			{
				CheckIfInCombat();
			}

			//fade music
			if (isFadingMusic && beginCombatFadeTimer <= 0f &&
				postBossSilence <= 0f)
			{
				if (battleMusic)
				{
					musicFade += 0.25f * Time.deltaTime;


					LoopMusic.volume = musicvol * baseVol * musicFade * mastervol;
					PauseMusic.volume = musicvol * baseVol * musicFade * mastervol;

					if (musicFade >= 1f)
					{
						isFadingMusic = false;
						musicFade = 1f;
						LoopMusic.volume = musicvol * baseVol * mastervol;
						PauseMusic.volume = musicvol * baseVol * mastervol;
					}
				}
				else if (!battleMusic)
				{
					musicFade -= 0.15f * Time.deltaTime;


					LoopMusic.volume = musicvol * baseVol * musicFade * mastervol;
					PauseMusic.volume = musicvol * baseVol * musicFade * mastervol;

					if (musicFade <= 0.05f)
					{
						LoopMusic.clip = Music[3];
						LoopMusic.Play();

						isFadingMusic = false;
						musicFade = 1f;

						LoopMusic.volume = musicvol * baseVol * mastervol;
						PauseMusic.volume = musicvol * baseVol * mastervol;
					}
				}
			}

			if (postBossSilence > 0f)
			{
				postBossSilence -= 1f * Time.deltaTime;
				if (postBossSilence <= 0f)
				{
					if (LoopMusic.clip == Music[4])
					{
						LoopMusic.clip = Music[3];
						LoopMusic.Play();
					}

					LoopMusic.volume = musicvol * baseVol * mastervol;
					PauseMusic.volume = musicvol * baseVol * mastervol;
				}
			}

			// attack set only if not holding gun to side, swinging a melee, or special look
			if (!specialLook || jumping)
			{
				if (isCarrying ||
					pcanim.GetComponent<Animation>().IsPlaying("FireShotgun2") ||
					pcanim.GetComponent<Animation>().IsPlaying("FirePistol1") ||
					pcanim.GetComponent<Animation>().IsPlaying("StopLoadShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("LoadShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("StartLoadShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("TapShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("UpShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("AwayPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("AwayShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("DownShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("AwayBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("DownBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("UpBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("TapBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("SwingBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("EquipBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("UnEquipBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("EquipShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("EquipPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("UnEquipShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("UnEquipPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("TapPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("UpPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("DownPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("ReloadPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("FirePistol2") ||
					pcanim.GetComponent<Animation>().IsPlaying("FirePistol3"))
				{
					casting = true;
				}
				else
				{
					casting = false;
				}

				if (pcanim.GetComponent<Animation>().IsPlaying("UpBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("FireShotgun2") ||
					pcanim.GetComponent<Animation>().IsPlaying("DownBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("UpShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("AwayShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("DownShotgun") ||
					pcanim.GetComponent<Animation>().IsPlaying("AwayBlackjack") ||
					pcanim.GetComponent<Animation>().IsPlaying("UpPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("DownPistol") ||
					pcanim.GetComponent<Animation>().IsPlaying("AwayPistol"))
				{
					weaponDown = true;
				}
				else
				{
					weaponDown = false;
				}

				if (clip[weapon] <= 0 && ammo[weapon] > 0 && !isDodging && !isCarrying && !weaponDown && !pcanim.GetComponent<Animation>().IsPlaying("EquipShotgun") && !pcanim.GetComponent<Animation>().IsPlaying("EquipPistol") && !pcanim.GetComponent<Animation>().IsPlaying("UnEquipShotgun") && !pcanim.GetComponent<Animation>().IsPlaying("UnEquipPistol") && !pcanim.GetComponent<Animation>().IsPlaying("FirePistol1") && !pcanim.GetComponent<Animation>().IsPlaying("FirePistol2") && !pcanim.GetComponent<Animation>().IsPlaying("FirePistol3") && !pcanim.GetComponent<Animation>().IsPlaying("FireShotgun2"))
				{
					if (weapon == 2)
					{
						pcanim.GetComponent<Animation>().CrossFade("ReloadPistol", 0.05f);
					}
					else if (weapon == 3 && !isLoadingShotgun && !pcanim.GetComponent<Animation>().IsPlaying("HoldUpShotgun"))
					{
						pcanim.GetComponent<Animation>().CrossFade("StartLoadShotgun", 0.01f);
						isLoadingShotgun = true;
					}
				}

				//If Clear meter == 3, trigger Witness 2 - Clear! Move it! Unless cleared witnesss already
				if (CurrentLevel == 5 && !shellTalkedOfClear && Clearance >= 3)
				{
					BeginShellTalk(4, 1);
					shellTalkedOfClear = true;
				}

				if (isBossTriggered && CurrentLevel == 9 && LoopMusic.clip == Music[1] && !LoopMusic.isPlaying)
				{
					LoopMusic.clip = Music[7];
					LoopMusic.loop = true;
					LoopMusic.Play();
				}

				if (isRunning && controller.height == normalHeight)
				{
					beingSneaky = false;
				}
				else
				{
					beingSneaky = true;
				}

				//If Not moving, but stuck on Sneak2, Change to sneak1
				if (!moving && step == 25)
				{
					step = 24;
				}

				//Player movement sound
				if (moving && !jumping)
				{
					stepDelay -= 1f * Time.deltaTime;

					if (stepDelay <= 0f)
					{
						if (!beingSneaky)
						{
							stepDelay = 0.375f;
						}
						else if (beingSneaky)
						{
							stepDelay = 0.75f;
						}

						if (beingSneaky == false)
						{
							if (ventSounds == false)
							{
								MakeNoise(FootNode.position, false, 1f, sounds[step], false);
							}
							else
							{
								MakeNoise(FootNode.position, false, 0.3f, sounds[step], false);
							}
						}
						else
						{
							if (ventSounds == false)
							{
								MakeNoise(FootNode.position, false, 0.6f, sounds[step], false);
							}
							else
							{
								MakeNoise(FootNode.position, false, 0.2f, sounds[step], false);
							}
						}

						if (ventSounds == false)
						{
							if (step == 0)
							{
								step = 1;
							}
							else if (step == 1)
							{
								step = 0;
							}
						}
						else
						{
							if (step == 24)
							{
								step = 25;
							}
							else if (step == 25)
							{
								step = 24;
							}
						}
					}
				}

				if (!moving)
				{
					if (beingSneaky == false)
					{
						stepDelay = 0.1f;
					}
					else
					{
						stepDelay = 0.3f;
					}
				}

				if (jumping)
				{
					stepDelay = 0f;
				}

				//Done loading
				if (isLoadingShotgun)
				{
					if (!pcanim.GetComponent<Animation>().IsPlaying("StartLoadShotgun") && !stoppingLoadShotgun)
					{
						if (clip[weapon] < clipSize[weapon] && ammo[weapon] > clip[weapon] && !stopLoadingShotgun)
						{
							if (!pcanim.GetComponent<Animation>().IsPlaying("LoadShotgun"))
							{
								pcanim.GetComponent<Animation>().CrossFade("LoadShotgun", 0.05f);
								casting = true;
							}
						}
						else
						{
							if (!pcanim.GetComponent<Animation>().IsPlaying("LoadShotgun"))
							{
								pcanim.GetComponent<Animation>().CrossFade("StopLoadShotgun", 0.05f);
								shellRend.enabled = false;
								stoppingLoadShotgun = true;
								casting = true;
							}
						}
					}

					if (stoppingLoadShotgun && !pcanim.GetComponent<Animation>().IsPlaying("StopLoadShotgun"))
					{
						isLoadingShotgun = false;
						stopLoadingShotgun = false;
						stoppingLoadShotgun = false;
						shellRend.enabled = false;
					}
				}

				//Use Code
				if (Input.GetKeyDown(use) && !isDodging)
				{
					UseObject();

					//if didnt use computer, and theres no item
					if (!isCarrying)
					{
						Pickup();
					}
				}

				//Weapon up
				if( weapon != 1 && 
					!pcanim.GetComponent<Animation>().IsPlaying("UpShotgun") &&
					!pcanim.GetComponent<Animation>().IsPlaying("AwayShotgun") &&
					!pcanim.GetComponent<Animation>().IsPlaying("AwayPistol") &&
					!pcanim.GetComponent<Animation>().IsPlaying("DownShotgun") &&										
					!pcanim.GetComponent<Animation>().IsPlaying("UnEquipShotgun") &&
					!pcanim.GetComponent<Animation>().IsPlaying("UpPistol") &&
					!pcanim.GetComponent<Animation>().IsPlaying("DownPistol") &&
					!pcanim.GetComponent<Animation>().IsPlaying("UnEquipPistol") &&
					!pcanim.GetComponent<Animation>().IsPlaying("EquipShotgun") &&
					!pcanim.GetComponent<Animation>().IsPlaying("EquipPistol"))
				{
					canHoldUpWeapon = true;
				}
				else
				{
					canHoldUpWeapon = false;
				}
				
				if( pcanim.GetComponent<Animation>().IsPlaying("HoldUpPistol") ||
				   pcanim.GetComponent<Animation>().IsPlaying("HoldUpShotgun"))
				{
					isHoldingUpWeapon = true;
				}
				else
				{
					isHoldingUpWeapon = false;
				}

				if (!isCarrying &&
					!casting &&
					canHoldUpWeapon && !isDodging)
				{
					checkForWall();
				}

				//lean tap and other melees cant happen while doing these, otherwise cant lean
				if (Input.GetKey(tap) && !isDodging && !weaponDown)
				{
					if (weapon == 2)
					{
						pcanim.GetComponent<Animation>().CrossFade("TapPistol", 0.2f);
					}
					else if (weapon == 1)
					{
						pcanim.GetComponent<Animation>().CrossFade("TapBlackjack", 0.2f);
					}
					else if (weapon == 3)
					{
						pcanim.GetComponent<Animation>().CrossFade("TapShotgun", 0.2f);
					}
					if (weapon == 3 && isLoadingShotgun)
					{
						HardStopReload();
					}
				}

				if (Input.GetKey(LeanLeft) && lean != 2 && !isDodging)
				{
					LeanL();
				}
				else if (Input.GetKey(LeanRight) && lean != 1 && !isDodging)
				{
					LeanR();
				}
				else if (lean == 1)
				{
					if (aimNode.localPosition.y < camMain.localPosition.y)
					{
						aimNode.Translate(aimNode.right * 2.6f * Time.deltaTime, Space.World);
					}
					else if (aimNode.localPosition.y > camMain.localPosition.y)
					{
						aimNode.localPosition = new Vector3(aimNode.localPosition.x, camMain.localPosition.y, aimNode.localPosition.z);
					}
					if (aimNode.localPosition.y == camMain.localPosition.y)
					{
						lean = 0;
					}
				}
				else if (lean == 2)
				{
					if (aimNode.localPosition.y > camMain.localPosition.y)
					{
						aimNode.Translate(aimNode.right * -2.6f * Time.deltaTime, Space.World);
					}
					else if (aimNode.localPosition.y < camMain.localPosition.y)
					{
						aimNode.localPosition = new Vector3(aimNode.localPosition.x, camMain.localPosition.y, aimNode.localPosition.z);
					}
					if (aimNode.localPosition.y == camMain.localPosition.y)
					{
						lean = 0;
					}
				}

				//Held up weapon condition
				if (lean != 0 && canHoldUpWeapon)
				{
					if (weapon == 2)
					{
						pcanim.GetComponent<Animation>().CrossFade("HoldUpPistol", 0.2f);
					}
					else if (weapon == 3)
					{
						pcanim.GetComponent<Animation>().CrossFade("HoldUpShotgun", 0.01f);
					}
				}

				if (theme == 1)
				{
					RunByDefault = true;
				}
				else
				{
					RunByDefault = false;
				}

				if (Input.GetKeyDown(toggleSpeed) && isSneakToggle == true)
				{
					if (isRunning)
					{
						isRunning = false;
						if (!crouching && controller.height == normalHeight && jumping == false)
						{
							speed = 2f;
							beingSneaky = true;
						}
						speedMax = 2f;
					}
					else if (!isRunning)
					{
						isRunning = true;
						if (!crouching && controller.height == normalHeight && jumping == false)
						{
							speed = 5f;
							beingSneaky = false;
						}
						speedMax = 5f;
					}
				}

				if (isSneakToggle == false)
				{
					if (Input.GetKey(toggleSpeed))
					{
						if (RunByDefault == true)
						{
							isRunning = false;
							if (!crouching && controller.height == normalHeight && jumping == false)
							{
								speed = 2f;
								beingSneaky = true;
							}
							speedMax = 2f;
						}
						else
						{

							isRunning = true;
							if (!crouching && controller.height == normalHeight && jumping == false)
							{
								speed = 5f;
								beingSneaky = false;
							}
							speedMax = 5f;
						}
					}
					else
					{
						if (RunByDefault == true)
						{
							isRunning = true;
							if (!crouching && controller.height == normalHeight && jumping == false)
							{
								speed = 5f;
								beingSneaky = false;
							}
							speedMax = 5f;
						}
						else
						{
							isRunning = false;
							if (!crouching && controller.height == normalHeight && jumping == false)
							{
								speed = 2f;
								beingSneaky = true;
							}
							speedMax = 2f;
						}
					}
				}

				if (justThrew)
				{
					justThrew = false;
					isCarrying = false;
				}
				else if (isCarrying)
				{
					if (isBody)
					{
						Carry();
					}

					//Throw item
					if (Input.GetKeyDown(Shoot))
					{
						Throw();
					}

					//Drop
					if (Input.GetKeyDown(Drop))
					{
						DropItem();
					}
				}

				//Crouching activation
				if (isCrouchToggle)
				{
					if (Input.GetKeyDown(crouch) && !isDodging)
					{
						if (crouching == false)
						{
							crouching = true;
						}
						else
						{
							crouching = false;
						}
					}
				}
				else
				{
					if (Input.GetKey(crouch))
					{
						crouching = true;
					}
					else
					{
						crouching = false;
					}
				}

				//Pause fucntion
				if (Input.GetKeyDown(Pause) && !isPaused && !justUnpaused && !FadeFromBlack.activeSelf && !OpeningSequence)
				{
					if (LevelHeader.activeSelf)
					{
						continueLevelHeader = true;
					}
					if (ChapterHeader.activeSelf)
					{
						continueChapterHeader = true;
					}

					GUIscr.PauseMenu.SetActive(true);
					GUIscr.Backing.SetActive(true);
					if (!ChapterHeader.activeSelf)
					{
						ShowTitle = false;
					}
					LevelHeader.SetActive(false);
					ChapterHeader.SetActive(false);
					if (PauseBlur != null)
					{
						PauseBlur.enabled = true;
					}

					//Music ended
					if (CurrentLevel >= 0 || CurrentLevel == -20)
					{
						if (LoopMusic.isPlaying)
						{
							if (LoopMusic.time >= LoopMusic.clip.length)
							{
								musicToUnpause = false;
							}
							else
							{
								SongPausedPoint = LoopMusic.time;
								LoopMusic.Pause();
								musicToUnpause = true;
							}
						}
						PauseMusic.Play();
					}

					//Physics engine pauseed
					isPaused = true;
					DisableHUD();
					Time.timeScale = 0f;

					Screen.lockCursor = false;

					menu = 0;
					ConfigMaster.SetActive(true);

					// Black theme fix fade in start
					if (theme == 1)
					{
						blackTheme.SetActive(true);
						classicTheme.SetActive(false);
					}
					else
					{
						blackTheme.SetActive(false);
						classicTheme.SetActive(true);
					}
				}

				//dodging
				if (Input.GetKeyDown(Dodge) && dodgeDelay <= 0f && !isDodging && controller.height == normalHeight && !jumping && !staggering)
				{
					if (Input.GetKey(right) || Input.GetKey(left))
					{
						dodgeDelay = 0.5f;

						MakeNoise(transform.position, false, 0.3f, sounds[14], false);

						HardStopReload();

						if (!isCarrying)
						{
							if (weapon == 1)
							{
								pcanim.GetComponent<Animation>().CrossFade("RunBlackjack", 0.1f);
							}
							else if (weapon == 2)
							{
								pcanim.GetComponent<Animation>().CrossFade("RunPistol", 0.1f);
							}
							else if (weapon == 3)
							{
								pcanim.GetComponent<Animation>().CrossFade("RunShotgun", 0.01f);

							}
						}

						isDodging = true;
						DodgeHolder = Instantiate(MoveHolder, transform.position, transform.rotation) as GameObject;
						DodgeHolder.transform.Rotate(Vector3.up * 90);
						DodgeHolder.name = "DodgeHolder";

						if (Input.GetKey(right))
						{
							DodgeHolder.transform.Rotate(Vector3.up * 90);
						}
						else if (Input.GetKey(left))
						{
							DodgeHolder.transform.Rotate(Vector3.up * -90);
						}

						if (!isRunning)
						{
							isRunning = true;
							beingSneaky = false;
							speedMax = 5f;
							speed = 5f;
						}
					}
				}

				if (isDodging)
				{
					controller.Move(DodgeHolder.transform.forward * 20 * Time.deltaTime);
					dodgeTimer -= 1f * Time.deltaTime;

					if (dodgeTimer <= 0f)
					{
						dodgeTimer = 0.2f;
						isDodging = false;
						Destroy(DodgeHolder);
					}
				}

				//Roll detect time
				if (justRolled > 0f)
				{
					justRolled -= 1f * Time.deltaTime;
				}

				//Roll
				if (!isRolling)
				{
					if (gunAnim[weapon] != null)
					{
						if (gunAnim[weapon].GetComponent<Animation>().IsPlaying("Reload"))
						{
							reloading = true;
						}
						else
						{
							reloading = false;
						}
					}
					else
					{
						if (pcanim.GetComponent<Animation>().IsPlaying("ReloadPistol") ||
							pcanim.GetComponent<Animation>().IsPlaying("Reload2") ||
							pcanim.GetComponent<Animation>().IsPlaying("Reload3"))
						{
							reloading = true;
						}
						else
						{
							reloading = false;
						}
					}
				}

				if (Input.GetAxis("WeaponScroll") > 0)
				{
					if (spellType < 2)
					{
						spellType += 1;
					}
					else
					{
						spellType = 1;
					}
				}
				if (Input.GetAxis("WeaponScroll") < 0)
				{
					if (spellType > 1)
					{
						spellType -= 1;
					}
					else
					{
						spellType = 2;
					}
				}

				if (!isRolling)
				{
					if (!CameraAnim.GetComponent<Animation>().IsPlaying("RollForward") &&
						!CameraAnim.GetComponent<Animation>().IsPlaying("Flinch2") &&
						!CameraAnim.GetComponent<Animation>().IsPlaying("Flinch1") &&
						!CameraAnim.GetComponent<Animation>().IsPlaying("Shake1") &&
						!CameraAnim.GetComponent<Animation>().IsPlaying("Shake2") &&
						!CameraAnim.GetComponent<Animation>().IsPlaying("RollRight") &&
						!CameraAnim.GetComponent<Animation>().IsPlaying("RollBack") &&
						!CameraAnim.GetComponent<Animation>().IsPlaying("RollLeft"))
					{
						CameraAnim.GetComponent<Animation>().Play("Still");
					}
				}

				//colides with ceiling
				if (jumping && Physics.CapsuleCast(unCrouchCheck.position, lookNode2.position, 0.62f, transform.up, out ceilHit, 0.85f, ignorePlayerMask))
				{
					if (Jump > 0f)
					{
						Jump = 0f;
					}
				}

				if (jokeJumpTimer > 0f)
				{
					jokeJumpTimer -= 1f * Time.deltaTime;

					if (jokeJumpTimer <= 0f)
					{
						jokeJumps = 0;
					}
				}

				//when falling, stop moving
				if (!controller.isGrounded && !jumping)
				{

					jumping = true;
					Jump = -1f;
					if (moveHold != null)
					{
						Destroy(moveHold.gameObject);
					}
					GameObject moveObject = Instantiate(MoveHolder, transform.position, transform.rotation) as GameObject;
					moveHold = moveObject.transform;
				}

				//jump
				if (Input.GetKeyDown(jump) && !jumping && !isDodging && !sliding)
				{
					if (!isRolling || canJump)
					{
						bool okayToJump = false;

						if (!Physics.Raycast(contactPoint + Vector3.up, -Vector3.up, out hitCeiling, Mathf.Infinity, fallMask) || Vector3.Angle(hitCeiling.normal, Vector3.up) <= controller.slopeLimit)
						{
							okayToJump = true;
						}

						if (okayToJump)
						{
							jumping = true;
							jokeJumps += 1;

							AudioClip jokeClip = sounds[15];

							jokeJumpTimer = 4f;

							int jokeHolder = UnityEngine.Random.Range(0, 2);

							if (jokeHolder == 0)
							{
								jokeClip = sounds[16];
							}

							if (jokeJumps > 4)
							{

								jokeClip = sounds[17];
								jokeJumps = 0;
							}

							MakeNoise(transform.position, false, 0.5f, jokeClip, false);


							if (justRolled > 0f)
							{
								if ((rollDir == 1 && Input.GetKey(forward)) ||
									(rollDir == 3 && Input.GetKey(back)) ||
									(rollDir == 2 && Input.GetKey(right)) ||
									(rollDir == 4 && Input.GetKey(left)))
								{
									rollJump = true;
									Jump = 1.4f;
									speed += 3.6f;

								}
								else
								{
									rollJump = false;
									Jump = 0.8f;
									if (jokeClip == sounds[17])
									{
										Jump = 1f;
									}
								}
							}
							else
							{
								rollJump = false;
								Jump = 0.8f;
								if (jokeClip == sounds[17])
								{
									Jump = 1f;
								}
							}


							if (moveHold != null)
							{
								Destroy(moveHold.gameObject);
							}
							GameObject moveObject = Instantiate(MoveHolder, transform.position, transform.rotation) as GameObject;
							moveHold = moveObject.transform;
						}
					}
				}

				if (jumping)
				{
					if (currentHold != null)
					{
						Destroy(currentHold.gameObject);
					}
					GameObject moveObject = Instantiate(MoveHolder, transform.position, transform.rotation) as GameObject;
					currentHold = moveObject.transform;

					moveAngle = Quaternion.Angle(moveHold.rotation, currentHold.rotation);

					currentHold.Rotate(0f, 270f, 0f);
					moveAngle2 = Quaternion.Angle(moveHold.rotation, currentHold.rotation);
					Jump -= 2.2f * Time.deltaTime;
					if (controller.isGrounded && Jump <= 0.5f)
					{
						if (!isDodging &&
							UnpauseFXDelay <= 0)
						{
							MakeNoise(transform.position, false, 0.3f, sounds[19], false);
						}
						Jump = -1f;
						jumping = false;
						swingHold = false;

						if (!crouching && controller.height == normalHeight)
						{
							speed = speedMax;
						}
						else
						{
							speed = 2f;
						}

						rollJump = false;
					}
				}

				moving = false;

				if (!jumping)
				{
					xMove = 0f;
					zMove = 0f;
				}

				//Move calculations
				//up
				if ((Input.GetKey(forward)) ||
					(Input.GetKey(back)))
				{
					if (!isDodging && !specialLook && !isRolling && !sliding)
					{
						if (!jumping)
						{
							if (Input.GetKey(forward))
							{
								xMove = 1f;
							}

							//movement toggle down
							if (Input.GetKey(back))
							{
								xMove = -1f;
							}

							moving = true;
						}
						else if (jumping)
						{
							if (moveAngle <= 90f &&
								moveAngle2 >= 90f)
							{
								dif = moveAngle / 90f;
								dif2 = 1f - dif;
							}
							else if (moveAngle <= 90f &&
								moveAngle2 < 90f)
							{
								dif = ((moveAngle / 90f) * -1f);
								dif2 = (1f - (dif * -1f));
							}
							else if (moveAngle > 90f &&
								moveAngle2 >= 90f)
							{
								dif2 = ((moveAngle - 90f) / 90f);
								dif = (1f - dif2);
								dif2 *= -1f;
							}
							else if (moveAngle > 90f &&
								moveAngle2 < 90f)
							{
								dif2 = ((moveAngle - 90f) / 90f);
								dif = ((1f - dif2) * -1);
								dif2 *= -1f;
							}

							if (moveAngle <= 90f)
							{
								//movement toggle up
								if (Input.GetKey(forward))
								{
									if (xMove < 1f)
									{
										xMove += (1.2f * dif2) * Time.deltaTime;
									}

									if (zMove < 1f)
									{
										zMove += (1.2f * dif) * Time.deltaTime;
									}
								}

								//movement toggle down
								if (Input.GetKey(back))
								{
									if (xMove > -1f)
									{
										xMove -= (1.2f * dif2) * Time.deltaTime;
									}

									if (zMove > -1f)
									{
										zMove -= (1.2f * dif) * Time.deltaTime;
									}
								}
							}
							else if (moveAngle > 90f)
							{
								//movement toggle up
								if (Input.GetKey(forward))
								{
									if (xMove < 1f)
									{
										xMove += (1.2f * dif2) * Time.deltaTime;

									}

									if (zMove < 1f)
									{
										zMove += (1.2f * dif) * Time.deltaTime;
									}
								}

								//movement toggle down
								if (Input.GetKey(back))
								{
									if (xMove > -1f)
									{
										xMove -= (1.2f * dif2) * Time.deltaTime;
									}

									if (zMove > -1f)
									{
										zMove -= (1.2f * dif) * Time.deltaTime;
									}
								}
							}
						}
					}
				}

				//sides
				if ((Input.GetKey(left)) ||
					(Input.GetKey(right)))
				{
					if (!isDodging && !specialLook && !isRolling && !sliding)
					{
						if (!jumping)
						{
							//left
							if (Input.GetKey(left))
							{
								zMove = 1f;
							}

							//movement toggle right
							if (Input.GetKey(right))
							{
								zMove = -1f;
							}
							moving = true;
						}
						else if (jumping)
						{
							if (moveAngle <= 90f &&
								moveAngle2 >= 90f)
							{
								dif = moveAngle / 90f;
								dif2 = 1f - dif;
							}
							else if (moveAngle <= 90f &&
								moveAngle2 <= 90f)
							{
								dif = ((moveAngle / 90f) * -1f);
								dif2 = (1f - (dif * -1f));
							}
							else if (moveAngle > 90f &&
								moveAngle2 >= 90f)
							{
								dif2 = ((moveAngle - 90f) / 90f);
								dif = ((1f - dif2) * -1f);
								dif2 *= -1f;
							}
							else if (moveAngle > 90f &&
								moveAngle2 <= 90f)
							{
								dif2 = ((moveAngle - 90f) / 90f);
								dif = (1f - dif2);
								dif2 *= -1f;
							}

							if (moveAngle <= 90f)
							{
								//movement toggle left
								if (Input.GetKey(left))
								{
									if (xMove < 1f)
									{
										xMove += (1.2f * dif) * Time.deltaTime;
									}

									if (zMove < 1f)
									{
										zMove += (1.2f * dif2) * Time.deltaTime; ;
									}

								}

								// movement toggle right
								if (Input.GetKey(right))
								{
									if (xMove > -1f)
									{
										xMove -= (1.2f * dif) * Time.deltaTime;
									}

									if (zMove > -1f)
									{
										zMove -= (1.2f * dif2) * Time.deltaTime;
									}

								}
							}
							else if (moveAngle > 90f)
							{
								//movement toggle left
								if (Input.GetKey(left))
								{
									if (xMove < 1f)
									{
										xMove += (1.2f * dif) * Time.deltaTime;
									}

									if (zMove < 1f)
									{
										zMove += (1.2f * dif2) * Time.deltaTime;
									}
								}

								// movement toggle right
								if (Input.GetKey(right))
								{
									if (xMove > -1f)
									{
										xMove -= (1.2f * dif) * Time.deltaTime;
									}

									if (zMove > -1f)
									{
										zMove -= (1.2f * dif2) * Time.deltaTime;
									}

								}
							}
						}

					}
				}

				//idle or movement anims
				if (!isRolling && !isDodging)
				{
					if (!moving && !jumping &&
						!casting && !isLoadingShotgun && !reloading && !isHoldingUpWeapon)
					{
						if (weapon == 3)
						{
							pcanim.GetComponent<Animation>().CrossFade("IdleShotgun", 0.2f);
						}
						else if (weapon == 1)
						{
							pcanim.GetComponent<Animation>().CrossFade("IdleBlackjack", 0.6f);
						}
						else if (weapon == 2)
						{
							pcanim.GetComponent<Animation>().CrossFade("IdlePistol", 0.1f);
						}
					}
					else if (moving && !casting && !isLoadingShotgun && !reloading && !isHoldingUpWeapon)
					{

						if (isRunning && !crouching && controller.height == normalHeight)
						{
							if (weapon == 2)
							{
								pcanim.GetComponent<Animation>().CrossFade("RunPistol", 0.2f);
							}
							else if (weapon == 1)
							{
								pcanim.GetComponent<Animation>().CrossFade("RunBlackjack", 0.2f);
							}
							else if (weapon == 3)
							{
								pcanim.GetComponent<Animation>().CrossFade("RunShotgun", 0.2f);
							}
						}
						else if (!isRunning || crouching || controller.height < normalHeight)
						{
							if (weapon == 2)
							{
								pcanim.GetComponent<Animation>().CrossFade("SneakPistol", 0.2f);
							}
							else if (weapon == 1)
							{
								pcanim.GetComponent<Animation>().CrossFade("IdleBlackjack", 0.2f);
							}
							else if (weapon == 3)
							{
								pcanim.GetComponent<Animation>().CrossFade("SneakShotgun", 0.2f);
							}
						}
					}
				}

				//Jump speedup condition
				if (jumping || isDodging)
				{
					if (!isHoldingUpWeapon &&
						!pcanim.GetComponent<Animation>().IsPlaying("FireShotgun2") &&
						!pcanim.GetComponent<Animation>().IsPlaying("StopLoadShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("LoadShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("StartLoadShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("TapShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("Melee") &&
						!pcanim.GetComponent<Animation>().IsPlaying("HoldUpShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("DownShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("UnEquipShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("HoldUpPistol") &&
						!pcanim.GetComponent<Animation>().IsPlaying("DownBlackjack") &&
						!pcanim.GetComponent<Animation>().IsPlaying("UpBlackjack") &&
						!pcanim.GetComponent<Animation>().IsPlaying("AwayBlackjack") &&
						!pcanim.GetComponent<Animation>().IsPlaying("TapPistol") &&
						!pcanim.GetComponent<Animation>().IsPlaying("TapBlackjack") &&
						!pcanim.GetComponent<Animation>().IsPlaying("SwingBlackjack") &&
						!pcanim.GetComponent<Animation>().IsPlaying("EquipBlackjack") &&
						!pcanim.GetComponent<Animation>().IsPlaying("UnEquipBlackjack") &&
						!pcanim.GetComponent<Animation>().IsPlaying("EquipShotgun") &&
						!pcanim.GetComponent<Animation>().IsPlaying("EquipPistol") &&
						!pcanim.GetComponent<Animation>().IsPlaying("UnEquipPistol") &&
						!pcanim.GetComponent<Animation>().IsPlaying("DownPistol") &&
						!pcanim.GetComponent<Animation>().IsPlaying("MeleeRecoil") &&
						!pcanim.GetComponent<Animation>().IsPlaying("ReloadPistol") &&
						!pcanim.GetComponent<Animation>().IsPlaying("FirePistol1") &&
						!pcanim.GetComponent<Animation>().IsPlaying("FirePistol2") &&
						!pcanim.GetComponent<Animation>().IsPlaying("FirePistol3") &&
						!pcanim.GetComponent<Animation>().IsPlaying("FireShotgun2"))
					{
						foreach (AnimationState state in pcanim.GetComponent<Animation>())
						{
							state.speed = 0.2f;
						}
					}
					else
					{
						foreach (AnimationState state in pcanim.GetComponent<Animation>())
						{
							state.speed = 1f;
						}
					}
				}
				else
				{
					foreach (AnimationState state in pcanim.GetComponent<Animation>())
					{
						state.speed = 1f;
					}
				}


				//weapon delay/switch setup			
				if (delay > 0f)
				{
					delay -= 1f * Time.deltaTime;
				}
				else if (delay < 0f)
				{
					delay = 0f;
				}

				//SHOOT
				if (Input.GetKeyDown(Shoot) && !isDisarmed && !isDodging && delay <= 0f)
				{
					if (clip[weapon] > 0 || weapon == 1)
					{
						if (!weaponDown && lean == 0 && !isCarrying && !reloading)
						{
							if (weapon == 2)
							{
								FirePistol();
							}
							if (weapon == 1)
							{
								pcanim.GetComponent<Animation>().CrossFade("SwingBlackjack", 0.05f);
								isBlackJacking = true;
							}
							if (weapon == 3 && !isLoadingShotgun)
							{
								fireGun();
							}
							else if (weapon == 3 && isLoadingShotgun)
							{
								stopLoadingShotgun = true;
							}
						}
					}
				}

				//MELEE
				if (Input.GetKeyDown(Melee) && !isDisarmed && delay <= 0f &&
					lean == 0 && !isDodging &&
					!isCarrying && !leganim.GetComponent<Animation>().IsPlaying("Stomp") &&
					!leganim.GetComponent<Animation>().IsPlaying("Kick"))
				{
					if (weapon == 2)
					{
						pcanim.GetComponent<Animation>().CrossFade("DownPistol", 0.05f);
					}
					else if (weapon == 1)
					{
						pcanim.GetComponent<Animation>().CrossFade("DownBlackjack", 0.05f);
					}
					else if (weapon == 3)
					{
						pcanim.GetComponent<Animation>().CrossFade("DownShotgun", 0.05f);
					}
					if (!leganim.GetComponent<Animation>().IsPlaying("Stomp") && !leganim.GetComponent<Animation>().IsPlaying("Kick"))
					{
						MakeNoise(transform.position, false, 0.5f, sounds[13], false);
					}
					isKicking = true;
					maxKickAngle = 0f;
					kickStart = transform.rotation;
					if (lookScr.RotationY <= -45)
					{
						leganim.GetComponent<Animation>().CrossFade("Stomp", 0.05f);
						KickCol1.SetActive(false);
						KickCol2.SetActive(true);
					}
					else
					{
						leganim.GetComponent<Animation>().CrossFade("Kick", 0.05f);
						KickCol2.SetActive(false);
						KickCol1.SetActive(true);
					}

					if (weapon == 3 && isLoadingShotgun)
					{
						HardStopReload();
					}
					else if (weapon == 2 && reloading)
					{
						HardStopReload();
					}
				}

				//WEAPON SWITCH
				if (Input.GetAxis("WeaponScroll") > 0 || Input.GetKeyDown(NextWheel))
				{
					if (!weaponDown && !isDodging)
					{
						if (weapon == 1 && availableWeapons > 1)
						{
							if (hasPistol)
							{
								weaponSwitch = 2;
							}
							else if (hasShotgun)
							{
								weaponSwitch = 3;
							}

							if (hasPistol || hasShotgun)
							{
								pcanim.GetComponent<Animation>().CrossFade("UnEquipBlackjack", 0.05f);
							}
						}
						else if (weapon == 2)
						{
							if (hasShotgun && availableWeapons > 2)
							{
								weaponSwitch = 3;
							}
							else
							{
								weaponSwitch = 1;
							}
							pcanim.GetComponent<Animation>().CrossFade("UnEquipPistol", 0.05f);
						}
						else if (weapon == 3)
						{
							weaponSwitch = 1;
							pcanim.GetComponent<Animation>().CrossFade("UnEquipShotgun", 0.05f);
						}
					}
				}
				else if (Input.GetAxis("WeaponScroll") < 0 || Input.GetKeyDown(PreviousWheel))
				{
					if (!weaponDown && !isDodging)
					{
						if (weapon == 1 && availableWeapons > 1)
						{
							if (hasShotgun && availableWeapons > 2)
							{
								weaponSwitch = 3;
							}
							else if (hasPistol)
							{
								weaponSwitch = 2;
							}

							if (hasPistol || hasShotgun)
							{
								pcanim.GetComponent<Animation>().CrossFade("UnEquipBlackjack", 0.05f);
							}
						}
						else if (weapon == 2)
						{
							weaponSwitch = 1;
							pcanim.GetComponent<Animation>().CrossFade("UnEquipPistol", 0.05f);
						}
						else if (weapon == 3)
						{
							if (hasPistol)
							{
								weaponSwitch = 2;
							}
							else
							{
								weaponSwitch = 1;
							}
							pcanim.GetComponent<Animation>().CrossFade("UnEquipShotgun", 0.05f);
						}
					}
				}

				if (delay <= 0f && !weaponDown && !isDodging)
				{
					int currentWeaponSwitch = weaponSwitch;

					if (Input.GetKeyDown(weapon1))
					{
						weaponSwitch = 1;
						if (weapon == 2)
						{
							pcanim.GetComponent<Animation>().CrossFade("UnEquipPistol", 0.05f);
						}
						else if (weapon == 3)
						{
							pcanim.GetComponent<Animation>().CrossFade("UnEquipShotgun", 0.05f);
						}
					}
					else if (Input.GetKeyDown(weapon2) && hasPistol && availableWeapons > 1)
					{
						weaponSwitch = 2;
						if (weapon == 1)
						{
							pcanim.GetComponent<Animation>().CrossFade("UnEquipBlackjack", 0.05f);
						}
						else if (weapon == 3)
						{
							pcanim.GetComponent<Animation>().CrossFade("UnEquipShotgun", 0.05f);
						}
					}
					else if (Input.GetKeyDown(weapon3) && hasShotgun && availableWeapons > 2)
					{
						weaponSwitch = 3;
						if (weapon == 1)
						{
							pcanim.GetComponent<Animation>().CrossFade("UnEquipBlackjack", 0.05f);
						}
						else if (weapon == 2)
						{
							pcanim.GetComponent<Animation>().CrossFade("UnEquipPistol", 0.05f);
						}
					}

					if (weapon == 3 && weaponSwitch != currentWeaponSwitch && weaponSwitch != 3 && isLoadingShotgun)
					{
						HardStopReload();
					}
				}

				//Reload
				if (Input.GetKeyDown(reload) && ammo[weapon] > clip[weapon] && ammo[weapon] > 0 && clip[weapon] < clipSize[weapon] && !reloading && !weaponDown)
				{
					if (weapon == 2)
					{
						pcanim.GetComponent<Animation>().CrossFade("ReloadPistol", 0.01f);
					}
					else if (weapon == 3 && !isLoadingShotgun)
					{
						pcanim.GetComponent<Animation>().CrossFade("StartLoadShotgun", 0.01f);
						isLoadingShotgun = true;
					}
				}

				if (Input.GetKeyDown(crouch))
				{
					lookHeight1 = look.position.y;

					Vector3 down = transform.TransformDirection(0, -1, 0);

					if (Physics.Raycast(transform.position, down, out cast, 5f, GunMask) && cast.collider.GetComponent<Rigidbody>() != null)
					{
						cast.collider.GetComponent<Rigidbody>().AddForceAtPosition(transform.up * -700f, cast.point);
					}
				}

				if (!isRolling)
				{
					//Crouch
					if (crouching || sliding)
					{
						if (controller.height == normalHeight)
						{
							CastToGround();
						}

						if (controller.height > crouchHeight && controller.height - (10f * Time.deltaTime) >= crouchHeight)
						{
							controller.height -= 10f * Time.deltaTime;
							look.Translate(new Vector3(0, -10f, 0) * Time.deltaTime, Space.World);

							if (!jumping && !sliding && speed > 2f)
							{
								speed -= 50f * Time.deltaTime;
							}
							if (speed < 2)
							{
								speed = 2f;
							}
							if (jumping)
							{
								transform.Translate(new Vector3(0f, 10f, 0) * Time.deltaTime, Space.World);
							}
						}
						else if (controller.height - (10f * Time.deltaTime) < crouchHeight)
						{
							if (jumping)
							{
								transform.Translate(new Vector3(0f, look.position.y - lookNode2.position.y, 0f));
							}
							controller.height = crouchHeight;
							look.position = new Vector3(look.position.x, lookNode2.position.y, look.position.z);
						}
						wasCrouching = true;
						uncrouchFallDelay = 1f;
					}
					else if (controller.height != normalHeight)
					{
						//Normalize low height to normal height
						if (controller.height < normalHeight && controller.height + (10f * Time.deltaTime) <= normalHeight)
						{

							if (Physics.CapsuleCast(unCrouchCheck.position, lookNode2.position, 0.65f, transform.up, out checkUncrouch, 0.95f, ignorePlayerMask))
							{
								//Set = when hits the floor instead
							}
							else
							{

								controller.height += 10f * Time.deltaTime;

								if (speed < speedMax)
								{
									speed += 50f * Time.deltaTime;
								}

								look.Translate(new Vector3(0f, 10f, 0f) * Time.deltaTime, Space.World);

								if (!jumping)
								{
									controller.Move(new Vector3(0f, 10f, 0f) * Time.deltaTime);
								}
								else if (jumping)
								{
									controller.Move(new Vector3(0f, -10f, 0f) * Time.deltaTime);
								}
							}
						}
						else if (controller.height + (10f * Time.deltaTime) >= normalHeight && wasCrouching)
						{

							wasCrouching = false;

							//Stays just to be sure player is in bounds
							if (Physics.CapsuleCast(unCrouchCheck.position, lookNode2.position, 0.68f, transform.up, out checkUncrouch2, 1.35f, ignorePlayerMask))
							{
								wasCrouching = true;
							}
							else
							{
								float distance = lookNode1.position.y - look.position.y;

								if (jumping)
								{
									controller.Move(new Vector3(0f, (distance * -1f) + 0f, 0f));
								}

								float previousHeight = controller.height;
								controller.height = normalHeight;


								Vector3 previousPosition = look.position;
								look.position = new Vector3(look.position.x, lookNode1.position.y, look.position.z);

								if (!jumping && CastToGround() < 1.8f)
								{
									float distance2 = 1.8f - CastToGround();
									controller.Move(new Vector3(0f, distance2, 0f));
								}

								float distance3 = CastToGround();

								if (distance3 < 1.8f)
								{
									controller.Move(new Vector3(0f, (1.8f - distance3 + 0.01f), 0f));

									float distance4 = CastToGround();

									if (distance4 < 1.8f)
									{
										if (1.8f - distance4 < 0.05f)
										{
											controller.Move(new Vector3(0f, 0.052f, 0f));
										}
										else if (1.8f - distance4 < 0.1f)
										{
											controller.Move(new Vector3(0f, 0.12f, 0f));
										}
										else if (1.8f - distance4 < 0.2f)
										{
											controller.Move(new Vector3(0f, 0.22f, 0f));
										}
										else if (1.8f - distance4 < 0.5f)
										{
											controller.Move(new Vector3(0f, 0.52f, 0f));
										}
										else
										{
											controller.Move(new Vector3(0f, (1.8f - distance4 + 0.02f), 0f));
										}
									}
								}
								if (jumping == false)
								{
									speed = speedMax;
								}

								if (CastToGround() < 1.8f)
								{
									look.position = previousPosition;
									controller.height = previousHeight;

									if (jumping)
									{
										controller.Move(new Vector3(0f, (distance * 1f) + 0f, 0f));
									}

									controller.Move(new Vector3(0f, 0.2f, 0f));

									if (jumping == false)
									{
										speed = 2f;
									}

									wasCrouching = true;
								}
							}
						}

						if (controller.height > normalHeight)
						{
							controller.height = normalHeight;
						}
					}
				
					if (Input.GetKeyUp(crouch))
					{
						Vector3 down = transform.TransformDirection(0, -1, 0);

						if (Physics.Raycast(transform.position, down, out cast, 5f, GunMask) && cast.collider.GetComponent<Rigidbody>() != null && cast.collider.gameObject.layer != 16)
						{
							cast.collider.GetComponent<Rigidbody>().AddForceAtPosition(transform.up * 700f, cast.point);
						}
					}
				}

				//staggering
				if (!isRolling && !isDodging && !staggering && !sliding)
				{
					controller.Move(moveDirection * speed * Time.deltaTime);
				}
				else if (staggering)
				{
					if (staggerRate > 0f)
					{
						controller.Move(staggerHold.forward * staggerRate * Time.deltaTime);
					}

					if (staggerTime <= 0.3f)
					{
						staggerRate -= 16f * Time.deltaTime;
					}

					staggerTime -= 1f * Time.deltaTime;
					if (staggerRate <= 1f || staggerTime <= 0f)
					{
						staggering = false;
						staggerTime = 0f;
						staggerRate = 0f;
					}
				}
				else if (sliding)
				{
					if (slideDir == 1)
					{
						controller.Move(staggerHold.right * slideSpeed * Time.deltaTime);
					}
					else if (slideDir == 2)
					{
						controller.Move(staggerHold.forward * -1f * slideSpeed * Time.deltaTime);
					}
					else if (slideDir == 3)
					{
						controller.Move(staggerHold.right * -1f * slideSpeed * Time.deltaTime);
					}
					else if (slideDir == 4)
					{
						controller.Move(staggerHold.forward * slideSpeed * Time.deltaTime);
					}

					if (slideLength > 0.2f)
					{
						slideSpeed -= 8f * Time.deltaTime;
					}
					else if (slideLength <= 0.2f)
					{
						slideSpeed -= 22f * Time.deltaTime;
					}

					slideLength -= 1f * Time.deltaTime;
					if (slideLength <= 0f)
					{
						sliding = false;
					}
				}

				//Rotation
				if (!isPaused && !dead && !isRolling)
				{
					if (RotXY == RotationAxis.MouseX)
					{
						RotationX += Input.GetAxis("Mouse X") * SensX;

						Quaternion xQuaternion = Quaternion.AngleAxis(RotationX, Vector3.up);
						transform.localRotation = OriginalRotation * xQuaternion;
					}

					if (RotXY == RotationAxis.MouseY)
					{
						RotationY -= Input.GetAxis("Mouse Y") * SensY;
						RotationY = ClampAngle(RotationY, MinY, MaxY);

						Quaternion yQuaternion = Quaternion.AngleAxis(RotationY, Vector3.right);
						transform.localRotation = OriginalRotation * yQuaternion;
					}
				}
			}

			justUnpaused = false;
		}
	}
}
