/*
 * Runs a sword-and-lantern enemy as a per-frame state machine keyed by the integer action: 1 walks
 * a patrol route, 2 chases and melees the player, 5 runs along a navmesh search path and then
 * turns in place, and 6 stands still. Every 0.05–0.1 s a thin capsule cast from CoverCheck toward
 * the player decides whether the player is visible. On lower difficulties a sighting fills the
 * DetectDelay meter shown on DetectCanvas before pursuit starts; otherwise pursuit starts at once.
 * Sounds reach the warden through its Enemy component or another enemy's MakeSound, wait
 * soundReactTimer, and then HearSound builds searchRoute through MakePath. Start adds StopDamage
 * as an event on the Thrust, Chop and Sweep clips, and several public methods here only set speeds
 * or flags for the attack and search animations.
 */
using UnityEngine;
using UnityEngine.UI;

public class Warden : MonoBehaviour {

	/// <summary>
	/// Rebuilt each frame in Update from the local forward axis plus the sideways lateral offset,
	/// turned into world space; every forward or backward move multiplies it by a speed.
	/// </summary>
	Vector3 moveDirection = Vector3.zero;

	Vector3 moveDirection2 = Vector3.zero;
	/// <summary>
	/// Ten units down in local space, applied on every live frame as a constant downward move that
	/// keeps the CharacterController pressed to the ground.
	/// </summary>
	Vector3 moveDirection3 = Vector3.zero;

	public Transform Bip01;
	public Transform Pelvis;
	public Transform Head;
	public Transform CoverCheck;
	public Transform lowCoverCheck;
	/// <summary>
	/// Countdown to the next sight cast; after each check it is reset to a random 0.05–0.1 s, so
	/// sight is sampled several times a second rather than every frame.
	/// </summary>
	private float coverCheckTimer=1;

	public LayerMask coverAndPlayerMask;
	public LayerMask controllerMask;

	public LayerMask StepMask;
	public LayerMask StepLosMask;

	public LayerMask InTheWayMask;

	public Transform sideCheck;

	private bool isPlayerInCover = false;

	/// <summary>
	/// State selector read all through Update: 1 follows route, 2 pursues and attacks, 5 follows
	/// searchRoute and then searches in place, 6 stands; 3 makes targetDistance measure to
	/// NPTarget, and 4 is tested in checkPath and HearSound.
	/// </summary>
	public int action = 1;

	/// <summary>
	/// Set by LowObstacleCheck when the low cast toward the player's crouch node hits something
	/// within 4 units; while set, pursuit plays Blocked instead of Run, forward movement stops and
	/// lantern throws start from 3 units away instead of 10.
	/// </summary>
	public bool isLowBlocked = false;
	public bool isTough = false;

	public Transform PathCheck;

	//dynamic objects with waypoints
	public Transform Player;
	private PC1 pcscript;
	public Transform lowPlayer;
	public Transform highPlayer;

	//aiming
	private float aimAngle;
	public float PCAngle;
	public float PCAngle2;
	public float PCAngleVert;
	public float pointAngle;
	public float pointAngle2;
	public Transform Pointer;
	public Transform PointerVertical;
	public Transform Pointer2;
	public Transform pointPointer;
	public Transform pointPointer2;

	//settings
	public float[] GuardPostTime;

	public float speed = 5f;
	public float walkSpeed = 1;
	public float maxSpeed = 5;
	public float distance;
	/// <summary>
	/// Seconds left to wait at the route point just reached; while above zero the route branch
	/// stops moving and only counts it down.
	/// </summary>
	private float postTimer;
	private bool isEndOfRoute = false;
	public int weapon = 1;
	public float health = 400;
	public float maxHealth = 400;
	public float stamina= 100;
	public string EnemyName = "GRAVE WARDEN";
	/// <summary>
	/// Horizontal distance to the current route or search point, recomputed near the top of Update
	/// only when route is non-empty; the 5 and 10 assigned on state changes are what is left when
	/// it is not recomputed.
	/// </summary>
	public float targetDistance=5f;

	private float turnDamp;

	//routes
	public Transform[] route;
	/// <summary>
	/// Corner points of the last navmesh path built by MakePath; searchPoint indexes it, and an
	/// empty array makes callers search in place instead of walking.
	/// </summary>
	public Vector3[] searchRoute;
	public int currentPoint = 0;
	public int searchPoint = 0;
	private float seenPlayerTime=0f;
	public Transform pointing;
	private Vector3 direction;
	public Transform Body;
	public GameObject projectile;
	public GameObject MuzzleFlash;
	public Transform fireNode;

	/// <summary>
	/// 1 walks route in index order and 2 walks it backwards; a non-circular route flips between
	/// them at each end.
	/// </summary>
	public int routeDir = 1;
	public bool setRoute = true;
	private int routeLength;

	public bool circularRoute;

	private float searchTimer = 5;

	private float shotCooldown = 0.5f;
	public float coolDown = 1f;

	/// <summary>
	/// Read and written only by LowObstacleCheck, which forces it back to 1 when a low obstacle is
	/// found.
	/// </summary>
	private int fightStyle = 1;
	private float fightStyleTimer;

	private float stepTimer = 1.3f;
	private float stepSpeed = 4;

	public Transform NPTarget;

	private float dieTimer;
	private bool flinching = false;
	private bool staggering = false;

	/// <summary>
	/// True while searching in place; HearSound and MakeSound accept new sounds during a search
	/// only while this is set.
	/// </summary>
	private bool isLooking = true;

	//sound hearing
	public bool soundHeard;
	public Vector3 soundPos;
	/// <summary>
	/// Counted down in Update while soundHeard is set, and HearSound runs once it reaches zero;
	/// MakeSound on another enemy sets it from this warden's distance to the player.
	/// </summary>
	public float soundReactTimer = 1;
	public GameObject soundNav;

	public CharacterController controller;

	public GameObject selfPrefab;

	public Texture2D dead;
	public Texture2D unconcscious;

	private float stepSoundMin = 1;
	private float stepSoundMax = 6;

	private float getHitSoundTimer = 0.2f;

	public GameObject Icon;

	private bool dontMove;

	private int failedReroutes=0;

	public GameObject navTemp;

	public LayerMask EnemyMask;

	public Transform Caster;

	public GameObject PointHolder;

	private int nextStyle=0;

	private bool sightBlocked;

	private float lateral;
	private float latTimer=0;

	public Transform HeadForward;

	private float searchRotSpeed = 0f;
	/// <summary>
	/// Index into the RotSpeed table, advanced by one on each call; StartRot sets it to 1.
	/// </summary>
	private int searchRotStage=0;

	private bool isSearching=false;
	private bool startedSearch;

	/// <summary>
	/// Search phase: 1 runs along searchRoute, 2 turns in place while EndOfRoute plays, 0 after
	/// returning to patrol; a stuck warden with this at 3 goes straight to action 6.
	/// </summary>
	public int searchStage=0;

	private bool angleWide;

	private Enemy enscr;

	private int timesHit;

	private float staggerSpeed;
	public Transform StaggerHold;

	private float turnAroundDelay=0;

	public bool HasLeftRoute=false;

	public GameObject Sound2D;
	public GameObject Sound3D;

	public AudioClip[] clips;

	public LayerMask VentMask;

	public float helmetHealth = 20;

	private float searchingSoundTimer=0;

	private float stepSoundDelay;

	private float checkIfMovingTimer = 3;

	public Transform VertDir;

	public bool hasShield=false;
	public bool isHelmeted = false;

	public GameObject shield;

	public bool isPhantom=false;

	public bool isKnockoutTutorial = false;

	/// <summary>
	/// Lives on a separately instantiated NavPrefab object that stays inactive except during
	/// MakePath, where it is used only to calculate paths.
	/// </summary>
	public NavMeshAgent agent;
	public GameObject NavPrefab;

	public GameObject StartHold;

	/// <summary>
	/// Position sample for the stuck check in action 5; Vector3.zero means no sample has been taken
	/// yet.
	/// </summary>
	private Vector3 lastSpot;
	private int timesDistChecked=0;

	private float endRouteTurn=0;
	private int endRouteTurnStage=0;

	//melee attacks
	private bool bashTime;
	private float leapSpeed;

	public EnemyMelee melscr1;

	/// <summary>
	/// Queued combo follow-up: 1 is Chop after Thrust, 2 is Thrust or Sweep after Chop, 3 is Chop
	/// after Sweep, 0 is none; StopNoTurn clears it, and so does the player moving beyond 5 units.
	/// </summary>
	private int nextAttack=0;

	private bool notTurning=false;

	public GameObject lanternAttack;
	public Transform lanternSpawn;
	/// <summary>
	/// Countdown before the next Lantern animation in pursuit; set randomly on discovery and by
	/// FireLantern after each throw.
	/// </summary>
	private float lanternDelay = 1f;

	public GameObject Sword;
	public Transform SwordBone;

	public GameObject Lantern;

	/// <summary>
	/// Set by StopDamage when a swing's damage window ends, and cleared by StopNoTurn and on
	/// entering pursuit; while set, the warden doesn't advance toward the player.
	/// </summary>
	private bool stopMove = false;

	public Material DroppedMaterial;

	public bool isSpecial;

	private float introDelay;
	private bool wasPursuing;

	/// <summary>
	/// Source of the last clips[5] sound played; Unity reports a destroyed object as null, so once
	/// that sound object's Destroy timer removes it the laugh can be played again.
	/// </summary>
	private AudioSource laughing;

	private float lowCheckTimer;

	//effects
	public GameObject TeleportEffect;
	public GameObject SpawnedTeleportEffect1;
	public GameObject SpawnedTeleportEffect2;

	public bool willPoint=false;
	private bool hasPointedAtPlayer = false;

	private Transform PlayerCrouchNode;

	public Door doorToLock;

	private float checkForPathDelay;

	public bool isChasingAroundTable;

	private float fightTurnSpeed = 70f;

	private float investigateCheckTimer = 0.2f;

	private bool hasAwardedKill;

	/// <summary>
	/// Rate per second at which DetectDelay rises while the player is in view, or falls while not.
	/// </summary>
	private float detectSpeed = 1;

	public GameObject PlayerCollider;

	private bool inView=false;
	/// <summary>
	/// Detection meter from 0 to 1, mirrored into RingMeter.fillAmount; reaching 1 switches the
	/// warden to pursuit.
	/// </summary>
	private float DetectDelay;
	private float clearCanvasDelay;
	public GameObject DetectCanvas;
	public GameObject Exclamation;
	public GameObject RingIcon;
	public Image RingMeter;

	/// <summary>
	/// Replacement values used on easy difficulty: health and tough health in Start, lantern damage
	/// in FireLantern, melee damage in StartDamage.
	/// </summary>
	private float EasyHealth = 200;
	private float EasyDamage = 15;
	private float EasyMelee = 20;
	private float EasyTough=300;

	/// <summary>
	/// 0 at start, 1 once the meter has partly filled and then drained, 2 once the warden has been
	/// in any state other than 1 or 6; the level scales detectSpeed by 1.25 or 1.5.
	/// </summary>
	private int AlertLevel;

	void Start () {
		// Layer 1 clips take priority over layer-0 clips such as Float and FloatSlow, which Update
		// crossfades on every live frame.
		GetComponent<Animation>()["Wait"].layer=1;

		GetComponent<Animation>()["Introduce"].layer=1;

		GetComponent<Animation>()["Die"].layer=1;
		GetComponent<Animation>()["Discover"].layer=1;

		GetComponent<Animation>()["Run"].layer=1;
		GetComponent<Animation>()["Walk"].layer=1;
		GetComponent<Animation>()["Thrust"].layer=1;
		GetComponent<Animation>()["Chop"].layer=1;
		GetComponent<Animation>()["Sweep"].layer=1;
		GetComponent<Animation>()["Lantern"].layer=1;

		GetComponent<Animation>()["EndOfRoute"].layer=1;
		GetComponent<Animation>()["LostHim"].layer=1;

		// On easy, an unhurt warden gets the easy health, and damaged health above the new maximum
		// is clamped. Example: 400/400, not tough, becomes 200/200; if tough, it becomes 300/300.
		if(PlayerPrefs.GetInt("SetDifficulty")==1){
			int gameDifficulty = PlayerPrefs.GetInt("GameDifficulty");
			if(gameDifficulty==1){
				if(!isTough){
					if(health==maxHealth){
						health = EasyHealth;
					}
					maxHealth = EasyHealth;
					if(health>maxHealth){
						health = EasyHealth;
					}
				}
				else{
					if(health==maxHealth){
						health = EasyTough;
					}
					maxHealth = EasyTough;
					if(health>maxHealth){
						health = EasyTough;
					}
				}
			}
		}

		// Needs a scene object named Player with child nodes LookNode2, LookNode1 and
		// PlayerNodeLow, which the sight and low-obstacle casts aim at.
		Player = GameObject.Find ("Player").transform;
		lowPlayer = Player.FindChild ("LookNode2");
		highPlayer = Player.Find ("LookNode1");
		pcscript = Player.GetComponent<PC1> ();
		controller = GetComponent <CharacterController>();
		enscr = GetComponent <Enemy>();

		// The low sight origin is a PointHolder copy placed at CoverCheck, moved 1.9 units down
		// and parented so it follows the warden.
		GameObject pointObj = Instantiate (PointHolder, CoverCheck.position, CoverCheck.rotation) as GameObject;
		lowCoverCheck = pointObj.transform;
		lowCoverCheck.Translate(0,-1.9f,0f);
		lowCoverCheck.parent = gameObject.transform;

		PlayerCrouchNode = Player.FindChild ("PlayerNodeLow");

		// Each event fires StopDamage partway through its swing, which ends the sword's damage
		// window and stops the chase movement until StopNoTurn.
		AnimationEvent evt = new AnimationEvent();
		evt.functionName = "StopDamage";
		evt.time = 0.8333f;
		GetComponent<Animation> ().GetClip ("Thrust").AddEvent(evt);

		AnimationEvent evt2 = new AnimationEvent();
		evt2.functionName = "StopDamage";
		evt2.time = 1.1250f;
		GetComponent<Animation> ().GetClip ("Chop").AddEvent(evt2);

		AnimationEvent evt3 = new AnimationEvent();
		evt3.functionName = "StopDamage";
		evt3.time = 0.9583f;
		GetComponent<Animation> ().GetClip ("Sweep").AddEvent(evt3);

		//path
		GameObject navObject = (GameObject)Instantiate(NavPrefab, transform.position, transform.rotation);
		agent = navObject.GetComponent<NavMeshAgent>();

		// The agent is kept inactive so it never steers anything; MakePath switches it on only
		// while calculating a path.
		agent.gameObject.SetActive(false);

		// A standing warden with no route gets a one-node route at its spawn point, so later code
		// that reads route[0] and route.Length has a position to return to.
		if(route.Length==0 && action==6){
			Transform[] newRoute = new Transform[1];
			GameObject newNode = Instantiate(StartHold, transform.position, transform.rotation) as GameObject;
			newRoute[0] = newNode.transform;
			route = newRoute;
		}

		// Ensures GuardPostTime[prevPoint] can be indexed for every route point; the replacement
		// array is all zeros, so every point then has no wait.
		if (route.Length > GuardPostTime.Length) {
			GuardPostTime = new float[route.Length];
		}

		// Each child renderer without a RenderSet gets one with RenderLayer 1; renderers that
		// already have one keep theirs.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++) {
			if (renderers[i].gameObject.GetComponent<RenderSet>() == null){
				renderers[i].gameObject.AddComponent<RenderSet>();
				renderers[i].gameObject.GetComponent<RenderSet>().RenderLayer=1;
			}
		}
	}

	void Update () {
		// The lateral offset comes from checkForGuards and is cleared when latTimer runs out, so
		// forward moves drift sideways around another guard.
		moveDirection = new Vector3 (lateral, 0, 1);
		moveDirection = transform.TransformDirection(moveDirection);

		moveDirection2 = new Vector3 (1, 0, 0);
		moveDirection2 = transform.TransformDirection(moveDirection2);

		moveDirection3 = new Vector3 (0, -10, 0);
		moveDirection3 = transform.TransformDirection(moveDirection3);

		// Distance is measured in the horizontal plane only, so a player directly above counts as
		// close; the sight rules add their own height limits.
		if (Player != null) {
			Vector3 flatPlayerPos = new Vector3(Player.position.x,transform.position.y,Player.position.z);
			distance = Vector3.Distance(flatPlayerPos, transform.position);
		}

		// In action 5, once searchPoint has passed the end of searchRoute, targetDistance keeps
		// its previous value.
		if (route.Length > 0) {
			if(action!=3){
				Vector3 routeTarget=new Vector3(0,0,0);
				if(action!=5){
					routeTarget = new Vector3(route [currentPoint].position.x, transform.position.y, route [currentPoint].position.z);
				}else{
					if(searchPoint<searchRoute.Length){
						routeTarget = new Vector3(searchRoute [searchPoint].x, transform.position.y, searchRoute [searchPoint].z);
					}
				}
				if(searchPoint<searchRoute.Length || action!=5){
					targetDistance = Vector3.Distance(routeTarget, transform.position);
				}
			}
			else{
				// Action 3 reads NPTarget, so that transform must be set before the warden enters
				// that state.
				Vector3 routeTarget = new Vector3(NPTarget.position.x, transform.position.y, NPTarget.position.z);
				targetDistance = Vector3.Distance(routeTarget, transform.position);
			}
		}
		// The sight rules below treat this angle as in front under 80°, at the edge from 80° to
		// 100° and unseen above; melee also needs it under 90°.
		PCAngle = Quaternion.Angle (Pointer.transform.rotation, HeadForward.rotation);

		PCAngle2 = Quaternion.Angle (Pointer2.transform.rotation, HeadForward.rotation);

		pointAngle = Quaternion.Angle (pointPointer.transform.rotation, transform.rotation);
		pointAngle2 = Quaternion.Angle (pointPointer2.transform.rotation, transform.rotation);

		// Shares the angle and distance with the Enemy component on the same object.
		enscr.PCAngle = PCAngle;
		enscr.distance = distance;

		// A new sound flagged by the Enemy component is taken over here and its flag cleared; on
		// other frames this warden's soundHeard is copied back to it.
		if(enscr.newSound){
			soundHeard=true;
			enscr.newSound=false;
		}
		else{
			enscr.soundHeard = soundHeard;
		}

		// All behaviour halts while the game is paused or once health reaches zero.
		if(Time.timeScale!=0 && health >0){
			controller.Move(moveDirection3 * Time.deltaTime);

			// Stamina regains 3 per second on patrol and 0.5 per second in other states except
			// pursuit; the check happens before the add, so it can end slightly above 100.
			if(stamina<100){
				if(action==1)
				{
					stamina+=3*Time.deltaTime;
				}
				else if(action !=2)
				{
					stamina+=0.5f*Time.deltaTime;
				}
			}

			// During pursuit the laugh is restarted as soon as the previous laugh object is gone.
			if(action==2 && laughing==null){
				MakeNoise(Head.position,true,false,0.6f,clips[5],12f,30f,true,22f);
			}

			// FloatSlow mixes onto Bip01 while walking, and Float otherwise except when standing,
			// or during Introduce and its delay.
			if(GetComponent<Animation>().IsPlaying("Walk") && !isSpecial){
				GetComponent<Animation>()["FloatSlow"].AddMixingTransform(Bip01, false);
				GetComponent<Animation>().CrossFade("FloatSlow",1);
			}
			else if(action!=6)
			{
				if(!GetComponent<Animation> ().IsPlaying("Introduce") && introDelay<=0){
					GetComponent<Animation>()["Float"].AddMixingTransform(Bip01, false);
					GetComponent<Animation>().CrossFade("Float",1);
				}
			}

			if(lateral!=0){
				latTimer-=1*Time.deltaTime;
				if(latTimer<=0){
					lateral=0;
					latTimer=0;
				}
			}

			if(checkForPathDelay>0){
				checkForPathDelay-=1*Time.deltaTime;
			}

			if(getHitSoundTimer>0){
				getHitSoundTimer-=1*Time.deltaTime;
			}

			if(searchingSoundTimer>0){
				searchingSoundTimer-=1*Time.deltaTime;
			}

			// isSearching follows the EndOfRoute clip, so searchStage 2 ends on the first frame
			// that clip is no longer playing.
			if(GetComponent<Animation>().IsPlaying("EndOfRoute")){
				isSearching=true;
			}else{
				isSearching=false;
			}

			// A heard sound acts only after soundReactTimer runs out, giving the reaction delay
			// chosen by MakeSound.
			if(soundHeard){
				soundReactTimer-=1*Time.deltaTime;
				if(soundReactTimer<=0){
					HearSound(soundPos, soundNav);
				}
			}

			if(action!=2){
				bashTime=false;
			}

			if(action!=1 && action!=6){
				HasLeftRoute=true;
			}

			coverCheckTimer-=1*Time.deltaTime;
			if(coverCheckTimer<=0 && !staggering){
				CoverCheck.LookAt (lowPlayer);

				// The cast length grows with distance so it can reach the player. Example: a
				// player 120 units away falls in the 40–150 band and gets a 200-unit cast.
				float rayLen=100;
				if(distance<40f){
					rayLen=100;
				}
				else if(distance>=40 && distance<150){
					rayLen=200;
				}
				else if(distance>=150 && distance<400){
					rayLen=400;
				}
				else if(distance>=400 && distance<800){
					rayLen=900;
				}
				else if(distance>=800){
					rayLen=1500;
				}

				RaycastHit playerCollider;
				// The first hit on the cover-and-player mask decides visibility: the player's root
				// means a clear line, anything else means cover.
				if(Physics.CapsuleCast(CoverCheck.position + Vector3.up * 0.1f, CoverCheck.position - Vector3.up * 0.1f, 0.1f, CoverCheck.forward , out playerCollider, rayLen ,coverAndPlayerMask)){

					if(playerCollider.transform.root.gameObject.name=="Player"){

						bool NotHidden=true;

						bool shouldDetect=false;

						// At the edge of view, distVal falls from 1 at 0 units to 0 at 20, and
						// angleVal from 1 at 80° to 0 at 100°, multiplied by 1.5 if the player
						// moves or jumps at speed 5. Example: 10 units at 90° gives 0.5 + 0.5 = 1,
						// which is detected. A player more than 4 units higher is never detected
						// here.
						if(PCAngle<100 && PCAngle >=80){
							float distVal=1f;
							if(distance<20){
								distVal = 1f - (distance/20);
							}else{
								distVal=0f;
							}

							float angleVal=1;
							if(PCAngle<100){
								angleVal=1-((PCAngle-80)/20);
							}else{
								distVal=0f;
							}

							if(pcscript.speed==5){
								if(pcscript.moving || pcscript.jumping){
									angleVal*=1.5f;
								}
							}

							if(distVal+angleVal>=1){
								shouldDetect=true;
							}
							else{
								shouldDetect=false;
							}

							if(pcscript.transform.position.y - transform.position.y > 4){
								shouldDetect=false;
							}
						}

						// A seen player still counts as hidden when high enough above: more than
						// 3.5 up within 5 units, more than 4.5 up at 5–8, more than 5.5 up beyond
						// 8. A player within 8 units moving or jumping at speed 5 is exempt from
						// this.
						if(PCAngle<80 || shouldDetect){
							NotHidden=true;
							float heightDif=pcscript.transform.position.y - transform.position.y;
							if(distance<8 && pcscript.speed==5 && (pcscript.moving || pcscript.jumping)){
							}else{
								if(distance<=5 && heightDif>3.5f){
									NotHidden=false;
								}
								else if(distance>5 && distance <= 8 && heightDif>4.5f){
									NotHidden=false;
								}
								else if (distance>8 && heightDif>5.5f){
									NotHidden=false;
								}
							}
						}
						else{
							// Outside the view angle, only a player within 8 units moving or
							// jumping at speed 5 is noticed.
							if(distance<8 && pcscript.speed==5){
								if(pcscript.moving || pcscript.jumping){
									NotHidden=true;
								}
								else{
									NotHidden=false;
								}
							}
							else{
								NotHidden=false;
							}
						}

						if(NotHidden){
							// On difficulty 2 or below, a patrolling or standing warden only fills
							// the meter here; any other difficulty or state takes the
							// immediate-discovery branch below.
							if((action==1 || action==6) && pcscript.GameDifficulty<=2){

								DetectCanvas.SetActive(true);
								RingIcon.SetActive(true);
								RingMeter.fillAmount = DetectDelay;
								Exclamation.SetActive(false);

								inView=true;

								//Detection Bar
								if(distance<8 && pcscript.speed==5 && (pcscript.moving || pcscript.jumping)){
									detectSpeed=2;
								}
								else if(PCAngle>80 && distance>30){
									detectSpeed = 0.5f;
								}
								else if(PCAngle>80){
									detectSpeed = 0.75f;
								}
								else if(PCAngle>40 && distance>20){
									if(pcscript.speed==5){
										if(pcscript.moving || pcscript.jumping){
											detectSpeed = 1.5f;
										}
										else 
										{
											detectSpeed = 1;
										}
									}
									else 
									{
										detectSpeed=1;	
									}
								}
								else if(PCAngle>40 && distance<=20){
									detectSpeed = 1.5f;
								}
								else if(PCAngle<=40 && distance>20){
									if(pcscript.speed==5){
										if(pcscript.moving || pcscript.jumping){
											detectSpeed = 2f;
										}
										else
										{
											detectSpeed = 1.75f;
										}
									}
									else
									{
										detectSpeed=1.75f;
									}
								}
								else if(PCAngle<=40 && distance<=20){
									detectSpeed = 2;
								}

								if(AlertLevel==1){
									detectSpeed*=1.25f;
								}
								else if(AlertLevel==2){
									detectSpeed*=1.5f;
								}

								if(pcscript.GameDifficulty==1){
									detectSpeed*=0.25f;
								}
							}
							else{
								// Immediate discovery; on higher difficulties only the exclamation
								// icon shows, for 3 seconds.
								if(action==1 || action==6){
									if(pcscript.GameDifficulty>2){
										DetectCanvas.SetActive(true);
										RingIcon.SetActive(false);
										Exclamation.SetActive(true);
										clearCanvasDelay = 3;
									}
								}

								// Discover plays only when the warden isn't already chasing or
								// searching; special wardens wait 1 s for Introduce instead.
								if(action!=2 && action!=3 && action!=5){
									if(!isSpecial){
										GetComponent<Animation>()["Discover"].AddMixingTransform(Pelvis, true);
										GetComponent<Animation>().CrossFade("Discover",0.1f);
									}else{
										introDelay=1f;
									}
									lanternDelay = Random.Range(0.15f,1.5f);
								}
								seenPlayerTime=0;
								isPlayerInCover=false;
								if(action!=2 && shotCooldown<0.5){
									shotCooldown=0.5f;
								}

								if(action==1 || action==5 || action ==6){
									if(laughing==null){
										MakeNoise(Head.position,true,false,0.6f,clips[5],12f,30f,true,22f);
									}
								}

								if(action==1 || action==6){
									pcscript.Detections+=1;
								}

								if(doorToLock != null){
									doorToLock.Lock();
								}

								// While searching around a table, the low check runs first so
								// isLowBlocked is current before the pursuit decision below.
								if(action==5){
									if(isChasingAroundTable){
										LowObstacleCheck();
									}
								}

								// Pursuit starts only when no low obstacle separates the warden
								// from the player; otherwise the state is left as it was.
								if(!isLowBlocked){
									isChasingAroundTable=false;
									checkForPathDelay = 0;

									DetectDelay = 1;
									RingMeter.fillAmount = DetectDelay;

									RingIcon.SetActive(false);
									Exclamation.SetActive(true);
									clearCanvasDelay = 3;

									action=2;
									stopMove = false;
									startedSearch=false;
									searchTimer = 10;
									isLooking = false;
								}
							}
						}
						else{

							inView=false;
							if(pcscript.GameDifficulty==1){
								detectSpeed=0.2f;
							}
							else{
								detectSpeed=0.1f;
							}
						}
					}
					else if(action==2){
						// While pursuing, a hit on anything other than the player is treated as
						// losing sight unless the vent check below decides otherwise.
						bool NotHidden=true;

						// A vent cover with a ventCoverBroken child counts as hiding the player,
						// and the warden throws its lantern at it instead of searching.
						if(playerCollider.collider.transform.root.gameObject.name=="Vent Cover"){
							GameObject newItem = playerCollider.collider.transform.root.gameObject;
							if(newItem.transform.FindChild("ventCoverBroken")!=null){
								NotHidden=false;

								//throw lantern
								if(!GetComponent<Animation>().IsPlaying("Lantern") && !GetComponent<Animation>().IsPlaying("Thrust") && !GetComponent<Animation>().IsPlaying("Chop") && !GetComponent<Animation>().IsPlaying("Sweep")){
									GetComponent<Animation>()["Lantern"].AddMixingTransform(Pelvis, true);
									GetComponent<Animation>().CrossFade("Lantern",0.3f);
								}
							}
							else{
								NotHidden=true;
							}
						}

						// Sight lost in pursuit: a path is built to the floor under the player,
						// then the warden runs it; if no corners come back it searches where it
						// stands.
						if(NotHidden){
							MakePathToPlayer();

							if(searchRoute.Length>0){
								MakeSound(this.transform,20);
								searchPoint = 0;
								action = 5;
								searchStage=1;
								startedSearch=false;
								speed = 5;
								searchTimer = 10;
								isLooking = false;
								targetDistance = 5;
							}
							else{
								DetectDelay = 0;

								action = 5;
								searchStage=2;
								isLooking = true;
								SearchAnim();
								startedSearch=true;
							}
						}
					}
					else{

						// Player behind cover in a non-pursuit state: the meter drains at 0.1 per
						// second, or 0.2 on easy.
						inView=false;
						if(pcscript.GameDifficulty==1){
							detectSpeed=0.2f;
						}
						else{
							detectSpeed=0.1f;
						}

						isPlayerInCover=true;
					}
				}
				// The door and obstacle check in front runs once with each sight sample.
				checkPath();

				coverCheckTimer = Random.Range(0.05f,0.1f);
			}

			//Sight
			if(action==1 || action==6){
				if(inView){
					DetectDelay+= detectSpeed * Time.deltaTime;
					RingMeter.fillAmount = DetectDelay;

					// A full meter runs the same discovery sequence as the immediate branch above,
					// ending in action 2 unless a low obstacle blocks.
					if(DetectDelay>=1){
						DetectDelay = 1;
						RingMeter.fillAmount = DetectDelay;
						RingIcon.SetActive(false);
						Exclamation.SetActive(true);
						clearCanvasDelay = 3;

						if(action!=2 && action!=3 && action!=5){
							if(!isSpecial){
								GetComponent<Animation>()["Discover"].AddMixingTransform(Pelvis, true);
								GetComponent<Animation>().CrossFade("Discover",0.1f);
							}else{
								introDelay=1f;
							}
							lanternDelay = Random.Range(0.15f,1.5f);
						}
						seenPlayerTime=0;
						isPlayerInCover=false;
						if(action!=2 && shotCooldown<0.5){
							shotCooldown=0.5f;
						}

						if(action==1 || action==5 || action ==6){
							if(laughing==null){
								MakeNoise(Head.position,true,false,0.6f,clips[5],12f,30f,true,22f);
							}
						}

						if(action==1 || action==6){
							pcscript.Detections+=1;
						}

						if(doorToLock != null){
							doorToLock.Lock();
						}

						if(action==5){
							if(isChasingAroundTable){
								LowObstacleCheck();
							}
						}

						if(!isLowBlocked){
							isChasingAroundTable=false;
							checkForPathDelay = 0;

							DetectDelay = 1;
							RingMeter.fillAmount = DetectDelay;

							RingIcon.SetActive(false);
							Exclamation.SetActive(true);
							clearCanvasDelay = 3;

							action=2;
							stopMove = false;
							startedSearch=false;
							searchTimer = 10;
							isLooking = false;
						}
					}
				}
				else if(!inView){
					// A meter that drains after partly filling leaves AlertLevel at 1, so later
					// detection fills 25% faster.
					if(DetectDelay > 0 && AlertLevel==0){
						AlertLevel=1;
					}

					DetectDelay-= detectSpeed * Time.deltaTime;
					RingMeter.fillAmount = DetectDelay;

					if(DetectDelay<=0){
						DetectDelay = 0;
						RingMeter.fillAmount = DetectDelay;
						RingIcon.SetActive(false);
						DetectCanvas.SetActive(false);
					}
				}
			}

			// The exclamation and canvas clear 3 seconds after the last discovery.
			if(clearCanvasDelay>0){
				clearCanvasDelay-=1*Time.deltaTime;
				if(clearCanvasDelay<=0){
					clearCanvasDelay=0;
					Exclamation.SetActive(false);
					DetectCanvas.SetActive(false);
				}
			}

			// Any state other than patrol or standing raises AlertLevel to 2 for the rest of the
			// warden's life.
			if(action!=1 && action !=6 && AlertLevel !=2){
				AlertLevel=2;
			}

			//Post
			if(action!=1){
				postTimer=0;
			}
			
			if(action==2){
				turnDamp=0;
			}

			// Stagger pushes the warden backwards, slowing by 12 units/s each second, and destroys
			// StaggerHold when the speed reaches zero.
			if(staggering){//STAGGER
				if(staggerSpeed>0){
					controller.Move(moveDirection * -staggerSpeed * Time.deltaTime);
					staggerSpeed-=12*Time.deltaTime;
					if(staggerSpeed<=0){
						Destroy(StaggerHold.gameObject);
					}
				}
			}
			else if(action==1){//ROUTE
				// Patrol is paused while LostHim plays after a search.
				if(!GetComponent<Animation>().IsPlaying("LostHim")){
					if(postTimer<=0)
					{
						// A route point counts as reached within 0.25 units; prevPoint keeps the
						// point just reached for the post-time lookup.
						if(targetDistance < 0.25f){
							//normal route

							int prevPoint = currentPoint;

							// Example: a 4-point non-circular route reaching index 3 turns back
							// with currentPoint 2. A 1-point route stays on index 0 and flips
							// routeDir on each arrival.
							if(routeDir==1){
								if (currentPoint < route.Length - 1) {
									currentPoint += 1;
								}
								else{
									if(circularRoute){
										currentPoint = 0;
									}
									else{
										routeDir=2;
										currentPoint = currentPoint > 0 ? currentPoint - 1 : 0;
										
										// With no wait at the end point, EndOfRoute plays at once;
										// otherwise isEndOfRoute defers it until the post timer
										// expires.
										if(GuardPostTime[prevPoint]<=0){
											GetComponent<Animation>()["EndOfRoute"].AddMixingTransform(Pelvis, true);
											GetComponent<Animation>().CrossFade("EndOfRoute",0.5f);
										}
										else{
											isEndOfRoute = true;
										}
										endRouteTurnStage=0;
										endRouteTurn=0;
										// turnDamp holds turning for one second after reaching the
										// end of the route.
										turnDamp=1;
									}
								}
							}
							else if(routeDir==2){
								if(currentPoint >0){
									currentPoint --;
								}
								else{
									if(circularRoute){
										currentPoint = route.Length - 1;
									}
									else{
										routeDir=1;
										currentPoint = Mathf.Min(currentPoint + 1, route.Length - 1);
										
										if(GuardPostTime[prevPoint]<=0){
											GetComponent<Animation>()["EndOfRoute"].AddMixingTransform(Pelvis, true);
											GetComponent<Animation>().CrossFade("EndOfRoute",0.5f);
										}
										else{
											isEndOfRoute = true;
										}
										endRouteTurnStage=0;
										endRouteTurn=0;
										turnDamp=1;
									}
								}
							}

							// Wait by difficulty: 2 uses the set time, 1 adds 2 s, 3 caps it at 2
							// s, and other values give no wait. Example: a 5 s post gives 5, 7 and
							// 2 s.
							if(GuardPostTime[prevPoint]>0 ){
								if(pcscript.GameDifficulty==2){//Normal
									postTimer = GuardPostTime[prevPoint];
								}
								else if(pcscript.GameDifficulty==1){//Easy
									postTimer = GuardPostTime[prevPoint]+2;
								}
								else if(pcscript.GameDifficulty==3){
									if(GuardPostTime[prevPoint]>2){//Hard or Hardest
										postTimer = 2;
									}
									else{
										postTimer = GuardPostTime[prevPoint];
									}
									
								}
							}
						}

						if (action == 1) {

							// During EndOfRoute the warden spins at -endRouteTurn degrees per
							// second about its up axis; StartEndRouteTurnSpeed sets the rate to
							// 216 and StopEndRouteTurnSpeed sets it back to 0.
							if(GetComponent<Animation> ().IsPlaying ("EndOfRoute")){

								transform.Rotate(transform.up*-endRouteTurn*Time.deltaTime);

							}else{
								//Turn Towards Route
								float turnSpeed=3;
								
								// While turnDamp is above zero the turn rate is 0, so the warden
								// holds its facing before turning to the next point.
								if(turnDamp>0){
									turnSpeed=0;
									turnDamp-=1*Time.deltaTime;
									if(turnDamp<=0){
										turnDamp=0;
										turnSpeed=3;
									}
								}else{
									turnSpeed=3;
								}
								
								// pointPointer is flattened to a pure yaw toward the point, and
								// pointAngle compares it with the body on the next frame to decide
								// whether to walk.
								pointPointer.LookAt(route[currentPoint]);
								pointPointer.eulerAngles = new Vector3 (0f, pointPointer.eulerAngles.y, 0f);
								
								Quaternion targetRotation = Quaternion.LookRotation(route [currentPoint].position - transform.position);
								targetRotation. x = 0;
								targetRotation. z = 0;
								transform.rotation =   Quaternion.Slerp(transform.rotation,targetRotation, turnSpeed * Time.deltaTime);
								
								//if still turning, don't move
								if(pointAngle<10){
									speed = walkSpeed;
									controller.Move(moveDirection * speed * Time.deltaTime);
									GetComponent<Animation>()["Walk"].AddMixingTransform(Pelvis, true);
									GetComponent<Animation>().CrossFade("Walk",0.5f);
								}
							}
						}
					} else if(postTimer>0){
						// At a post, Walk keeps playing while no movement happens; when the timer
						// ends, a deferred EndOfRoute plays instead.
						GetComponent<Animation>()["Walk"].AddMixingTransform(Pelvis, true);
						GetComponent<Animation>().CrossFade("Walk",0.3f);
						
						postTimer-=1*Time.deltaTime;
						if(postTimer<=0){
							if(isEndOfRoute){
								GetComponent<Animation>()["EndOfRoute"].AddMixingTransform(Pelvis, true);
								GetComponent<Animation>().CrossFade("EndOfRoute",0.5f);
								isEndOfRoute = false;
							}else{
								GetComponent<Animation>()["Walk"].AddMixingTransform(Pelvis, true);
								GetComponent<Animation>().CrossFade("Walk",0.5f);
							}
							postTimer=0;
						}
					}
				}

			}else if(action==2){
				// A special warden stops the player attracting enemies while it pursues, and plays
				// Introduce after its 1 s delay unless it has pursued before.
				if(isSpecial){
					pcscript.canAttractEnemies=false;

					if(introDelay>0){
						introDelay-=1*Time.deltaTime;
						if(introDelay<=0){
							//introduce
							if(!wasPursuing){
								GetComponent<Animation>().CrossFade("Introduce",0.1f);
							}
						}
					}
				}

				// No pursuit logic runs until Discover, Introduce and the intro delay have
				// finished.
				if(!GetComponent<Animation> ().IsPlaying("Discover") && !GetComponent<Animation> ().IsPlaying("Introduce") && introDelay<=0){

					// The low-obstacle check repeats every 0.05–0.1 s during pursuit, keeping
					// isLowBlocked current.
					lowCheckTimer-=1*Time.deltaTime;
					if(lowCheckTimer<=0){
						LowObstacleCheck();
					}

					// A queued follow-up plays once the current swing has ended, if the player is
					// within 5 units and under 90°; a player beyond 5 units cancels it.
					if(!GetComponent<Animation> ().IsPlaying("Thrust") && !GetComponent<Animation> ().IsPlaying("Chop") && !GetComponent<Animation> ().IsPlaying("Sweep") && nextAttack!=0){
						if(distance<5){
							if(PCAngle<90){
								if(nextAttack==1){
									GetComponent<Animation>()["Chop"].AddMixingTransform(Pelvis, true);
									GetComponent<Animation>().CrossFade("Chop",0.3f);
								}
								else if(nextAttack==2){
									// Thrust or Sweep with even odds, but a player more than 3
									// units away always gets Thrust.
									int randomValue = Random.Range(0,2);
									if(randomValue==0 || distance>3){
										GetComponent<Animation>()["Thrust"].AddMixingTransform(Pelvis, true);
										GetComponent<Animation>().CrossFade("Thrust",0.3f);
									}else{
										GetComponent<Animation>()["Sweep"].AddMixingTransform(Pelvis, true);
										GetComponent<Animation>().CrossFade("Sweep",0.3f);
									}
								}
								else if(nextAttack==3){
									GetComponent<Animation>()["Chop"].AddMixingTransform(Pelvis, true);
									GetComponent<Animation>().CrossFade("Chop",0.3f);
								}
							}
						}
						else{
							nextAttack=0;
						}
					}

					// The lantern is thrown at range: beyond 10 units, or beyond 3 when a low
					// obstacle blocks.
					if(distance>10 || (isLowBlocked && distance >3)){
						if(!GetComponent<Animation> ().IsPlaying("Lantern") && !GetComponent<Animation> ().IsPlaying("Thrust") && !GetComponent<Animation> ().IsPlaying("Chop") && !GetComponent<Animation> ().IsPlaying("Sweep")){
							lanternDelay-=1*Time.deltaTime;
							if(lanternDelay<=0){
								GetComponent<Animation>()["Lantern"].AddMixingTransform(Pelvis, true);
								GetComponent<Animation>().CrossFade("Lantern",0.3f);
							}
						}
					}

					// Between attacks the warden runs, or plays Blocked when a low obstacle is in
					// the way.
					if(nextAttack==0 && !GetComponent<Animation> ().IsPlaying("Thrust") && !GetComponent<Animation> ().IsPlaying("Chop") && !GetComponent<Animation> ().IsPlaying("Sweep") && !GetComponent<Animation> ().IsPlaying("Lantern")){
						if(!isLowBlocked){
							GetComponent<Animation>()["Run"].AddMixingTransform(Pelvis, true);
							GetComponent<Animation>().CrossFade("Run",0.3f);
						}
						else{
							GetComponent<Animation>()["Blocked"].AddMixingTransform(Pelvis, true);
							GetComponent<Animation>().CrossFade("Blocked",0.3f);
						}
					}

					// This condition groups as (distance < 5 and Run) or (distance < 3 and
					// Blocked); the first swing then starts when the player is under 90°.
					if(distance<5 && GetComponent<Animation> ().IsPlaying("Run") || (distance<3 && GetComponent<Animation> ().IsPlaying("Blocked"))){

						//MELEE
						if(PCAngle < 90){
							int randomValue = Random.Range(0,2);
							if(randomValue==0 || distance>3){
								GetComponent<Animation>()["Thrust"].AddMixingTransform(Pelvis, true);
								GetComponent<Animation>().CrossFade("Thrust",0.3f);
							}else{
								GetComponent<Animation>()["Sweep"].AddMixingTransform(Pelvis, true);
								GetComponent<Animation>().CrossFade("Sweep",0.3f);
							}
						}
					}


					//**************SECOND	PART OF ATTACK

					if(!isLowBlocked){
						// While a swing plays and the player is still close, the next combo step
						// is queued from the clip that is playing.
						if(distance < 5 && !GetComponent<Animation> ().IsPlaying("Run") && nextAttack ==0){
							if(GetComponent<Animation> ().IsPlaying("Thrust")){
								nextAttack=1;//Chop
							}
							else if(GetComponent<Animation> ().IsPlaying("Chop")){
								nextAttack=2;//Stab or Sweep
							}
							else if(GetComponent<Animation> ().IsPlaying("Sweep")){
								nextAttack=3;//Finisher Chop
							}
						}
					}else{
						if(distance < 3 && nextAttack ==0){
							if(GetComponent<Animation> ().IsPlaying("Thrust")){
								nextAttack=1;//Chop
							}
							else if(GetComponent<Animation> ().IsPlaying("Chop")){
								nextAttack=2;//Stab or Sweep
							}
							else if(GetComponent<Animation> ().IsPlaying("Sweep")){
								nextAttack=3;//Finisher Chop
							}
						}
					}

					// Running turns at rate 15. Between swings, fightTurnSpeed climbs 60 per
					// second back to 70 after StopNoTurn drops it to 5, and notTurning freezes
					// turning entirely.
					if(GetComponent<Animation>().IsPlaying("Run") || (GetComponent<Animation>().IsPlaying("Blocked"))){
						
						Quaternion targetRotation = Quaternion.LookRotation(Player.position - transform.position);
						targetRotation. x = 0;
						targetRotation. z = 0;
						transform.rotation =   Quaternion.Slerp(transform.rotation,targetRotation, 15*Time.deltaTime);

					}else if(!notTurning){

						if(fightTurnSpeed < 70){
							fightTurnSpeed += 60*Time.deltaTime;
						}
						if(fightTurnSpeed > 70){
							fightTurnSpeed = 70;
						}

						Quaternion targetRotation = Quaternion.LookRotation(Player.position - transform.position);
						targetRotation. x = 0;
						targetRotation. z = 0;
						transform.rotation =   Quaternion.Slerp(transform.rotation,targetRotation, fightTurnSpeed*Time.deltaTime);
					}
					
					// Advances at 7 units/s, or 3 while throwing, when the player is beyond 3
					// units (2 during Sweep), in front, and no stop or low obstacle applies.
					if((distance>2 && GetComponent<Animation>().IsPlaying("Sweep")) || distance>3){
						if(PCAngle <90 && !stopMove && !isLowBlocked){
							
							if(!GetComponent<Animation> ().IsPlaying("Lantern")){
								controller.Move(moveDirection * 7 * Time.deltaTime);
							}
							else{
								controller.Move(moveDirection * 3 * Time.deltaTime);
							}
						}
					}
				}
				else{
					// While Discover plays, the warden only turns toward the player, at rate 5.
					if(GetComponent<Animation> ().IsPlaying("Discover")){

						Quaternion targetRotation = Quaternion.LookRotation(Player.position - transform.position);
						targetRotation. x = 0;
						targetRotation. z = 0;
						transform.rotation =   Quaternion.Slerp(transform.rotation,targetRotation, 5*Time.deltaTime);
					}
				}
			}else if(action==5){
				// Marks that this warden has pursued, which makes a special warden skip Introduce
				// on later discoveries until it stands again.
				wasPursuing=true;

				// Stuck check: the first sample is taken after 3 s, then every 2 s. Two checks in
				// a row with less than 1 unit of horizontal movement from the same sample count as
				// stuck.
				if(searchStage!=2){
					checkIfMovingTimer-=1*Time.deltaTime;
					if(checkIfMovingTimer<=0){
						if(lastSpot==new Vector3(0f,0f,0f)){
							lastSpot = transform.position;
							checkIfMovingTimer=3;
						}
						else{
							if(timesDistChecked==0){
								Vector3 flatLast = new Vector3(transform.position.x,lastSpot.y,transform.position.z);
								float tempDist = Vector3.Distance(lastSpot, flatLast);
								if(tempDist<1){
									checkIfMovingTimer = 2;
									timesDistChecked=1;
								}
								else{
									checkIfMovingTimer = 2;
									timesDistChecked=0;
									
									lastSpot = transform.position;
								}
							}else{//times dist is 1
								Vector3 flatLast = new Vector3(transform.position.x,lastSpot.y,transform.position.z);
								float tempDist = Vector3.Distance(lastSpot, flatLast);
								// Second failed check: at searchStage 3 the warden goes to
								// standing, otherwise dontMove forces the search to start where it
								// stands.
								if(tempDist<1){
									checkIfMovingTimer = 3;
									timesDistChecked=0;
									lastSpot = new Vector3(0f,0f,0f);
									
									if(searchStage==3){
										action=6;
										DetectDelay = 0;
									}else{
										dontMove=true;
										
									}
								}
								else{
									checkIfMovingTimer=2;
									timesDistChecked=0;
									lastSpot = transform.position;
								}
							}
						}
					}
				}

				// A stop from a closed door or the stuck check ends the run and begins the
				// in-place search.
				if(dontMove && !startedSearch){
					if(searchStage==1){
						isLooking=true;
						startedSearch=true;
						SearchAnim();
						searchStage=2;
					}
				}

				if(searchStage==1){

					investigateCheckTimer-=1*Time.deltaTime;

					// Within 1 unit the next corner becomes the target; the last corner starts the
					// in-place search.
					if(targetDistance<1){
						if(searchPoint<searchRoute.Length-1){
							searchPoint+=1;
						}
						else{
							searchStage=2;
							isLooking=true;
							SearchAnim();
							startedSearch=true;
						}
					}
					else if(searchPoint>=searchRoute.Length-1 && targetDistance<3 && investigateCheckTimer<=0){
						//check to see if front is blocked
						bool isBlocked = GuardCheckFront();
						// Near the last corner, with another controller within 2 units ahead, the
						// warden searches early instead of pushing into it; otherwise it rechecks
						// every 0.2–0.35 s.
						if(isBlocked){
							searchStage=2;
							isLooking=true;
							SearchAnim();
							startedSearch=true;
						}
						else{
							investigateCheckTimer=Random.Range(0.2f,0.35f);
						}
					}

					// Turns at rate 10 toward the corner and runs only once within 10°; chasing
					// around a table adds 3 to the turn rate and 2 to the speed.
					if(searchStage==1){
						//turn to spot
						pointPointer.LookAt(searchRoute[searchPoint]);
						pointPointer.eulerAngles = new Vector3 (0f, pointPointer.eulerAngles.y, 0f);

						float extraTurnSpeed=0;
						if(isChasingAroundTable){
							extraTurnSpeed=3;
						}

						Quaternion targetRotation = Quaternion.LookRotation(searchRoute[searchPoint] - transform.position);
						targetRotation. x = 0;
						targetRotation. z = 0;
						//wandering speed
						transform.rotation =   Quaternion.Slerp(transform.rotation,targetRotation, (10+extraTurnSpeed)*Time.deltaTime);

						//pause before walking
						if(pointAngle<10){
							float extraSpeed=0;
							if(isChasingAroundTable){
								extraSpeed=2;
							}
							controller.Move(moveDirection* (speed + extraSpeed)  * Time.deltaTime);
							GetComponent<Animation>()["Run"].AddMixingTransform(Pelvis, true);
							GetComponent<Animation>().CrossFade("Run",0.3f);

							angleWide=false;
						}
						else{
							if(!angleWide){
								angleWide = true;
							}
						}

					}
				}
				// The warden spins at searchRotSpeed while EndOfRoute plays; when the clip ends it
				// plays LostHim and gives up the search.
				if(searchStage==2){
					if(isSearching){
						transform.Rotate(transform.up*searchRotSpeed*Time.deltaTime);
					}
					else if(!isSearching){
						GetComponent<Animation>()["LostHim"].AddMixingTransform(Pelvis, true);
						GetComponent<Animation>().CrossFade("LostHim",0.5f);

						DetectDelay = 0;

						// A multi-point route resumes from index 1 going forward, whatever point
						// is nearest; a single-point or empty route leaves the warden standing.
						if(route.Length>1){
							action=1;
							currentPoint=1;
							routeDir=1;
						}else{
							action=6;
						}
						isLowBlocked=false;
						speed = walkSpeed;
						targetDistance = 10;
						searchStage=0;
						startedSearch=false;
					}
				}
			}else if(action==6){
				// Standing plays Walk for a normal warden; a special one plays Wait, clears
				// wasPursuing and lets the player attract enemies again.
				if(!GetComponent<Animation>().IsPlaying("LostHim")){
					if(!isSpecial){
						GetComponent<Animation>()["Walk"].AddMixingTransform(Pelvis, true);
						GetComponent<Animation>().CrossFade("Walk",0.3f);
					}
					else{
						wasPursuing = false;
						pcscript.canAttractEnemies=true;
						GetComponent<Animation>()["Wait"].AddMixingTransform(Pelvis, true);
						GetComponent<Animation>().CrossFade("Wait",1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns the sword and lantern into loose physics props with DroppedMaterial on layer 16.
	/// </summary>
	public void DropStuff(){

		Sword.GetComponent<Renderer>().material = DroppedMaterial;
		Lantern.GetComponent<Renderer>().material = DroppedMaterial;

		// The collider becomes solid and the body non-kinematic so the object falls and collides
		// instead of acting as a trigger.
		melscr1.gameObject.GetComponent<Collider>().isTrigger=false;
		melscr1.gameObject.transform.parent = null;
		Sword.GetComponent<MeshCollider>().enabled=true;
		Sword.GetComponent<Rigidbody>().isKinematic=false;
		melscr1.gameObject.GetComponent<Rigidbody>().isKinematic=false;
		
		melscr1.gameObject.layer=16;
		
		// The sword is reparented under the detached melee object so the two fall as one.
		Sword.transform.parent = melscr1.gameObject.transform;
		
		// Removes the EnemyMelee component, so this object no longer has the melee script.
		Destroy(melscr1.gameObject.GetComponent<EnemyMelee>());


		Lantern.GetComponent<MeshCollider>().convex=true;
		Lantern.transform.parent = null;
		Lantern.GetComponent<Rigidbody>().isKinematic=false;
		Lantern.gameObject.layer=16;
	}

	/// <summary>
	/// Removes the whole warden object.
	/// </summary>
	public void FinishDeath(){
		Destroy(gameObject);
	}

	/// <summary>
	/// Decides sidestep timing. Probe objects are placed one unit either side of sideCheck, aimed
	/// at the player, and removed after 2 s by their Destroy timer.
	/// </summary>
	void Step(){
		bool step1Ok = true;
		bool step2Ok = true;

		int stepPriority = 1;

		GameObject testObj1 = Instantiate (PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		testObj1.transform.Translate (testObj1.transform.right*-1, Space.World);
		testObj1.AddComponent<Destroy>();
		testObj1.GetComponent<Destroy>().timer=2;
		testObj1.transform.LookAt (Player.position);

		GameObject testObj2 = Instantiate (PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
		testObj2.transform.Translate (testObj2.transform.right, Space.World);
		testObj2.AddComponent<Destroy>();
		testObj2.GetComponent<Destroy>().timer=2;
		testObj2.transform.LookAt (Player.position);

		RaycastHit steppingCollider;
		// A side is open if no StepMask hit lies within 2 units that way, and, unless
		// sightBlocked, the probe's line to the player reaches the player without another
		// controller first.
		if(Physics.Raycast(sideCheck.position, transform.right , out steppingCollider , 2f ,StepMask)){
			step1Ok=false;
		}
		else if(!sightBlocked && Physics.Raycast(testObj2.transform.position, testObj2.transform.forward , out steppingCollider , 50 ,StepLosMask)){
			if(steppingCollider.collider.gameObject == Player.gameObject){
				if(Physics.Raycast(testObj2.transform.position, testObj2.transform.forward , out steppingCollider , 50 ,controllerMask)){
					if(steppingCollider.collider.gameObject==gameObject){
						step1Ok=true;
					}
					else{
						step1Ok=false;
					}
				}
				else{
					step1Ok=true;
				}
			}
			else{
				step1Ok=false;
			}
		}

		RaycastHit steppingCollider2;
		if(Physics.Raycast(sideCheck.position, -transform.right , out steppingCollider2 , 2f ,StepMask)){
			step2Ok=false;
		}
		else if(!sightBlocked && Physics.Raycast(testObj1.transform.position, testObj1.transform.forward , out steppingCollider2 , 50 ,StepLosMask)){
			if(steppingCollider2.collider.gameObject == Player.gameObject){
				if(Physics.Raycast(testObj1.transform.position, testObj1.transform.forward , out steppingCollider2 , 50 ,controllerMask)){
					if(steppingCollider2.collider.gameObject==gameObject){
						step2Ok=true;
					}
					else{
						step2Ok=false;
					}
				}
				else{
					step2Ok=true;
				}
			}
			else{
				step2Ok=false;
			}
		}

		// Random.Range with ints excludes the upper bound, so testNum is 1 or 2 and picks which
		// side is tried first.
		int testNum = Random.Range (1, 3);

		if (testNum == 1) {
			if(step1Ok){
				stepPriority=1;
			}
			else if(step2Ok){
				stepPriority=2;
			}
		} else if (testNum == 2) {
			if(step2Ok){
				stepPriority=2;
			}
			else if(step1Ok){
				stepPriority=1;
			}
		}

		if(!step2Ok && !step1Ok){
			stepPriority=0;
		}

		// Example: with a shield the timer is 2, 3 or 4 s, otherwise 1–2 s; a shuffle roll of 1–3
		// out of 12 replaces it with 5, 6 or 7 s.
		int randomShuffle = Random.Range(1,13);
		if(hasShield){
			stepTimer = Random.Range (2, 5);
		}else{
			stepTimer = Random.Range (1f, 2f);
		}
		if(randomShuffle<=3){
			stepTimer = Random.Range (5, 8);
		}

		stepSpeed=1.8f;
	}

	/// <summary>
	/// Casts a 0.6-radius capsule 0.4 units ahead on InTheWayMask to handle doors in the warden's
	/// path.
	/// </summary>
	void checkPath(){
		RaycastHit wall;
	
		// A hit that isn't a door leaves dontMove unchanged, and no hit clears it.
		if(Physics.CapsuleCast(PathCheck.position, PathCheck.position + Vector3.up*0.8f, 0.6f, transform.forward , out wall , 0.4f ,InTheWayMask)){
			if(wall.transform.gameObject.GetComponent<Door>()!=null){
				int doorStatus = OpenDoor(wall.transform.gameObject);//check door is open
				if(doorStatus==1){//stop
					// A blocked door stops a warden that is pursuing or searching, but not a
					// patrolling one that has left its route and is aligned within 5°.
					if(((action==1 || action==4) && (pointAngle<5 && HasLeftRoute))){
					}else if(action==2 || action==3 || action==5){
						dontMove=true;
					}
				}else if(doorStatus==2 || doorStatus ==3){//go
					dontMove=false;
				}
			}
		}
		else{
			dontMove =false;
		}
	}

	/// <summary>
	/// Checks 5 units ahead for another controller and steps around it or waits.
	/// </summary>
	void checkForGuards(){
		RaycastHit checkGuard;
		
		if(Physics.Raycast(sideCheck.position, sideCheck.forward , out checkGuard , 5f ,controllerMask)){
			float angleBetween = Quaternion.Angle(transform.rotation, checkGuard.collider.gameObject.transform.rotation);

			bool isGuardInRoute=false;
			if(checkGuard.collider.gameObject.GetComponent<Guard>()!=null){
				if(checkGuard.collider.gameObject.GetComponent<Guard>().action==6){
					isGuardInRoute=true;
				}
			}
			if(checkGuard.collider.gameObject.GetComponent<Warden>()!=null){
				if(checkGuard.collider.gameObject.GetComponent<Warden>().action==6){
					isGuardInRoute=true;
				}
			}

			// Sidesteps if the other guard faces more than 45° away from this one or is standing
			// (action 6); one facing the same way is simply followed.
			if(angleBetween>45 || isGuardInRoute){
				//walk around guard
				bool step1Ok = true;

				GameObject testObj1 = Instantiate (PointHolder, sideCheck.position, sideCheck.rotation) as GameObject;
				testObj1.transform.Translate (testObj1.transform.right, Space.World);
				testObj1.AddComponent<Destroy>();
				testObj1.GetComponent<Destroy>().timer=2;

				// The right side is open when nothing on StepMask lies within 2 units to the
				// right, nor within 3 units ahead of a point one unit right.
				if(Physics.Raycast(sideCheck.position, transform.right , out checkGuard , 2f ,StepMask)){
					step1Ok=false;
				}
				else if(Physics.Raycast(testObj1.transform.position, testObj1.transform.forward , out checkGuard , 3f ,StepMask)){
					step1Ok=false;
				}

				// An open side sets a sideways drift: 0.5 for 3 s on patrol, 1 for 2 s in pursuit;
				// otherwise the warden waits until the path clears.
				if(step1Ok){
					dontMove=false;
					if (action == 1) {
						lateral = 0.5f;
						latTimer = 3;
					}else if (action == 2) {
						lateral = 1;
						latTimer = 2;
					}
				}
				else{
					//stop until gone
					dontMove=true;
				}
			}
		}else{
			dontMove=false;
		}
	}

	/// <summary>
	/// Returns 1 if the door can't be passed, 2 if it was closed or closing and Use was just called
	/// on it, 3 if it is open or opening, and 4 if there is no Door component.
	/// </summary>
	int OpenDoor(GameObject theDoor){
		if(theDoor.GetComponent<Door>()!=null){
			Door doorScript = theDoor.GetComponent<Door>();
			
			if(doorScript.inaccessible || doorScript.isLocked || (doorScript.oneSide && !doorScript.sideUnlocked)){
				return 1;
			}else if((!doorScript.isOpen && !doorScript.isOpening)||doorScript.isClosing){
				doorScript.Use();
				return 2;
			}else{
				return 3;
			}
		}else{
			return 4;
		}
	}

	/// <summary>
	/// Special wardens ignore sounds. Others react only when not searching, pursuing or in action
	/// 4, or when searching in place; the flag is cleared in every case.
	/// </summary>
	public void HearSound(Vector3 spot, GameObject nav){
		if(!isSpecial){
			if((action != 5 && action != 2 && action != 4) || isLooking){

				float distTop = 0;

				// Sounds more than 5 units below or above the warden are ignored. Example: warden
				// at y 10, sound at y 4 is ignored, at y 14 is heard, at y 16 is ignored.
				if(transform.position.y > spot.y){
					distTop = transform.position.y - spot.y;
				}
				else if(transform.position.y < spot.y){
					if(transform.position.y < spot.y-5){
						distTop=6;
					}
				}

				if(distTop<5){
					MakePath (spot);
					
					if(searchRoute.Length>0){
						searchPoint = 0;
						action = 5;
						searchStage=1;
						startedSearch=false;
						speed = 5;
						searchTimer = 10;
						isLooking = false;
						targetDistance = 5;
					}
					else{
						action = 5;
						searchStage=2;
						isLooking = true;
						SearchAnim();
						startedSearch=true;
					}
				}
			}
		}
		// Clearing here stops Update from calling HearSound again every frame.
		soundHeard = false;
	}

	/// <summary>
	/// Alerts every Guard or Warden whose collider is within radius on EnemyMask, this warden
	/// included if its collider is on that mask.
	/// </summary>
	void MakeSound(Transform place, float radius){
		//Check Enemies within radius and play hear sound
		Collider[] enemiesInSoundRadius = Physics.OverlapSphere(place.position,radius,EnemyMask);

		GameObject navHolder = (GameObject)Instantiate(navTemp, transform.position, Quaternion.identity);

		for(int a=0;a<enemiesInSoundRadius.Length;a++){
			if(enemiesInSoundRadius[a].transform.root.gameObject.GetComponent<Guard>()!=null){
				Guard guardRef = enemiesInSoundRadius[a].transform.root.gameObject.GetComponent<Guard>();
				// The gate uses this warden's own state: nothing is sent while it pursues or is in
				// action 3, or while it searches unless it is searching in place.
				if(action!=5 || (isLooking && action==5)){
					if(action!=2 && action!=3){
						// A listener that has already heard a sound keeps its running delay and
						// only gets the new position. Example: a listener 15 units from the player
						// waits 1.5–2.5 s.
						if(!guardRef.soundHeard){
							if(guardRef.distance<10){
								guardRef.soundReactTimer = UnityEngine.Random.Range(0.1f,0.5f);
							}
							else if(guardRef.distance>=10 && guardRef.distance<20){
								guardRef.soundReactTimer = UnityEngine.Random.Range(1.5f,2.5f);
							}
							else if(guardRef.distance>=20 && guardRef.distance<30){
								guardRef.soundReactTimer = UnityEngine.Random.Range(2.5f,3.5f);
							}
							else if(guardRef.distance>=30){
								guardRef.soundReactTimer = UnityEngine.Random.Range(3.5f,6f);
							}
						}
						
						// Every listener gets the same navHolder instance, created once per call
						// at this warden's position.
						guardRef.soundPos = place.position;
						guardRef.soundNav = navHolder;
						guardRef.soundHeard = true;
					}
				}
			}
			else if(enemiesInSoundRadius[a].transform.root.gameObject.GetComponent<Warden>()!=null){
				// Same delay table and fields as for Guard, applied to another Warden.
				Warden guardRef = enemiesInSoundRadius[a].transform.root.gameObject.GetComponent<Warden>();
				if(action!=5 || (isLooking && action==5)){
					if(action!=2 && action!=3){
						if(!guardRef.soundHeard){
							if(guardRef.distance<10){
								guardRef.soundReactTimer = UnityEngine.Random.Range(0.1f,0.5f);
							}
							else if(guardRef.distance>=10 && guardRef.distance<20){
								guardRef.soundReactTimer = UnityEngine.Random.Range(1.5f,2.5f);
							}
							else if(guardRef.distance>=20 && guardRef.distance<30){
								guardRef.soundReactTimer = UnityEngine.Random.Range(2.5f,3.5f);
							}
							else if(guardRef.distance>=30){
								guardRef.soundReactTimer = UnityEngine.Random.Range(3.5f,6f);
							}
						}
						
						guardRef.soundPos = place.position;
						guardRef.soundNav = navHolder;
						guardRef.soundHeard = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Places a teleport effect on the ground under route[0] with a 5 s lifetime and its sound
	/// enabled.
	/// </summary>
	public void SpawnTeleportEffect(){
		if(TeleportEffect!=null && route.Length>0){
			Vector3 routePos = CastDown(route[0]);
			SpawnedTeleportEffect2 = Instantiate(TeleportEffect,new Vector3(routePos.x,routePos.y + 0.2f,routePos.z),transform.rotation) as GameObject;

			FadeOutParticle teleportEffectScript;

			if(SpawnedTeleportEffect2.GetComponent<FadeOutParticle>()!=null){
				teleportEffectScript = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
				teleportEffectScript.lifeTime = 5;
				if(teleportEffectScript.soundSource!=null){
					teleportEffectScript.soundSource.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Places the teleport effect where the warden stands.
	/// </summary>
	public void SpawnFinalTeleportEffect(){
		if(TeleportEffect!=null){
			SpawnedTeleportEffect1 = Instantiate(TeleportEffect,transform.position,transform.rotation) as GameObject;
		}
	}

	/// <summary>
	/// Fades out both spawned effects and moves the warden to the ground under route[0], 0.2 units
	/// up; with an empty route it becomes a standing warden instead.
	/// </summary>
	public void TeleportToRoute(){

		if(route.Length>0){

			if(TeleportEffect!=null){
				if(SpawnedTeleportEffect1 != null){
					FadeOutParticle[] particlesWithFading = SpawnedTeleportEffect1.GetComponentsInChildren<FadeOutParticle>();
					foreach(FadeOutParticle fade in particlesWithFading){
						fade.fadingIn = false;
						fade.fadingOut = true;
					} 
				}
				if(SpawnedTeleportEffect2 != null){
					FadeOutParticle[] particlesWithFading = SpawnedTeleportEffect2.GetComponentsInChildren<FadeOutParticle>();
					foreach(FadeOutParticle fade in particlesWithFading){
						fade.fadingIn = false;
						fade.fadingOut = true;
					}
				}
			}

			//cast down
			Vector3 routePos = CastDown(route[0]);

			// Faces route[1] by yaw only when there is one; otherwise copies the yaw of route[0].
			transform.position = new Vector3 (routePos.x, routePos.y + 0.2f, routePos.z); 
			if(route.Length>1){
				transform.LookAt(route[1].position,transform.up);
				transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
			}else{
				transform.eulerAngles = new Vector3(0,route[0].eulerAngles.y,0);
			}
		}else{//if route has length 0
			action = 6;
			DetectDelay = 0;
		}
	}

	/// <summary>
	/// Returns the first InTheWayMask hit within 10 units below the point, or the point itself if
	/// there is none.
	/// </summary>
	Vector3 CastDown(Transform pos){
		RaycastHit ground;
		if(Physics.Raycast(pos.position,transform.up*-1, out ground , 10 ,InTheWayMask)){
			return ground.point;
		}
		else{
			return pos.position;
		}
	}

	/// <summary>
	/// True when another controller is within 2 units ahead of sideCheck.
	/// </summary>
	bool GuardCheckFront(){
		RaycastHit checkGuard;
		if(Physics.Raycast(sideCheck.position, sideCheck.forward , out checkGuard , 2f ,controllerMask)){
			return true;
		}
		else{
			return false;
		}
	}

	/// <summary>
	/// Targets the floor within 10 units below the player, so the path ends on walkable ground when
	/// the player is in the air.
	/// </summary>
	void MakePathToPlayer(){
		RaycastHit theFloor;

		if(Physics.Raycast(Player.position, Player.up*-1 , out theFloor , 10 ,InTheWayMask)){
			MakePath (theFloor.point);
		}
		else{
			MakePath (Player.position);
		}
	}

	/// <summary>
	/// Sets isLowBlocked from a cast at the player's crouch node, using the same range bands as the
	/// sight check.
	/// </summary>
	private void LowObstacleCheck(){
		lowCoverCheck.LookAt(PlayerCrouchNode);

		float rayLen=100;
		if(distance<40f){
			rayLen=100;
		}
		else if(distance>=40 && distance<150){
			rayLen=200;
		}
		else if(distance>=150 && distance<400){
			rayLen=400;
		}
		else if(distance>=400 && distance<800){
			rayLen=900;
		}
		else if(distance>=800){
			rayLen=1500;
		}

		RaycastHit lowPlayerCollider;
		if(Physics.CapsuleCast(lowCoverCheck.position + Vector3.up * 0.1f, lowCoverCheck.position - Vector3.up * 0.1f, 0.1f, lowCoverCheck.forward , out lowPlayerCollider, rayLen ,coverAndPlayerMask)){
			// A hit on the player clears the flag, and a non-player hit within 4 units sets it; a
			// farther hit or no hit leaves it unchanged.
			if(lowPlayerCollider.transform.root.gameObject.name=="Player"){
				isLowBlocked=false;
			}
			else if(lowPlayerCollider.distance <= 4){
				isLowBlocked=true;
				
				// Forces fightStyle to 1, playing an UnCrouch clip for weapons 2 and 3 when
				// leaving style 2.
				if(fightStyle!=1){
					if(fightStyle==2){
						if(weapon==2){
							GetComponent<Animation>().CrossFade("UnCrouch",0.1f);
						}
						else if(weapon==3){
							GetComponent<Animation>().CrossFade("UnCrouchShotgun",0.1f);
						}
					}
					fightStyle=1;
					fightStyleTimer = Random.Range(4,8);
				}
				
			}
		}

		// Reschedules the pursuit low check 0.05–0.1 s ahead.
		lowCheckTimer = Random.Range(0.05f,0.1f);
	}

	/// <summary>
	/// Alerts enemies within 15 units of this warden.
	/// </summary>
	public void NoticeAlert(){
		MakeSound(this.transform, 15);
	}

	/// <summary>
	/// Spawns a one-shot sound object whose volume is scaled by the player's sound and master
	/// volume; its Destroy component, when present, removes it after duration.
	/// </summary>
	void MakeNoise(Vector3 spot, bool is3D, bool isStep, float vol, AudioClip theSound, float minDist, float maxDist, bool soundFollow, float duration){
		if(!is3D){
			GameObject tempNoise = Instantiate(Sound2D,spot,transform.rotation) as GameObject;
			tempNoise.GetComponent<AudioSource>().clip = theSound;
			tempNoise.GetComponent<AudioSource>().volume = vol * pcscript.soundvol * pcscript.mastervol;
			tempNoise.GetComponent<AudioSource>().Play();

			if(tempNoise.GetComponent<Destroy>()!=null){
				tempNoise.GetComponent<Destroy>().timer = duration;
			}
		}
		else{
			
			GameObject tempNoise = Instantiate(Sound3D,spot,transform.rotation) as GameObject;
			AudioSource tempSource = tempNoise.GetComponent<AudioSource>();

			tempSource.clip = theSound;

			if(tempNoise.GetComponent<Destroy>()!=null){
				tempNoise.GetComponent<Destroy>().timer = duration;
			}

			if(isStep){
				tempSource.minDistance=stepSoundMin;
				tempSource.maxDistance=stepSoundMax;
			}

			// A nonzero minDist overrides the step distances; passing 0 keeps the prefab's or the
			// step values.
			if(minDist!=0){
				tempSource.minDistance=minDist;
				tempSource.maxDistance=maxDist;
			}

			tempSource.volume = vol * pcscript.soundvol * pcscript.mastervol;
			tempSource.Play();

			// A following sound is parented to the warden and its Destroy timer is reset to 22 s,
			// whatever duration was given.
			if(soundFollow){
				tempNoise.transform.parent = gameObject.transform;
				tempNoise.GetComponent<Destroy>().timer=22;
			}

			// Plays of clips[5] are tracked in laughing, which Update checks so the laugh isn't
			// stacked.
			if(theSound==clips[5]){
				laughing = tempSource;
			}
		}
	}

	/// <summary>
	/// A tap does 0.5 damage and starts pursuit at once, skipping the detection meter.
	/// </summary>
	public void GetTapped(){
		health-=0.5f;
		
		startedSearch=false;
		
		if(action==1 || action==6){
			pcscript.Detections+=1;
		}
		
		if(doorToLock != null){
			doorToLock.Lock();
		}
		
		action = 2;
		stopMove = false;

		if(!isSpecial){
			GetComponent<Animation>()["Discover"].AddMixingTransform(Pelvis, true);
			GetComponent<Animation>().CrossFade("Discover",0.1f);
		}else{
			introDelay=1f;
		}
	}

	/// <summary>
	/// Makes the search spin start at 200°/s, with the next RotSpeed call stopping it.
	/// </summary>
	public void StartRot(){
		searchRotSpeed = 200;
		searchRotStage =1;
	}

	/// <summary>
	/// Stage table: 0 gives 200, 1 gives 0, 2 gives 35, 3 gives 210, 4 gives 125, 5 gives 0; from
	/// stage 6 on the speed stays as it was.
	/// </summary>
	public void RotSpeed(){//message sent by animation
		if(searchRotStage == 0){
			searchRotSpeed = 200;
		}else if(searchRotStage == 1){
			searchRotSpeed = 0;
		}else if(searchRotStage ==2){
			searchRotSpeed = 35;
		}else if(searchRotStage ==3){
			searchRotSpeed = 210;
		}else if(searchRotStage ==4){
			searchRotSpeed = 125;
		}else if(searchRotStage ==5){
			searchRotSpeed = 0;
		}
		searchRotStage+=1;
	}

	/// <summary>
	/// Sets the rate for the EndOfRoute turn in the route branch.
	/// </summary>
	public void StartEndRouteTurnSpeed(){
		endRouteTurn = 216;
	}
	
	public void StopEndRouteTurnSpeed(){
		endRouteTurn = 0;
	}

	/// <summary>
	/// A 0.1 s turnDamp briefly holds turning as the walk resumes.
	/// </summary>
	void PlayWalk(){
		GetComponent<Animation>()["Walk"].AddMixingTransform(Pelvis, true);
		GetComponent<Animation>().CrossFade("Walk", 1);
		turnDamp=0.1f;
	}

	/// <summary>
	/// Opens the sword's damage window; on easy it also lowers the melee damage.
	/// </summary>
	public void StartDamage(){
		melscr1.isPowered=true;

		if(pcscript.GameDifficulty==1){
			melscr1.damage = EasyMelee;
		}
	}

	/// <summary>
	/// Closes the damage window and stops forward chase movement until StopNoTurn.
	/// </summary>
	public void StopDamage(){
		melscr1.isPowered=false;
		stopMove=true;
	}

	public void StartNoTurn(){
		notTurning=true;
	}
	/// <summary>
	/// Ends an attack: clears the queued follow-up, allows movement and restarts the turn rate at
	/// 5, which Update raises back toward 70.
	/// </summary>
	public void StopNoTurn(){
		notTurning=false;
		nextAttack=0;
		fightTurnSpeed=5;

		stopMove = false;
	}
	public void StopLeap(){
		leapSpeed=0;
	}
	public void StartLeap(){
		leapSpeed=8;
	}

	/// <summary>
	/// Chooses the swing sound from the clip playing; a Sweep uses one clip before 0.75 s into the
	/// animation and another after.
	/// </summary>
	public void PlaySwordSound(){
		if(GetComponent<Animation> ().IsPlaying("Sweep")){
			if(GetComponent<Animation>()["Sweep"].time<0.75f){
				MakeNoise(Head.position,true,false,0.4f,clips[1],0,0,true,20f);
			}else{
				MakeNoise(Head.position,true,false,0.4f,clips[3],0,0,true,20f);
			}
		}
		else if(GetComponent<Animation> ().IsPlaying("Thrust")){
			MakeNoise(Head.position,true,false,0.4f,clips[2],0,0,true,20f);
		}
		else if(GetComponent<Animation> ().IsPlaying("Chop")){
			MakeNoise(Head.position,true,false,0.4f,clips[4],0,0,true,20f);
		}
	}

	/// <summary>
	/// Starts the in-place search with EndOfRoute, plays a search sound at most once every 30 s,
	/// and shows the teleport effect at the route start.
	/// </summary>
	void SearchAnim(){
		GetComponent<Animation>().Play("EndOfRoute");

		if(searchingSoundTimer<=0){
			MakeNoise(Head.position,true,false,0.2f,clips[4],0,0,true,20f);
			searchingSoundTimer=30;
		}

		SpawnTeleportEffect();
		isSearching=true;
	}

	/// <summary>
	/// Applies damage and stamina loss, handles death, and then switches to pursuit even if the hit
	/// was fatal.
	/// </summary>
	public void GetHit(float Damage, float staminaLoss, bool restartFlinch, Collider col, Vector3 hitPoint, Vector3 direction, float force, int flinchType){
		if(getHitSoundTimer<=0){
			getHitSoundTimer=0.2f;
		}

		health-=Damage;

		stamina -= staminaLoss;
		
		// Death clears the player's current-enemy link if it pointed here, shortens the teleport
		// effects to at most 1 s, plays Die and the death sounds, and makes Update stop running.
		if(health<=0){
			{//die
				if( PlayerCollider != null){
					Destroy(PlayerCollider);
				}
				health = 0;
				if(enscr == pcscript.CurrentEnemy){
					pcscript.UpdateCurrentEnemy();
					pcscript.CurrentEnemy = null;
				}

				//destroy effects
				if(SpawnedTeleportEffect1 != null){
					FadeOutParticle teleportEffectScript;
					if(SpawnedTeleportEffect1.GetComponent<FadeOutParticle>()!=null){
						teleportEffectScript = SpawnedTeleportEffect1.GetComponent<FadeOutParticle>();
						if(teleportEffectScript.lifeTime > 1){
							teleportEffectScript.lifeTime=1;
						}
					}
				}
				if(SpawnedTeleportEffect2 != null){
					FadeOutParticle teleportEffectScript;
					if(SpawnedTeleportEffect2.GetComponent<FadeOutParticle>()!=null){
						teleportEffectScript = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
						if(teleportEffectScript.lifeTime > 1){
							teleportEffectScript.lifeTime=1;
						}
					}
				}

				// Kill streak: the first kill starts a 2 s window with a count of 1, and each
				// later kill adds 1 s and 1 to the count. A count of 2, 3 or 5 gains an
				// achievement; hasAwardedKill stops a second count for the same warden.
				if(!hasAwardedKill){
					if(pcscript.DoubleKillTimer==0){
						pcscript.DoubleKillTimer=2;
						pcscript.RecentKills=1;
					}else{
						pcscript.DoubleKillTimer+=1;
						pcscript.RecentKills+=1;
						if(pcscript.RecentKills==2){
							pcscript.GainAchievement("DoubleAchieve");
						}
						if(pcscript.RecentKills==3){
							pcscript.GainAchievement("TripleAchieve");
						}
						if(pcscript.RecentKills==5){
							pcscript.GainAchievement("QuintAchieve");
						}
					}
					hasAwardedKill=true;
				}

				GetComponent<Animation>().CrossFade("Die");
				DetectCanvas.SetActive(false);

				//make sound
				MakeNoise(transform.position,true,false,0.1f,clips[7],10f,40f,false,20f);
				MakeNoise(transform.position,false,false,0.15f,clips[9],20f,50f,false,60f);

				pcscript.canAttractEnemies=true;
			}
		}

		// The remaining steps switch any hit warden to pursuit, counting a detection and locking
		// doorToLock as on discovery.
		if(action!=2 && shotCooldown<0.5){
			shotCooldown=0.5f;
		}
		startedSearch=false;
		if(action!=2){
			turnAroundDelay=0.4f;
		}

		if(action==1 || action==5 || action ==6){
			if(laughing==null){
				MakeNoise(Head.position,true,false,0.6f,clips[5],12f,30f,true,22f);
			}
		}

		if(action==1 || action==6){
			pcscript.Detections+=1;
		}
		
		if(doorToLock != null){
			doorToLock.Lock();
		}
		
		// Pursuit starts here even if health reached zero, but Update no longer runs once health
		// is zero.
		action = 2;
		stopMove = false;
		seenPlayerTime = 0;
	}

	/// <summary>
	/// Spawns the lantern projectile and sets when the next throw may come.
	/// </summary>
	public void FireLantern(){
		GameObject lantern = Instantiate(lanternAttack, lanternSpawn.position, lanternSpawn.rotation) as GameObject;

		//rotate towards direction only if looking
		if(PCAngle<20){
			// Aims at the player only when the warden nearly faces them (under 20°); otherwise the
			// lantern keeps lanternSpawn's facing.
			lantern.transform.LookAt(pcscript.aimNode.position); 
		}

		if(pcscript.GameDifficulty==1){
			lantern.GetComponent<Projectile>().damage = EasyDamage;
		}
		
		// Integer Random.Range gives a 3, 4 or 5 s wait normally; a low-blocked warden throws
		// again after 0.5–1.25 s.
		if(!isLowBlocked){
			lanternDelay = Random.Range(3,6);
		}else{
			lanternDelay = Random.Range(0.5f,1.25f);
		}
		
		MakeNoise(lanternSpawn.position,true,false,0.5f,clips[8],8,40,false,20f);
	}

	/// <summary>
	/// Fills searchRoute with navmesh corners from the warden's position to the target and resets
	/// searchPoint.
	/// </summary>
	void MakePath(Vector3 routeTarget){
		agent.gameObject.SetActive(true); 
		agent.transform.position = transform.position;
		
		// The path is calculated into the agent's own path object before it is copied out.
		NavMeshPath path = agent.path; 
		agent.CalculatePath(routeTarget,path);
		
		// If no path is found there are no corners, so searchRoute ends up empty.
		int pathCount = path.corners.Length;
		Vector3[] newRoute = new Vector3[pathCount];
		
		for(int i=0; i<pathCount; i++){
			newRoute[i] = path.corners[i];
		}
		
		searchRoute = newRoute;
		searchPoint = 0;

		agent.gameObject.SetActive(false);//desactivate agent gameobject until next use
	}
}
