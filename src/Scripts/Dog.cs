/*
 * Runs a melee enemy that chases and bites the player, as a per-frame state machine keyed on the
 * integer action field: falling and landing, running to a formation node, patrolling a waypoint
 * route, attacking with leaps, quick bites and side dodges, walking to a noise and back along a
 * navmesh path, and idling. Start caches the player, the CharacterController and the sibling Enemy
 * component, and Update uses them unchecked, so Start has to run first. Animation events call the
 * small public setters (SetLateral8R, SetLeapSpeed8, StartDamage and the like) to shape motion
 * partway through a clip. GetHit is the damage entry point; at zero health, Ragdoll turns the rig
 * into physics bodies, hands the remains to an OutGuard component and removes this script.
 */
using UnityEngine;

public class Dog : MonoBehaviour {
	/// <summary>
	/// Rebuilt at the top of every Update from lateral and frontMove in local space, then scaled by
	/// whichever speed the current state uses.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 moveDirection2 = Vector3.zero;
	/// <summary>
	/// Downward push of 10 plus gravity, applied on every conscious frame so the controller stays
	/// grounded.
	/// </summary>
	private Vector3 moveDirection3 = Vector3.zero;
	
	//body parts
	public Transform PelvisCol;
	public Transform HeadCol;
	public Transform Spine1Col;
	public Transform Spine2Col;
	public Transform ShoulderRCol;
	public Transform ArmR1Col;
	public Transform ArmR2Col;
	public Transform HandRCol;
	public Transform WeaponCol;
	public Transform PickupCol;
	public Transform ShoulderLCol;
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
	public Transform Neck;
	public Transform Spine1;
	public Transform Spine2;
	public Transform ShoulderR;
	public Transform ArmR1;
	public Transform ArmR2;
	public Transform HandR;
	public Transform ShoulderL;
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
	
	//masks
	public Transform CoverCheck;
	public LayerMask coverAndPlayerMask;
	public LayerMask controllerMask;
	public LayerMask StepMask;
	public LayerMask StepLosMask;
	public LayerMask InTheWayMask;
	public LayerMask SwerveMask;
    public Transform sideCheck;
	private float coverCheckTimer = 1f;
	bool isPlayerInCover;
	
	//transforms
	public Transform PathCheck;
	public Transform Player;
	private PC2 pcscript;
	public Transform lowPlayer;
	/// <summary>
	/// Update also reads 3 (targetDistance then tracks NPTarget), and checkPath also tests 3 and 4
	/// for doors.
	/// </summary>
	public int action = 1; //-2 = falling and landing, 0 = move to formation node, 1 = patrol, 2 = attack, 5 = move to a noise and search, 6 = idle
	public float distance;
	public float speed = 6;
	public float walkSpeed = 1;
	public float maxSpeed = 6;
	public int weapon = 1;
	private float aimAngle;
	public float PCAngle;
	public float PCAngle2;
	public float PCAngleVert;
	public float pointAngle;
	public float pointAngle2;
	public float maxHealth = 100;
	public float health = 100;
	public float stamina = 100;
	public Transform Pointer;
	public Transform PointerVertical;
	public Transform Pointer2;
	public Transform pointPointer;
	public Transform pointPointer2;
	/// <summary>
	/// Indexed by currentPoint whenever it has any entries; Start gives an idle dog with no route a
	/// one-node route.
	/// </summary>
	public Transform[] route;
	/// <summary>
	/// Filled with navmesh corners by MakePath and walked through by searchPoint while action is 5.
	/// </summary>
	public Vector3[] searchRoute;
	public int currentPoint = 0;
	public int searchPoint;
	public int difficulty = 1;
	public string EnemyName = "SECURITY PROGRAM 0";
	public float targetDistance = 5;
	private float shotCooldown = 0.5f;
	public float coolDown = 1f;
	private float seenPlayerTime;
	/// <summary>
	/// 1 walks the route forward and 2 walks it backward; it only flips at an end when
	/// circularRoute is false.
	/// </summary>
	public int routeDir = 1;
	public bool setRoute = true;
	private float searchTimer = 5f;
	public Transform pointing;
	private int fightStyle = 1;
	private Vector3 direction;
	private float stepTimer = 1.3f;
	public Transform Body;
	private float stepSpeed = 4;
	private bool isLooking = true;
	public GameObject projectile;
	public GameObject MuzzleFlash;
	public Transform fireNode;
	public float soundReactTimer = 1f;
	public bool soundHeard;
	/// <summary>
	/// Forward component of moveDirection; the dodges set it to 0 so that only lateral motion
	/// remains.
	/// </summary>
	private float frontMove = 1f;
	public Vector3 soundPos;
	public GameObject soundNav;
	private int routeLength;
	public bool circularRoute;
	private float stepSoundMin = 1;
	private float stepSoundMax = 6;
	private float getHitSoundTimer = 0.2f;
	public float helmetHealth = 20;
	private float checkIfMovingTimer = 5f;
	private float fireDelay = 1f;
	private float fightTurnSpeed = 5f;
	public Texture2D dead;
	public Texture2D unconcscious;
	public GameObject Icon;
	private GameObject theIcon;
	public int hasKey = -1; //if not -1, instantiates key on death
	public Transform NPTarget;
	private float fightStyleTimer = 0;
	private float dieTimer = 0f;
	private bool flinching = false;
	private bool staggering = false;
	public CharacterController controller;
	private bool isConscious = true;
	private float blinkTimer = 1f;
	private float blinkSpeed = 1f;
	public GameObject selfPrefab;
	private bool dontMove = false;
	private int failedReroutes = 0;
	private int lastBite = 3;
	/// <summary>
	/// 1 aims the swerve to the right of the player and 2 aims it to the left, in TurnToPoint.
	/// </summary>
	private int swerveSide = 1;
	private float swerveCheck = 0.1f;
	public GameObject navTemp;
	public Transform Caster;
	public Transform HeadForward;
	public GameObject PointHolder;
	public float continueRunningDelay = -10f;
	private float searchRotSpeed;
	private int searchRotStage;
	private int nextStyle;
	private bool sightBlocked;
	public float formationDistance = 10f;
	private bool isSearching;
	/// <summary>
	/// Sideways component of moveDirection, set by the lateral animation-event setters and by
	/// checkForGuards.
	/// </summary>
	private float lateral;
	private float latTimer;
	private bool startedSearch;
	public int searchStage;
	private bool angleWide;
	private Enemy enscr;
	private int timesHit;
	private float staggerSpeed;
	public Transform StaggerHold;
	private float turnAroundDelay;
	public bool HasLeftRoute;
	private bool isConsciousCheck;
	public GameObject Sound2D;
	public GameObject Sound3D;
	public AudioClip[] clips;
	public LayerMask VentMask;
	private float searchingSoundTimer;
	private float stepSoundDelay;

	public Transform VertDir;
	public bool hasShield;
	public bool isHelmeted;
	public GameObject shield;
	public bool isPhantom;
	public bool isKnockoutTutorial;

	public NavMeshAgent agent;
	public GameObject NavPrefab;
	public GameObject StartHold;
	private Vector3 lastSpot;
	/// <summary>
	/// Either 0 or 1: the stage of the two-sample stuck check in the action 5 branch.
	/// </summary>
	private int timesDistChecked;
	private float endRouteTurn;
	private int endRouteTurnStage;
	private bool bashTime;
	/// <summary>
	/// Width of the trailing health bar, from 0 to 1; it drains toward HealthMain's x scale.
	/// </summary>
	private float chipHealth = 1f;
	public float coverBonus;

	private float leapSpeed;
	public EnemyMelee melscr1;
	private int nextAttack;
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
	AudioSource laughing;
	public GameObject Emote;
	public GameObject Key;
	public GameObject SpawnKey;
	private float unconsciousTimer;
	private int combatType;
	private bool isMelee;
	private float dodgeSpeed;
    Renderer iconRend;
    private bool isIdle;

	private bool isSwerving;
	private float swerveTime;
	private float swerveDist;
	private bool justBit;
	private bool justDodged;
	private bool isChasing;
	public GameObject PlayerCollider;
	public Transform formationNode;
	private bool hasLeaped;
	public GameObject HealthMeter;
	public Transform HealthMain;
	public Transform HealthChip;
	private float chipDelay;
	/// <summary>
	/// Extra fall speed added while falling; it grows 20 per second up to about 100 and is reset
	/// when the landing ends.
	/// </summary>
	private float gravity;
	private float fightSpeed;
	private bool hasStartedFall;
	private bool hasSnarled;
	public GameObject LandEffect;
	public GameObject FallingTrail;
	public Renderer[] MeshRends;
	private GameObject DestroySoundOnDeath;
	private float gravMult = 1f;

    void Start () {
		//animations
		AddAnimEvent((0.5f), "StopDamage", "QuickBite");
		AddAnimEvent((0.75f), "StopDamage", "LeapAttack");

		// Find returns null when no object has that name, so .transform throws and the dog cannot
		// start without Player and LookNode2 in the scene.
		Player = GameObject.Find ("Player").transform;
		lowPlayer = GameObject.Find ("LookNode2").transform;
		pcscript = Player.GetComponent("PC2") as PC2;
		controller = gameObject.GetComponent ("CharacterController") as CharacterController;
		enscr = gameObject.GetComponent ("Enemy") as Enemy;
		// Overwrites these inspector fields with the Enemy component's values, so masks, sound
		// prefabs and icons are configured on Enemy.
		coverAndPlayerMask = enscr.coverAndPlayerMask;
		controllerMask = enscr.controllerMask;
		StepMask = enscr.StepMask;
		StepLosMask = enscr.StepLosMask;
		InTheWayMask = enscr.InTheWayMask;
		SwerveMask = enscr.SwerveMask;
		Sound2D = enscr.Sound2D;
		Sound3D = enscr.Sound3D;
        Icon = enscr.Icon;
        dead = enscr.dead;
        unconcscious = enscr.unconcscious;
		navTemp = enscr.navTemp;
		PointHolder = enscr.PointHolder;
		StartHold = enscr.StartHold;
        // Remembers that the dog began idle, so waking from unconsciousness goes back to 6 instead
        // of patrol.
        if (action == 6)
        {
            isIdle = true;
        }

        // The NavMeshAgent lives on its own spawned object and is kept inactive; MakePath switches
        // it on only long enough to compute a path.
        GameObject navObj = Instantiate (NavPrefab, transform.position, transform.rotation) as GameObject;
		agent = navObj.GetComponent("NavMeshAgent") as NavMeshAgent;
		agent.gameObject.SetActive (false);

		// Update indexes route[currentPoint] whenever route has entries, and the search return
		// trip paths to that node. This gives an idle dog a single node at its spawn pose to
		// return to.
		if (action == 6 && route.Length == 0) { //if there'd be no target node
			Transform[] tforms = new Transform[1];
			GameObject startHold = Instantiate(StartHold, transform.position, transform.rotation) as GameObject;
			tforms [0] = startHold.transform;
			route = tforms;
		}
    }
	
	void Update () {
        // With lateral 0 and frontMove 1 this becomes transform.forward; with frontMove 0 and
        // lateral 8 it points 8 units to the dog's right.
        moveDirection = new Vector3(lateral, 0, frontMove);
		moveDirection = transform.TransformDirection(moveDirection);
		moveDirection2 = new Vector3(1, 0, 0);
		moveDirection2 = transform.TransformDirection(moveDirection2);
		moveDirection3 = new Vector3(0, -10 - gravity, 0);
		moveDirection3 = transform.TransformDirection(moveDirection3);

		//General stuff
		Vector3 PlayerTarget = new Vector3(lowPlayer.position.x, transform.position.y, lowPlayer.position.z);
		distance = Vector3.Distance(PlayerTarget, transform.position);

		if (formationNode != null) {
			Vector3 FormTarget = new Vector3(formationNode.position.x, transform.position.y, formationNode.position.z);
			formationDistance = Vector3.Distance(FormTarget, transform.position);
		}


		// Picks what targetDistance measures. Action 3 uses NPTarget, action 5 uses the current
		// search corner, and every other action uses the current route node. In action 5, once
		// searchPoint runs past the end of searchRoute, the old value is kept.
		if(route.Length > 0){
			if(action != 3){
				Vector3 routeTarget = new Vector3(0,0,0);
				if(action != 5){
					routeTarget = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
				}else if (searchPoint < searchRoute.Length){
					routeTarget = new Vector3(searchRoute[searchPoint].x, transform.position.y, searchRoute[searchPoint].z);
				}
				if(searchPoint < searchRoute.Length || action != 5){
					targetDistance = Vector3.Distance(routeTarget, transform.position);
				}
			}else{
				Vector3 NoiseTarget = new Vector3(NPTarget.position.x, transform.position.y, NPTarget.position.z);
				targetDistance = Vector3.Distance(NoiseTarget, transform.position);
			}
		}

		//pursuing
		PCAngle = Quaternion.Angle (Pointer.transform.rotation, HeadForward.rotation);
		PCAngle2 = Quaternion.Angle (Pointer2.transform.rotation, HeadForward.rotation);

		// pointPointer is aimed at the current waypoint or search corner, so this is how far the
		// body must still turn. Walking waits until it drops under 10 degrees, which makes the dog
		// turn in place first.
		pointAngle = Quaternion.Angle(pointPointer.transform.rotation, transform.rotation);
		pointAngle2 = Quaternion.Angle(pointPointer2.transform.rotation, transform.rotation);

		enscr.PCAngle = PCAngle;
		enscr.distance = distance;

		//sound
		if (enscr.newSound) {
			soundHeard = true;
			enscr.newSound = false;
		} else {
			enscr.soundHeard = soundHeard;
		}

		// With timeScale at 0 the behaviour freezes, but the distance, angle and sound bookkeeping
		// above still runs.
		if (Time.timeScale != 0) {
			
			if (health > 0 && isConscious) {
				//General
				controller.Move (moveDirection3 * Time.deltaTime);
				// Regenerates 3 per second on patrol and 0.5 per second outside attack; there is
				// no clamp, so one frame can carry it slightly past 100.
				if (stamina < 100) {
					if (action == 1) {
						stamina += 3f * Time.deltaTime;
					} else if (action != 2) {
						stamina += 0.5f * Time.deltaTime;
					}
				}

				if (getHitSoundTimer > 0) {
					getHitSoundTimer -= 1f * Time.deltaTime;
				}

				if (searchingSoundTimer > 0) {
					searchingSoundTimer -= 1f * Time.deltaTime;
				}

				if (GetComponent<Animation>().IsPlaying ("Searching")) {
					isSearching = true;
				} else {
					isSearching = false;
				}

				// HearSound clears soundHeard, so once the reaction timer runs out it is called a
				// single time.
				if (soundHeard) {
					soundReactTimer -= 1f * Time.deltaTime;
					if (soundReactTimer <= 0) {
						HearSound (soundPos, soundNav);
					}
				}
				// The trailing bar waits for chipDelay and then shrinks 1 per second until it
				// reaches the main bar. For example, with the main bar at 0.6 and the chip at 1.0,
				// it catches up 0.4 s after the 0.25 s delay.
				if (health < maxHealth) {
					if (HealthChip.localScale.x > HealthMain.localScale.x) {
						chipDelay -= 1f * Time.deltaTime;
						if (chipDelay <= 0) {
							chipHealth -= 1f * Time.deltaTime;
							if (chipHealth < HealthMain.localScale.x) {
								chipHealth = HealthMain.localScale.x;
							}
							HealthChip.localScale = new Vector3 (chipHealth, HealthChip.localScale.y, HealthChip.localScale.z);
						}
					}
				}

				if (action != 2) {
					bashTime = false;
				}

				// Once set, it stays true in this script; checkPath reads it for locked doors.
				if (action != 1 && action != 6) {
					HasLeftRoute = true;
				}

				// While staggering, the dog is pushed backward along moveDirection at a speed that
				// falls 12 per second; StaggerHold is destroyed when it reaches zero.
				if (staggering) {
					if (staggerSpeed > 0) {
						controller.Move (moveDirection * -staggerSpeed * Time.deltaTime);

						staggerSpeed -= 12f * Time.deltaTime;
						if (staggerSpeed <= 0) {
							Destroy (StaggerHold.gameObject);
						}
					}
				} else {

					//FallingAndLanding
					if(action == -2){ 
						if(!hasStartedFall){
							GetComponent<Animation>().Play("PZAZFalling");
							hasStartedFall = true;
						}else if(GetComponent<Animation>().IsPlaying("PZAZFalling")){
							if(FallingCast(transform, 1) == true){
								if(!GetComponent<Animation>().IsPlaying("PZAZLand1")){
									MakeNoise(transform.position, true, false, 1f, pcscript.sounds[11], 20, 100, true);
								}
								GetComponent<Animation>().CrossFade("PZAZLand1",0.1f);
								fightSpeed = 0;
								LandEffect.SetActive(true);
							}else if(gravity < 100){
								gravity += 20f * Time.deltaTime;
							}
						}else if(GetComponent<Animation>().IsPlaying("PZAZLand1")){
							// fightSpeed is 0 on touchdown, so this ramp only starts after
							// SetPZAZSpeedLow sets it to 1; from 1 it reaches the cap of 7 in
							// 0.375 s.
							if(fightSpeed > 0 && fightSpeed < 7){
								fightSpeed += 16f * Time.deltaTime;
								
								if(fightSpeed > 7){
									fightSpeed = 7;
								}

								
							}
							if(fightSpeed > 0){
								// formationNode has to be assigned for a falling dog, since it is
								// dereferenced here and in action 0.
								TurnToNode(5f, formationNode.position, true);
							}
							controller.Move(moveDirection * fightSpeed * Time.deltaTime);

						}else{
							FallingTrail.SetActive(false);
							action = 0;
							fightSpeed = 0;
							gravity = 0;
						}
					}

					//backup
					else if (action == 0) {
						Quaternion moveTarget = Quaternion.LookRotation(formationNode.position - transform.position);
						// Zeroing x and z leaves only the y and w parts, so the turn happens about
						// the vertical axis only.
						moveTarget.x = 0;
						moveTarget.z = 0;
						transform.rotation = Quaternion.Slerp(transform.rotation, moveTarget, 15f * Time.deltaTime);
						
						speed = 8;
						controller.Move(moveDirection * speed * Time.deltaTime);
						GetComponent<Animation>().CrossFade("Run", 3);
						// Arriving within 0.25 of the formation node hands control to the attack
						// state.
						if (formationDistance <= 0.25f) {
							action = 2;
						}
					}
					//Patrol
					else if (action == 1 && !GetComponent<Animation>().IsPlaying ("WakeUp")) {
						// Advances along the route and ping-pongs at the ends. With three nodes
						// walking forward, reaching node 2 sets routeDir to 2 and currentPoint to
						// 1, and plays EndOfRoute. A circular route instead wraps from 2 to 0.
						if (targetDistance < 0.25f) {
							if (routeDir == 1) {
								if (currentPoint < route.Length - 1) {
									currentPoint += 1;
								} else {
									if (circularRoute) {
										currentPoint = 0;
									} else {
										routeDir = 2;
										currentPoint -= 1;
										GetComponent<Animation>().CrossFade("EndOfRoute", 0.5f);
										// Resets the turn sequence so that EndRouteTurnSpeed
										// events during EndOfRoute start again from the first
										// speed.
										endRouteTurnStage = 0;
										endRouteTurn = 0;
									}
								}
							} else if (routeDir == 2) {
								if (currentPoint > 0) {
									currentPoint -= 1;
								} else {
									if (circularRoute) {
										currentPoint = route.Length - 1;
									} else {
										routeDir = 1;
										currentPoint += 1;
										GetComponent<Animation>().CrossFade("EndOfRoute", 0.5f);
										endRouteTurnStage = 0;
										endRouteTurn = 0;
									}
								}
							}
						}

						if (action == 1) {
							if (GetComponent<Animation>().IsPlaying ("EndOfRoute")) {
								// During EndOfRoute the dog only spins, at the degrees per second
								// supplied by EndRouteTurnSpeed events.
								transform.Rotate(transform.up * endRouteTurn * Time.deltaTime);
							} else {
								pointPointer.LookAt (route [currentPoint]);
								pointPointer.eulerAngles = new Vector3 (0, pointPointer.eulerAngles.y, 0);
								Quaternion wanderTarget = Quaternion.LookRotation (route [currentPoint].position - transform.position);
								wanderTarget.x = 0;
								wanderTarget.z = 0;
								transform.rotation = Quaternion.Slerp (transform.rotation, wanderTarget, 3 * Time.deltaTime);
								if (pointAngle < 10f) {
									speed = walkSpeed;
									controller.Move (moveDirection * speed * Time.deltaTime);
									GetComponent<Animation>().CrossFade("Walk",0.5f);
								}

							}
						}
					} else if (action == 2 && !GetComponent<Animation>().IsPlaying ("WakeUp")) {
						// introDelay is only set by GetTapped; a special dog waits it out and
						// plays Introduce unless it has pursued before.
						if (isSpecial && introDelay > 0) {
							introDelay -= 1f * Time.deltaTime;
							if (introDelay <= 0 && !wasPursuing) {
								GetComponent<Animation>().CrossFade("Introduce",0.1f);
							}
						}
						if(!GetComponent<Animation>().IsPlaying ("Discover") && !GetComponent<Animation>().IsPlaying ("Introduce") && introDelay <= 0){
							// Hysteresis: chasing starts beyond 3 and stops inside 2.5, and never
							// starts mid-attack. At 2.8 the dog keeps whichever state it already
							// has.
							if(distance > 3 && isChasing == false && !GetComponent<Animation>().IsPlaying ("LeapAttack") && !GetComponent<Animation>().IsPlaying ("QuickBite") && !GetComponent<Animation>().IsPlaying ("LeapL") && !GetComponent<Animation>().IsPlaying ("LeapR")){
								isChasing = true;
							}else if(distance < 2.5f && isChasing == true){
								isChasing = false;
							}

							if (isSwerving && isChasing) {
								swerveTime -= 1f * Time.deltaTime;
								if (swerveTime <= 0 || distance < 5) {
									isSwerving = false;
									swerveTime = 0;
									swerveDist = 0;
									if (distance > 14) {
										swerveDist = UnityEngine.Random.Range(8, 12);
									}
								}
							}
							// Snarls once per life, the first time the player is within 28.
							if (distance < 28 && hasSnarled == false) {
								MakeNoise(Head.position, true, false, 1f, pcscript.sounds[1], 10, 80, true);
								hasSnarled = true;
							}

							if (isChasing) { //chasing
								//anim stuff
								GetComponent<Animation>().CrossFade("Run");
								
								//movement
								if (PCAngle < 45) {
									controller.Move (moveDirection * 8 * Time.deltaTime);
								} else {
									controller.Move (moveDirection * 6 * Time.deltaTime);
								}
								if (isSwerving == false) {
									TurnToPlayer (15);
								} else if (isSwerving) {
									TurnToPoint (15);
								}

								// Leaps once per life, from 6 to 9 units away. It sets damage 15
								// and turn speed 20, and a leapSpeed of 4 that SetLeapSpeed events
								// can raise and that then decays.
								if (distance < 9 && distance > 6 && hasLeaped == false && !GetComponent<Animation>().IsPlaying ("LeapAttack")) {
									GetComponent<Animation>().CrossFade ("LeapAttack", 0.4f);
									MakeNoise (Head.position, true, false, 1f, pcscript.sounds [0], 0, 0, true);
									melscr1.damage = 15;
									fightTurnSpeed = 20;
									leapSpeed = 4;
									lateral = 0;
									frontMove = 1;
									isChasing = false;
									hasLeaped = true;

								} else if (distance <= 3.5f && !GetComponent<Animation>().IsPlaying ("LeapAttack")) {
									isChasing = false;
								}
							} else if (distance <= 4 && !GetComponent<Animation>().IsPlaying ("LeapAttack") && !GetComponent<Animation>().IsPlaying ("QuickBite") && !GetComponent<Animation>().IsPlaying ("LeapL") && !GetComponent<Animation>().IsPlaying ("LeapR")) {

								if (PCAngle < 35) {
									int rand;

									// After a bite, or when just out of bite reach (3 to 4), the
									// dog prefers a dodge. A coin flip picks the side, and the
									// chain falls back to the other side. For example, with rand 1
									// and the left blocked, it leaps right; it bites only if both
									// sides are blocked and the player is within 3.
									if (justBit || distance > 3) {
										rand = UnityEngine.Random.Range (1, 3);
										if (rand == 1 && LeapCheckLeft ()) {
											LeapL ();
										} else if (rand == 2 && LeapCheckRight ()) {
											LeapR ();
										} else if (!LeapCheckLeft () && !LeapCheckRight () && distance <= 3) {
											QuickBite ();
										} else if (LeapCheckLeft ()) {
											LeapL ();
										} else if (LeapCheckRight ()) {
											LeapR ();
										}

									} else if (justDodged && distance <= 3) {
										QuickBite ();

									} else {

										// Otherwise each choice has a 1 in 3 chance. A blocked
										// side falls through to a bite when the player is within
										// 3, and does nothing this frame otherwise.
										rand = UnityEngine.Random.Range (1, 4);
										if (rand == 1 && LeapCheckLeft ()) {
											LeapL ();
										} else if (rand == 2 && LeapCheckRight ()) {
											LeapR ();
										} else if (rand == 3 && distance <= 3) {
											QuickBite ();
										} else if (distance <= 3) {
											QuickBite ();
										}
									}

								}else{
									GetComponent<Animation>().CrossFade ("Idle", 0.5f);
									TurnToPlayer(15);
								}
							}


							// During any attack clip the dog keeps turning at fightTurnSpeed and
							// moves along moveDirection scaled by leapSpeed. A dodge therefore
							// moves sideways at lateral times leapSpeed, for example 8 × 1 after
							// SetLateral8R.
							if (GetComponent<Animation>().IsPlaying ("LeapAttack") || GetComponent<Animation>().IsPlaying ("QuickBite") || GetComponent<Animation>().IsPlaying ("LeapR") || GetComponent<Animation>().IsPlaying ("LeapL")) {
								//slow down speed at the end of the leap
								if (GetComponent<Animation>().IsPlaying ("LeapAttack") && leapSpeed > 0) {
									leapSpeed -= 12f * Time.deltaTime;
									if (leapSpeed < 0) {
										leapSpeed = 0;
									}
								}

								TurnToPlayer (fightTurnSpeed);

								// A QuickBite stops advancing once the player is within 1.6.
								if (!GetComponent<Animation>().IsPlaying ("QuickBite") || distance > 1.6f) {
									controller.Move (moveDirection * leapSpeed * Time.deltaTime);
								}
							}
						} else if (GetComponent<Animation>().IsPlaying ("Discover")) {
							TurnToPlayer (20);
						}
					} else if (action == 5 && !GetComponent<Animation>().IsPlaying ("WakeUp")) { // move to a noise
						wasPursuing = true;

						//if not moving, check if trying to get somewhere, then ignore
						if (searchStage != 2) {
							checkIfMovingTimer -= 1f * Time.deltaTime;
							if (checkIfMovingTimer <= 0) {
								if (lastSpot == new Vector3 (0, 0, 0)) {
									lastSpot = transform.position;
									checkIfMovingTimer = 5f;
								} else {
									if (timesDistChecked == 0) {
										Vector3 tempPos = new Vector3 (transform.position.x, lastSpot.y, transform.position.z);
										float lastSpotCheck = Vector3.Distance (lastSpot, tempPos);
										if (lastSpotCheck < 1) {
											checkIfMovingTimer = 2f;
											timesDistChecked = 1;
										} else {
											checkIfMovingTimer = 5f;
											timesDistChecked = 0;
											lastSpot = transform.position;
										}
									} else {
										Vector3 tempPos = new Vector3 (transform.position.x, lastSpot.y, transform.position.z);
										float lastSpotCheck = Vector3.Distance (lastSpot, tempPos);
										if (lastSpotCheck < 1) {
											checkIfMovingTimer = 5f;
											timesDistChecked = 0;
											lastSpot = new Vector3 (0, 0, 0);
											if (searchStage == 3) {
												action = 6;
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
						}

						// A dog blocked on the way out starts searching where it stands.
						if (dontMove && !startedSearch && searchStage == 1) {
							isLooking = true;
							startedSearch = true;
							SearchAnim ();
							searchStage = 2;
						}

						//Target - this is the ping node
						if (searchStage == 1) {
							if (targetDistance < 1) {
								if (searchPoint < searchRoute.Length - 1) {
									searchPoint += 1;
								} else {
									searchStage = 2;
									isLooking = true;
									SearchAnim ();
									startedSearch = true;
								}
							}
							if (searchStage == 1) {
								pointPointer.LookAt (searchRoute [searchPoint]);
								pointPointer.eulerAngles = new Vector3 (0, pointPointer.eulerAngles.y, 0);
								Quaternion moveTarget = Quaternion.LookRotation (searchRoute [searchPoint] - transform.position);
								moveTarget.x = 0;
								moveTarget.z = 0;
								transform.rotation = Quaternion.Slerp (transform.rotation, moveTarget, 10f * Time.deltaTime);

								if (pointAngle < 10f) {
									controller.Move (moveDirection * speed * Time.deltaTime);
									GetComponent<Animation>().CrossFade("Run",0.3f);
									angleWide = false;
								} else if (!angleWide) {
									angleWide = true;
								}
							}
						}

						//RotateSearch
						if (searchStage == 2) {
							if (isSearching) {
								transform.Rotate (transform.up * searchRotSpeed * Time.deltaTime);
							} else if (!isSearching) {
								searchStage = 3;
								MakePath (route [currentPoint].position);
							}
						}

						//MoveBack
						if (searchStage == 3) {
							if (targetDistance < 1) {
								if (searchPoint < searchRoute.Length - 1) {
									searchPoint += 1;
								} else {
									searchStage = 4;
								}
							}

							if (searchStage == 3) {
								// An empty path leaves pointPointer and the facing unchanged, so
								// walking depends on the earlier pointAngle.
								if (searchRoute.Length > 0) {
									pointPointer.LookAt (searchRoute [searchPoint]);
									pointPointer.eulerAngles = new Vector3 (0, pointPointer.eulerAngles.y, 0);
									Quaternion moveTarget = Quaternion.LookRotation (searchRoute [searchPoint] - transform.position);
									moveTarget.x = 0;
									moveTarget.z = 0;
									transform.rotation = Quaternion.Slerp (transform.rotation, moveTarget, 6f * Time.deltaTime);
								}
								if (pointAngle < 10f) {
									speed = walkSpeed;
									controller.Move (moveDirection * speed * Time.deltaTime);
									GetComponent<Animation>().CrossFade("Walk",0.5f);
								}
							}
						}


						// ReturnToPatrol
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
							speed = walkSpeed;
							targetDistance = 10;
							searchStage = 0;
							startedSearch = false;

						}
					} else if (action == 6 && !GetComponent<Animation>().IsPlaying ("WakeUp") && !GetComponent<Animation>().IsPlaying ("Sheathe")) {
						if(!isSpecial){
							GetComponent<Animation>().CrossFade("Idle",0.3f);
						}else{
							wasPursuing = false;
							GetComponent<Animation>().CrossFade("Wait",0.3f);
						}
					}
				}

			} else if (!isConscious) {
				unconsciousTimer -= 1f * Time.deltaTime;
				if(unconsciousTimer <= 0){
					GetComponent<Animation>().CrossFade("WakeUp",0.5f);
					isConscious = true;

					if(isIdle){
						action = 6;
					}else{
						action = 1;
					}
					// On waking, stamina is reset to the current health.
					stamina = health;
					unconsciousTimer = 0;
					if(theIcon != null){
						Destroy(theIcon);
					}

				}else{
					if(theIcon == null){
						theIcon = Instantiate(Icon, transform.position, Quaternion.identity) as GameObject;
						iconRend = theIcon.GetComponentInChildren<Renderer>();
						iconRend.material.mainTexture = unconcscious;
					}else if(unconsciousTimer <= 10f){
						blinkTimer -= 1f * Time.deltaTime;
						if(blinkTimer <= 0 && iconRend.enabled == true){
							iconRend.enabled = false;
						}else if(blinkTimer <= -blinkSpeed && iconRend.enabled == false){
							iconRend.enabled = true;
							if(blinkSpeed > 0.2f){
								blinkSpeed -= 0.15f;
							}
							if(blinkSpeed < 0.2f){
								blinkSpeed = 0.2f;
							}
							blinkTimer = blinkSpeed;
						}
					}
					if(!GetComponent<Animation>().IsPlaying("KnockedOut")){
						GetComponent<Animation>().CrossFade("Unconscious",0.3f);
					}
					// The icon is re-placed every frame 1.75 units above the dog, so it follows
					// the body.
					theIcon.transform.position = transform.position + (Vector3.up * 1.75f);
				}
			}
		}
	}

	/// <summary>
	/// Turns the sword hitbox and the lantern into loose physics props with DroppedMaterial. The
	/// sword is reparented under the detached hitbox object so the two fall together, and
	/// EnemyMelee is removed so it no longer deals damage.
	/// </summary>
	public void DropStuff(){
		Sword.GetComponent<Renderer>().material = DroppedMaterial;
		Lantern.GetComponent<Renderer>().material = DroppedMaterial;

		melscr1.gameObject.GetComponent<Collider>().isTrigger = false;
		melscr1.gameObject.transform.parent = null;
		Sword.GetComponent<MeshCollider>().enabled = true;
		Sword.GetComponent<Rigidbody>().isKinematic = false;
		melscr1.gameObject.GetComponent<Rigidbody>().isKinematic = false;
		melscr1.gameObject.layer = 16;
		Sword.transform.parent = melscr1.gameObject.transform;
		Destroy (melscr1.gameObject.GetComponent<EnemyMelee>());

		

		Lantern.GetComponent<MeshCollider>().convex = true;
		Lantern.transform.parent = null;
		Lantern.GetComponent<Rigidbody>().isKinematic = false;
		Lantern.gameObject.layer = 16;
	}

	public void FinishDeath(){
		Destroy (gameObject);
	}

	/// <summary>
	/// Probes both sides: each probe point sits 1 unit left or right and faces the player, and is
	/// destroyed after 2 s. A side is open if no StepMask wall lies within 2, and, unless sight is
	/// already blocked, the side has line of sight to the player, with no other controller hit
	/// before this dog.
	/// </summary>
	void Step(){
		bool canStepRight = true;
		bool canStepLeft = true;
		
		GameObject holder = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		holder.transform.Translate(holder.transform.right * -1);
		holder.AddComponent<Destroy>();
		holder.GetComponent<Destroy>().timer = 2;
		holder.transform.LookAt(lowPlayer.position);
		
		GameObject holder2 = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		holder2.transform.Translate(holder2.transform.right);
		holder2.AddComponent<Destroy>();
		holder2.GetComponent<Destroy>().timer = 2;
		holder2.transform.LookAt(lowPlayer.position);
		
		RaycastHit hit;
		if(Physics.Raycast(sideCheck.position, transform.right, out hit, 2f, StepMask)){
			canStepRight = false;
		}else if(sightBlocked == false && Physics.Raycast(holder2.transform.position, holder2.transform.forward, out hit, 50f, StepLosMask)){
			if(hit.collider.gameObject == Player.gameObject){
				if(Physics.Raycast(holder2.transform.position, holder2.transform.forward, out hit, 50f, controllerMask)){
					if(hit.collider.gameObject == gameObject){
						canStepRight = true;
					}else{
						canStepRight = false;
					}
				}else{
					canStepRight = true;
				}
			}else{
				canStepRight = false;
			}
		}		
		
		RaycastHit hit2;
		if(Physics.Raycast(sideCheck.position, -transform.right, out hit2, 2f, StepMask)){
			canStepLeft = false;
		}else if(sightBlocked == false && Physics.Raycast(holder.transform.position, holder.transform.forward, out hit2, 50f, StepLosMask)){
			if(hit2.collider.gameObject == Player.gameObject){
				if(Physics.Raycast(holder.transform.position, holder.transform.forward, out hit2, 50f, controllerMask)){
					if(hit2.collider.gameObject == gameObject){
						canStepLeft = true;
					}else{
						canStepLeft = false;
					}
				}else{
					canStepLeft = true;
				}
			}else{
				canStepLeft = false;
			}
		}
		
		int dirToStep = 1;
		int randDir = UnityEngine.Random.Range(1, 3);
		if(randDir == 1){
			if(canStepRight == true){
				dirToStep = 1;
			}else if(canStepLeft){
				dirToStep = 2;
			}
		}else if(randDir == 2){
			if(canStepLeft == true){
				dirToStep = 2;
			}else if(canStepRight){
				dirToStep = 1;
			}
		}
		
		if(canStepLeft == false && canStepRight == false){
			dirToStep = 0;
		}
		
		// Values 1 to 3 out of 1 to 12 give a 1 in 4 chance of the long 5 to 7 s wait.
		int soundType = UnityEngine.Random.Range(1, 13);

		if(hasShield){
			// Integer Range excludes its upper bound, so a shielded dog waits 2, 3 or 4 s, and
			// Range(1, 2) below always returns 1.
			stepTimer = UnityEngine.Random.Range(2, 5);
		}else{
			stepTimer = UnityEngine.Random.Range(1, 2);
		}
		if(soundType <= 3){
			stepTimer = UnityEngine.Random.Range(5, 8);
		}
		stepSpeed = 1.8f;
		
	}

	public void DrawDagger(){
		Sword.SetActive (true);
		SwordBelt.SetActive (false);
	}

	public void SheatheDagger(){
		SwordBelt.SetActive (true);
		Sword.SetActive (false);
	}

	private void SetLatSpeed10(){
		// The sideways speed scales with dodgeSpeed, which EndDodgeMove zeroes.
		lateral = 0.4f * dodgeSpeed;
	}

	private void SetLatSpeed0(){
		lateral = 0;
	}

	/// <summary>
	/// Yaw-only turn. Using rate × deltaTime as the Slerp fraction makes the turn exponential: at
	/// 15 and 60 fps, each frame closes about a quarter of the remaining angle.
	/// </summary>
	private void TurnToPlayer(float turnRate){ //not for walking towards
		Quaternion targetLook = Quaternion.LookRotation(lowPlayer.position - transform.position);
		targetLook.x = 0;
		targetLook.z = 0;
		transform.rotation = Quaternion.Slerp(transform.rotation, targetLook,turnRate * Time.deltaTime);
	}

	/// <summary>
	/// Aims one unit to the side of the player along Pointer's right axis, so the approach curves
	/// to that side.
	/// </summary>
	private void TurnToPoint(float turnRate){
		Vector3 point = lowPlayer.position;
		if (swerveSide == 1) {
			point = lowPlayer.position + Pointer.right;
		} else if (swerveSide == 2) {
			point = lowPlayer.position - Pointer.right;
		}
		Quaternion targetLook = Quaternion.LookRotation(point - transform.position);
		targetLook.x = 0;
		targetLook.z = 0;
		transform.rotation = Quaternion.Slerp(transform.rotation, targetLook,turnRate * Time.deltaTime);
	}

	/// <summary>
	/// isLerp picks Lerp over Slerp; both keep only the yaw from the look rotation.
	/// </summary>
	private void TurnToNode(float turnRate, Vector3 pos, bool isLerp){
		Quaternion targetLook = Quaternion.LookRotation(pos - transform.position);
		targetLook.x = 0;
		targetLook.z = 0;
		if (isLerp) {
			transform.rotation = Quaternion.Lerp(transform.rotation, targetLook,turnRate * Time.deltaTime);
		
		} else {
			transform.rotation = Quaternion.Slerp(transform.rotation, targetLook,turnRate * Time.deltaTime);
		
		}
	}

	private void AddAnimEvent(float functionTime, string functionName, string animationName){
		AnimationEvent eventStart = new AnimationEvent();
        eventStart.functionName = functionName;
        eventStart.time = functionTime;
        GetComponent<Animation>().GetClip(animationName).AddEvent(eventStart);
	}

	/// <summary>
	/// Sweeps a 0.6-radius capsule 0.4 ahead. A locked door stops attack and search moves but lets
	/// a patrolling dog that has left its route continue while it faces its node; a door that is
	/// opening or already open clears dontMove. A non-door hit leaves dontMove as it was.
	/// </summary>
	void checkPath(){
		RaycastHit hit;
		if(Physics.CapsuleCast(PathCheck.position, PathCheck.position + Vector3.up * 0.8f, 0.6f, transform.forward, out hit, 0.4f, InTheWayMask)){
			//for doors
			if (hit.transform.gameObject.GetComponent<Door> () != null) {
				int doorCheck = OpenDoor (hit.transform.gameObject);
				if (doorCheck == 1) { //locked
                    if ((action == 1 || action == 4) && (pointAngle < 5 && HasLeftRoute == true)) {

                    } else if (action == 2 || action == 3 || action == 5) {
						dontMove = true;
					}
				} else if (doorCheck == 2 || doorCheck == 3) {
					dontMove = false;
				}
			}
		} else {
			dontMove = false;
		}
	}

	/// <summary>
	/// Checks the forward-right diagonal out to 2 against SwerveMask; true means clear.
	/// </summary>
	bool SwerveCheckRight(){
		RaycastHit hit;
		if(Physics.CapsuleCast(PathCheck.position, PathCheck.position + Vector3.up * 0.8f, 0.6f, transform.forward + (transform.right * 0.5f), out hit, 2, SwerveMask)){
			return false;
		}
		return true;
	}

	bool SwerveCheckLeft(){
		RaycastHit hit;
		if(Physics.CapsuleCast(PathCheck.position, PathCheck.position + Vector3.up * 0.8f, 0.6f, transform.forward - (transform.right * 0.5f), out hit, 2, SwerveMask)){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// True when a 2-unit sideways sweep finds nothing, which is what LeapR needs to dodge into.
	/// </summary>
	bool LeapCheckRight(){
		RaycastHit hit;
		if(Physics.CapsuleCast(PathCheck.position, PathCheck.position + Vector3.up * 0.8f, 0.6f, transform.right, out hit, 2, SwerveMask)){
			return false;
		}
		return true;
	}
	
	bool LeapCheckLeft(){
		RaycastHit hit;
		if(Physics.CapsuleCast(PathCheck.position, PathCheck.position + Vector3.up * 0.8f, 0.6f, transform.right * -1, out hit, 2, SwerveMask)){
			return false;
		}
		return true;
	}

	/// <summary>
	/// A bite deals 10 damage and sets justBit, which makes the next close-combat choice prefer a
	/// dodge.
	/// </summary>
	private void QuickBite(){
		GetComponent<Animation>().CrossFade("QuickBite",0.2f);
		justDodged = false;
		justBit = true;
		fightTurnSpeed = 15;
		leapSpeed = 0;
		lateral = 0;
		frontMove = 1;
		melscr1.damage = 10;
		MakeNoise(Head.position, true, false, 0.7f, pcscript.sounds[4], 0, 0, true);
	}
	
	/// <summary>
	/// Stops all motion at the start of the dodge; the SetLateral events in the clip then supply
	/// the sideways speed.
	/// </summary>
	private void LeapL(){
		GetComponent<Animation>().CrossFade("LeapL",0.2f);
		justDodged = true;
		justBit = false;
		fightTurnSpeed = 10;
		leapSpeed = 0;
		frontMove = 0;
		lateral = 0;
	}
	
	private void LeapR(){
		GetComponent<Animation>().CrossFade("LeapR",0.2f);
		justDodged = true;
		justBit = false;
		fightTurnSpeed = 10;
		leapSpeed = 0;
		frontMove = 0;
		lateral = 0;
	}

	/// <summary>
	/// True when InTheWayMask geometry lies within range directly below pos, along the dog's down
	/// axis.
	/// </summary>
	bool FallingCast(Transform pos, float range){
		RaycastHit hit;
		if(Physics.Raycast(pos.position, transform.up *-1, out hit, range, InTheWayMask)){
			return true;
		}else{
			return false;
		}
	}

	public void SetLeapSpeed8(){
		leapSpeed = 8;
	}
	
	/// <summary>
	/// Sets 19, not 18.
	/// </summary>
	public void SetLeapSpeed18(){
		leapSpeed = 19;
	}
	
	public void SetLeapSpeed0(){
		leapSpeed = 0;
	}
	
	public void SetLateral8R(){
		lateral = 8;
		leapSpeed = 1;
	}
	
	public void SetLateral8L(){
		lateral = -8;
		leapSpeed = 1;
	}
	
	public void SetLateral6R(){
		lateral = 6;
		leapSpeed = 1;
	}
	
	public void SetLateral6L(){
		lateral = -6;
		leapSpeed = 1;
	}
	
	public void SetLateral0(){
		lateral = 0;
		frontMove = 1;
	}

	public void SetLateral0Only(){
		lateral = 0;
	}

	public void SetFrontMove1(){
		frontMove = 1;
	}

	public void SetTurn0(){
		fightTurnSpeed = 0;
	}
	
	public void SetTurn2(){
		fightTurnSpeed = 2;
	}
	
	public void SetTurn6(){
		fightTurnSpeed = 6;
	}

	/// <summary>
	/// When a controller within 5 ahead faces more than 45 degrees away, or is a resting Guard or
	/// Warden, the dog tries to sidestep right. It needs no wall within 2 to the right and a clear
	/// 3 units ahead of a point 1 unit right; it then drifts at 0.5 on patrol or 1 in attack, and
	/// is marked dontMove otherwise.
	/// </summary>
	void checkForGuards(){
		RaycastHit hit;
		if (Physics.Raycast (sideCheck.position, sideCheck.forward, out hit, 5f, controllerMask)) {
			float angle = Quaternion.Angle(transform.rotation, hit.collider.gameObject.transform.rotation);
			bool restingGuard = false;
			if (hit.collider.gameObject.GetComponent<Guard> () != null && hit.collider.gameObject.GetComponent<Guard> ().action == 6) {
				restingGuard = true;
			}
			if (hit.collider.gameObject.GetComponent<Warden> () != null && hit.collider.gameObject.GetComponent<Warden> ().action == 6) {
				restingGuard = true;
			}
			if (angle > 45 || restingGuard) {

				bool doMove = true;

				GameObject holder2 = Instantiate(PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
				holder2.transform.Translate(holder2.transform.right);
				holder2.AddComponent<Destroy>();
				holder2.GetComponent<Destroy>().timer = 2;

				if (Physics.Raycast (sideCheck.position, transform.right, out hit, 2, StepMask)) {
					doMove = false;
				} else {

					if (Physics.Raycast (holder2.transform.position, holder2.transform.forward, out hit, 3, StepMask)) {
						doMove = false;
					} else {
						doMove = true;
					}
				}

				if (doMove) {
					dontMove = false;
					if (action == 1) {
						lateral = 0.5f;
						latTimer = 3;
					} else if (action == 2) {
						lateral = 1;
						latTimer = 2;
					}
				} else {
					dontMove = true;
				}
			}
		} else {
			dontMove = false;
		}
	}
	
	public void StopDamage(){
		melscr1.isPowered = false;
	}
	
	public void StartDamage(){
		melscr1.isPowered = true;
	}
	
	/// <summary>
	/// Returns 1 for inaccessible, locked or one-sided closed doors; 2 after calling Use on a
	/// closed or closing door; 3 when the door is already open or opening; and 4 when there is no
	/// Door.
	/// </summary>
	int OpenDoor(GameObject theDoor){
		if(theDoor.GetComponent<Door>() != null){
			Door doorscr = theDoor.GetComponent<Door>();
			if(doorscr.inaccessible || doorscr.isLocked || (doorscr.oneSide == true && doorscr.sideUnlocked == false)){ //locked
				return 1;
			}else if((doorscr.isOpen == false && doorscr.isOpening == false) || doorscr.isClosing == true){
				doorscr.Use();
				return 2;
			}else{
				return 3;
			}
		}else{
			return 4;
		}
	}
	
	public void HearSound(Vector3 spot, GameObject nav){
		soundHeard = false;
	}
	
	/// <summary>
	/// Alerts Guards and Wardens within radius, unless this dog is attacking, or is searching
	/// without isLooking. The reaction delay is set only for listeners not already alerted and
	/// depends on each listener's own distance: at 15, for example, it is 1.5 to 2.5 s. The
	/// position and the shared nav marker are always updated.
	/// </summary>
	void MakeSound(Transform place, float radius){
		Collider[] hitColliders = Physics.OverlapSphere (place.position, radius, controllerMask);
		GameObject tempPoint = Instantiate (navTemp, transform.position, Quaternion.identity) as GameObject;
		for (int i = 0; i < hitColliders.Length; i++){
			if(hitColliders[i].transform.root.gameObject.GetComponent<Guard>() != null){
				Guard heardScript = hitColliders[i].transform.root.gameObject.GetComponent<Guard>();
				if(action != 5 || (isLooking == true && action == 5)){
					if(action != 2 && action != 3 ){
						if(heardScript.soundHeard == false){
							if(heardScript.distance < 10){
								heardScript.soundReactTimer = UnityEngine.Random.Range(0.1f, 0.5f);
							}else if(heardScript.distance >= 10 && heardScript.distance < 20){
								heardScript.soundReactTimer = UnityEngine.Random.Range(1.5f, 2.5f);
							}else if(heardScript.distance >= 20 && heardScript.distance < 30){
								heardScript.soundReactTimer = UnityEngine.Random.Range(2.5f, 3.5f);
							}else if(heardScript.distance >= 30){
								heardScript.soundReactTimer = UnityEngine.Random.Range(3.5f, 6);
							}
						}
						heardScript.soundPos = place.position;
						heardScript.soundNav = tempPoint;
						heardScript.soundHeard = true;
					}
				}
			}else if(hitColliders[i].transform.root.gameObject.GetComponent<Warden>() != null){
				Warden heardScript = hitColliders[i].transform.root.gameObject.GetComponent<Warden>();
				if(action != 5 || (isLooking == true && action == 5)){
					if(action != 2 && action != 3 ){
						if(heardScript.soundHeard == false){
							if(heardScript.distance < 10){
								heardScript.soundReactTimer = UnityEngine.Random.Range(0.1f, 0.5f);
							}else if(heardScript.distance >= 10 && heardScript.distance < 20){
								heardScript.soundReactTimer = UnityEngine.Random.Range(1.5f, 2.5f);
							}else if(heardScript.distance >= 20 && heardScript.distance < 30){
								heardScript.soundReactTimer = UnityEngine.Random.Range(2.5f, 3.5f);
							}else if(heardScript.distance >= 30){
								heardScript.soundReactTimer = UnityEngine.Random.Range(3.5f, 6);
							}
						}
						heardScript.soundPos = place.position;
						heardScript.soundNav = tempPoint;
						heardScript.soundHeard = true;
					}
				}
			}
		}
	}
	
	public void NoticeAlert(){
		MakeSound (transform, 15);
	}
	
	/// <summary>
	/// Plays only when sound is on, with volume scaled by the player's setting. A nonzero minDist
	/// overrides the step ranges. Following sounds are parented to the dog with a 22 s timer, and
	/// the latest one is kept in DestroySoundOnDeath so Ragdoll can remove it.
	/// </summary>
	void MakeNoise(Vector3 spot, bool is3D, bool isStep, float vol, AudioClip theSound, float minDist,float maxDist, bool soundFollow){
		if (pcscript.SoundOn) {
			vol = vol * pcscript.soundvol;
			if (!is3D) {
				GameObject soundObj2 = Instantiate (Sound2D, spot, transform.rotation) as GameObject;
				soundObj2.GetComponent<AudioSource> ().clip = theSound;
				soundObj2.GetComponent<AudioSource> ().volume = vol;
				soundObj2.GetComponent<AudioSource> ().Play ();
			} else {
				GameObject soundObj3 = Instantiate (Sound3D, spot, transform.rotation) as GameObject;
				AudioSource soundObj3Source = soundObj3.GetComponent<AudioSource> ();
				soundObj3Source.clip = theSound;
				if (isStep) {
					soundObj3Source.minDistance = stepSoundMin;
					soundObj3Source.maxDistance = stepSoundMax;
				}
				if (minDist != 0) {
					soundObj3Source.minDistance = minDist;
					soundObj3Source.maxDistance = maxDist;
				}
				soundObj3Source.volume = vol;
				soundObj3Source.Play ();
				if (soundFollow) {
					soundObj3.transform.parent = gameObject.transform;
					soundObj3.GetComponent<Destroy> ().timer = 22;
				}
				// The sound source playing clips[5] is kept in laughing.
				if(theSound == clips[5]){
					laughing = soundObj3Source;
				}
				if (soundFollow) {
					soundObj3.transform.parent = gameObject.transform;
					soundObj3.GetComponent<Destroy> ().timer = 22;
					DestroySoundOnDeath = soundObj3;
				}
			}
		}
	}

	public void SetPZAZSpeedLow(){
		fightSpeed = 1;			
	}




	/// <summary>
	/// Only outside attack: picks a random swerve distance between a floor of 8 (or 6 when 7 to 12
	/// away) and the current distance, plus a random side. At 20 away, the distance lands between 8
	/// and 20.
	/// </summary>
	private void SetSwerve(){
		if (action != 2) {
			if (distance >= 12) {
				swerveDist = UnityEngine.Random.Range (8f, distance);
				isSwerving = false;
				swerveTime = 0;
				swerveSide = UnityEngine.Random.Range (1, 3);
			} else if (distance < 12 && distance > 7) {
				swerveDist = UnityEngine.Random.Range (6f, distance);
				isSwerving = false;
				swerveTime = 0;
				swerveSide = UnityEngine.Random.Range (1, 3);
			}
		}
	}

	/// <summary>
	/// Forces the attack state. A special dog gets a 1 s delay before its intro.
	/// </summary>
	public void GetTapped(){
		health -= 0.5f;
		startedSearch = false;
		action = 2;
		if(isSpecial){
			introDelay = 1;
		}
	}

	/// <summary>
	/// Starts the search spin at -180 degrees per second, at stage 1, so later RotSpeed events
	/// continue the sequence from there.
	/// </summary>
	public void StartRot(){
		searchRotSpeed = -180;
		searchRotStage = 1;
	}

	/// <summary>
	/// Each event moves to the next speed in the sequence -180, 0, 405, 0, 240, 0. Past stage 5 the
	/// speed stays as it is while the counter keeps rising.
	/// </summary>
	public void RotSpeed(){
		if (searchRotStage == 0) {
			searchRotSpeed = -180;
		} else if (searchRotStage == 1) {
			searchRotSpeed = 0;
		} else if (searchRotStage == 2) {
			searchRotSpeed = 405;
		} else if (searchRotStage == 3) {
			searchRotSpeed = 0;
		} else if (searchRotStage == 4) {
			searchRotSpeed = 240;
		} else if (searchRotStage == 5) {
			searchRotSpeed = 0;
		}

		searchRotStage += 1;
	}


	/// <summary>
	/// Steps through 308.5, 0, 216, 0 degrees per second for the EndOfRoute spin, and mirrors each
	/// value into searchRotSpeed.
	/// </summary>
	public void EndRouteTurnSpeed(){
		if (endRouteTurnStage == 0) {
			endRouteTurn = 308.5f;
		} else if (endRouteTurnStage == 1) {
			endRouteTurn = 0;
		} else if (endRouteTurnStage == 2) {
			endRouteTurn = 216f;
		} else if (endRouteTurnStage == 3) {
			endRouteTurn = 0;
		}

		searchRotSpeed = endRouteTurn;

		endRouteTurnStage += 1;
	}

	public void EndDodgeMove(){
		dodgeSpeed = 0;
	}


	void PlayWalk(){
		GetComponent<Animation>().CrossFade("Walk",1);
	}

	/// <summary>
	/// The 30 s searching-sound timer restarts only once the previous one has run out.
	/// </summary>
	void SearchAnim(){
		GetComponent<Animation>().Play("Searching");
		if (searchingSoundTimer <= 0) {
			searchingSoundTimer = 30;
		}
		isSearching = true;
	}

	/// <summary>
	/// Hits are ignored while unconscious, and stamina is kept during WakeUp. The health bar
	/// updates only while health is between 0 and max; at zero or below, the meter is destroyed and
	/// the body turns into a ragdoll.
	/// </summary>
	public void GetHit(float Damage, float staminaLoss, bool restartFlinch, Collider col, Vector3 hitPoint, Vector3 direction, float force, int flinchType){
		if (isConscious) {
			if (getHitSoundTimer <= 0) {
				getHitSoundTimer = 0.2f;
			} 
			health -= Damage;
			enscr.health = health;
			if (!GetComponent<Animation>().IsPlaying ("WakeUp")) {
				stamina -= staminaLoss;
			}
			if (health > 0 && health < maxHealth) {
				SetHealthMeter ();
			}
			if(action != 2 && shotCooldown < 0.5f){
				shotCooldown = 0.5f;
			}

			startedSearch = false;
			if (action != 2) {
				turnAroundDelay = 0.4f;
			}
			seenPlayerTime = 0;
	
			if (health <= 0) {
				if (HealthMeter != null) {
					Destroy (HealthMeter);
				}
				Ragdoll (col, hitPoint, direction, force);
			} 
		}
	}
	
	//make ragdoll body
	public void Ragdoll(Collider col, Vector3 hitPoint, Vector3 direction, float force){
		if (Emote != null) {
			Destroy (Emote);
		}

		Rigidbody[] rbodies = transform.GetComponentsInChildren<Rigidbody>();
		
		
		foreach (Rigidbody rbs in rbodies) {
			
			rbs.isKinematic = false;
			rbs.gameObject.layer = 22;
		}

		if (PlayerCollider != null) {
			Destroy (PlayerCollider);
		}

		if (DestroySoundOnDeath != null) {
			Destroy (DestroySoundOnDeath);
		}

		//Key?
		if (hasKey != -1) {
			// Drops a key pickup 0.6 units up, carrying hasKey as its power; hasKey is reset so
			// the key cannot drop twice.
			GameObject keySpawn = Instantiate(SpawnKey, transform.position, transform.rotation) as GameObject;
			keySpawn.transform.Translate (keySpawn.transform.up * 0.6f);
			keySpawn.gameObject.GetComponent<Pickup> ().power = hasKey;
			Destroy (Key);
			hasKey = -1;
		}
		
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
		HeadCol.parent = Spine2;
		Head.parent = HeadCol;
		
		ArmL1Col.parent = Spine2;
		ArmL1.parent = ArmL1Col;
		ArmL2Col.parent = ArmL1;
		ArmL2.parent = ArmL2Col;
		HandLCol.parent = ArmL2;
		HandL.parent = HandLCol;
		
		ArmR1Col.parent = Spine2;
		ArmR1.parent = ArmR1Col;
		ArmR2Col.parent = ArmR1;
		ArmR2.parent = ArmR2Col;
		HandRCol.parent = ArmR2;
		HandR.parent = HandRCol;

		// A hit collider that has a rigidbody is pushed at the hit point with force × 50. Without
		// a collider, the pelvis gets force × 100; a collider with no rigidbody gets no push.
		if (col != null) {
			if(col.GetComponent<Rigidbody>() != null){
				col.GetComponent<Rigidbody>().AddForceAtPosition(direction * (force * 50), hitPoint);
			}
		} else {
			PelvisCol.GetComponent<Rigidbody>().AddForce(direction * (force * 100));
		}

		PelvisCol.gameObject.AddComponent<Destroy> ();
		PelvisCol.gameObject.GetComponent<Destroy> ().timer = 10;
		
		Destroy(gameObject.GetComponent<CharacterController>());
		Destroy(gameObject.GetComponent<Animation>());
		
		// The remains continue as OutGuard, with a 90 s timer, the dog's icons and sound settings,
		// and a zero-health Enemy marker.
		OutGuard outscr = PelvisCol.gameObject.AddComponent<OutGuard>();
		Enemy newEnemyScr = PelvisCol.gameObject.AddComponent<Enemy>();
		newEnemyScr.health = 0;
		outscr.health = health;
		outscr.stamina = stamina;
		outscr.timer = 90;
		outscr.dead = dead;
		outscr.unconcscious = unconcscious;
		outscr.Icon = Icon;
		outscr.VentMask = VentMask;
		outscr.Sound = Sound2D;
		outscr.clips = new AudioClip[1];
		outscr.clips[0] = clips[0];
		outscr.DroppedMaterial = DroppedMaterial;
		if (health <= 0){
			outscr.isDead = true;
		}
		//end enemy-specific stuff
		
		pcscript.SpawnScorePopup(enscr.ScoreValue, transform, false);
		pcscript.Score += enscr.ScoreValue;
		AddDeathShaderAnim ();
		
		// Removing this script last ends Update for the corpse; the rest of this method still runs
		// to its end.
		Destroy(gameObject.GetComponent<Enemy>());
		Destroy(gameObject.GetComponent<Dog>());
	}
	
	void AddDeathShaderAnim(){
		for (int i = 0; i < MeshRends.Length; i++) {
			if(MeshRends[i] != null){
				MeshRends[i].gameObject.AddComponent<DeadMaterialAnimator>();
			}
		}
	}

	/// <summary>
	/// The first hit moves the meter under the player's canvas. chipDelay restarts only when the
	/// chip bar is not already draining, so a quick string of hits drains it once. Health 60 of 100
	/// gives a main width of 0.6.
	/// </summary>
	void SetHealthMeter(){
		if (HealthMeter.activeSelf == false) {
			HealthMeter.SetActive (true);
			HealthMeter.transform.parent = pcscript.DDOSCanvas.transform;
		}
		if (HealthMain.localScale.x == chipHealth) {
			chipDelay = 0.25f;
		}
		float healthBar = health / maxHealth;
		
		HealthMain.localScale = new Vector3 (healthBar, HealthMain.localScale.y, HealthMain.localScale.z);
	}

	/// <summary>
	/// Moves the agent to the dog, computes a path to routeTarget, copies its corners into
	/// searchRoute starting at index 0, and deactivates the agent. When no path is found the corner
	/// array can be empty, which stage 3 checks for.
	/// </summary>
	void MakePath(Vector3 routeTarget){
		agent.gameObject.SetActive (true);
		agent.transform.position = transform.position;
		NavMeshPath path = agent.path;
		agent.CalculatePath (routeTarget, path);
		int arcLength = path.corners.Length;
		Vector3[] tempArray = new Vector3[arcLength];
		for (int i = 0; i < arcLength; i++) {
			tempArray [i] = path.corners [i];
		}
		searchRoute = tempArray;
		searchPoint = 0;
		agent.gameObject.SetActive (false);
	}
}
