/*
 * Turns this object into a collectible that bobs up and down, optionally spinning, and applies an
 * effect to the player's PC1 when the player touches it. PickupType chooses the effect: 1 heals, 3
 * adds ammo and may grant a pistol or shotgun, 4 sets a key flag, and 5 raises clearance. Start
 * must find the object named "Player" first, because both Update and the trigger read its PC1. Key
 * pickups also remove themselves once the player already holds their key.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {
	
	public int PickupType = 1;
	public int AmmoType;
	public int power = 5;
	public GameObject sound;
	
	public bool isSpinning = false;
	public bool isFloating = true;
	/// <summary>
	/// Captured once, on the first floating frame, so the bob range runs from the starting height
	/// to 0.15 units above it.
	/// </summary>
	private Vector3 BottomPos;
	private Vector3 TopPos;
	/// <summary>
	/// moveDir eases toward targetDir (+1 or -1) at 1.5 per second, so a full reversal takes about
	/// 1.33 seconds and the object drifts slightly past each bound while slowing.
	/// </summary>
	private float moveDir = 1;
	private float targetDir = 1;
	private bool once = true;
	
	private GameObject player;
	
	public bool destroyRoot = false;
	
	public GameObject Marker;
	
	public bool shellOnPickup = false;
	public int[] shellWords;
	public int[] shellWordGroup;
	
	void Start () {
		player = GameObject.Find("Player");
		pcscr = player.GetComponent<PC1>();
	}
	
	// Update is called once per frame
	void Update () {
		if(isFloating && Time.timeScale != 0){
			if(once){
				BottomPos = transform.position;
				TopPos = new Vector3(transform.position.x, transform.position.y+0.15f, transform.position.z);
				once = false;
			}
			
			if(targetDir == 1){
				if(transform.position.y >= TopPos.y){
					targetDir = -1;
				}
			}
			
			if(targetDir == -1){
				if(transform.position.y <= BottomPos.y){
					targetDir = 1;
				}
			}
			
			if(targetDir == 1){
				if(moveDir < targetDir){
					moveDir += 1.5f * Time.deltaTime;
				}
				if(moveDir > targetDir){
					moveDir = targetDir;
				}
			}
			if(targetDir == -1){
				if(moveDir > targetDir){
					moveDir -= 1.5f * Time.deltaTime;;
				}
				if(moveDir < targetDir){
					moveDir = targetDir;
				}
			}
		
			// moveDir scales a base speed of one unit per second.
			transform.Translate(transform.up * moveDir * Time.deltaTime);
		
		
			if(isSpinning){
				transform.Rotate(transform.up * 45 * Time.deltaTime);
			}
		}
		//Delete if key if key not needed
		if(PickupType == 4){
			if( pcscr.keys[1] && power == 1){
				Destroy(gameObject);
			}else if( pcscr.keys[2] && power == 2){
				Destroy(gameObject);
			}else if( pcscr.keys[3] && power == 3){
				Destroy(gameObject);
			}else if( pcscr.keys[4] && power == 4){
				Destroy(gameObject);
			}else if( pcscr.keys[5] && power == 5){
				Destroy(gameObject);
			}else if( pcscr.keys[6] && power == 6){
				Destroy(gameObject);
			}else if( pcscr.keys[7] && power == 7){
				Destroy(gameObject);
			}else if( pcscr.keys[8] && power == 8){
				Destroy(gameObject);
			}else if( pcscr.keys[9] && power == 9){
				Destroy(gameObject);
			}
		}
	}
	
	public bool SetMusic;
	public int numSet;
	
	public AudioClip Track;
	
	private bool isTriggered = false;
	private PC1 pcscr;
	void OnTriggerEnter( Collider hit  ){
		PC1 pcscr = player.GetComponent<PC1>();
		// Colliders whose object has no PC1 are ignored.
		if(!hit.gameObject.GetComponent<PC1>()){
			return;
		}
		

		if(PickupType == 1){
			// Example: health 8, maxHealth 10, power 5 gives 13, which is not below 10, so health
			// is clamped to 10. At full health it returns early and the pickup stays in place.
			if(pcscr.health < pcscr.maxHealth){
				if(pcscr.health + power < pcscr.maxHealth){
					pcscr.health += power;
				}else{
					pcscr.health = pcscr.maxHealth;
				}
				if(sound != null){
					Instantiate(sound, transform.position, transform.rotation);
				}
			}else{
				return;
			}
		}else if(PickupType == 3){
			pcscr.MakeNoise(transform.position, false, 0.5f, pcscr.sounds[20], false);
			pcscr.ammo[AmmoType] += power;
			if(sound != null){
				Instantiate(sound, transform.position, transform.rotation);
			}
			pcscr.makeWords(4, 8);
			// The first type-2 ammo grants the pistol. PistolLevel is lowered to CurrentLevel+1
			// only when the stored value is above the current level and below 11.
			if(AmmoType == 2 && pcscr.CurrentLevel >= 0){
				if(pcscr.hasPistol == false){
					pcscr.hasPistol = true;
					pcscr.makeWords(8, 7);
					pcscr.thePickup = "Pistol";
					if(PlayerPrefs.GetInt("PistolLevel") > pcscr.CurrentLevel && PlayerPrefs.GetInt("PistolLevel") < 11){
						PlayerPrefs.SetInt("PistolLevel", pcscr.CurrentLevel+1);
					}
					// Queues the switch to the new weapon and plays the unequip animation for the
					// weapon currently held.
					pcscr.weaponSwitch = 2;
					if(pcscr.weapon == 1){
						pcscr.pcanim.GetComponent<Animation>().CrossFade("UnEquipBlackjack", 0.05f);
					}else if(pcscr.weapon == 3){
						pcscr.pcanim.GetComponent<Animation>().CrossFade("UnEquipShotgun", 0.05f);
					}
				}else if(power > 1){
					pcscr.thePickup = "Bullets";
				}else{
					pcscr.thePickup = "Bullet";
				}
			}else if(AmmoType == 3 && pcscr.CurrentLevel >= 0){
				if(pcscr.hasShotgun == false){
					pcscr.hasShotgun = true;
					pcscr.makeWords(8, 7);
					pcscr.thePickup = "Shotgun";
					if(PlayerPrefs.GetInt("ShotgunLevel") > pcscr.CurrentLevel && PlayerPrefs.GetInt("ShotgunLevel") < 11){
						PlayerPrefs.SetInt("ShotgunLevel", pcscr.CurrentLevel+1);
					}
					pcscr.weaponSwitch = 3;
					if(pcscr.weapon == 1){
						pcscr.pcanim.GetComponent<Animation>().CrossFade("UnEquipBlackjack", 0.05f);
					}else if(pcscr.weapon == 2){
						pcscr.pcanim.GetComponent<Animation>().CrossFade("UnEquipPistol", 0.05f);
					}
				}else if(power > 1){
					pcscr.thePickup = "Shells";
				}else{
					pcscr.thePickup = "Shell";
				}
			}
			pcscr.pickupAmount = power;
		}else if(PickupType == 4){
			pcscr.MakeNoise(pcscr.transform.position, false, 1, pcscr.sounds[12], false);
			if(SetMusic == true){
				pcscr.StartMusic(Track);
			}
			// power indexes the key slot, so it must be within the keys array.
			pcscr.keys[power] = true;
			pcscr.makeWords(7, 7);
			pcscr.thePickup = "Key";
		}else if(PickupType == 5){
			// Guards against repeated entries before the deferred Destroy takes effect.
			if(isTriggered == false){
				isTriggered = true;
				pcscr.MakeNoise(pcscr.transform.position, false, 1, pcscr.sounds[12], false);
				// Music starts only when the clearance count, before this increment, equals
				// numSet.
				if(SetMusic == true && pcscr.Clearance == numSet){
					pcscr.StartMusic(Track);
				}
				pcscr.makeWords(7, 7);
				pcscr.thePickup = "Clearance";
				pcscr.Clearance += 1;
				if(shellOnPickup){
					// The player's running pickupWords and pickupGroup counters index these
					// arrays, so each shell-talk pickup advances to the next entry.
					pcscr.BeginShellTalk(shellWords[pcscr.pickupWords], shellWordGroup[pcscr.pickupGroup]);
					pcscr.pickupWords += 1;
					pcscr.pickupGroup += 1;
					shellOnPickup = false;
				}
				if(destroyRoot){
					Destroy(transform.root.gameObject);
				}else{
					Destroy(gameObject);
				}
			}
		}
		
		
		// With destroyRoot set, the whole hierarchy is removed, not just this object.
		if(destroyRoot){
			Destroy(transform.root.gameObject);
		}else{
			Destroy(gameObject);
		}
	}
}
