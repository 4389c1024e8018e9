using UnityEngine;
using Steamworks;

public class AchievementTrigger : MonoBehaviour {
	public string AchievementName;         //Name of the achievement (THIS IS LINKED TO A SPECIFIC SERIES OF NAMES ON THE STEAMWORKS STATS)
	private PC1 pcscr;

	// Use this for initialization
	void Start () {
		//Pull information from other scripts
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
	}
	
	void OnTriggerEnter () {
		//Gain the achievement
		GainAchievement(AchievementName);
		//Destroy the achievement trigger
		Destroy(gameObject);
	}
	
	void GainAchievement(string achieveName) { 
		//If this is a Steam build and Steam is running
		if (pcscr.pubIsSteamBuild && SteamManager.Initialized) {
			//Call Steamworks to grant the achievement
			SteamUserStats.SetAchievement(achieveName);
        	SteamUserStats.StoreStats();
        	SteamAPI.RunCallbacks();
		}
	}
}
