/*
 * Runs a knocked-out guard body. A countdown wakes it back up as a live Guard, and during the last
 * ten seconds its armour blinks yellow and red, faster and faster, while a hidden icon follows it.
 * Waking goes through Respawn, which handles two cases. If something in VentMask lies within two
 * units above the icon, it shoves the body upward and restarts a 90-second count. Otherwise it
 * spawns the Enemy prefab nearby, copies health, route and key state onto the new Guard script,
 * and destroys this object. GetHit lowers health: a hit that leaves health above zero wakes the
 * guard early, while reaching zero turns it white and strips its Enemy component.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutGuard : MonoBehaviour {

	public float timer = 10;
	public float health = 100;
	public float maxHealth = 100;
	public string EnemyName = "SECURITY PROGRAM 0";
	public GameObject Enemy;
	public GameObject Icon;
	private GameObject theIcon;
	private Renderer iconRend;
	private bool iconSet = false;
	public Texture2D dead;
	public Texture2D unconcscious;
	public bool isDead = false;
	public float stamina = 100.0f;
	private bool setDead = false;
	public GameObject WeaponDrop;
	public GameObject Sound;
	public AudioClip[] clips;
	public LayerMask VentMask;
	public LayerMask InTheWayMask;
	public bool isIdle = false;
	public Material DroppedMaterial;
	private float blinkTimer = 1.0f;
	private float blinkSpeed = 1.0f;
	public float deadTimer = 5.0f;
	public int hasKey = -1;
	
	//Patrolling 
	public Transform[] route;
	public int currentPoint = 0;
	
	private bool hasSpawned = false;
	public CullAI[] CullTriggers;
	public CullAI[] UnCullTriggers;
	public bool canCull = false;
	public bool cullWhenPossible = false;

	private bool isYellow = true;
	/// <summary>
	/// A value of exactly 10 means no delayed wake-up is pending. GetHit sets it to 0.1 for damage
	/// of 4 or 8; Update then counts it down, calls Respawn(true) at zero and restores 10.
	/// </summary>
	private float ShotgunDelay = 10;
	
	void Start (){
		pcscr = GameObject.Find ("Player").GetComponent<PC2>();
		if (gameObject.GetComponent<Enemy> () != null) {
			enscr = gameObject.GetComponent<Enemy>();
		}
	}
	
	void Update (){
		if (gameObject.GetComponent<Enemy>() != null) {
			if (enscr == null) {
				enscr = gameObject.GetComponent<Enemy>();
			}
		}
		// Everything pauses while a respawn is in progress, so the body cannot start a second
		// transition mid-way.
		if (!isSpawning) {
			if(ShotgunDelay != 10 && health > 0){
				ShotgunDelay -= 1 * Time.deltaTime;
				if(ShotgunDelay <= 0){
					ShotgunDelay = 10;
					Respawn(true);
				}
			}
			timer = timer - 1 * Time.deltaTime;
			// hasSpawned limits the timer path to one Respawn call until a vent respawn clears it
			// again.
			if(timer <= 0 && health > 0 && !hasSpawned){
				hasSpawned = true;
				if(!isSpawning){
					Respawn(false);
				}
			}
			// After death the body stays. Once deadTimer (5 s by default) runs out, the icon, the
			// Enemy component and this script are removed, leaving a plain object.
			if(health <= 0){
				deadTimer = deadTimer - 1 * Time.deltaTime;
				if(deadTimer <= 0){
					Destroy (theIcon);
					if(gameObject.GetComponent<Enemy>() != null){
						Destroy(gameObject.GetComponent<Enemy>());
					}
					Destroy(gameObject.GetComponent<OutGuard>());
				}
			}
			// Blinking turns red when blinkTimer reaches 0 and yellow again at -blinkSpeed. Each
			// cycle the interval shrinks by 0.15 and is clamped at 0.2: 1.0, 0.85, 0.7, 0.55, 0.4,
			// 0.25, 0.2.
			if(timer <= 10 && !isDead && health > 0){
				blinkTimer = blinkTimer - 1 * Time.deltaTime;
				if(blinkTimer <= 0 && isYellow){
					SetColors("Red");
					isYellow = false;
				}else if(blinkTimer <= -blinkSpeed && !isYellow){
					SetColors("Yellow");
					isYellow = true;
					if(blinkSpeed > 0.2f){
						blinkSpeed = blinkSpeed - 0.15f;
					}
					if(blinkSpeed < 0.2f) {
						blinkSpeed = 0.2f;
					}
					blinkTimer = blinkSpeed;
				}
			}
			// The icon is created once, on the first frame, and starts hidden. Respawn raycasts
			// from its position, so it depends on this having run.
			if (!iconSet){
				theIcon = Instantiate(Icon,transform.position, Quaternion.identity) as GameObject;
				
				iconRend = theIcon.GetComponentInChildren<Renderer>();
				iconRend.enabled = false;
				iconSet = true;
			}
			if(isDead && !setDead && iconSet){
				iconRend.enabled = false;
				setDead = true;
			}
			if (iconSet){
				// Keeps the icon 0.75 units above the body every frame.
				theIcon.transform.position = this.transform.position + Vector3.up * 0.75f;
			}
		}
	}
	
	void Respawn (bool isUnderAttack){
		if(!isSpawning){
			isSpawning = true;
			// Something in VentMask within 2 units above stops the guard from standing. Instead
			// the count restarts at 90 s, blinking resets to yellow, and the body is pushed
			// upward.
			if(Physics.Raycast (theIcon.transform.position, Vector3.up, 2.0f, VentMask)){
				timer = 90;
				hasSpawned = false;
				blinkSpeed = 1;
				blinkTimer = 1;
				SetColors("Yellow");
				isYellow = true;
				GetComponent<Rigidbody>().AddForce(Vector3.up * 100000);
				isSpawning = false;
				if(hitSound != null){
					pcscr.MakeNoise(transform.position, true, 0.6f, hitSound, false);
				}
			}else{
				// CheckSpawnClear returns 2 when a 2-unit sweep to the player's right is free, 1
				// when only 1 unit is free, and 0 otherwise. Cases 2 and 1 spawn at the body and
				// then shift the guard 1 or 0.5 units right; case 0 spawns one unit straight up.
				Vector3 moveTo = transform.position + Vector3.up;
				if(CheckSpawnClear() == 2){
					moveTo = transform.position;
				}else if(CheckSpawnClear() == 1){
					moveTo = transform.position;
				}
				GameObject aGuard = Instantiate (Enemy, moveTo, Quaternion.identity) as GameObject;
				aGuard.gameObject.name = "Guard";
				if(CheckSpawnClear() == 2){
					aGuard.transform.Translate(pcscr.transform.right * 1, Space.World);
				}else if(CheckSpawnClear() == 1){
					aGuard.transform.Translate(pcscr.transform.right * 0.5f, Space.World);
				}
				Guard guardScript = aGuard.GetComponent<Guard>();
				guardScript.pcscript = GameObject.Find("Player").GetComponent<PC2>();
				if(guardScript.anim == null && guardScript.gameObject.GetComponent<Animation>() != null){
					guardScript.anim = guardScript.gameObject.GetComponent<Animation>();
				}
				guardScript.hasKey = -1;
				// The woken guard keeps the body's current health. Its stamina is 30 after a timed
				// wake-up, or health + 5 when woken by a hit, so 60 health gives 65.
				guardScript.health = health;
				if(!isUnderAttack){
					guardScript.stamina = 30;
				}else{
					guardScript.stamina = health + 5;
				}
				guardScript.selfPrefab = Enemy;
				guardScript.alreadyDroppedAmmo = true;
				guardScript.route = route;
				guardScript.currentPoint = currentPoint;
				// A timed wake-up starts the guard searching at walking speed. A hit wakes it in
				// action 2 at full speed, with a wake-up animation chosen by weapon and shield;
				// weapon 3 with a shield gets none.
				if(!isUnderAttack){
					guardScript.action = 5;
					guardScript.searchStage = 2;
					guardScript.isLooking = true;
					guardScript.startedSearch = true;
					guardScript.speed = guardScript.walkSpeed;
				}else{
					guardScript.action = 2;
					guardScript.speed = guardScript.maxSpeed;
					if(guardScript.weapon == 2 && !guardScript.hasShield){
						guardScript.GetComponent<Animation>().CrossFade("WakeUpPistol", 0.1f);
					}else if(guardScript.weapon == 3 && !guardScript.hasShield){
						guardScript.GetComponent<Animation>().CrossFade("WakeUpShotgun", 0.1f);
					}else if(guardScript.weapon ==2 && guardScript.hasShield){
						guardScript.GetComponent<Animation>().CrossFade("WakeUpShield", 0.1f);
					}
					guardScript.MakeNoise(guardScript.Head.position, true, false, 0.6f, guardScript.clips[6], 0, 0, false);
				}
				if(theIcon != null) {
					Destroy(theIcon);
				}
				// isSpawning is not cleared on this path because the whole object is destroyed.
				Destroy(gameObject);
			}
		}
	}

	private void SetColors(string newColor){
		if(newColor == "Red"){
			for (int  i = 0; i < MeshRends.Length; i++){
				if(MeshRends[i] != null && RedMats[i] != null){
					bool isHelmetMesh = false;
					// Meshes 12 and 13 keep their current material in every colour once lostHelmet
					// is set. Each MeshRends index pairs with the same index in the material
					// array.
					if(i == 12 || i == 13){
						if(lostHelmet){
							isHelmetMesh = true;
						}
					}
					if(!isHelmetMesh){
						MeshRends[i].material = RedMats[i];
					}
				}
			}
		}else if(newColor == "Yellow"){
			for (int  i = 0; i < MeshRends.Length; i++){
				if(MeshRends[i] != null && YellowMats[i] != null){
					bool isHelmetMesh = false;
					if(i == 12 || i == 13){
						if(lostHelmet){
							isHelmetMesh = true;
						}
					}
					if(!isHelmetMesh){
						MeshRends[i].material = YellowMats[i];
					}
				}
			}
		}else if(newColor == "White"){
			for (int  i = 0; i < MeshRends.Length; i++){
				if(MeshRends[i] != null && WhiteMats[i] != null){
					bool isHelmetMesh = false;
					if(i == 12 || i == 13){
						if(lostHelmet){
							isHelmetMesh = true;
						}
					}
					if(!isHelmetMesh){
						MeshRends[i].material = WhiteMats[i];
					}
				}
			}
		}
	}

	public int CheckSpawnClear(){
		// The sweep runs along the player's right vector flattened onto the ground plane. It uses
		// a 0.4-radius capsule spanning 0.25 to 1.25 units above the body.
		Vector3 dir = new Vector3(pcscr.transform.right.x, 0, pcscr.transform.right.z);
		RaycastHit hit;
		if(Physics.CapsuleCast(transform.position + Vector3.up * 0.25f, transform.position + Vector3.up * 1.25f, 0.4f, dir, out hit, 2, InTheWayMask)){
			if(!CheckCloseSpawn()){
				return 0;
			}else{
				return 1;
			}
		}
		return 2;
	}
	
	public bool CheckCloseSpawn(){
		Vector3 dir = new Vector3(pcscr.transform.right.x, 0, pcscr.transform.right.z);
		RaycastHit hit;
		if(Physics.CapsuleCast(transform.position + Vector3.up * 0.25f, transform.position + Vector3.up * 1.25f, 0.4f, dir, out hit, 1, InTheWayMask)){
			return false;
		}
		return true;
	}

	public void GetHit (float damage){
		if(health > 0){
			health -= damage;
			// Death applies only once the icon exists; without it, health just drops below zero
			// with no colour change. setDead stops Update from touching the icon again.
			if(health <= 0 && iconSet){
				health = 0;
				SetColors("White");
				if(gameObject.GetComponent<Enemy>() != null){
					Destroy(gameObject.GetComponent<Enemy>());
				}
				pcscr.MakeNoise(transform.position, false, 0.4f, clips[0], false);
				iconRend.enabled = false;
				setDead = true;
			}else{
				if(!isSpawning){
					// Damage of exactly 4 or 8 delays the wake-up by 0.1 s through ShotgunDelay,
					// and each further such hit restarts that delay. Any other damage wakes the
					// guard at once.
					if(damage == 4 || damage == 8){
						ShotgunDelay = 0.1f;
					}else{
						Respawn(true);
					}
				}
			}
		}
	}
	
	void MakeNoise (Vector3 spot, AudioClip theSound){
		GameObject tone = Instantiate(Sound,spot, transform.rotation) as GameObject;
		tone.GetComponent<AudioSource>().clip = theSound;
	}

	public Material Yellow;
	public Material Red;
	public Material HelmetRed;
	public Material White;
	public Material HelmetWhite;
	public Renderer meshRend;
	private bool isSpawning =false;
	private PC2 pcscr;
	private Enemy enscr;
	public AudioClip hitSound;
	public Renderer[] MeshRends;
	public Material[] RedMats;
	public Material[] YellowMats;
	public Material[] WhiteMats;
	public Renderer helmetRend1;
	public Renderer helmetRend2;
	public bool lostHelmet = false;
}
