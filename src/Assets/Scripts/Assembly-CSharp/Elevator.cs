/*
 * Runs an elevator's door animations and the end of a level. When the player enters the trigger,
 * the doors close, provided no linked boss is still alive, and timer is set to 4. When that
 * countdown runs out, optional dialogue runs first. Then the level's best detection count and time
 * are stored in PlayerPrefs, progress and ammo are saved, achievements are granted, and the next
 * scene starts loading, once only. Open plays the opening animation, and Update then holds the
 * open pose.
 */
using Steamworks;
using UnityEngine;

public class Elevator : MonoBehaviour
{
	public GameObject anim;

	/// <summary>
	/// A value of exactly 20 means the countdown has not started. Update counts down only while
	/// timer is above zero and not 20, so the 4 set when the doors close starts a four-second
	/// countdown.
	/// </summary>
	public float timer = 20f;

	private GameObject Player;

	private PC1 pcscr;

	private float musicFade = 1f;

	public bool wordsFirst;

	public int wordSet;

	public int wordGroupSet;

	private Elevator elscr;

	private bool isPreLoad;

	public string levelToLoad;

	private float startLoadTime;

	private float lastVolChange;

	private bool hasStartedLoad;

	public HammerBoss boss;

	private bool startedOpening;

	public bool isTheTrigger;

	private bool triggered;

	private void Start()
	{
		Player = GameObject.Find("Player");
		pcscr = Player.GetComponent<PC1>();
		elscr = gameObject.GetComponent<Elevator>();
		anim.GetComponent<Animation>().Play("StayClosed");
	}

	private void Update()
	{
		// Once Open has run, the open pose is held by crossfading to StayOpen whenever neither
		// Open nor Close is playing.
		if (startedOpening && !anim.GetComponent<Animation>().IsPlaying("Open") && !anim.GetComponent<Animation>().IsPlaying("Close"))
		{
			anim.GetComponent<Animation>().CrossFade("StayOpen", 0.3f);
		}
		if (timer > 0f && timer != 20f)
		{
			timer -= 1f * Time.deltaTime;
		}
		else
		{
			// Runs at most once, because hasStartedLoad guards it. With wordsFirst set, it also
			// waits until pcscr.dialogue is 0.
			if (timer <= 0f && (!wordsFirst || pcscr.dialogue == 0) && !hasStartedLoad)
			{
				PC1 player = Player.GetComponent<PC1>();
				// After this increment, CurrentLevel is the number of the level just left. A value
				// n selects the keys LevelnDetections and LevelnTime, and later loads Level_(n+1).
				player.CurrentLevel++;
				if (player.CurrentLevel == 1)
				{
					// A stored record is replaced when the new value is lower, or when this level
					// is above SetDetections, the highest level finished so far. So a first finish
					// always writes. Example: with SetDetections at 3, finishing level 4 stores
					// the count even if the key already holds a smaller number.
					if (PlayerPrefs.GetInt("Level1Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level1Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 2)
				{
					if (PlayerPrefs.GetInt("Level2Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level2Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 3)
				{
					if (PlayerPrefs.GetInt("Level3Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level3Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 4)
				{
					if (PlayerPrefs.GetInt("Level4Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level4Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 5)
				{
					if (PlayerPrefs.GetInt("Level5Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level5Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 6)
				{
					if (PlayerPrefs.GetInt("Level6Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level6Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 7)
				{
					if (PlayerPrefs.GetInt("Level7Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level7Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 8)
				{
					if (PlayerPrefs.GetInt("Level8Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetInt("Level8Detections", player.Detections);
					}
				}
				else if (player.CurrentLevel == 9 && (PlayerPrefs.GetInt("Level9Detections") > pcscr.Detections || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections")))
				{
					PlayerPrefs.SetInt("Level9Detections", player.Detections);
				}
				if (player.CurrentLevel == 1)
				{
					if (PlayerPrefs.GetFloat("Level1Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level1Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 2)
				{
					if (PlayerPrefs.GetFloat("Level2Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level2Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 3)
				{
					if (PlayerPrefs.GetFloat("Level3Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level3Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 4)
				{
					if (PlayerPrefs.GetFloat("Level4Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level4Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 5)
				{
					if (PlayerPrefs.GetFloat("Level5Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level5Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 6)
				{
					if (PlayerPrefs.GetFloat("Level6Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level6Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 7)
				{
					if (PlayerPrefs.GetFloat("Level7Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level7Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 8)
				{
					if (PlayerPrefs.GetFloat("Level8Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
					{
						PlayerPrefs.SetFloat("Level8Time", player.LevelRunTime);
					}
				}
				else if (player.CurrentLevel == 9 && (PlayerPrefs.GetFloat("Level9Time") > pcscr.LevelRunTime || player.CurrentLevel > PlayerPrefs.GetInt("SetDetections")))
				{
					PlayerPrefs.SetFloat("Level9Time", player.LevelRunTime);
				}
				PlayerPrefs.SetInt("Detections", 0);
				PlayerPrefs.SetInt("LevelRunTime", 0);
				// SetDetections is raised only after both record blocks have compared against it;
				// this ordering is what lets them recognise a first finish.
				if (player.CurrentLevel > PlayerPrefs.GetInt("SetDetections"))
				{
					PlayerPrefs.SetInt("SetDetections", player.CurrentLevel);
				}
				// Total play time is added up and FurthestLevel is tracked only while
				// NewRunThrough is 1.
				if (PlayerPrefs.GetInt("NewRunThrough") == 1)
				{
					PlayerPrefs.SetInt("FurthestLevel", player.CurrentLevel);
					float playTime = PlayerPrefs.GetFloat("PlayTime");
					PlayerPrefs.SetFloat("PlayTime", playTime + player.LevelLongRunTime);
				}
				// Ammo is saved only when a level beyond LatestLevel is reached, so replaying an
				// earlier level leaves the saved counts alone.
				if (player.CurrentLevel > PlayerPrefs.GetInt("LatestLevel"))
				{
					PlayerPrefs.SetInt("LatestLevel", player.CurrentLevel);
					PlayerPrefs.SetInt("PistolAmmo", player.ammo[2]);
					PlayerPrefs.SetInt("ShotgunAmmo", player.ammo[3]);
				}
				if (player.CurrentLevel < 10)
				{
					// The level is written only while the stored value is 11. After the first
					// write made while the player holds the weapon, it no longer changes.
					if (PlayerPrefs.GetInt("PistolLevel") == 11 && pcscr.hasPistol)
					{
						PlayerPrefs.SetInt("PistolLevel", pcscr.CurrentLevel);
					}
					if (PlayerPrefs.GetInt("ShotgunLevel") == 11 && pcscr.hasShotgun)
					{
						PlayerPrefs.SetInt("ShotgunLevel", pcscr.CurrentLevel);
					}
					PlayerPrefs.SetInt("StartWords", 1);
					pcscr.loadDelay = 10f;
					if (player.CurrentLevel == 1)
					{
						GainAchievement("Level1Achieve");
						pcscr.StartLoad("Level_2");
					}
					else if (player.CurrentLevel == 2)
					{
						GainAchievement("Level2Achieve");
						pcscr.StartLoad("Level_3");
					}
					else if (player.CurrentLevel == 3)
					{
						GainAchievement("Level3Achieve");
						pcscr.StartLoad("Level_4");
					}
					else if (player.CurrentLevel == 4)
					{
						GainAchievement("Level4Achieve");
						pcscr.StartLoad("Level_5");
					}
					else if (player.CurrentLevel == 5)
					{
						GainAchievement("Level5Achieve");
						pcscr.StartLoad("Level_6");
					}
					else if (player.CurrentLevel == 6)
					{
						GainAchievement("Level6Achieve");
						PlayerPrefs.SetInt("AtWraith1", 0);
						pcscr.StartLoad("Level_7");
					}
					else if (player.CurrentLevel == 7)
					{
						GainAchievement("Level7Achieve");
						PlayerPrefs.SetInt("AtWraith2", 0);
						pcscr.StartLoad("Level_8");
					}
					else if (player.CurrentLevel == 8)
					{
						GainAchievement("Level8Achieve");
						PlayerPrefs.SetInt("AtWraith3", 0);
						pcscr.StartLoad("Level_9");
					}
					else if (player.CurrentLevel == 9)
					{
						GainAchievement("Level9Achieve");
						pcscr.StartLoad("PreBoss");
					}
				}
				else
				{
					// Level 10 or above ends the run. The run-wide achievements require
					// NewRunThrough to be 1, and SpeedAchieve also requires PlayTime to be at most
					// 1500 seconds.
					GainAchievement("Level10Achieve");
					if (PlayerPrefs.GetInt("NewRunThrough") == 1 && PlayerPrefs.GetFloat("PlayTime") <= 1500f)
					{
						GainAchievement("SpeedAchieve");
					}
					if (PlayerPrefs.GetInt("NewRunThrough") == 1 && PlayerPrefs.GetInt("HasDied") == 0)
					{
						GainAchievement("PlotAchieve");
					}
					if (PlayerPrefs.GetInt("NewRunThrough") == 1 && PlayerPrefs.GetInt("HasBeenDetected") == 0)
					{
						GainAchievement("StealthRun");
					}
					PlayerPrefs.SetInt("StartWords", 1);
					pcscr.StartLoad("Epilogue");
				}
				hasStartedLoad = true;
			}
			else if (timer <= 0f && wordsFirst && !pcscr.isShellTalking)
			{
				pcscr.elscr = gameObject.GetComponent<Elevator>();
				pcscr.BeginShellTalk(wordSet, wordGroupSet);
				pcscr.SetByElevator = true;
			}
		}
		// Retries a close that OnTriggerEnter could not start because an animation was playing. A
		// living boss blocks the close but still clears triggered, so the player has to enter the
		// trigger again.
		if (triggered && !anim.GetComponent<Animation>().IsPlaying("Close") && !anim.GetComponent<Animation>().IsPlaying("Open") && !anim.GetComponent<Animation>().IsPlaying("StayClosed") && isTheTrigger)
		{
			bool canClose = true;
			if (boss != null && boss.health > 0f)
			{
				canClose = false;
			}
			if (canClose)
			{
				timer = 4f;
				if (anim != null)
				{
					anim.GetComponent<Animation>().Play("Close");
				}
				if (pcscr != null)
				{
					pcscr.MakeNoise(transform.position, true, 0.7f, pcscr.sounds[22]);
				}
			}
			triggered = false;
		}
	}

	/// <summary>
	/// Plays the open animation only if none of Open, Close or StayOpen is playing and the
	/// component is enabled. Repeated calls therefore do nothing while the doors are moving or
	/// standing open.
	/// </summary>
	public void Open()
	{
		if (anim.GetComponent<Animation>() != null && !anim.GetComponent<Animation>().IsPlaying("Open") && !anim.GetComponent<Animation>().IsPlaying("Close") && !anim.GetComponent<Animation>().IsPlaying("StayOpen") && anim.GetComponent<Animation>().enabled)
		{
			anim.GetComponent<Animation>().Play("Open");
			startedOpening = true;
			pcscr.MakeNoise(transform.position, true, 0.7f, pcscr.sounds[21]);
		}
	}

	/// <summary>
	/// Only a collider carrying PC1 counts. The close is tried at once; if an animation is playing,
	/// triggered stays true so that Update can retry.
	/// </summary>
	private void OnTriggerEnter(Collider hit)
	{
		if (!hit.gameObject.GetComponent<PC1>())
		{
			return;
		}
		triggered = true;
		if (!anim.GetComponent<Animation>().IsPlaying("Close") && !anim.GetComponent<Animation>().IsPlaying("Open") && !anim.GetComponent<Animation>().IsPlaying("StayClosed") && isTheTrigger)
		{
			bool canClose = true;
			if (boss != null && boss.health > 0f)
			{
				canClose = false;
			}
			if (canClose)
			{
				timer = 4f;
				if (anim != null)
				{
					anim.GetComponent<Animation>().Play("Close");
				}
				if (pcscr != null)
				{
					pcscr.MakeNoise(transform.position, true, 0.7f, pcscr.sounds[22]);
				}
			}
			triggered = false;
		}
	}

	private void SetLeaderboard(string boardName, float record)
	{
		if (pcscr.pubIsSteamBuild && SteamManager.Initialized)
		{
			SteamAPI.RunCallbacks();
			print("Set leaderboard time - " + pcscr.LevelRunTime);
		}
	}

	/// <summary>
	/// Achievements are passed to PC1 only in the Steam build; in any other build the call does
	/// nothing.
	/// </summary>
	private void GainAchievement(string achieveName)
	{
		if (pcscr.pubIsSteamBuild)
		{
			pcscr.GainAchievement(achieveName);
		}
	}
}
