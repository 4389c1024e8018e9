/*
 * Drives one enemy guard in a Unity scene. Start applies the easy-difficulty health, registers
 * animation events and builds helper objects. Update then runs a per-frame state machine keyed on
 * action (1 patrol, 2 fight, 5 investigate, 6 idle) that also handles stagger, unconsciousness and
 * the detection meter. Sight comes from capsule casts toward the player and hearing from
 * soundHeard flags that MakeSound sets on other guards; both lead into the same switch to action 2
 * or 5. Many short public methods only set flags or speeds that Update reads, and several are
 * registered as animation events, so clip timing and this code must stay in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Orc : MonoBehaviour {
	public Transform PelvisCol;
	public Transform HeadCol;
	public Transform HelmetCol;
	public Transform Spine1Col;
	public Transform Spine2Col;
	public Transform Spine3Col;
	public Transform Spine4Col;
	public Transform ArmR1Col;
	public Transform ArmR2Col;
	public Transform HandRCol;
	public Transform WeaponCol;
	public Transform PickupCol;
	public Transform ArmL1Col;
	public Transform ArmL2Col;
	public Transform HandLCol;
	public Transform LegR1Col;
	public Transform LegR2Col;
	public Transform FootRCol;
	public Transform LegL1Col;
	public Transform LegL2Col;
	public Transform FootLCol;

	public Transform Origin;
	public Transform Pelvis;
	public Transform Head;
	public Transform Spine1;
	public Transform Spine2;
	public Transform Spine3;
	public Transform Spine4;
	public Transform ArmR1;
	public Transform ArmR2;
	public Transform HandR;
	public Transform ArmL1;
	public Transform ArmL2;
	public Transform HandL;
	public Transform Weapon;
	public Transform LegR1;
	public Transform LegR2;
	public Transform FootR;
	public Transform LegL1;
	public Transform LegL2;
	public Transform FootL;

	public Transform CoverCheck;
	public Transform lowCoverCheck;
	public LayerMask coverAndPlayerMask;
	public LayerMask controllerMask;
	public LayerMask StepMask;
	public LayerMask StepLosMask;
	public LayerMask InTheWayMask;
	public Transform sideCheck;
	private bool isPlayerInCover;
	/// <summary>
	/// Countdown to the next sight capsule cast; after each cast it is reset to a random 0.05–0.1
	/// s, so sight is sampled about fifteen times a second rather than every frame.
	/// </summary>
	private float coverCheckTimer = 1f;

	/// <summary>
	/// Fight mode read by the fight branch: 0 means pick one on the next fight frame via
	/// SetCombatType, 1 walks while shooting, 2 and 3 run while shooting and dodge, and 4 is
	/// entered when LowObstacleCheck finds a low obstacle within 4 units toward the player.
	/// </summary>
	public int combatType;
	public bool isMelee; // melee fighting?
	public bool isMeleeShooting;

	public int action = 1; // guard's action; 1 = patrol, 2 = fight, 3 = bribe(unused), 4 = listen(unused), 5 = investigate, 6 = idle
	public Transform PathCheck;
	public float speed = 6f; // the guard's move speed.
	public float walkSpeed = 1f;
	public float maxSpeed = 6f;
	public int weapon = 1; // the guard's current weapon
	public float health = 250; // the guards current health
	public float maxHealth = 250f;
	public float stamina = 100f;
	public Transform Player; // placeholder for the player, so guards can track him.
	private PC1 pcscript;
	public Transform highPlayer;
	public Transform lowPlayer;
	public float distance = 0; // how close the guard is to the player
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 moveDirection2 = Vector3.zero;
	private Vector3 moveDirection3 = Vector3.zero;
	private float aimAngle;
	public float PCAngle = 0f;
	public float PCAngle2 = 0f;
	public float PCAngleVert = 0f;
	public float pointAngle = 0f;
	public float pointAngle2 = 0f;
	public Transform Pointer;
	public Transform PointerVertical;
	public Transform Pointer2;
	public Transform pointPointer;
	public Transform pointPointer2;
	/// <summary>
	/// Seconds during which patrol turning is frozen (slerp rate 0); set to 1 at each route end and
	/// to 0.3 by PlayWalk.
	/// </summary>
	private float turnDamp = 0f;
	public float[] GuardPostTime; // how long the guard stops at a guard post.
	private float postTimer = 0f;
	private bool isEndOfRoute;
	public Transform[] route; // the guard's route.
	public Vector3[] searchRoute; // the guard's route when investigating.
	public int currentPoint; // the guard's current place in his patrol route.
	public int searchPoint; // the guard's current place while searching
	public int difficulty = 1;
	public string EnemyName = "ORC LEGIONARY";
	public float targetDistance = 5f; // the distance to the current route point.
	private float shotCooldown = 0.5f;
	private float seenPlayerTime = 0f;
	public Transform pointing;
	private Vector3 direction;
	public Transform Body;
	public GameObject projectile;
	public GameObject MuzzleFlash;
	public Transform fireNode;
	public float coolDown = 1f;
	/// <summary>
	/// 1 walks the route toward higher indices, 2 toward lower ones; non-circular routes flip it at
	/// either end.
	/// </summary>
	public int routeDir = 1;
	public bool setRoute = true;
	private int routeLength;
	public bool circularRoute;
	public Transform NPTarget;
	private float searchTimer = 5f;
	private int fightStyle = 1;
	private float stepTimer = 1.3f;
	private float fightStyleTimer;
	private float dieTimer;
	private bool flinching;
	private bool staggering;
	private float stepSpeed = 4f;
	public CharacterController controller;
	public GameObject selfPrefab;
	public bool isLooking = true; // is the guard set to wait after investigating sound?
	public bool soundHeard; // did the guard hear something?
	public Vector3 soundPos; // the spot where the guard heard a sound.
	public float soundReactTimer = 1f;
	public GameObject soundNav; // the place for the guard to investigate.
	public Texture2D dead;
	public Texture2D unconcscious;
	public GameObject Icon;
	private GameObject theIcon;
	private float stepSoundMin = 1f;
	private float stepSoundMax = 6f;
	private float getHitSoundTimer = 0.2f;
	public float helmetHealth = 20f;
	private bool dontMove = false;
	/// <summary>
	/// Stuck-check countdown used while investigating: 5 s between position samples, 2 s for the
	/// confirming recheck.
	/// </summary>
	private float checkIfMovingTimer = 5f;
	private int failedReroutes;
	public GameObject navTemp;
	public LayerMask EnemyMask; // enemies within this mask hear this guard's alerts
	public Transform Caster;
	public GameObject PointHolder;
	private int nextStyle = 0;
	private bool sightBlocked;
	private float fireDelay = 1f;
	/// <summary>
	/// Sideways part of moveDirection in local space; the sidestep events set it to ±0.4 and
	/// checkForGuards to 0.5 or 1.
	/// </summary>
	private float lateral = 0f;
	private float latTimer;
	private float fightTurnSpeed = 15f;
	/// <summary>
	/// -1 means no key; any other value becomes the power of the key pickup that Ragdoll drops.
	/// </summary>
	public int hasKey = -1;
	public Transform HeadForward;
	private float searchRotSpeed;
	private int searchRotStage = 0;
	public bool isSearching;
	public bool startedSearch;
	/// <summary>
	/// Investigation phase: 1 follows searchRoute at speed, 2 plays the search spin, 3 walks
	/// searchRoute at walk speed, 4 hands back to patrol or idle; 0 is set on leaving.
	/// </summary>
	public int searchStage;
	private bool angleWide;
	private Enemy enscr;
	private int timesHit = 0;
	private float staggerSpeed;
	public bool isConscious = true;
	public Transform StaggerHold;
	public float unconsciousTimer;
	private float turnAroundDelay = 0f;
	public bool HasLeftRoute;
	public GameObject Sound2D;
	public GameObject Sound3D;
	public AudioClip[] clips;
	public LayerMask VentMask;
	private float searchingSoundTimer = 0f;
	private float stepSoundDelay = 0f;
	private float walkshootTimer = 15f;
	private float dodgeDelay = 2f;
	public Transform VertDir;
	public bool hasShield;
	public bool isHelmeted;
	public GameObject shield;
	private bool isYellow = true;
	private float slowTurn = 0.16f;
	private string Red = "Red";
	private string Yellow = "Yellow";
	private string White = "White";
	private float blinkTimer = 1f;
	private float blinkSpeed = 1f;
	private float investigateCheckTimer = 0.2f;
	public bool isPhantom;
	public bool isKnockoutTutorial;
	public NavMeshAgent agent;
	public GameObject NavPrefab;
	/// <summary>
	/// Shots left in the current Quickshot burst; reset to 4 whenever a Quickshot starts.
	/// </summary>
	private int quickfireLimit = 4;
	public GameObject StartHold;
	/// <summary>
	/// Position sampled by the stuck check; the zero vector means no sample has been taken yet.
	/// </summary>
	private Vector3 lastSpot;
	private int timesDistChecked = 0;
	private float endRouteTurn = 0f;
	private int endRouteTurnStage = 0;
	private bool bashTime;
	private float leapSpeed;
	public EnemyMelee melscr1;
	private int nextAttack = 0;
	private bool notTurning;
	public GameObject ProjectileAttack;
	public Transform ProjectileSpawn;
	public GameObject Sword;
	public GameObject SwordBelt;
	public GameObject Lantern;
	private bool stopMove;
	public Material DroppedMaterial;
	public bool isSpecial;
	private float introDelay;
	private bool wasPursuing;
	private AudioSource laughing;
	public GameObject Emote;
	public GameObject Key;
	public GameObject SpawnKey;
	/// <summary>
	/// shootingBreak is the remaining hold-fire pause and shootingBreakTimer the firing time left
	/// before the next pause; holdFire stops the fire countdowns in the run-and-shoot modes and
	/// Quickshot.
	/// </summary>
	private float shootingBreak;
	private float shootingBreakTimer = 0f;
	private bool holdFire;
	private float dodgeSpeed;
	private bool meleeIsAnimating;
	private bool closedTheDistance;
	private bool justShot;
	/// <summary>
	/// Forward speed during melee and dodge clips, and spin rate during Melee180; set by the
	/// SetSpeed event methods and by the move-choice code.
	/// </summary>
	private float OrcMeleeSpeed = 0f;
	private Renderer iconRend;
	public GameObject TeleportEffect;
	public GameObject SpawnedTeleportEffect1;
	public GameObject SpawnedTeleportEffect2;
	public Material YellowBody;
	public Material YellowArmor;
	public Material YellowBoots;
	public Material YellowWeapon;
	public Material YellowKnife;
	public Material RedBody;
	public Material RedArmor;
	public Material RedBoots;
	public Material RedWeapon;
	public Material RedKnife;
	public Material WhiteBody;
	public Material WhiteArmor;
	public Material WhiteBoots;
	public Material WhiteWeapon;
	public Material WhiteKnife;
	public Renderer meshRend1;
	public Renderer meshRend2;
	public Renderer meshRend3;
	public Renderer meshRend4;
	public Renderer meshRend5;
	private float soundDelay = 0f;
	private float fightDuration;
	private bool hasTaunted;
	/// <summary>
	/// Taunt queued after five seconds of melee fighting: 1 and 2 are voiced with a MeleeShoot
	/// volley, 3 with a leap; 0 means none queued yet.
	/// </summary>
	private int nextTaunt;
	public bool isStealthChallenge;
	public StealthChallenge StealthMaster;
	public Door doorToLock;
	private bool hasAwardedKill;
	public GameObject PlayerCollider;
	private bool inView;
	/// <summary>
	/// Detection meter from 0 to 1, mirrored on RingMeter; reaching 1 during patrol or idle starts
	/// a fight.
	/// </summary>
	private float DetectDelay = 0f;
	private float clearCanvasDelay = 0f;
	/// <summary>
	/// Meter change per second, used both to fill it while the player is in view and to drain it
	/// when not.
	/// </summary>
	private float detectSpeed = 1f;
	public GameObject DetectCanvas;
	public GameObject Exclamation;
	public GameObject RingIcon;
	public Image RingMeter;
	/// <summary>
	/// 0 until the meter has been partly filled and then drained, then 1; 2 once the guard is in
	/// any action other than patrol or idle. Levels 1 and 2 multiply later fill rates by 1.25 and
	/// 1.5.
	/// </summary>
	private int AlertLevel = 0;
	/// <summary>
	/// Values applied on GameDifficulty 1: starting health, projectile damage and melee damage.
	/// </summary>
	private float EasyHealth = 150f;
	private float EasyDamage = 4f;
	private float EasyMelee = 10f;
	private bool isIdle;
	/// <summary>
	/// Set by LowObstacleCheck; true while something other than the player lies within 4 units
	/// along the low sight line.
	/// </summary>
	private bool isLowBlocked;
	private float lowCheckTimer;

	private bool begunIdleShoot;
    public bool willPoint;
    private bool hasPointedAtPlayer;

	void Start ()
	{
		// The easy override applies only when the SetDifficulty preference is 1 and GameDifficulty
		// is 1. A guard at full health drops to EasyHealth and any health above it is clamped: 250
		// of 250 becomes 150, while 100 of 250 stays 100 with the maximum lowered to 150.
		if (PlayerPrefs.GetInt ("SetDifficulty") == 1) {
			int theGameDifficulty = PlayerPrefs.GetInt("GameDifficulty");
			if (theGameDifficulty == 1) {
				if (health == maxHealth) {
					health = EasyHealth;
				}
				maxHealth = EasyHealth;
				if (health > maxHealth) {
					health = EasyHealth;
				}
			}
		}
		// Registers animation-event callbacks by clip name and time in seconds; StopDamage closes
		// the melee hit window partway through each attack clip, and the sidestep clips switch
		// lateral movement on just after they start and off at 0.5 s.
		AddAnimEvent(0.625f, "StopDamage", "DrawLeap");
		AddAnimEvent(0.458f, "StopDamage", "VertSwing");
		AddAnimEvent(0.625f, "StopDamage", "Leap");
		AddAnimEvent(0.625f, "StopDamage", "LeapHor");
		AddAnimEvent(0.458f, "StopDamage", "Stab");
		
		AddAnimEvent(0.01f, "SetLatSpeed10", "SidestepR");
		AddAnimEvent(0.5f, "SetLatSpeed0", "SidestepR");
		AddAnimEvent(0.01f, "SetLatSpeed10", "SidestepL");
		AddAnimEvent(0.5f, "SetLatSpeed0", "SidestepL");
		
		// The scene must hold an object named Player with LookNode1 and LookNode2 children and a
		// PC1 component; later code reads these without checking for null.
		Player = GameObject.Find("Player").transform;
		lowPlayer = Player.FindChild("LookNode2");
		highPlayer = Player.Find ("LookNode1");
		pcscript = Player.GetComponent<PC1>();
		controller = gameObject.GetComponent<CharacterController>();
		enscr = gameObject.GetComponent<Enemy>();
		// A second sight origin is cloned from PointHolder two units below CoverCheck and parented
		// to the guard so it moves with it; LowObstacleCheck casts from it.
		GameObject lowCheck = Instantiate(PointHolder, CoverCheck.position, CoverCheck.rotation) as GameObject;
		lowCoverCheck = lowCheck.transform;
		lowCoverCheck.Translate(new Vector3(0f, -2f, 0f));
		lowCoverCheck.parent = gameObject.transform;
		lowCoverCheck.gameObject.name = "lowCoverCheck";

		// The NavMeshAgent lives on its own object and is only active inside MakePath, so it only
		// computes paths while the CharacterController does all movement.
		GameObject naveg = Instantiate(NavPrefab, transform.position, transform.rotation) as GameObject;
		agent = naveg.GetComponent<NavMeshAgent>();
		agent.gameObject.SetActive(false);

		// An idle guard with no route gets a one-point route at its spawn position, so
		// route-indexing code such as the target distance, TeleportToRoute and SpawnTeleportEffect
		// has a point to use.
		if (action == 6 && route.Length == 0) {
			Transform[] newRoute = new Transform[1];
			GameObject localHold = Instantiate(StartHold, transform.position, transform.rotation) as GameObject;
			newRoute[0] = localHold.transform;
			route = newRoute;
		}
		if (action == 6) {
			isIdle = true;
		}
		// Patrol indexes GuardPostTime by route point, so a shorter array is replaced by a
		// zero-filled one of route length, dropping the shorter set of times.
		if (route.Length > GuardPostTime.Length) {
			GuardPostTime = new float[route.Length];
		}
		// Each child renderer without a RenderSet gets one set to render layer 1.
		Renderer[] allRends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in allRends) {
			if (rend.gameObject.GetComponent<RenderSet>() == null) {
				rend.gameObject.AddComponent<RenderSet>();
				rend.gameObject.GetComponent<RenderSet>().RenderLayer = 1;
			}
		}
		
	}


	/// <summary>
	/// Runs every frame. It first derives movement vectors, horizontal distance and angles, and
	/// syncs hearing with the Enemy component. Then, unless the game is paused, it either runs the
	/// conscious state machine or counts down unconsciousness. The measurements come first because
	/// the sight check and every action branch read them in the same frame.
	/// </summary>
	void Update ()
	{	
		// Forward plus the lateral offset, turned into world space; it is not normalised, so a
		// sidestep with lateral 0.4 moves about 8% faster than straight ahead.
		moveDirection = new Vector3(lateral, 0, 1);
		moveDirection = transform.TransformDirection(moveDirection);
		moveDirection2 = new Vector3 (1, 0, 0);
		moveDirection2 = transform.TransformDirection(moveDirection2);
		// A constant push of 10 units per second along the guard's down axis, applied each
		// conscious frame as gravity.
		moveDirection3 = new Vector3 (0, -10, 0);
		moveDirection3 = transform.TransformDirection(moveDirection3);
		if (Player != null) {
			// The distance ignores height, so a player on a ledge reads as close; the sight check
			// treats height separately.
			Vector3 flatPlayerPos = new Vector3(Player.position.x, transform.position.y, Player.position.z);
			distance = Vector3.Distance(flatPlayerPos, transform.position);
		}
		// targetDistance is the horizontal distance to the current patrol point, to the current
		// searchRoute corner while investigating, or to NPTarget when action is 3. Past the end of
		// searchRoute it keeps its last value.
		if (route.Length > 0) {
			if (action != 3) {
				Vector3 targetPoint = new Vector3(0,0,0);
				if (action != 5) {
					targetPoint = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);	
				} else {
					if (searchPoint < searchRoute.Length) {
						targetPoint = new Vector3(searchRoute[searchPoint].x, transform.position.y, searchRoute[searchPoint].z);
					}
				}
				if (searchPoint < searchRoute.Length || action != 5) {
					targetDistance = Vector3.Distance(targetPoint, transform.position);
				}
			} else {
				Vector3 targetPoint = new Vector3(NPTarget.position.x, transform.position.y, NPTarget.position.z);
				targetDistance = Vector3.Distance(targetPoint, transform.position);
			}
		}
		PCAngle = Quaternion.Angle(Pointer.transform.rotation, HeadForward.rotation);
		PCAngle2 = Quaternion.Angle(Pointer2.transform.rotation, HeadForward.rotation);
		// pointAngle uses pointPointer as aimed by the patrol or search branch on the previous
		// frame, so walking starts the frame after the turn brings it under 10 degrees.
		pointAngle = Quaternion.Angle (pointPointer.transform.rotation, transform.rotation);
		pointAngle2 = Quaternion.Angle (pointPointer2.transform.rotation, transform.rotation);
		enscr.PCAngle = PCAngle;
		enscr.distance = distance;
		// A new sound flagged on the Enemy component is taken over and the flag cleared; otherwise
		// this guard's hearing state is copied back to it.
		if (enscr.newSound) {
			soundHeard = true;
			enscr.newSound = false;
		} else {
			enscr.soundHeard = soundHeard;
		}
		// With Time.timeScale at 0 all behaviour, timers included, is frozen.
		if (Time.timeScale != 0f) {
			if (health > 0 && isConscious) {
				controller.Move(moveDirection3 * Time.deltaTime);
				// Stamina recovers 3 per second on patrol, 0.5 per second outside patrol and
				// fight, and not at all while fighting; the check lets it pass 100 by at most one
				// frame's gain.
				if (stamina < 100f) {
					if (action == 1) {
						stamina += 3f * Time.deltaTime;
					} else if (action != 2) {
						stamina += 0.5f * Time.deltaTime;
					}
				}
				if (action == 2 && isMelee) {
					// After five seconds of melee fighting a taunt is queued once: nextTaunt 3 on
					// a one-in-three roll, otherwise 1 or 2, voiced later by the melee branch.
					if (!hasTaunted && nextTaunt == 0) {
						fightDuration += 1f * Time.deltaTime;
						if (fightDuration > 5f) {
							int ran = Random.Range(1, 3);
							int ran2 = Random.Range(1, 2);
							int ran3 = Random.Range(1, 4);
							if (ran3 == 1) {
								nextTaunt = 3;
							} else if (ran == 1) {
								nextTaunt = 1;
							} else if (ran2 == 1) {
								nextTaunt = 2;
							} else {
								hasTaunted = true;
							}
						}
					}
				}

				if (soundDelay > 0f) {
					soundDelay -= 1f * Time.deltaTime;
				}
				if (getHitSoundTimer > 0f) {
					getHitSoundTimer -= 1f * Time.deltaTime;
				}
				if (searchingSoundTimer > 0f) {
					searchingSoundTimer -= 1f * Time.deltaTime;
				}
				// isSearching tracks whether the Searching clip is playing; searchStage 2 uses it
				// to know when the spin has ended.
				if (GetComponent<Animation>().IsPlaying("Searching")) {
					isSearching = true;
				} else {
					isSearching = false;
				}

				// soundReactTimer is the delay set by the guard that raised the alert; when it
				// runs out HearSound decides whether to investigate.
				if (soundHeard) {
					soundReactTimer -= 1f * Time.deltaTime;
					if (soundReactTimer <= 0f) {
						HearSound(soundPos, soundNav);
					}
				}
				if (action != 2) {
					bashTime = false;
				}
				if (action != 1 && action != 6) {
					HasLeftRoute = true;
				}
				// can the guard see the player?
				coverCheckTimer -= 1f * Time.deltaTime;
				// Sight check, skipped while staggering. A capsule of radius 0.1 is cast from
				// CoverCheck toward the player's low look node.
				if (coverCheckTimer <= 0f && !staggering) {
					CoverCheck.LookAt(lowPlayer);
					// The cast range grows with distance so a far player can still be reached: 100
					// under 40 units, 200 under 150, 400 under 400, 900 under 800, and 1500
					// beyond.
					float range = 100f;
					if (distance < 40f) {
						range = 100f;
					} else if (distance >= 40f && distance < 150f) {
						range = 200f;
					} else if (distance >= 150f && distance < 400f) {
						range = 400f;
					} else if (distance >= 400f && distance < 800f) {
						range = 900f;
					} else if (distance >= 800f) {
						range = 1500f;
					}
					RaycastHit hit;
					if (Physics.CapsuleCast(CoverCheck.position + Vector3.up * 0.1f, CoverCheck.position - Vector3.up * 0.1f, 0.1f, CoverCheck.forward, out hit, range, coverAndPlayerMask)) {
						// The first thing hit decides visibility: an object under the root named
						// Player means a clear line, anything else in the mask means cover.
						if (hit.transform.root.gameObject.name == "Player") {
							bool detected = true;
							bool shouldDetect = false;
							// In the 80–100 degree band, closeness and angle must add up to at
							// least 1. At distance 10 and angle 90, distVal 0.5 plus angleVal 0.5
							// gives 1 and the player is seen. A moving or jumping player at speed
							// 5 scales angleVal by 1.5, and a player more than 4 units above is
							// never seen from this band.
							if (PCAngle < 100f && PCAngle >= 80f) {
								float distVal = 1f;
								if (distance < 20f) {
									distVal = 1f - (distance / 20f);
								} else {
									distVal = 0f;
								}
								float angleVal = 1f;
								if (PCAngle < 100f) {
									angleVal = 1f - ((PCAngle - 80f) / 20f);
								} else {
									distVal = 0f;
								}
								if (pcscript.speed == 5f) {
									if (pcscript.moving || pcscript.jumping) {
										angleVal *= 1.5f;
									}
								}
								if (distVal + angleVal >= 1f) {
									shouldDetect = true;
								} else {
									shouldDetect = false;
								}
								if (pcscript.transform.position.y - transform.position.y > 4f) {
									shouldDetect = false;
								}
							}
							// Within the cone, height hides a player above the guard: more than
							// 3.5 units up within 5 units, 4.5 within 8, 5.5 beyond. A fast-moving
							// player within 8 units skips the height test, and outside the cone
							// only such a player is noticed.
							if (PCAngle < 80f || shouldDetect) {
								detected = true;
								if (distance < 8f && pcscript.speed == 5f && (pcscript.moving || pcscript.jumping)) {

								} else {
									float heightDif = pcscript.transform.position.y - transform.position.y;
									if (distance <= 5f && heightDif > 3.5f) {
										detected = false;
									} else if (distance > 5f && distance <= 8f && heightDif > 4.5f) {
										detected = false;
									} else if (distance > 8f && heightDif > 5.5f) {
										detected = false;
									}
								} 
							} else {
								if (distance < 8f && pcscript.speed == 5f && (pcscript.moving || pcscript.jumping)) {
									detected = true;
								} else {
									detected = false;
								}
							}
							// During patrol or idle on GameDifficulty 1 or 2 the meter fills
							// gradually at detectSpeed. On harder settings, or when the guard is
							// already in another action, it switches straight to fighting.
							if (detected) {
								if ((action == 1 || action == 6) && pcscript.GameDifficulty <= 2) {
									DetectCanvas.SetActive(true);
									RingIcon.SetActive(true);
									RingMeter.fillAmount = DetectDelay;
									Exclamation.SetActive(false);
									inView = true;
									// Fill rate per second by case. At 30 degrees and 10 units it
									// is 2, so the meter fills in half a second; AlertLevel 1
									// raises that to 2.5, and GameDifficulty 1 cuts it to a
									// quarter, 0.625, taking 1.6 s.
									if (distance < 8f && pcscript.speed == 5f && (pcscript.moving || pcscript.jumping)) {
										detectSpeed = 2f;
									} else {
										if (PCAngle > 80f && distance > 30f) {
											detectSpeed = 0.5f;
										} else if (PCAngle > 80f) {
											detectSpeed = 0.75f;
										} else if (PCAngle > 40f && distance > 20f) {
											if (pcscript.speed == 5f && (pcscript.moving || pcscript.jumping)) {
												detectSpeed = 1.5f;
											} else {
												detectSpeed = 1f;
											}
										} else if (PCAngle > 40f && distance <= 20f) {
											detectSpeed = 1.5f;
										} else if (PCAngle <= 40f && distance > 20f) {
											if (pcscript.speed == 5f && (pcscript.moving || pcscript.jumping)) {
												detectSpeed = 2f;
											} else {
												detectSpeed = 1.75f;
											}
										} else if (PCAngle <= 40f && distance <= 20f) {
											detectSpeed = 2f;
										}							
									}
									if (AlertLevel == 1) {
										detectSpeed *= 1.25f;
									} else if (AlertLevel == 2) {
										detectSpeed *= 1.5f;
									}
									if (pcscript.GameDifficulty == 1) {
										detectSpeed *= 0.25f;
									}
								} else {
									// Immediate detection. Shows the exclamation, plays the
									// optional Discover point once, picks a random first-shot
									// delay, shouts at most every 3 s, counts a detection only
									// from patrol or idle, locks the linked door and enters fight.
									// The same steps repeat where the meter fills below and in
									// GetTapped, so changes must be kept in step.
									if ((action == 1 || action == 6) && pcscript.GameDifficulty > 2) {
										DetectCanvas.SetActive(true);
										RingIcon.SetActive(false);
										Exclamation.SetActive(true);
										clearCanvasDelay = 3f;
									}
									if (action != 2 && action != 3) {
                                        if (willPoint && !hasPointedAtPlayer) {
											GetComponent<Animation>().CrossFade("Discover", 0.1f);
                                            hasPointedAtPlayer = true;
                                        }										
										fireDelay = Random.Range(0.15f, 1f);
									}
									seenPlayerTime = 0f;
									isPlayerInCover = false;
									if (action != 2 && shotCooldown < 0.5f) {
										shotCooldown = 0.5f;
									}
									if (action != 2 && soundDelay <= 0f) {
										// Integer Random.Range excludes its top value, so checkp
										// runs 1 to 20 (one chance in 20 for clips[2]) and checkr
										// 1 to 3.
										int checkp = Random.Range(1, 21);
										if (action == 5 && health > 150f && pcscript.health <= 30f && checkp == 1) {
											MakeNoise(transform.position, true, false, 0.9f, clips[2], 2f, 15f, true);
										} else {
											int checkr = Random.Range(1, 4);
											if (checkr == 1 || isMelee || distance < 8f) {
												MakeNoise(transform.position, true, false, 0.9f, clips[1], 2f, 15f, true);
											} else {
												MakeNoise(transform.position, true, false, 1f, clips[3], 2f, 15f, true);
											}
										}
										soundDelay = 3f;
									}
									if (action == 1 || action == 6) {
										pcscript.Detections ++;
									}
									if (doorToLock != null) {
										doorToLock.Lock();
									}
									DetectDelay = 1f;
									RingMeter.fillAmount = DetectDelay;
									RingIcon.SetActive(false);
									Exclamation.SetActive(true);
									clearCanvasDelay = 3f;
									action = 2; // 2 = fight, 
									if (isStealthChallenge && !StealthMaster.isTriggered) {
										StealthMaster.StartFight();
									}
									startedSearch = false;
									searchTimer = 10f;
									isLooking = false;
								}
							} else {
								// A hidden player drains the meter slowly: 0.2 per second on
								// GameDifficulty 1, 0.1 otherwise.
								inView = false;
								if (pcscript.GameDifficulty == 1) {
									detectSpeed = 0.2f;
								} else {
									detectSpeed = 0.1f;
								}
							}
						} else {
							// Losing sight while fighting: unless the blocker is a vent cover with
							// a ventCoverBroken child, the guard paths to the player and
							// investigates, or spins in place if no path came back. combatType is
							// reset so a new mode is chosen in the next fight.
							if (action == 2) { // 2 = fight, 
								bool checkSpeak = true;
								if (hit.collider.transform.root.gameObject.name == "Vent Cover") {
									GameObject ventcov = hit.collider.transform.root.gameObject;
									if (ventcov.transform.FindChild("ventCoverBroken") != null) {
										checkSpeak = false;
									} else {
										checkSpeak = true;
									}
								}
								if (checkSpeak) {
									MakePathToPlayer();
									combatType = 0;
									if (searchRoute.Length > 0) {
										if (soundDelay <= 0f) {
											MakeNoise(transform.position, true, false, 0.8f, clips[5], 2f, 15f, true);
											soundDelay = 5f;
										}
										MakeSound(transform, 20f);
										searchPoint = 0;
										action = 5;
										lateral = 0f;
										searchStage = 1;
										startedSearch = false;
										speed = 5f;
										searchTimer = 10f;
										isLooking = false;
										targetDistance = 5f;
									} else {
										if (soundDelay <= 0f) {
											MakeNoise(transform.position, true, false, 0.7f, clips[6], 2f, 15f, true);
											soundDelay = 5f;
										}
										DetectDelay = 0f;
										action = 5;
										searchStage = 2;
										isLooking = true;
										SearchAnim();
										startedSearch = true;
									}
								}
							} else {
								inView = false;
								if (pcscript.GameDifficulty == 1) {
									detectSpeed = 0.2f;
								} else {
									detectSpeed = 0.1f;
								}
								isPlayerInCover = true;
							}
						}
					}
					// checkPath runs with each sight check to open doors just ahead or stop at
					// blocked ones.
					checkPath();
					coverCheckTimer = Random.Range(0.05f, 0.1f);
				}
				// Meter step for patrol and idle. It fills at detectSpeed while the player is in
				// view and runs the fight sequence at 1; otherwise it drains, and the first drain
				// after any fill raises AlertLevel to 1.
				if (action == 1 || action == 6) {
					if (inView) {
						DetectDelay += detectSpeed * Time.deltaTime;
						RingMeter.fillAmount = DetectDelay;
						if (DetectDelay >= 1f) {
							DetectDelay = 1f;
							RingMeter.fillAmount = DetectDelay;
							RingIcon.SetActive(false);
							Exclamation.SetActive(true);
							clearCanvasDelay = 3f;
							if (action != 2 && action != 3) {
								if (willPoint && !hasPointedAtPlayer) {
								    GetComponent<Animation>().CrossFade("Discover", 0.1f);
								    hasPointedAtPlayer = true;
								}									
								fireDelay = Random.Range(0.15f, 1f);
							}
							seenPlayerTime = 0f;
							isPlayerInCover = false;
							if (action != 2 && shotCooldown < 0.5f) {
								shotCooldown = 0.5f;
							}
							if (action != 2 && soundDelay <= 0f) {
								int checkp = Random.Range(1, 21);
								if (action == 5 && health > 150f && pcscript.health <= 30f && checkp == 1) {
									MakeNoise(transform.position, true, false, 0.9f, clips[2], 2f, 15f, true);
								} else {
									int checkr = Random.Range(1, 4);
									if (checkr == 1 || isMelee || distance < 8f) {
										MakeNoise(transform.position, true, false, 0.9f, clips[1], 2f, 15f, true);
									} else {
										MakeNoise(transform.position, true, false, 1f, clips[3], 2f, 15f, true);
									}
								}
								soundDelay = 3f;
							}
							if (action == 1 || action == 6) {
								pcscript.Detections ++;
							}
							if (doorToLock != null) {
								doorToLock.Lock();
							}
							DetectDelay = 1f;
							RingMeter.fillAmount = DetectDelay;
							RingIcon.SetActive(false);
							Exclamation.SetActive(true);
							clearCanvasDelay = 3f;
							action = 2; // 2 = fight, 
							if (isStealthChallenge && !StealthMaster.isTriggered) {
								StealthMaster.StartFight();
							}
							startedSearch = false;
							searchTimer = 10f;
							isLooking = false;
						}
					} else if (!inView) {
						if (DetectDelay > 0f && AlertLevel == 0) {
							AlertLevel = 1;
						}
						DetectDelay -= detectSpeed * Time.deltaTime;
						RingMeter.fillAmount = DetectDelay;
						if (DetectDelay <= 0f) {
							DetectDelay = 0f;
							RingMeter.fillAmount = DetectDelay;
							RingIcon.SetActive(false);
							DetectCanvas.SetActive(false);
						}
					}
				}
				// The exclamation and canvas hide 3 s after the last alert.
				if (clearCanvasDelay > 0f) {
					clearCanvasDelay -= 1f * Time.deltaTime;
					if (clearCanvasDelay <= 0f) {
						clearCanvasDelay = 0f;
						Exclamation.SetActive(false);
						DetectCanvas.SetActive(false);
					}
				}
				// Leaving patrol or idle for any reason sets AlertLevel 2, so detection after
				// returning to patrol runs 1.5 times faster.
				if (action != 1 && action != 6 && AlertLevel != 2) {
					AlertLevel = 2;
				}
				if (action != 1) {
					postTimer = 0f;
				}
				if (action == 2) {
					turnDamp = 0f;
				}
				// Stagger pushes the guard backward at staggerSpeed, which falls by 12 per second;
				// StaggerHold is destroyed when it reaches zero, and no action branch runs while
				// staggering.
				if (staggering) {
					if (staggerSpeed > 0f) {
						controller.Move(moveDirection * -staggerSpeed * Time.deltaTime);
						staggerSpeed -= 12f * Time.deltaTime;
						if (staggerSpeed <=0f) {
							Destroy(StaggerHold.gameObject);
						}
					}
				} else {
					// Patrol runs only when no LostHim, WakeUp or Sheathe clip is playing, so
					// those clips finish before walking resumes.
					if (action == 1 && !GetComponent<Animation>().IsPlaying("LostHim") && !GetComponent<Animation>().IsPlaying("WakeUp") && !GetComponent<Animation>().IsPlaying("Sheathe")) { // a patrol
						if (postTimer <= 0f) {
							// Within 0.25 units of the point the guard advances along the route.
							// At the end of a non-circular route the direction flips and it heads
							// for the neighbouring point; EndOfRoute plays now if the end point
							// has no post time, otherwise after the wait. On a one-point route the
							// index stays 0.
							if (targetDistance < 0.25f) {
								int prevPoint = currentPoint;
								if (routeDir == 1) {
									if (currentPoint < route.Length - 1) {
										currentPoint ++;
									} else {
										if (circularRoute) {
											currentPoint = 0;
										} else {
											routeDir = 2;
											currentPoint = currentPoint > 0 ? currentPoint - 1 : 0;
											if (GuardPostTime[prevPoint] <= 0f) {
												GetComponent<Animation>().CrossFade("EndOfRoute", 0.7f);
											} else {
												isEndOfRoute = true;
											}
											endRouteTurnStage = 0;
											endRouteTurn = 0f;
											turnDamp = 1f;
										}
									}
								} else if (routeDir == 2) {
									if (currentPoint > 0) {
										currentPoint --;
									} else {
										if (circularRoute) {
											currentPoint = route.Length - 1;
										} else {
											routeDir = 1;
											currentPoint = Mathf.Min(currentPoint + 1, route.Length - 1);
											if (GuardPostTime[prevPoint] <= 0f) {
												GetComponent<Animation>().CrossFade("EndOfRoute", 0.7f);
											} else {
												isEndOfRoute = true;
											}
											endRouteTurnStage = 0;
											endRouteTurn = 0f;
											turnDamp = 1f;
										}
									}
								}
								// The wait comes from the point just reached. A 5 s post waits 7 s
								// on GameDifficulty 1, 5 s on 2, and is capped at 2 s on 3; other
								// difficulty values set no wait.
								if (GuardPostTime[prevPoint] > 0f) {
									if (pcscript.GameDifficulty == 2) {
										postTimer = GuardPostTime[prevPoint];
									} else if (pcscript.GameDifficulty == 1) {
										postTimer = GuardPostTime[prevPoint] + 2f;
									} else if (pcscript.GameDifficulty == 3) {
										if (GuardPostTime[prevPoint] > 2f) {
											postTimer = 2f;
										} else {
											postTimer = GuardPostTime[prevPoint];
										}
									}
								}
							}
							if (action == 1) {
								// While EndOfRoute plays, the guard yaws at the rate set by
								// EndRouteTurnSpeed events instead of steering toward the point.
								if (GetComponent<Animation>().IsPlaying("EndOfRoute")) {
									transform.Rotate(transform.up * -endRouteTurn*Time.deltaTime);
								} else {
									// The turn toward the point uses slerp rate 3, but rate 0 for
									// turnDamp seconds after a route end or PlayWalk, holding the
									// heading during the turn clip.
									float damp = 3f;
									if (turnDamp > 0f) {
										damp = 0f;
										turnDamp -= 1f * Time.deltaTime;
										if (turnDamp <= 0f) {
											turnDamp = 0f;
											damp = 3f;
										}
									} else {
										damp = 3f;
									}
									pointPointer.LookAt(route[currentPoint]);
									pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
									Quaternion targetRotation = Quaternion.LookRotation(route[currentPoint].position - transform.position);
									targetRotation.x = 0;
									targetRotation.z = 0;
									transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, damp * Time.deltaTime);
									// The guard walks only once it faces within 10 degrees of the
									// point.
									if (pointAngle < 10f) {
										speed = walkSpeed;
										controller.Move(moveDirection * speed * Time.deltaTime);
										GetComponent<Animation>().CrossFade("Walk", 0.8f);
									}
								}
							}
						} else if (postTimer > 0) {
							GetComponent<Animation>().CrossFade("Idle", 0.8f);
							postTimer -= 1f * Time.deltaTime;
							if (postTimer <= 0) {
								if (isEndOfRoute) {
									GetComponent<Animation>().CrossFade("EndOfRoute", 0.5f);
									isEndOfRoute = false;
								} else {
									GetComponent<Animation>().CrossFade("Walk", 0.7f);
								}
								postTimer = 0f;
							}
						}
					} else if (action == 2 && !GetComponent<Animation>().IsPlaying("WakeUp")) { // fighting
						// A special guard stops the player from attracting enemies while it
						// fights; idling or dying allows it again.
						if (isSpecial) {
							pcscript.canAttractEnemies = false;
						}
						// Fight logic waits for the Discover and Introduce clips and introDelay;
						// the low-obstacle check runs every 0.05–0.1 s.
						if (!GetComponent<Animation>().IsPlaying("Discover") && !GetComponent<Animation>().IsPlaying("Introduce") && introDelay <= 0f) {
							lowCheckTimer -= 1f * Time.deltaTime;
							if (lowCheckTimer <= 0f) {
								LowObstacleCheck();
							}
							if (combatType == 0) {
								SetCombatType();
							}
							// Melee mode: a new move is chosen only when none of the listed
							// attack, draw or shooting clips is playing; otherwise the current
							// clip's movement below runs.
							if (isMelee && combatType != 4) {
								if (GetComponent<Animation>().IsPlaying("Draw") || GetComponent<Animation>().IsPlaying("LeapHor") || GetComponent<Animation>().IsPlaying("Quickshot") || GetComponent<Animation>().IsPlaying("Melee180") || GetComponent<Animation>().IsPlaying("MeleeShootEnd") || GetComponent<Animation>().IsPlaying("MeleeShootIdle") || GetComponent<Animation>().IsPlaying("MeleeShoot") || GetComponent<Animation>().IsPlaying("DrawLeap") || GetComponent<Animation>().IsPlaying("Leap") || GetComponent<Animation>().IsPlaying("Stab") || GetComponent<Animation>().IsPlaying("VertSwing") || GetComponent<Animation>().IsPlaying("HorSwing") || GetComponent<Animation>().IsPlaying("MeleeShoot")
								    || isMeleeShooting
								    ) {
									meleeIsAnimating = true;
								} else {
									meleeIsAnimating = false;
								}
								
								// Move choice by distance. Between 4 and 10 units, once the
								// distance has been closed and not right after a volley, a 50%
								// roll starts a MeleeShoot volley lasting 1.2–3 s. Between 2.5 and
								// 4.5 units, facing within 20 degrees, it picks Leap, LeapHor or a
								// four-shot Quickshot equally. Within 2.5 it picks VertSwing, Stab
								// or no move this frame equally. Farther out it runs in; otherwise
								// it just turns.
								int checkRand = Random.Range(1, 3);
								if (!meleeIsAnimating) {
									if (distance > 4f && distance < 10f && !justShot && closedTheDistance && checkRand == 1) {
										// A queued taunt 1 or 2 is voiced with the first volley;
										// taunt 3 waits for a leap.
										if (!hasTaunted && nextTaunt != 0 && nextTaunt != 3) {
											if (nextTaunt == 1) { 
												MakeNoise(transform.position, true, false, 1f, clips[8], 2f, 15f, true);
											} else if (nextTaunt == 2) {
												MakeNoise(transform.position, true, false, 1f, clips[9], 2f, 15f, true);
											} 
											hasTaunted = true;
										}
										GetComponent<Animation>().CrossFade("MeleeShoot", 0.3f);
										isMeleeShooting = true;
										shootingBreakTimer = Random.Range(1.2f, 3f);
										justShot = true;
									} else if (distance <= 4.5 && distance > 2.5f && PCAngle < 20f) {
										int leapRand = Random.Range(1, 4);
										if (leapRand == 1) {
											GetComponent<Animation>().CrossFade("Leap", 0.25f);
											if (!hasTaunted && nextTaunt == 3) {
												MakeNoise(transform.position, true, false, 1f, clips[10], 2f, 15f, true);
												hasTaunted = true;
											}
										} else if (leapRand == 2) {
											GetComponent<Animation>().CrossFade("LeapHor", 0.25f);
											if (!hasTaunted && nextTaunt == 3) {
												MakeNoise(transform.position, true, false, 1f, clips[10], 2f, 15f, true);
												hasTaunted = true;
											}
										} else if (leapRand == 3) {
											fireDelay = 0f;
											quickfireLimit = 4;
											GetComponent<Animation>().CrossFade("Quickshot", 0.25f);
										}
										justShot = false;
										closedTheDistance = true;
									} else if (distance <= 2.5f) {
										slowTurn = 0.16f;
										int swingRand = Random.Range(1, 4);
										if (swingRand == 2) {
											GetComponent<Animation>().CrossFade("VertSwing", 0.2f);
										} else if (swingRand == 3) {
											GetComponent<Animation>().CrossFade("Stab", 0.2f);
										}
										justShot = false;
										closedTheDistance = true;
										OrcMeleeSpeed = 4f;
									} else if (distance > 4.5f) {
										GetComponent<Animation>().CrossFade("MeleeRun", 0.3f);
									} else {
										TurnToPlayer(15f);
									}
								}
								// MeleeRun moves at 7 units per second and stops advancing within
								// 1.5 units.
								if (GetComponent<Animation>().IsPlaying("MeleeRun")) {
									if (distance > 1.5f) {
										controller.Move(moveDirection * 7f * Time.deltaTime);
									}
									TurnToPlayer(15f);
								} else if (GetComponent<Animation>().IsPlaying("DrawLeap") || GetComponent<Animation>().IsPlaying("Leap") || GetComponent<Animation>().IsPlaying("LeapHor") || GetComponent<Animation>().IsPlaying("Stab") || GetComponent<Animation>().IsPlaying("VertSwing") || GetComponent<Animation>().IsPlaying("HorSwing")) {
									// Attack clips turn at rate 10 for slowTurn seconds, reset to
									// 0.16 before a swing, then at 60, unless an animation event
									// has set notTurning. Forward motion at OrcMeleeSpeed happens
									// within 6 units, and stops once within both 1.75 units and 30
									// degrees.
									if (!notTurning) {
										slowTurn -= 1f * Time.deltaTime;
										if (slowTurn <= 0f) {
											TurnToPlayer(60f);
										} else {
											TurnToPlayer(10f);
										}
									}
									if (PCAngle > 30f || distance > 1.75f) {
										if (distance < 6f) {
											controller.Move(moveDirection * OrcMeleeSpeed * Time.deltaTime);
										}
									}
								} else if (isMeleeShooting) {
									if (GetComponent<Animation>().IsPlaying("MeleeShoot")) {
										TurnToPlayer(10f);
									} else {
										TurnToPlayer(40f);
									}
									if (!GetComponent<Animation>().IsPlaying("MeleeShoot")) {
										GetComponent<Animation>().CrossFade("MeleeShootIdle", 0.3f);
										fireDelay -= 1f * Time.deltaTime;
										if (fireDelay <= 0f) {
											FireProjectile(5f, 5f);
										}
										shootingBreakTimer -= 1f * Time.deltaTime;
										if (shootingBreakTimer <= 0f || distance < 2.5f) {
											GetComponent<Animation>().CrossFade("MeleeShootEnd", 0.2f);
											isMeleeShooting = false;
											fireDelay = 0.5f;
											shootingBreakTimer = 3f;
										}
									}
								} else if (GetComponent<Animation>().IsPlaying("Quickshot")) {
									TurnToPlayer(30f);
									if (!holdFire) {
										fireDelay -= 1f * Time.deltaTime;
										if (fireDelay <= 0f) {
											FireProjectile(2f, 2f);
										}
									}
								} else if (GetComponent<Animation>().IsPlaying("MeleeShootEnd")) {
									TurnToPlayer(15f);
								} else if (GetComponent<Animation>().IsPlaying("Melee180") && PCAngle > 5f) {
									transform.Rotate(transform.up * OrcMeleeSpeed * Time.deltaTime);
								}
							} else if (combatType == 1) {
								GetComponent<Animation>().CrossFade("ShootWalk", 0.5f);
								TurnToPlayer(10f);
								if (PCAngle < 90f) {
									controller.Move(moveDirection * 2.5f * Time.deltaTime);
								}
								walkshootTimer -= 1f * Time.deltaTime;
								fireDelay -= 1f * Time.deltaTime;
								if (walkshootTimer <= 0f || distance < 6f) {
									GetComponent<Animation>().CrossFade("Draw", 0.5f);
									isMelee = true;
									closedTheDistance = false;
								} else if (fireDelay <= 0f) {
									FireProjectile(2.5f, 2.5f);
								}							
							} else if (combatType == 2) {
								// Run-and-shoot. Outside the dodge and sidestep clips it runs at 6
								// toward the player; within 4.5 units and 30 degrees it draws,
								// leaping first if over 3 units away, and otherwise dodges when
								// dodgeDelay runs out. During those clips it moves along
								// moveDirection at OrcMeleeSpeed, whose sideways part comes from
								// the sidestep events.
								if (!GetComponent<Animation>().IsPlaying("DodgeR") && !GetComponent<Animation>().IsPlaying("DodgeL") && !GetComponent<Animation>().IsPlaying("SidestepR") && !GetComponent<Animation>().IsPlaying("SidestepL")) {
									GetComponent<Animation>().CrossFade("ShootRun", 0.5f);
									TurnToPlayer(14f);
									if (PCAngle < 90f) {
										controller.Move(moveDirection * 6f * Time.deltaTime);
									}
									dodgeDelay -= 1f * Time.deltaTime;
									if (distance <= 4.5f) {
										if (distance > 3f && PCAngle <= 30f) {
											GetComponent<Animation>().CrossFade("DrawLeap", 0.3f);
											OrcMeleeSpeed = 6f;
											isMelee = true;
											closedTheDistance = false;
										} else if (PCAngle <= 30f) {
											GetComponent<Animation>().CrossFade("Draw", 0.5f);
											isMelee = true;
											closedTheDistance = false;
										}
									} else if (dodgeDelay <= 0f) {
										Dodge();
									}
								} else {
									controller.Move(moveDirection * OrcMeleeSpeed * Time.deltaTime);
								}
								if (!holdFire && !isMelee) {
									fireDelay -= 1f * Time.deltaTime;
									if (fireDelay <= 0f) {
										FireProjectile(3f, 3f);
									}
								}
								// Fire comes in bursts: when shootingBreakTimer runs out the guard
								// holds fire for 1–2 s, then fires for 3 or 4 s (integer range)
								// before the next pause; the cycle pauses during sidesteps and
								// dodges.
								if (!GetComponent<Animation>().IsPlaying("DodgeR") && !GetComponent<Animation>().IsPlaying("DodgeL") && !GetComponent<Animation>().IsPlaying("SidestepR") && !GetComponent<Animation>().IsPlaying("SidestepL")) {
									shootingBreakTimer -= 1f * Time.deltaTime;
									if (shootingBreakTimer <= 0f) {
										holdFire = true;
										shootingBreak = Random.Range(1f, 2f);
										shootingBreakTimer = 5f;
									}
									if (shootingBreak > 0f) {
										shootingBreak -= 1f * Time.deltaTime;
										if (shootingBreak <= 0f) {
											shootingBreakTimer = Random.Range(3, 5);
											holdFire = false;
										}
									}
								}
							} else if (combatType == 3) {
								if (!GetComponent<Animation>().IsPlaying("SidestepR") && !GetComponent<Animation>().IsPlaying("SidestepL") && !GetComponent<Animation>().IsPlaying("SidejumpR") && !GetComponent<Animation>().IsPlaying("SidejumpL")) {
									GetComponent<Animation>().CrossFade("ShootRun", 0.5f);
									TurnToPlayer(14f);
									if (PCAngle < 90f) {
										controller.Move(moveDirection * 6f * Time.deltaTime);
									}
									dodgeDelay -= 1f * Time.deltaTime;
									if (distance <= 4.5f) {
										if (distance > 3f && PCAngle <= 30f) {
											GetComponent<Animation>().CrossFade("DrawLeap", 0.3f);
											OrcMeleeSpeed = 6f;
											isMelee = true;
											closedTheDistance = false;
										} else if (PCAngle <= 30f) {
											GetComponent<Animation>().CrossFade("Draw", 0.5f);
											isMelee = true;
											closedTheDistance = false;
										}
									} else if (dodgeDelay <= 0f) {
										Dodge();
									}
								} else {
									controller.Move(moveDirection * OrcMeleeSpeed * Time.deltaTime);
								}
								if (GetComponent<Animation>().IsPlaying("SidestepR") || GetComponent<Animation>().IsPlaying("SidestepL")) {
									TurnToPlayer(40f);
								}
								if (!holdFire && !isMelee) {
									fireDelay -= 1f * Time.deltaTime;
									if (fireDelay <= 0f) {
										FireProjectile(3f, 3f);
									}
								}
								if (!GetComponent<Animation>().IsPlaying("SidestepR") && !GetComponent<Animation>().IsPlaying("SidestepL") && !GetComponent<Animation>().IsPlaying("SidejumpR") && !GetComponent<Animation>().IsPlaying("SidejumpL")) {
									shootingBreakTimer -= 1f * Time.deltaTime;
									if (shootingBreakTimer <= 0f) {
										holdFire = true;
										shootingBreak = Random.Range(1f, 2f);
										shootingBreakTimer = 5f;
									}
									if (shootingBreak > 0f) {
										shootingBreak -= 1f * Time.deltaTime;
										if (shootingBreak <= 0f) {
											shootingBreakTimer = Random.Range(3, 5);
											holdFire = false;
										}
									}
								}
							} else if (combatType == 4) {
								if (!GetComponent<Animation>().IsPlaying("Draw")) {
									if (!begunIdleShoot) {
										GetComponent<Animation>().CrossFade("MeleeShoot", 0.5f);
										begunIdleShoot = true;
									}									
									TurnToPlayer(15f);
									if (!GetComponent<Animation>().IsPlaying("MeleeShoot") && begunIdleShoot) {
										GetComponent<Animation>().CrossFade("MeleeShootIdle", 0.3f);
										fireDelay -= 1f * Time.deltaTime;
										if (fireDelay <= 0f) {
											FireProjectile(4f, 3f);
										}
									}								
								}
								if (!isLowBlocked) {
									if (distance > 8f) {
										GetComponent<Animation>().CrossFade("Sheathe", 0.4f);
										isMelee = false;
										combatType = 0;
									} else {
										GetComponent<Animation>().CrossFade("MeleeShootEnd", 0.2f);
										isMeleeShooting = false;
										fireDelay = 0.5f;
										shootingBreakTimer = 3f;
										isMelee = true;
										combatType = 0;
									}
								}
							}
						} else if (GetComponent<Animation>().IsPlaying("Discover")) {
							TurnToPlayer(20f);
						}
					} else if (action == 5 && !GetComponent<Animation>().IsPlaying("WakeUp")) { // investigate
						wasPursuing = true;
						if (searchStage != 2) {
							checkIfMovingTimer -= 1f * Time.deltaTime;
							if (checkIfMovingTimer <= 0f) {
								if (lastSpot == new Vector3(0f,0f,0f)) {
									lastSpot = transform.position;
									checkIfMovingTimer = 5f;
								} else if (timesDistChecked == 0) {
									Vector3 flatPos = new Vector3(transform.position.x, lastSpot.y, transform.position.z);
									float theDistance = Vector3.Distance(lastSpot, flatPos);
									if (theDistance < 1f) {
										checkIfMovingTimer = 2f;
										timesDistChecked = 1;
									} else {
										checkIfMovingTimer = 5f;
										timesDistChecked = 0;
										lastSpot = transform.position;
									}
								} else {
									Vector3 flatPos = new Vector3(transform.position.x, lastSpot.y, transform.position.z);
									float theDistance = Vector3.Distance(lastSpot, flatPos);
									if (theDistance < 1f) {
										checkIfMovingTimer = 5f;
										timesDistChecked = 0;
										lastSpot = new Vector3(0f,0f,0f);
										if (searchStage == 3) {
											action = 6;
											DetectDelay = 0f;
										} else {
											dontMove = true;
										}
									} else {
										checkIfMovingTimer = 5f;
										timesDistChecked = 0;
										lastSpot = transform.position;
									}
								}
							}
						}
						if (dontMove && !startedSearch && searchStage == 1) {
							isLooking = true;
							startedSearch = true;
							SearchAnim();
							searchStage = 2;
						}
						// Stage 1 follows the searchRoute corners, advancing within 1 unit; the
						// last corner may bring a grumble and starts the spin. Within 4 units of
						// the last corner the guard also starts the spin if something on
						// controllerMask is within 2 units ahead, rechecking every 0.2–0.35 s.
						if (searchStage == 1) {
							investigateCheckTimer -= 1f * Time.deltaTime;
							if (targetDistance < 1f) {
								if (searchPoint < searchRoute.Length - 1) {
									searchPoint ++;
								} else {
									if (soundDelay <= 0f) {
										int checkin = Random.Range(1, 3);
										if (checkin == 1) {
											MakeNoise(transform.position, true, false, 0.7f, clips[6], 2f, 15f, true);
										}
										soundDelay = 3f;
									}
									searchStage = 2;
									isLooking = true;
									SearchAnim();
									startedSearch = true;
								}
							} else if (searchPoint >= searchRoute.Length - 1 && targetDistance < 4f && investigateCheckTimer <= 0f) {
								bool isBlocked = GuardCheckFront();
								if (isBlocked) {
									searchStage = 2;
									isLooking = true;
									SearchAnim();
									startedSearch = true;
								} else {
									investigateCheckTimer = Random.Range(0.2f, 0.35f);
								}
							}
							if (searchStage == 1) {
								pointPointer.LookAt(searchRoute[searchPoint]);
								pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
								Quaternion targetRotation = Quaternion.LookRotation(searchRoute[searchPoint] - transform.position);
								targetRotation.x = 0;
								targetRotation.z = 0;
								transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 10f * Time.deltaTime);
								// The guard moves only when facing within 10 degrees of the
								// corner.
								if (pointAngle < 10f) {
									controller.Move(moveDirection * speed * Time.deltaTime);
									GetComponent<Animation>().CrossFade("ShootRun", 0.3f);
									angleWide = false;
								} else {
									if (angleWide == false) {
										angleWide = true;
									}
								}
							}
						}
						// Stage 2 spins at searchRotSpeed while Searching plays. Afterwards the
						// guard sheathes if needed, then plays LostHim and resumes patrol from
						// point 1 going forward, or idles on a route of one point.
						if (searchStage == 2) {
							if (isSearching) {
								transform.Rotate(transform.up * searchRotSpeed * Time.deltaTime);
							} else if (!isSearching) {
								if (isMelee) {
									GetComponent<Animation>().CrossFade("Sheathe", 0.4f);
									isMelee = false;
								} else if (!GetComponent<Animation>().IsPlaying("Sheathe")) {
									GetComponent<Animation>().CrossFade("LostHim", 0.5f);
									speed = walkSpeed;
									targetDistance = 10f;
									searchStage = 0;
									isSearching = false;
									startedSearch = false;
									DetectDelay = 0f;
									if (route.Length > 1) {
										action = 1; 
										currentPoint = 1;
										routeDir = 1;
									} else {
										action = 6;
									}
								}
							}
						}
						// Stage 3 walks searchRoute at walk speed; stage 4 then sheathes and hands
						// back to patrol or idle without LostHim.
						if (searchStage == 3) {
							if (targetDistance < 1f) {
								if (searchPoint < searchRoute.Length - 1) {
									searchPoint ++;
								} else {
									searchStage = 4;
								}
							}
							if (searchStage == 3) {
								if (searchRoute.Length > 0) {
									pointPointer.LookAt(searchRoute[searchPoint]);
									pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
									Quaternion targetRotation = Quaternion.LookRotation(searchRoute[searchPoint] - transform.position);
									targetRotation.x = 0;
									targetRotation.z = 0;
									transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 5f * Time.deltaTime);
								}
								if (pointAngle < 10f) {
									speed = walkSpeed;
									controller.Move(moveDirection * speed * Time.deltaTime);
									GetComponent<Animation>().CrossFade("Walk", 0.5f);
								}
							}
						}
						if (searchStage == 4) {
							if (isMelee) {
								GetComponent<Animation>().CrossFade("Sheathe", 0.4f);
								isMelee = false; 
							}
							
							if (route.Length > 1) {
								action = 1; 
							} else {
								action = 6;
							}
							DetectDelay = 0f;
							speed = walkSpeed;
							targetDistance = 10f;
							searchStage = 0;
							startedSearch = false;
						}
					} else if (action == 6 && !GetComponent<Animation>().IsPlaying("LostHim") && !GetComponent<Animation>().IsPlaying("WakeUp") && !GetComponent<Animation>().IsPlaying("Sheathe")) { // idle
						if (!isSpecial) {
							GetComponent<Animation>().CrossFade("Idle", 0.3f);
						} else {
							wasPursuing = false;
							pcscript.canAttractEnemies = true;
							GetComponent<Animation>().CrossFade("Idle", 0.3f);
						}
					}
				}
			} else if (!isConscious) {
				unconsciousTimer -= 1f * Time.deltaTime;
				if (unconsciousTimer <= 0f) {
					GetComponent<Animation>().CrossFade("WakeUp", 0.5f);
					blinkTimer = 1f;
					blinkSpeed = 1f;
					isConscious = true;
					if (isIdle) {
						action = 6;
					} else {
						action = 1;
						speed = walkSpeed;
					}
					DetectDelay = 0f;
					stamina = health;
					SetMeshMaterial(Red);
					unconsciousTimer = 0f;
					if (theIcon != null) {
						Destroy(theIcon);
					}
				} else {
					if (unconsciousTimer <= 10f) {
						blinkTimer -= 1f * Time.deltaTime;
						if (blinkTimer <= 0f && isYellow == true) {
							SetMeshMaterial(Red);
							isYellow = false;
						} else if (blinkTimer <= -blinkSpeed && isYellow == false) {
							SetMeshMaterial(Yellow);
							isYellow = true;
							if (blinkSpeed > 0.2f) {
								blinkSpeed -= 0.15f;
							}
							if (blinkSpeed < 0.2f) {
								blinkSpeed = 0.2f;
							}
							blinkTimer = blinkSpeed;
						}
					}
					// The Unconscious loop starts once the KnockedOut clip has finished.
					if (!GetComponent<Animation>().IsPlaying("KnockedOut")) {
						GetComponent<Animation>().CrossFade ("Unconscious", 0.3f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns the sword and lantern into loose physics props on layer 16 with the dropped material.
	/// The melee hit object becomes a solid, non-kinematic rigidbody carrying the sword, and its
	/// EnemyMelee script is removed.
	/// </summary>
	public void DropStuff() {
		Sword.GetComponent<Renderer>().material = DroppedMaterial;
		Lantern.GetComponent<Renderer>().material = DroppedMaterial;
		melscr1.gameObject.GetComponent<Collider>().isTrigger = false;
		melscr1.gameObject.transform.parent = null;
		Sword.GetComponent<MeshCollider>().enabled = true;
		Sword.GetComponent<Rigidbody>().isKinematic = false;
		melscr1.gameObject.GetComponent<Rigidbody>().isKinematic = false;
		melscr1.gameObject.layer = 16;
		Sword.transform.parent = melscr1.gameObject.transform;
		Destroy(melscr1.GetComponent<EnemyMelee>());
		Lantern.GetComponent<MeshCollider>().convex = true;
		Lantern.transform.parent = null;
		Lantern.GetComponent<Rigidbody>().isKinematic = false;
		Lantern.gameObject.layer = 16;
	}

	public void FinishDeath() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Probes both sides for room to step. A StepMask wall within 2 units on a side rules it out;
	/// otherwise, unless sightBlocked, a point one unit to that side must see the player on
	/// StepLosMask, and a controller-mask ray along that line must not hit another controller. The
	/// next step time is 2–4 s with a shield and 1–2 s without, or 5–7 s on a one-in-four roll.
	/// </summary>
	void Step()
	{
		bool leftCheck = true;
		bool rightCheck = true;
		int theDir = 1;
		// Probe points are PointHolder clones given a Destroy component with a 2 s timer.
		GameObject theTemp1 = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		theTemp1.transform.Translate(theTemp1.transform.right * -1f, Space.World);
		theTemp1.AddComponent<Destroy>();
		theTemp1.GetComponent<Destroy>().timer = 2f;
		theTemp1.transform.LookAt(Player.position);
		GameObject theTemp2 = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		theTemp2.transform.Translate(theTemp2.transform.right, Space.World);
		theTemp2.AddComponent<Destroy>();
		theTemp2.GetComponent<Destroy>().timer = 2f;
		theTemp2.transform.LookAt(Player.position);
		RaycastHit hit;
		if (Physics.Raycast(sideCheck.position, transform.right, out hit, 2f, StepMask)) {
			leftCheck = false;
		} else if (!sightBlocked) {
			if (Physics.Raycast(theTemp2.transform.position, theTemp2.transform.forward, out hit, 50f, StepLosMask)) {
				if (hit.collider.gameObject == Player.gameObject) {
					if (Physics.Raycast(theTemp2.transform.position, theTemp2.transform.forward, out hit, 50f, controllerMask)) {
						if (hit.collider.gameObject == gameObject) {
							leftCheck = true;
						} else {
							leftCheck = false;
						}
					} else {
						leftCheck = true;
					}
				} else {
					leftCheck = false;
				}
			}
		}
		RaycastHit hit2;
		if (Physics.Raycast(sideCheck.position, -transform.right, out hit2, 2f, StepMask)) {
			rightCheck = false;
		} else if (!sightBlocked) {
			if (Physics.Raycast(theTemp1.transform.position, theTemp1.transform.forward, out hit2, 50f, StepLosMask)) {
				if (hit2.collider.gameObject == Player.gameObject) {
					if (Physics.Raycast(theTemp1.transform.position, theTemp1.transform.forward, out hit2, 50f, controllerMask)) {
						if (hit2.collider.gameObject == gameObject) {
							rightCheck = true;
						} else {
							rightCheck = false;
						}
					} else {
						rightCheck = true;
					}
				} else {
					rightCheck = false;
				}
			}
		}
		int checkRan = Random.Range(1, 3);
		if (checkRan == 1) {
			if (leftCheck) {
				theDir = 1;
			} else if (rightCheck) {
				theDir = 2;
			}
		} else if (checkRan == 2) {
			if (rightCheck) {
				theDir = 2;
			} else if (leftCheck) {
				theDir = 1;
			}
		}
		if (!rightCheck && !leftCheck) {
			theDir = 0;
		}
		int ran = Random.Range(1, 13);
		if (hasShield) {
			stepTimer = Random.Range(2, 5);
		} else {
			stepTimer = Random.Range(1f, 2f);
		}
		if (ran <= 3) {
			stepTimer = Random.Range(5, 8);
		}
		stepSpeed = 1.8f;
	}

	/// <summary>
	/// Uses the same side probes as Step, then in the run-and-shoot modes sidesteps away from a
	/// blocked side, or at random when both are open. dodgeSpeed takes the sign of the clip that
	/// starts and is applied through SetLatSpeed10. With both sides blocked SidestepL is chosen and
	/// the next try comes after 1 s.
	/// </summary>
	void Dodge()
	{
		bool leftCheck = true;
		bool rightCheck = true;
		int theDir = 1;
		GameObject theTemp1 = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		theTemp1.transform.Translate(theTemp1.transform.right * -1f, Space.World);
		theTemp1.AddComponent<Destroy>();
		theTemp1.GetComponent<Destroy>().timer = 2f;
		theTemp1.transform.LookAt(Player.position);
		GameObject theTemp2 = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		theTemp2.transform.Translate(theTemp2.transform.right, Space.World);
		theTemp2.AddComponent<Destroy>();
		theTemp2.GetComponent<Destroy>().timer = 2f;
		theTemp2.transform.LookAt(Player.position);
		RaycastHit hit;
		if (Physics.Raycast(sideCheck.position, transform.right, out hit, 2f, StepMask)) {
			leftCheck = false;
		} else if (!sightBlocked) {
			if (Physics.Raycast(theTemp2.transform.position, theTemp2.transform.forward, out hit, 50f, StepLosMask)) {
				if (hit.collider.gameObject == Player.gameObject) {
					if (Physics.Raycast(theTemp2.transform.position, theTemp2.transform.forward, out hit, 50f, controllerMask)) {
						if (hit.collider.gameObject == gameObject) {
							leftCheck = true;
						} else {
							leftCheck = false;
						}
					} else {
						leftCheck = true;
					}
				} else {
					leftCheck = false;
				}
			}
		}
		RaycastHit hit2;
		if (Physics.Raycast(sideCheck.position, -transform.right, out hit2, 2f, StepMask)) {
			rightCheck = false;
		} else if (!sightBlocked) {
			if (Physics.Raycast(theTemp1.transform.position, theTemp1.transform.forward, out hit2, 50f, StepLosMask)) {
				if (hit2.collider.gameObject == Player.gameObject) {
					if (Physics.Raycast(theTemp1.transform.position, theTemp1.transform.forward, out hit2, 50f, controllerMask)) {
						if (hit2.collider.gameObject == gameObject) {
							rightCheck = true;
						} else {
							rightCheck = false;
						}
					} else {
						rightCheck = true;
					}
				} else {
					rightCheck = false;
				}
			}
		}
		if (combatType == 3 || combatType == 2) {
			if (!leftCheck) {
				GetComponent<Animation>().CrossFade("SidestepL", 0.2f);
			} else if (!rightCheck) {
				GetComponent<Animation>().CrossFade("SidestepR", 0.2f);
			}
			if (leftCheck && rightCheck) {
				int sideRand = Random.Range(1, 3);
				if (sideRand == 1) {
					GetComponent<Animation>().CrossFade("SidestepL", 0.2f);
				} else if (sideRand > 1) {
					GetComponent<Animation>().CrossFade("SidestepR", 0.2f);
				}
			}
			if (GetComponent<Animation>().IsPlaying("SidestepL")) {
				dodgeSpeed = -1f;
			}
			if (GetComponent<Animation>().IsPlaying("SidestepR")) {
				dodgeSpeed = 1f;
			}
			if (leftCheck == false && rightCheck == false) {
				dodgeDelay = 1f;
			} else {
				// Integer Random.Range excludes its top value, so the next dodge comes after 3, 4
				// or 5 s.
				dodgeDelay = Random.Range(3, 6);
				OrcMeleeSpeed = 6f;
			}		
		}
	}

	/// <summary>
	/// Show the drawn sword and hide the belt one, or the reverse.
	/// </summary>
	public void DrawDagger()
	{
		Sword.SetActive(true);
		SwordBelt.SetActive(false);
	}
	public void SheatheDagger()
	{
		SwordBelt.SetActive(true);
		Sword.SetActive(false);
	}
	/// <summary>
	/// Setters for OrcMeleeSpeed, used as events inside attack clips.
	/// </summary>
	public void SetSpeed180()
	{
		OrcMeleeSpeed = 180f;
	}
	public void SetSpeed15()
	{
		OrcMeleeSpeed = 15f;
	}

	public void SetSpeed4() {
		OrcMeleeSpeed = 4f;
	}

	public void SetSpeed0()
	{
		OrcMeleeSpeed = 0f;
	}

	/// <summary>
	/// Sidestep start event: lateral becomes ±0.4 by dodgeSpeed, so the move vector gains a
	/// sideways part until SetLatSpeed0 at 0.5 s.
	/// </summary>
	void SetLatSpeed10()
	{
		lateral = 0.4f * dodgeSpeed;
	}

	void SetLatSpeed0()
	{
		lateral = 0f;
	}

	/// <summary>
	/// Slerps toward facing the player by turnRate times deltaTime each frame, so higher rates turn
	/// faster. The x and z components of the target are zeroed so the guard stays upright.
	/// </summary>
	void TurnToPlayer(float turnRate)
	{
		Quaternion targetRotation = Quaternion.LookRotation(Player.position - transform.position);
		targetRotation.x = 0;
		targetRotation.z = 0;
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, turnRate * Time.deltaTime);
	}

	/// <summary>
	/// Attaches an event that calls functionName on this object at functionTime seconds into the
	/// named clip; the clip must exist, since GetClip returns null for an unknown name.
	/// </summary>
	void AddAnimEvent(float functionTime, string functionName, string animationName)
	{
		AnimationEvent evt = new AnimationEvent();
		evt.functionName = functionName;
		evt.time = functionTime;
		GetComponent<Animation>().GetClip(animationName).AddEvent(evt);
	}

	/// <summary>
	/// Sweeps a capsule of radius 0.6 and 0.4 units ahead for InTheWayMask objects. A closed door
	/// is opened. A door that cannot be passed halts the guard while fighting, bribing or
	/// investigating; an open or opening door, or a clear path, lifts the halt. Other obstacles
	/// leave dontMove as it was.
	/// </summary>
	void checkPath()
	{
		RaycastHit hit;
		if (Physics.CapsuleCast(PathCheck.position, PathCheck.position + Vector3.up * 0.8f, 0.6f, transform.forward , out hit, 0.4f, InTheWayMask)) {
			if (hit.transform.gameObject.GetComponent<Door>() != null) {
				int doorStatus = OpenDoor(hit.transform.gameObject);
				if (doorStatus == 1) {
					if (action == 2 || action == 3 || action == 5) {
						dontMove = true;
					}
				} else if (doorStatus == 2 || doorStatus == 3) {
					dontMove = false;
				}
			}
		} else {
			dontMove = false;
		}
	}

	/// <summary>
	/// Looks 5 units ahead for another controller. If that object faces more than 45 degrees away,
	/// or is a Guard or Warden in action 6, the guard checks its right side with a 2-unit probe and
	/// a 3-unit probe ahead from one unit across. If both are clear it sidesteps with lateral 0.5
	/// for 3 s on patrol or 1 for 2 s in a fight; otherwise it halts.
	/// </summary>
	void checkForGuards()
	{
		RaycastHit hit;
		if (Physics.Raycast(sideCheck.position, sideCheck.forward, out hit, 5f, controllerMask)) {
			float theAngle = Quaternion.Angle(transform.rotation, hit.collider.gameObject.transform.rotation);
			bool otherGuardPaused = false;
			if (hit.collider.gameObject.GetComponent<Guard>() != null) {
				if (hit.collider.gameObject.GetComponent<Guard>().action == 6) {
					otherGuardPaused = true;
				}
			}
			if (hit.collider.gameObject.GetComponent<Warden>() != null) {
				if (hit.collider.gameObject.GetComponent<Warden>().action == 6) {
					otherGuardPaused = true;
				}
			}
			if (theAngle > 45f || otherGuardPaused) {
				bool leftCheck = true;
				GameObject theTemp1 = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
				theTemp1.transform.Translate(theTemp1.transform.right, Space.World);
				theTemp1.AddComponent<Destroy>();
				theTemp1.GetComponent<Destroy>().timer = 2f;
				if (Physics.Raycast(sideCheck.position, transform.right, out hit, 2f, StepMask)) {
					leftCheck = false;
				} else if (Physics.Raycast(theTemp1.transform.position, theTemp1.transform.forward, out hit, 3f, StepMask)) {
					leftCheck = false;
				}				
				if (leftCheck) {
					dontMove = false;
					if (action == 1) {
						lateral = 0.5f;
						latTimer = 3f;
					} else if (action == 2) {
						lateral = 1f;
						latTimer = 2f;
					}
				} else {
					 dontMove = true;
				}
			}
		} else {
			dontMove = false;
		}
	}

	/// <summary>
	/// Paths to the ground under the player, found by a 10-unit ray down, so a jumping player still
	/// yields a ground target; falls back to the player's own position.
	/// </summary>
	void MakePathToPlayer()
	{
		RaycastHit hit;
		if (Physics.Raycast(Player.position, Player.up * -1f, out hit, 10f, InTheWayMask)) {
			MakePath(hit.point);
		} else {
			MakePath(Player.position);
		}
	}

	/// <summary>
	/// Repeats the sight cast from lowCoverCheck, two units lower. A clear line to the player
	/// clears isLowBlocked, and anything else within 4 units sets it and switches to mode 4,
	/// drawing the blade if not already in melee. Farther hits and misses leave the flag unchanged,
	/// and the check reschedules itself in 0.05–0.1 s.
	/// </summary>
	void LowObstacleCheck()
	{
		lowCoverCheck.LookAt(lowPlayer);
		float range = 100f;
		if (distance < 40f) {
			range = 100f;
		} else if (distance >= 40f && distance < 150f) {
			range = 200f;
		} else if (distance >= 150f && distance < 400f) {
			range = 400f;
		} else if (distance >= 400f && distance < 800f) {
			range = 900f;
		} else if (distance >= 800f) {
			range = 1500f;
		}
		RaycastHit hit;
		if (Physics.CapsuleCast(lowCoverCheck.position + Vector3.up * 0.1f, lowCoverCheck.position - Vector3.up * 0.1f, 0.1f, lowCoverCheck.forward, out hit, range, coverAndPlayerMask)) {
			if (hit.transform.root.gameObject.name == "Player") {
				isLowBlocked = false;
			} else {
				if (hit.distance <= 4f) {
					isLowBlocked = true;
					if (combatType != 4) {
						combatType = 4;
						if (!isMelee) {
							GetComponent<Animation>().CrossFade("Draw", 0.4f);
						}
					}
				}
			}
		}
		lowCheckTimer = Random.Range(0.05f, 0.1f);
	}

	void SpawnPlaceHolder(Vector3 spawnPlace, string placeName)
	{
		GameObject holder = Instantiate(PointHolder, spawnPlace, Quaternion.identity) as GameObject;
		holder.name = placeName;
	}

	/// <summary>
	/// Door result codes: 1 when the door cannot be passed (inaccessible, locked, or one-sided
	/// without sideUnlocked), 2 after asking a door that is closed and not opening, or is closing,
	/// to open, 3 when it is open or already opening, 4 when the object has no Door.
	/// </summary>
	int OpenDoor(GameObject theDoor)
	{
		if (theDoor.GetComponent<Door>() != null) {
			Door theDoorscript = theDoor.GetComponent<Door>();
			if (theDoorscript.inaccessible || theDoorscript.isLocked || (theDoorscript.oneSide && !theDoorscript.sideUnlocked)) {
				return 1;
			} else {
				if (!theDoorscript.isOpen && !theDoorscript.isOpening || theDoorscript.isClosing) {
					theDoorscript.Use();
					return 2;
				} else {
					return 3;
				}
			}
		}
		return 4;
	}

	/// <summary>
	/// Starts investigating spot unless the guard is special, in a stealth challenge, or already
	/// investigating, fighting or listening without isLooking. Sounds at least 5 units below or
	/// more than 5 above are ignored: a guard at height 10 reacts to a sound at 14 but not at 4 or
	/// 16. With a path it runs the route at speed 5, without one it spins in place. soundHeard is
	/// cleared either way so the timer does not fire again.
	/// </summary>
	public void HearSound(Vector3 spot, GameObject nav)
	{
		if (!isSpecial && !isStealthChallenge) {
			if (action != 5 && action != 2 && action != 4 || isLooking) {
				float theHeightDif = 0f;
				if (transform.position.y > spot.y) {
					theHeightDif = transform.position.y - spot.y;
				} else if (transform.position.y < spot.y) {
					if (transform.position.y < spot.y - 5f) {
						theHeightDif = 6f;
					}
				}
				if (theHeightDif < 5f) {
					MakePath(spot);
					if (searchRoute.Length > 0) {
						searchPoint = 0;
						action = 5;
						lateral = 0f;
						searchStage = 1;
						startedSearch = false;
						speed = 5f;
						searchTimer = 10f;
						isLooking = false;
						targetDistance = 5f;
					} else {
						action = 5;
						searchStage = 2;
						isLooking = true;
						SearchAnim();
						startedSearch = true;
					}
				}
			}
		}	
		soundHeard = false;
	}

	/// <summary>
	/// Alerts Guard and Warden objects on EnemyMask within radius, giving each the sound position,
	/// a nav marker spawned here and a reaction delay from its own distance to the player: 0.1–0.5
	/// s under 10 units, 1.5–2.5 s under 20, 2.5–3.5 s under 30, 3.5–6 s beyond. A listener already
	/// hearing keeps its running delay, and nothing is passed on while this guard fights, bribes,
	/// or investigates without isLooking.
	/// </summary>
	void MakeSound(Transform place, float radius)
	{
		Collider[] cols = Physics.OverlapSphere(place.position, radius, EnemyMask);
		GameObject nav = Instantiate(navTemp, transform.position, Quaternion.identity) as GameObject;
		for (int i = 0; i < cols.Length; i++) {
			if (cols[i].transform.root.gameObject.GetComponent<Guard>() != null) {
				Guard findGuard = cols[i].transform.root.gameObject.GetComponent<Guard>();
				if (action != 5 || isLooking && action == 5) {
					if (action != 2 && action != 3) {
						if (findGuard.soundHeard == false) {
							if (findGuard.distance < 10f) {
								findGuard.soundReactTimer = Random.Range(0.1f, 0.5f);
							} else if (findGuard.distance >= 10f && findGuard.distance < 20f) {
								findGuard.soundReactTimer = Random.Range(1.5f, 2.5f);
							} else if (findGuard.distance >= 20f && findGuard.distance < 30f) {
								findGuard.soundReactTimer = Random.Range(2.5f, 3.5f);
							} else if (findGuard.distance >= 30f) {
								findGuard.soundReactTimer = Random.Range(3.5f, 6f);
							}
						}
						findGuard.soundPos = place.position;
						findGuard.soundNav = nav;
						findGuard.soundHeard = true;
					}
				}
			} else if (cols[i].transform.root.gameObject.GetComponent<Warden>() != null) {
				Warden findGuard = cols[i].transform.root.gameObject.GetComponent<Warden>();
				if (action != 5 || isLooking && action == 5) {
					if (action != 2 && action != 3) {
						if (findGuard.soundHeard == false) {
							if (findGuard.distance < 10f) {
								findGuard.soundReactTimer = Random.Range(0.1f, 0.5f);
							} else if (findGuard.distance >= 10f && findGuard.distance < 20f) {
								findGuard.soundReactTimer = Random.Range(1.5f, 2.5f);
							} else if (findGuard.distance >= 20f && findGuard.distance < 30f) {
								findGuard.soundReactTimer = Random.Range(2.5f, 3.5f);
							} else if (findGuard.distance >= 30f) {
								findGuard.soundReactTimer = Random.Range(3.5f, 6f);
							}
						}
						findGuard.soundPos = place.position;
						findGuard.soundNav = nav;
						findGuard.soundHeard = true;
					}
				}
			}
		}
	}

	public void NoticeAlert()
	{
		MakeSound(transform, 15f);
	}

	/// <summary>
	/// Spawns a one-shot sound with volume scaled by the player's sound and master settings, so 0.9
	/// becomes 0.45 at half sound volume and full master. 3D steps use the step falloff, and a
	/// nonzero minDist overrides it with the given pair. soundFollow parents the sound to the guard
	/// and sets its Destroy timer to 22 s, which needs a Destroy component on the Sound3D prefab.
	/// Playing clips[5] keeps its source in laughing.
	/// </summary>
	void MakeNoise(Vector3 spot, bool is3D, bool isStep, float vol, AudioClip theSound, float minDist, float maxDist, bool soundFollow)
	{
		vol *= pcscript.soundvol * pcscript.mastervol;
		if (is3D == false) {
			GameObject newNoise = Instantiate(Sound2D, spot, transform.rotation) as GameObject;
			newNoise.GetComponent<AudioSource>().clip = theSound;
			newNoise.GetComponent<AudioSource>().volume = vol;
			newNoise.GetComponent<AudioSource>().Play();
		} else {
			GameObject newNoise = Instantiate(Sound3D, spot, transform.rotation) as GameObject;
			AudioSource newSound = newNoise.GetComponent<AudioSource>();
			newSound.clip = theSound;
			if (isStep) {
				newSound.minDistance = stepSoundMin;
				newSound.maxDistance = stepSoundMax;
			}
			if (minDist != 0f) {
				newSound.minDistance = minDist;
				newSound.maxDistance = maxDist;
			}
			newSound.volume = vol;
			newSound.Play();
			if (soundFollow) {
				newNoise.transform.parent = gameObject.transform;
				newNoise.GetComponent<Destroy>().timer = 22f;
			}
			if (theSound == clips[5]) {
				laughing = newSound;
			}
		}
	}

	/// <summary>
	/// Puts the guard straight into a fight with 0.5 damage, running the same alert steps as sight
	/// detection, and plays Discover limited to the pelvis and its children, with a shout.
	/// </summary>
	public void GetTapped()
	{
		health -= 0.5f;
		startedSearch = false;
		if (action == 1 || action == 6) {
			pcscript.Detections ++;
		}
		if (doorToLock != null) {
			doorToLock.Lock();
		}
		DetectDelay = 1f;
		RingMeter.fillAmount = DetectDelay;
		RingIcon.SetActive(false);
		Exclamation.SetActive(true);
		clearCanvasDelay = 3f;
		action = 2; // 2 = fight, 
		if (isStealthChallenge && !StealthMaster.isTriggered) {
			StealthMaster.StartFight();
		}
		GetComponent<Animation>()["Discover"].AddMixingTransform(Pelvis, true);
		GetComponent<Animation>().CrossFade("Discover", 0.1f);
		MakeNoise(transform.position, true, false, 0.7f, clips[1], 2f, 15f, true);
	}

	/// <summary>
	/// Starts the search spin at -180 degrees per second; the next RotSpeed event gives 0.
	/// </summary>
	public void StartRot()
	{
		searchRotSpeed = -180f;
		searchRotStage = 1;
	}

	/// <summary>
	/// Animation event stepping the search spin through -180, 0, 405, 0, 240 and 0 degrees per
	/// second; later calls leave the last speed in place.
	/// </summary>
	public void RotSpeed()
	{
		if (searchRotStage == 0) {
			searchRotSpeed = -180f;
		} else if (searchRotStage == 1) {
			searchRotSpeed = 0f;
		} else if (searchRotStage == 2) {
			searchRotSpeed = 405f;
		} else if (searchRotStage == 3) {
			searchRotSpeed = 0f;
		} else if (searchRotStage == 4) {
			searchRotSpeed = 240f;
		} else if (searchRotStage == 5) {
			searchRotSpeed = 0f;
		}
		searchRotStage ++;
	}
	/// <summary>
	/// EndOfRoute event: the turn rate alternates 240, 0, 240, 0 degrees per second, applied by
	/// patrol as a negative yaw; the stage resets at each route end.
	/// </summary>
	public void EndRouteTurnSpeed()
	{
		if (endRouteTurnStage == 0) {
			endRouteTurn = 240f;
		} else if (endRouteTurnStage == 1) {
			endRouteTurn = 0f;
		} else if (endRouteTurnStage == 2) {
			endRouteTurn = 240f;
		} else if (endRouteTurnStage == 3) {
			endRouteTurn = 0f;
		}
		endRouteTurnStage ++;
	}

	public void EndDodgeMove()
	{
		dodgeSpeed = 0f;
	}

	/// <summary>
	/// These toggle holdFire, which pauses the fire countdowns in the run-and-shoot modes and
	/// Quickshot.
	/// </summary>
	public void StartDodgeShooting()
	{
		holdFire = false;
	}

	public void EndDodgeShooting()
	{
		holdFire = true;
	}

	/// <summary>
	/// Sets the fight mode and the timers it needs: run modes get a dodge delay, walk-and-shoot
	/// gets 5–14 s before drawing the blade, and every mode waits half a second before its first
	/// shot.
	/// </summary>
	void SetCombatType()
	{
		combatType = 3;
		if (difficulty == 1) {
			int tempCheck = Random.Range(1, 9);
			if (tempCheck <= 4) {
				combatType = 1;
			} else if (tempCheck > 4 && tempCheck <= 7) {
				combatType = 2;
			} else if (tempCheck > 7) {
				combatType = 3;
			}
		} else if (difficulty == 2) {
			int tempCheck = Random.Range(1, 10);
			if (tempCheck <= 3) {
				combatType = 1;
			} else if (tempCheck > 3 && tempCheck <= 6) {
				combatType = 2;
			} else if (tempCheck > 6) {
				combatType = 3;
			}
		} else if (difficulty == 3) {
			int tempCheck = Random.Range(1, 11);
			if (tempCheck <= 2) {
				combatType = 1;
			} else if (tempCheck > 2 && tempCheck <= 4) {
				combatType = 2;
			} else if (tempCheck > 4) {
				combatType = 3;
			}
		} else if (difficulty == 4) {
			int tempCheck = Random.Range(1, 11);
			if (tempCheck <= 1) {
				combatType = 1;
			} else if (tempCheck > 1 && tempCheck <= 3) {
				combatType = 2;
			} else if (tempCheck > 3) {
				combatType = 3;
			}
		}
		combatType = 3;
		if (combatType == 2 || combatType == 3) {
			// Integer Random.Range(1, 2) yields 1, so the first dodge comes after 1 s.
			dodgeDelay = Random.Range(1, 2);
		}
		if (combatType == 1) {
			walkshootTimer = Random.Range(5, 15);
		}
		fireDelay = 0.5f;
	}

	/// <summary>
	/// Holds patrol turning for 0.3 s.
	/// </summary>
	void PlayWalk()
	{
		turnDamp = 0.3f;
	}

	/// <summary>
	/// Opens the melee hit window on the weapon script, setting its damage to EasyMelee on
	/// GameDifficulty 1; StopDamage closes it at the times registered in Start.
	/// </summary>
	public void StartDamage()
	{
		melscr1.isPowered = true;
		if (pcscript.GameDifficulty == 1) {
			melscr1.damage = EasyMelee;
		}
	}

	public void StopDamage()
	{
		melscr1.isPowered = false;
	}

	public void StartNoTurn()
	{
		notTurning = true;
	}

	public void StopNoTurn()
	{
		notTurning = false;
	}

	/// <summary>
	/// Starts the search spin: resets fightDuration, restarts the Searching clip, sets a 30 s
	/// searching-sound cooldown if none is running, and spawns a teleport effect at the first route
	/// point.
	/// </summary>
	public void SearchAnim()
	{
		fightDuration = 0f;
		GetComponent<Animation>().Play("Searching");
		if (searchingSoundTimer <= 0f) {
			searchingSoundTimer = 30f;
		}
		isSearching = true;
		SpawnTeleportEffect();
	}

	/// <summary>
	/// Applies a hit. While conscious it takes health, and stamina unless the guard is waking up,
	/// enters fight, shouts unless Damage is exactly 2.5 or staminaLoss is 100 or more, counts a
	/// detection for hits over 3 during patrol or idle, and locks the linked door. At zero health
	/// the guard dies through Ragdoll; at zero stamina it is knocked out for 15–19 s.
	/// </summary>
	public void GetHit(float Damage, float staminaLoss, bool restartFlinch, Collider col, Vector3 hitPoint, Vector3 direction, float force, int flinchType)
	{
		if (isConscious) {
			if (getHitSoundTimer <= 0f) {
				getHitSoundTimer = 0.2f;
			}
			health -= Damage;
			if (!GetComponent<Animation>().IsPlaying("WakeUp")) {
				stamina -= staminaLoss;
			}
			if (action != 2 && shotCooldown < 0.5f) {
				shotCooldown = 0.5f;
			}
			startedSearch = false;
			if (action != 2) {
				turnAroundDelay = 0.4f;
			}
			if (action != 2 && Damage != 2.5f && staminaLoss < 100f) {
				MakeNoise(transform.position, true, false, 0.8f, clips[1], 2f, 15f, true);
			}
			if (action == 1 || action == 6) {
				if (Damage > 3f) {
					pcscript.Detections ++;
				}			
			}
			if (doorToLock != null) {
				doorToLock.Lock();
			}
			action = 2; // 2 = fight,
			if (isStealthChallenge && !StealthMaster.isTriggered && Damage > 3f && staminaLoss < 100f) {
				StealthMaster.StartFight();
			}
			seenPlayerTime = 0f;
			if (health <= 0) {
				health = 0;
				// On death, any teleport effect still showing is cut to at most 1 s of remaining
				// life.
				if (SpawnedTeleportEffect1 != null && SpawnedTeleportEffect1.GetComponent<FadeOutParticle>() != null) {
					FadeOutParticle tempFade = SpawnedTeleportEffect1.GetComponent<FadeOutParticle>();
					if (tempFade.lifeTime > 1f) {
						tempFade.lifeTime = 1f;
					}
				}
				if (SpawnedTeleportEffect2 != null && SpawnedTeleportEffect2.GetComponent<FadeOutParticle>() != null) {
					FadeOutParticle tempFade = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
					if (tempFade.lifeTime > 1f) {
						tempFade.lifeTime = 1f;
					}
				}
				if (enscr == pcscript.CurrentEnemy) {
					pcscript.UpdateCurrentEnemy();
					pcscript.CurrentEnemy = null;
				}
				if (isSpecial) {
					pcscript.canAttractEnemies = true;
				}
				SetMeshMaterial(White);
				// Kill streak on the player: a kill with DoubleKillTimer at 0 starts a 2 s window
				// with count 1, and each later kill adds 1 s and counts, with achievements at 2, 3
				// and 5. hasAwardedKill stops repeated lethal hits from counting twice.
				if (hasAwardedKill == false) {
					if (pcscript.DoubleKillTimer == 0f) {
						pcscript.DoubleKillTimer = 2f;
						pcscript.RecentKills = 1;
					} else {
						pcscript.DoubleKillTimer ++;
						pcscript.RecentKills ++;
						if (pcscript.RecentKills == 2) {
							pcscript.GainAchievement("DoubleAchieve");
						}
						if (pcscript.RecentKills == 3) {
							pcscript.GainAchievement("TripleAchieve");
						}
						if (pcscript.RecentKills == 5) {
							pcscript.GainAchievement("QuintAchieve");
						}
					}
					hasAwardedKill = true;
				}
				Ragdoll(col, hitPoint, direction, force);
			} else if (stamina <= 0) {
				isYellow = true;
				SetMeshMaterial(Yellow);
				GetComponent<Animation>().CrossFade("KnockedOut", 0.3f);
				isConscious = false;
				// Integer range, so 15 to 19 s.
				unconsciousTimer = Random.Range(15,20);
				if (isMelee) {
					SheatheDagger();
					isMelee = false;
				}
			}
		} else if (!GetComponent<Animation>().IsPlaying("KnockedOut")) {
			stamina = health;
			GetComponent<Animation>().CrossFade("WakeUp", 0.2f);
			blinkTimer = 1f;
			blinkSpeed = 1f;
			SetMeshMaterial(Red);
			if (theIcon != null) {
				Destroy(theIcon);
			}
			if (doorToLock != null) {
				doorToLock.Lock();
			}
			action = 2; // 2 = fight, 
			if (isStealthChallenge && !StealthMaster.isTriggered) {
				StealthMaster.StartFight();
			}
			seenPlayerTime = 0f;
			isConscious = true;
			DetectDelay = 0f;
			if (isIdle) {
				action = 6;
			} else {
				action = 1; 
				speed = walkSpeed;
			}
			unconsciousTimer = 0f;
		}
	}

	/// <summary>
	/// Turns the guard into a physics ragdoll: hides the detection canvas and emote, plays the
	/// death sound if health is gone, whitens the materials, frees all child rigidbodies onto layer
	/// 22, removes PlayerCollider, and drops any carried key as a pickup 0.6 units up.
	/// </summary>
	public void Ragdoll (Collider col, Vector3 hitPoint, Vector3 direction, float force)
	{
		DetectCanvas.SetActive(false);
		if (Emote != null) {
			Destroy(Emote);
		}
		if (health <= 0) {
			MakeNoise(transform.position, false, false, 0.4f, clips[7], 0f, 0f, false);
		}
		SetMeshMaterial(White);
		Rigidbody[] allRD = transform.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigi in allRD)
		{
			rigi.isKinematic = false;
			rigi.gameObject.layer = 22;
		}
		if (PlayerCollider != null) {
			Destroy(PlayerCollider);
		}
		if (hasKey != -1) {
			GameObject theKey = Instantiate(SpawnKey, transform.position, transform.rotation) as GameObject;
			theKey.transform.Translate(theKey.transform.up * 0.6f);
			theKey.gameObject.GetComponent<Pickup>().power = hasKey;
			Destroy(Key);
			hasKey = -1;
		}
		// Each bone goes under its collider object and each collider under the parent bone, so the
		// physics colliders carry the visible bones. The detached pelvis collider becomes the
		// root, with this guard object under it.
		PelvisCol.parent = null;
		Pelvis.parent = PelvisCol;
		transform.parent = PelvisCol;
		LegL1Col.parent = Pelvis;
		LegL1.parent = LegL1Col;
		LegL2Col.parent = LegL1;
		LegL2.parent = LegL2Col;
		FootLCol.parent = LegL2;
		FootL.parent = FootLCol;
		LegR1Col.parent = Pelvis;
		LegR1.parent = LegR1Col;
		LegR2Col.parent = LegR1;
		LegR2.parent = LegR2Col;
		FootRCol.parent = LegR2;
		FootR.parent = FootRCol;
		Spine1Col.parent = Pelvis;
		Spine1.parent = Spine1Col;
		Spine2Col.parent = Spine1;
		Spine2.parent = Spine2Col;
		Spine3Col.parent = Spine2;
		Spine3.parent = Spine3Col;
		Spine4Col.parent = Spine3;
		Spine4.parent = Spine4Col;
		HeadCol.parent = Spine4;
		Head.parent = HeadCol;
		ArmL1Col.parent = Spine4;
		ArmL1.parent = ArmL1Col;
		ArmL2Col.parent = ArmL1;
		ArmL2.parent = ArmL2Col;
		HandLCol.parent = ArmL2;
		HandL.parent = HandLCol;
		ArmR1Col.parent = Spine4;
		ArmR1.parent = ArmR1Col;
		ArmR2Col.parent = ArmR1;
		ArmR2.parent = ArmR2Col;
		HandRCol.parent = ArmR2;
		HandR.parent = HandRCol;
		WeaponCol.parent = null;
		WeaponCol.GetComponent<MeshCollider>().enabled = true;
		WeaponCol.gameObject.layer = 16;
		// The hit collider is pushed at the hit point with 50 times the force; with no collider
		// the pelvis gets 100 times the force.
		if (col != null) {
			if (col.GetComponent<Rigidbody>() != null) {
				col.GetComponent<Rigidbody>().AddForceAtPosition(direction * force * 50f,hitPoint);
			}
		} else {
			PelvisCol.GetComponent<Rigidbody>().AddForce(direction * force * 100f );
		}
		// Removing the controller, Animation and this component stops all further Update logic and
		// clip playback over the ragdoll.
		Destroy(gameObject.GetComponent<CharacterController>());
		Destroy(gameObject.GetComponent<Animation>());
		Destroy(gameObject.GetComponent<Orc>());
	}



	/// <summary>
	/// Places the teleport effect 0.2 units above the ground under the first route point, lasting 6
	/// s, or 15 s for a guard in melee, with its sound object enabled.
	/// </summary>
	public void SpawnTeleportEffect()
	{
		if (TeleportEffect != null && route.Length > 0) {
			Vector3 newPos1 = CastDown(route[0]);
			Vector3 newPos2 = new Vector3(newPos1.x, newPos1.y + 0.2f, newPos1.z);
			SpawnedTeleportEffect2 = Instantiate(TeleportEffect, newPos2, transform.rotation) as GameObject;
			if (SpawnedTeleportEffect2.GetComponent<FadeOutParticle>() != null) {
				FadeOutParticle tempFade = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
				if (!isMelee) {
					tempFade.lifeTime = 6f;
				} else {
					tempFade.lifeTime = 15f;
				}
				if (tempFade.soundSource != null) {
					tempFade.soundSource.gameObject.SetActive(true);
				}
			}
		}
	}

	public void SpawnFinalTeleportEffect()
	{
		if (TeleportEffect != null) {
			SpawnedTeleportEffect1 = Instantiate(TeleportEffect, transform.position, transform.rotation) as GameObject;
		}		
	}

	/// <summary>
	/// Fades out both teleport effects, then moves the guard to 0.2 units above the ground under
	/// its first route point. It faces the second point by yaw only, or takes the first point's yaw
	/// on a one-point route. Without a route the guard just goes idle.
	/// </summary>
	public void TeleportToRoute()
	{
		if (route.Length > 0) {
			if (TeleportEffect != null) {
				if (SpawnedTeleportEffect1 != null) {
					FadeOutParticle[] allFoggies = SpawnedTeleportEffect1.GetComponentsInChildren<FadeOutParticle>();
					foreach (FadeOutParticle foggy in allFoggies) {
						foggy.fadingIn = false;
						foggy.fadingOut = true;
					}
				}	
				if (SpawnedTeleportEffect2 != null) {
					FadeOutParticle[] allFoggies = SpawnedTeleportEffect2.GetComponentsInChildren<FadeOutParticle>();
					foreach (FadeOutParticle foggy in allFoggies) {
						foggy.fadingIn = false;
						foggy.fadingOut = true;
					}
				}
			}
			Vector3 newPos = CastDown(route[0]);
			Vector3 newPos2 = new Vector3(newPos.x, newPos.y + 0.2f, newPos.z);
			transform.position = newPos2;
			if (route.Length > 1) {
				transform.LookAt(route[1].position, transform.up);
				transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
			} else {
				transform.eulerAngles = new Vector3(0f, route[0].eulerAngles.y, 0f);
			}
		} else {
			action = 6;
			DetectDelay = 0f;
		}
	}

	/// <summary>
	/// Swaps all five renderers to the red, yellow or white set together; names are compared by
	/// string value, and any other name changes nothing.
	/// </summary>
	void SetMeshMaterial(string newMat)
	{
		if (newMat == Red) {
			meshRend1.material = RedArmor;
			meshRend2.material = RedBody;
			meshRend3.material = RedBoots;
			meshRend4.material = RedWeapon;
			meshRend5.material = RedKnife;
		} else if (newMat == Yellow) {
			meshRend1.material = YellowArmor;
			meshRend2.material = YellowBody;
			meshRend3.material = YellowBoots;
			meshRend4.material = YellowWeapon;
			meshRend5.material = YellowKnife;
		} else if (newMat == White) {
			meshRend1.material = WhiteArmor;
			meshRend2.material = WhiteBody;
			meshRend3.material = WhiteBoots;
			meshRend4.material = WhiteWeapon;
			meshRend5.material = WhiteKnife;
		}
	}

	/// <summary>
	/// Returns the ground point up to 10 units below pos along the guard's down axis on
	/// InTheWayMask, or pos itself if nothing is hit.
	/// </summary>
	Vector3 CastDown(Transform pos)
	{
		RaycastHit hit;
		if (Physics.Raycast(pos.position, transform.up * -1f, out hit, 10f, InTheWayMask)) {
			return hit.point;
		} else {
			return pos.position;
		}
	}

	/// <summary>
	/// True if something on controllerMask lies within 2 units straight ahead of sideCheck.
	/// </summary>
	bool GuardCheckFront()
	{
		RaycastHit hit;
		if (Physics.Raycast(sideCheck.position, sideCheck.forward, out hit, 2f, controllerMask)) {
			return true;
		}
		return false;
	}

	public void BeginFiring()
	{
		holdFire = false;
	}

	public void StopFiring()
	{
		holdFire = true;
	}

	/// <summary>
	/// Fires one shot; once a Quickshot burst has used its limit the shot is skipped but fireDelay
	/// is still reset. Within 3.75 units and 20 degrees no projectile spawns, and two rolls in
	/// three hit the player directly for 5. Otherwise the projectile aims at the player, or at
	/// highPlayer when low-blocked, keeping the spawn aim outside 20 degrees unless the player's
	/// controller height differs from normal.
	/// </summary>
	public void FireProjectile(float accx, float accy)
	{
		if (GetComponent<Animation>().IsPlaying("Quickshot") == false || quickfireLimit > 0) {
			if (PCAngle <= 20f && distance <= 3.75f) {
				int hitRand = Random.Range(1, 4);
				if (hitRand <= 2) {
					pcscript.GetHit(5f, 0);
				}
			} else {
				GameObject newProjectile = Instantiate(ProjectileAttack, ProjectileSpawn.position, ProjectileSpawn.rotation) as GameObject;
				if (PCAngle < 20f && !isLowBlocked || pcscript.GetComponent<CharacterController>().height != pcscript.normalHeight) {
					newProjectile.transform.LookAt(Player.position);
				} else if (PCAngle < 20f) {
					newProjectile.transform.LookAt(highPlayer.position);
				}
				// Random spread of up to accx degrees about x and accy about y; with accx 3 the
				// pitch offset lands between -3 and 3.
				float spreadX = Random.Range(accx * -1f, accx);
				float spreadY = Random.Range(accy * -1f, accy);
				newProjectile.transform.Rotate(new Vector3(spreadX, spreadY, 0f));
				if (pcscript.GameDifficulty == 1) {
					newProjectile.GetComponent<Projectile>().damage = EasyDamage;
				}
			}
			MakeNoise(ProjectileSpawn.position, true, false, 0.4f, clips[0], 8f, 40f, false);
		}
		// The next shot comes 0.25 s later, or 0.05 s within a Quickshot burst.
		if (!GetComponent<Animation>().IsPlaying("Quickshot")) {
			fireDelay = 0.25f;
		} else {
			fireDelay = 0.05f;
			quickfireLimit --;
		}
	}

	/// <summary>
	/// Computes a navmesh path from the guard to routeTarget with the briefly enabled agent and
	/// stores its corners as searchRoute from index 0. When no path is found the corner list can be
	/// empty, and callers then spin in place instead of walking.
	/// </summary>
	void MakePath(Vector3 routeTarget)
	{
		agent.gameObject.SetActive(true);
		agent.transform.position = transform.position;
		NavMeshPath path = agent.path;
		agent.CalculatePath(routeTarget, path);
		int totalCorners = path.corners.Length;
		Vector3[] theRoute = new Vector3[totalCorners];
		for (int i = 0; i < totalCorners; i++) {
			theRoute[i] = path.corners[i];
		}
		searchRoute = theRoute;
		searchPoint = 0;
		agent.gameObject.SetActive(false);
	}
}
