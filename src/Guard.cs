/*
 * Drives one guard enemy in Unity. Each frame, Update first measures flat distances to the player,
 * the current route point or search corner, and the formation node. It then runs a state machine
 * keyed on the integer action: -2 falls and lands, -1 and 0 run to a formation node, 1 patrols a
 * route, 2 fights from a node, 5 follows a nav-mesh path, and 6 stands idle. During fights, guards
 * share EnemyNode occupancy flags through LookForNewPosition, SimpleNodeMove, SwitchNodes and
 * ClearNodes, so a node held or reserved by one guard is skipped by the others. Damage arrives
 * through GetHit, which updates health and the on-screen meter. When health or stamina runs out,
 * GetHit calls Ragdoll, which hands the body to physics and an OutGuard component and then removes
 * this script. The public parameterless setters let outside callers change speeds and damage
 * windows while clips play.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guard : MonoBehaviour
{
    /// <summary>
    /// Physics proxies for the skeleton. Ragdoll re-parents each animated bone listed further down
    /// under the matching ...Col transform, so these rigid bodies carry the mesh once the guard
    /// goes limp.
    /// </summary>
    public Transform PelvisCol;
    public Transform HeadCol;
    public Transform HelmetCol;
    public Transform Spine1Col;
    public Transform Spine2Col;
    public Transform Spine3Col;
    public Transform ShoulderRCol;
    public Transform ShoulderLCol;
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
    /// <summary>
    /// Animated bones that mirror the ...Col list above one for one. The ...Col fields have no
    /// matching bones for Helmet and Pickup.
    /// </summary>
    public Transform Pelvis;
    public Transform Head;
    public Transform Spine1;
    public Transform Spine2;
    public Transform Spine3;
    public Transform ShoulderR;
    public Transform ShoulderL;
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
    /// <summary>
    /// CoverCheck is the origin for the cover rays and the interact ray. Start clones a point 1.7
    /// units below it and keeps that point as lowCoverCheck.
    /// </summary>
    public Transform CoverCheck;
    public Transform lowCoverCheck;
    public LayerMask coverAndPlayerMask;
    public LayerMask controllerMask;
    public LayerMask StepMask;
    public LayerMask StepLosMask;
    public LayerMask InTheWayMask;
    public Transform Barrel;
    public Transform Effect;
    public Transform sideCheck;
    private bool isPlayerInCover;
    public Transform PathCheck;
    public Transform Player;
    public PC2 pcscript;
    public Transform lowPlayer;
    /// <summary>
    /// Horizontal distance to the player, recomputed at the top of every Update with the height
    /// difference removed. It is copied into Enemy.distance each frame.
    /// </summary>
    public float distance;
    private float aimAngle;
    /// <summary>
    /// Angles between the Pointer objects and HeadForward, in degrees (0 to 180). Update copies
    /// PCAngle into the Enemy component every frame.
    /// </summary>
    public float PCAngle;
    public float PCAngle2;
    public float PCAngleVert;
    /// <summary>
    /// Angle between pointPointer and the body's rotation. The state branches aim pointPointer at
    /// the current target with yaw only, and the guard moves forward only while this value is under
    /// 10 degrees.
    /// </summary>
    public float pointAngle;
    public float pointAngle2;
    public Transform Pointer;
    public Transform PointerVertical;
    public Transform Pointer2;
    public Transform pointPointer;
    public Transform pointPointer2;
    /// <summary>
    /// Per-route-point post times, indexed like route. Start pads this array with zeros up to
    /// route.Length, so indexing it by prevPoint at a route end stays in range.
    /// </summary>
    public float[] GuardPostTime;
    private float postTimer;
    private bool isEndOfRoute;
    private float turnDamp;
    /// <summary>
    /// Patrol points. currentPoint indexes into route; routeDir 1 walks toward higher indices and 2
    /// walks toward lower ones. circularRoute decides whether an end wraps around or reverses
    /// direction.
    /// </summary>
    public Transform[] route;
    /// <summary>
    /// Path corners produced by MakePath. searchPoint is the corner currently being walked to in
    /// action 5.
    /// </summary>
    public Vector3[] searchRoute;
    public int currentPoint;
    public int searchPoint;
    /// <summary>
    /// Sub-state of action 5. Stage 1 walks the path and ends in a search spin; stage 2 spins until
    /// the search clip stops; stage 3 runs the path without spinning; stage 4 returns to the route
    /// or to idle.
    /// </summary>
    public int searchStage;
    private float seenPlayerTime;
    public Transform pointing;
    private Vector3 direction;
    public Transform Body;
    public GameObject projectile;
    public GameObject MuzzleFlash;
    public Transform fireNode;
    private int routeLength;
    public bool circularRoute;
    public Transform NPTarget;
    private float fightStyleTimer;
    private float dieTimer;
    /// <summary>
    /// Both flags are rebuilt every frame from the clips that are playing. Stagger clips count as
    /// flinching too, but only stagger clips set staggering.
    /// </summary>
    private bool flinching;
    private bool staggering;
    public CharacterController controller;
    public GameObject selfPrefab;
    public bool soundHeard;
    public Vector3 soundPos;
    public GameObject soundNav;
    public Texture2D dead;
    public Texture2D unconcscious;
    public GameObject Icon;
    private bool dontMove;
    private int failedReroutes;
    public GameObject navTemp;
    public LayerMask EnemyMask;
    public Transform Caster;
    public GameObject PointHolder;
    private int nextStyle;
    private bool sightBlocked;
    /// <summary>
    /// Sideways part of moveDirection, for example 0.5 while side-stepping a guard. latTimer counts
    /// it back to zero.
    /// </summary>
    private float lateral;
    private float latTimer;
    public Transform HeadForward;
    /// <summary>
    /// Degrees per second that the guard spins during search stage 2. StartRot and RotSpeed set
    /// this value.
    /// </summary>
    private float searchRotSpeed;
    private int searchRotStage;
    private bool isSearching;
    public bool startedSearch;
    private bool angleWide;
    public GameObject WeaponDrop;
    private Enemy enscr;
    private int timesHit;
    /// <summary>
    /// Backward push speed after Staggered. Update decays it by 12 per second while a stagger clip
    /// plays.
    /// </summary>
    private float staggerSpeed;
    public Transform StaggerHold;
    private float turnAroundDelay;
    public bool HasLeftRoute;
    public GameObject Sound2D;
    public GameObject Sound3D;
    public AudioClip[] clips;
    public LayerMask VentMask;
    public GameObject HitEffect;
    public GameObject HitRing;
    public GameObject EnemyLine;
    private float searchingSoundTimer;
    private float stepSoundDelay;
    public Transform VertDir;
    public bool hasShield;
    public bool isHelmeted;
    public GameObject shield;
    public bool isPhantom;
    public bool isKnockoutTutorial;
    /// <summary>
    /// Lives on a separate spawned object that stays inactive except inside MakePath, so the agent
    /// computes paths but never moves this guard itself.
    /// </summary>
    public NavMeshAgent agent;
    public GameObject NavPrefab;
    public GameObject StartHold;
    /// <summary>
    /// Position sampled by the stuck check in action 5. A zero vector means no sample has been
    /// taken yet.
    /// </summary>
    private Vector3 lastSpot;
    private int timesDistChecked;
    private float endRouteTurn;
    private int endRouteTurnStage;
    private bool bashTime;
    private float leapSpeed;
    public EnemyMelee melscr1;
    public GameObject Key;
    public GameObject SpawnKey;
    public Material DroppedMaterial;
    public GameObject Sadness;
    public GameObject Emote;
    public bool isSad;
    public bool isInteracting;
    public LayerMask InteractMask;
    public bool isSleeping;
    private bool isLowBlocked;
    private float lowCheckTimer;
    public bool alreadyDroppedAmmo;
    public GameObject TeleportEffect;
    public GameObject SpawnedTeleportEffect1;
    public GameObject SpawnedTeleportEffect2;
    public bool willPoint;
    private bool hasPointedAtPlayer;
    public GameObject PlayerSpotPursue;
    public Material Yellow;
    public Material Red;
    public Material HelmetRed;
    public Material White;
    public Material HelmetWhite;
    public Renderer meshRend;
    public bool isInvestigating;
    private bool hasAwardedKill;
    public Animation anim;
    public GameObject PlayerCollider;
    private bool inView;
    private float DetectDelay;
    private float clearCanvasDelay;
    public GameObject DetectCanvas;
    public GameObject Exclamation;
    public GameObject RingIcon;
    public Image RingMeter;
    /// <summary>
    /// Forced to 2 whenever action is neither 1 nor 6. Nothing in this class lowers it again.
    /// </summary>
    private int AlertLevel;
    public Renderer[] MeshRends;
    public Material[] RedMats;
    public Material[] YellowMats;
    public Material[] WhiteMats;
    public Renderer helmetRend1;
    public Renderer helmetRend2;
    public Transform[] ShotgunBarrels;
    public GameObject ddosProjectile;
    /// <summary>
    /// Transform the guard runs to in actions -1 and 0. formationDistance is the flat distance to
    /// it, recomputed every frame while the transform is set.
    /// </summary>
    public Transform formationNode;
    /// <summary>
    /// The EnemyNode this guard holds or is heading to. LookForNewPosition reads its Side and
    /// NodeID.
    /// </summary>
    public EnemyNode nodescr;
    public float ShootBeforeMovingTimer;
    public bool FirstMoveNode;
    /// <summary>
    /// Sub-state of action 2. Stage 1 finishes the stop-run clip and then picks a fire clip; stage
    /// 2 lets the fire clip play and then looks for a new node; stage 3 plays a start-run clip and
    /// then switches to action -1.
    /// </summary>
    private int fightStage;
    private float pzazTurnSpeed;
    public GameObject ChargeEffect;
    /// <summary>
    /// Charge effect spawned by StartCharging. Fire detaches it, and moving to another node or
    /// ragdolling destroys it.
    /// </summary>
    private GameObject currentCharge;
    /// <summary>
    /// Nodes passed through on the way to a new node. SimpleNodeMove marks them occupied, and
    /// ClearNodes frees them on arrival or at death.
    /// </summary>
    public EnemyNode[] NodesToClear;
    private WaveMaster wavescr;
    /// <summary>
    /// Built once from WaveMaster by SetNodesToWaveMaster. The code treats index 0 as the slot next
    /// to NodeCenter, with higher indices further out, and reads up to index 4.
    /// </summary>
    private EnemyNode[] NodesL;
    private EnemyNode[] NodesR;
    private EnemyNode NodeCenter;
    /// <summary>
    /// Screen health bar. HealthMain shows current health, and HealthChip trails behind it,
    /// shrinking after a short delay.
    /// </summary>
    public GameObject HealthMeter;
    public Transform HealthMain;
    public Transform HealthChip;
    private float chipDelay;
    private bool hasStartedFall;
    public AudioClip[] TacticalClips;
    private float TalkDelay;
    public GameObject LandEffect;
    public GameObject FallingTrail;
    /// <summary>
    /// Last 3D sound that MakeNoise attached to this guard. Ragdoll destroys it so the sound does
    /// not outlive the body.
    /// </summary>
    private GameObject DestroySoundOnDeath;
    public GameObject DeathFlash;
    
	/// <summary>
	/// Recomputed at the top of every Update. moveDirection is forward plus lateral, moveDirection2
	/// is the local right axis, and moveDirection3 is the downward fall velocity.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 moveDirection2 = Vector3.zero;
	private Vector3 moveDirection3 = Vector3.zero;
    private float coverCheckTimer = 1f;
	/// <summary>
	/// State key read by Update. The values handled here are -2, -1, 0, 1, 2, 5 and 6.
	/// </summary>
	public int action = 1;
	public float speed = 5.0f;
	public float walkSpeed = 1f;
	public float maxSpeed = 5.0f;
	public int weapon = 1;
    public float health = 100f;
    public float maxHealth = 100f;
	public float stamina = 100f;
    public string EnemyName = "SECURITY PROGRAM 0";
    public float targetDistance = 5.0f;
    /// <summary>
    /// Counts down every frame. Fire resets it to coolDown after each shot, and GetHit raises it to
    /// at least 0.5 outside action 2.
    /// </summary>
    private float shotCooldown = 0.5f;
    public float coolDown = 1f;
    /// <summary>
    /// 1 walks the route forward and 2 walks it backward. Update flips the value at route ends when
    /// circularRoute is false.
    /// </summary>
    public int routeDir = 1;
    public bool setRoute = true;
    private float searchTimer = 5f;
    private int fightStyle = 1;
    private float stepTimer = 1.3f;
    private float stepSpeed = 4f;
    public bool isLooking = true;
    public float soundReactTimer = 1f;
    private float stepSoundMin = 1f;
    private float stepSoundMax = 6f;
    private float getHitSoundTimer = 0.2f;
    public float helmetHealth = 20f;
    private float checkIfMovingTimer = 5f;
    /// <summary>
    /// -1 means no key. Any other value shows the Key object and becomes the power of the pickup
    /// that Ragdoll drops.
    /// </summary>
    public int hasKey = -1;
    private float stillBashDelay = 0.25f;
    private float investigateCheckTimer = 0.2f;
    /// <summary>
    /// -5 means not counting. Any other value rises one per second, and at 30 it resets to -5 and
    /// clears SideSpotted.
    /// </summary>
    private float SpottedPlayer = -5f;
    private string SideSpotted = "none";
    /// <summary>
    /// 10 means inactive. GetHit and GetTapped set it to 0.5 when a shielded guard is struck up
    /// close in actions 1 or 6, and Update then counts it down to 0.
    /// </summary>
    private float shieldJumpDelay = 10f;
    private float detectSpeed = 1f;
    private float EasyHealth = 60f;
    private float EasyDamage = 15f;
    public float continueRunningDelay = -10f;
    /// <summary>
    /// Starts at 10 rather than 0, so the 0.25 arrival checks cannot fire before the first Update
    /// measures the real distance.
    /// </summary>
    public float formationDistance = 10f;
    private float fightSpeed = 5f;
    /// <summary>
    /// Width of the trailing chip bar, as a fraction from 0 to 1 of full health.
    /// </summary>
    private float chipHealth = 1f;
    /// <summary>
    /// Extra downward speed added to the base 10 in moveDirection3. During a fall, gravMult is the
    /// rate at which gravity itself grows.
    /// </summary>
    private float gravity = 10f;
    private float gravMult = 10f;
    /// <summary>
    /// With weapon 3, this picks the Shotgun-suffixed PZAZ clips; otherwise the plain PZAZ clips
    /// play.
    /// </summary>
    private bool UseShotgunAnims = true;
    

    // Use this for initialization
    void Start ()
    {

		// Uses the Animation component on this object only when none was assigned in the
		// inspector.
		if( anim == null && gameObject.GetComponent<Animation>()){
			anim = gameObject.GetComponent<Animation>();
		}

        // GameObject.Find matches by exact name. Objects named Player, LookNode2 and WaveMaster
        // must exist in the scene, or dereferencing the null result throws here.
        Player = GameObject.Find("Player").transform;
        lowPlayer = GameObject.Find("LookNode2").transform;
        pcscript = Player.GetComponent<PC2>();
        controller = gameObject.GetComponent<CharacterController>();
        enscr = gameObject.GetComponent<Enemy>();
        wavescr = GameObject.Find("WaveMaster").GetComponent<WaveMaster>();
        // Builds lowCoverCheck as a child point 1.7 units below CoverCheck along its local up.
        // LowObstacleCheck casts from it.
        GameObject holder = (GameObject)Instantiate(PointHolder, CoverCheck.position, CoverCheck.rotation);
        lowCoverCheck = holder.transform;
        lowCoverCheck.Translate(new Vector3(0, -1.7f, 0));
        lowCoverCheck.parent = gameObject.transform;
        // Shielded guards get StopDamage inserted 0.458 seconds into both bash clips, so melee
        // damage turns off partway through each swing. The clips must exist under these names.
        if (hasShield)
        {
            AnimationEvent shieldEvent = new AnimationEvent();
            shieldEvent.functionName = "StopDamage";
            shieldEvent.time = 0.458f;
            anim.GetClip("LeapBash").AddEvent(shieldEvent);
            AnimationEvent shieldEvent2 = new AnimationEvent();
            shieldEvent2.functionName = "StopDamage";
            shieldEvent2.time = 0.458f;
            anim.GetClip("Bash").AddEvent(shieldEvent2);
        }
        if (isPhantom)
        {
            anim.Play("PhantomSpawn");
        }
        // Spawns the agent's object and disables it straight away. MakePath switches it on only
        // for the length of one path calculation.
        GameObject NavBase = (GameObject)Instantiate(NavPrefab, transform.position, transform.rotation);
        agent = NavBase.GetComponent< NavMeshAgent >();
        agent.gameObject.SetActive(false);
        // An idle guard (action 6) with no route gets a one-point route at its spawn spot, so the
        // code that reads route[currentPoint] and returns to the route has a point to use.
        if(action == 6 && route.Length == 0)
        {
            Transform[] newRoute = new Transform[1];
            GameObject newNode = (GameObject)Instantiate(StartHold, transform.position, transform.rotation);
            newRoute[0] = newNode.transform;
            route = newRoute;
        }
       if (hasKey != -1)
        {
            Key.SetActive(true);
        }
       // Pads with zeros when the route is longer. A longer GuardPostTime array is left as it is.
       if(route.Length > GuardPostTime.Length)
        {
            GuardPostTime = new float[route.Length];
        }
       // Adds RenderSet with layer 1 to every child renderer that lacks one, except an object
       // named visor_001.
       Renderer[] meshRends = gameObject.GetComponentsInChildren<Renderer>();
       foreach(Renderer R in meshRends)
        {
            if(R.gameObject.GetComponent<RenderSet>() == null && R.gameObject.name != "visor_001")
            {
                R.gameObject.AddComponent<RenderSet>();
                R.gameObject.GetComponent<RenderSet>().RenderLayer = 1;
            }
        }
       // The integer Random.Range excludes its maximum, so talkRand is 1 to 4 and one guard in
       // four starts with a 5 to 9 second TalkDelay. The others keep 0 and may speak at their
       // first TryToTalk.
       int talkRand = Random.Range(1, 5);
       if(talkRand == 1)
        {
            TalkDelay = Random.Range(5, 10);
        }
    }

    // Update is called once per frame
    void Update()
    {

        // moveDirection3 points down at 10 + gravity units per second. For example, gravity 10
        // moves the guard down 20 units per second until the controller meets the ground.
        moveDirection = new Vector3(lateral, 0f, 1f);
        moveDirection = transform.TransformDirection(moveDirection);
        moveDirection2 = new Vector3(1f, 0f, 0f);
        moveDirection2 = transform.TransformDirection(moveDirection2);
        moveDirection3 = new Vector3(0f, -10f - gravity, 0f);
        moveDirection3 = transform.TransformDirection(moveDirection3);
        // The player's position is flattened to the guard's height before measuring. For example,
        // a player 3 units above and 4 units ahead gives a distance of 4.
        if (Player != null)
        {
            Vector3 flatEnemPos = new Vector3(Player.position.x, transform.position.y, Player.position.z);
            distance = Vector3.Distance(flatEnemPos, transform.position);
        }
        if(formationNode != null)
        {
            Vector3 flatEnemPos = new Vector3(formationNode.position.x, transform.position.y, formationNode.position.z);
            formationDistance = Vector3.Distance(flatEnemPos, transform.position);
        }
        
        // What targetDistance measures depends on the state. Normally it is the current route
        // point; in action 5 it is the current search corner, left unchanged once searchPoint
        // passes the end; in action 3 it is NPTarget. It is skipped entirely when the route is
        // empty.
        if (route.Length > 0)
        {
            if (action != 3)
            {
                Vector3 flatPos = new Vector3(0f, 0f, 0f);
                if (action != 5)
                {
                    flatPos = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
                }
                else if(searchPoint < searchRoute.Length)
                {
                    flatPos = new Vector3(searchRoute[searchPoint].x, transform.position.y, searchRoute[searchPoint].z);
                }
                if (searchPoint < searchRoute.Length || action != 5)
                {
                    targetDistance = Vector3.Distance(flatPos, transform.position);
                }
            }
            else
            {
                Vector3 flatTarget = new Vector3(NPTarget.position.x, transform.position.y, NPTarget.position.z);
                targetDistance = Vector3.Distance(flatTarget, transform.position);
            }
        }
        // These angles are read before the state branches re-aim pointPointer later in the frame,
        // so pointAngle reflects the previous frame's aim.
        PCAngle = Quaternion.Angle(Pointer.transform.rotation, HeadForward.rotation);
        PCAngle2 = Quaternion.Angle(Pointer2.transform.rotation, HeadForward.rotation);
        pointAngle = Quaternion.Angle(pointPointer.transform.rotation, transform.rotation);
        pointAngle2 = Quaternion.Angle(pointPointer2.transform.rotation, transform.rotation);
        enscr.PCAngle = PCAngle;
        enscr.distance = distance;

        // A new sound reported by Enemy is latched into soundHeard and the report is cleared.
        // Otherwise the local flag is mirrored back to Enemy.
        if (enscr.newSound == true)
        {
            soundHeard = true;
            enscr.newSound = false;
        }
        else
        {
            enscr.soundHeard = soundHeard;
        }
        // Movement and all timers freeze while the time scale is 0.
        if(Time.timeScale != 0)
        {
            // Dead or sleeping guards skip the whole state machine; only the sleeping clip below
            // can still play.
            if(health > 0 && !isSleeping)
            {
                // Gravity is applied before any state movement, every frame, whatever the action.
                controller.Move(moveDirection3 * Time.deltaTime);
                // Stamina regenerates 3 per second while patrolling, 0.5 per second in other
                // states, and not at all in action 2. The check happens before adding, so one
                // frame can push it slightly past 100.
                if (stamina < 100)
                {
                    if (action == 1)
                    {
                        stamina += (3f * Time.deltaTime);
                    }
                    else if (action != 2)
                    {
                        stamina += (0.5f * Time.deltaTime);
                    }
                }
                // These ranges feed MakeNoise when isStep is set, so footsteps carry further while
                // running.
                if (anim.IsPlaying("Run"))
                {
                    stepSoundMin = 3f;
                    stepSoundMax = 10f;
                }
                else
                {
                    stepSoundMin = 2f;
                    stepSoundMax = 6f;
                }
                if (stepSoundDelay > 0)
                {
                    stepSoundDelay -= 1f * Time.deltaTime;
                }
                if (SpottedPlayer != -5)
                {
                    SpottedPlayer += 1f * Time.deltaTime;
                }
                if (SpottedPlayer > 30)
                {
                    SpottedPlayer = -5;
                    SideSpotted = "none";
                }
                shotCooldown -= 1 * Time.deltaTime;
                // Every clip plays at 0.75 speed while a walk clip is active and at 1 otherwise.
                // This sets all clips at once, not only the walk clip.
                if (anim.IsPlaying("Walk") || anim.IsPlaying("WalkShotgun"))
                {
                    foreach (AnimationState state in anim)
                    {
                        state.speed = 0.75f;
                    }
                }
                else
                {
                    foreach (AnimationState state in anim)
                    {
                        state.speed = 1f;
                    }
                }
                if (anim.IsPlaying("Flinch1") || anim.IsPlaying("Flinch1Shotgun") || anim.IsPlaying("Stagger") || anim.IsPlaying("StaggerCrouch") || anim.IsPlaying("StaggerShotgun") || anim.IsPlaying("StaggerCrouchShotgun"))
                {
                    flinching = true;
                }
                else
                {
                    flinching = false;
                }
                if (anim.IsPlaying("Stagger") || anim.IsPlaying("StaggerCrouch") || anim.IsPlaying("StaggerShotgun") || anim.IsPlaying("StaggerCrouchShotgun"))
                {
                    staggering = true;
                }
                else
                {
                    staggering = false;
                }
                if (lateral != 0)
                {
                    latTimer -= 1f * Time.deltaTime;
                    if (latTimer <= 0f)
                    {
                        lateral = 0f;
                        latTimer = 0f;
                    }
                }
                // The 10 sentinel keeps this timer idle. Once a hit sets a smaller value, it
                // counts down to 0 and stays there.
                if (shieldJumpDelay > 0 && shieldJumpDelay != 10)
                {
                    shieldJumpDelay -= 1 * Time.deltaTime;
                    if (shieldJumpDelay <= 0f)
                    {
                        shieldJumpDelay = 0;
                    }
                }
                if (getHitSoundTimer > 0f)
                {
                    getHitSoundTimer -= 1f * Time.deltaTime;
                }
                if (searchingSoundTimer > 0f)
                {
                    searchingSoundTimer -= 1f * Time.deltaTime;
                }
                if (anim.IsPlaying("SearchingPistol") || anim.IsPlaying("SearchingShotgun"))
                {
                    isSearching = true;
                }
                else
                {
                    isSearching = false;
                }
                // HearSound clears soundHeard. soundReactTimer is not reset anywhere in this
                // class, so once it has run out, later sounds are handled on the frame they
                // arrive.
                if (soundHeard)
                {
                    soundReactTimer -= 1 * Time.deltaTime;

                    if (soundReactTimer <= 0)
                    {
                        HearSound(soundPos, soundNav);
                    }
                }
                // After chipDelay runs out, the chip bar shrinks at 1 unit of scale per second
                // until it meets the main bar. For example, with the main bar at 0.6 and the chip
                // at 1, it takes 0.4 seconds.
                if (health < maxHealth)
                {
                    if (HealthChip.localScale.x > HealthMain.localScale.x)
                    {
                        chipDelay -= 1f * Time.deltaTime;
                        if (chipDelay <= 0f)
                        {
                            chipHealth -= 1f * Time.deltaTime;
                            if (chipHealth < HealthMain.localScale.x)
                            {
                                chipHealth = HealthMain.localScale.x;
                            }
                            HealthChip.localScale = new Vector3(chipHealth, HealthChip.localScale.y, HealthChip.localScale.z);
                        }
                    }
                }
                // Per-state housekeeping that runs before the branch below. Outside action 2,
                // bashTime is cleared. Outside actions 1 and 6, HasLeftRoute is set and AlertLevel
                // is forced to 2. Outside action 1, any post wait is cancelled.
                if (action != 2)
                {
                    bashTime = false;
                }
                if (action != 1 && action != 6)
                {
                    HasLeftRoute = true;
                }
                if(action != 1)
                {
                    postTimer = 0f;
                }
                // Hides the exclamation mark and the detection canvas once the delay set by
                // GetTapped runs out.
                if(clearCanvasDelay > 0)
                {
                    clearCanvasDelay -= 1f * Time.deltaTime;
                    if(clearCanvasDelay <= 0)
                    {
                        clearCanvasDelay = 0;
                        Exclamation.SetActive(false);
                        DetectCanvas.SetActive(false);
                    }
                }
                if(action != 1 && action != 6 && AlertLevel != 2)
                {
                    AlertLevel = 2;
                }
                if(action == 2)
                {
                    turnDamp = 0f;
                }
                // The shield collider is enabled only in actions 2 and 5. In other states it is
                // switched off, but only while health is above 0, so a shield on a dead body keeps
                // its collider.
                if(hasShield)
                {
                    if (action == 2 || action == 5)
                    {
                        if (!shield.GetComponent< Collider >().enabled)
                        {
                            shield.GetComponent< Collider >().enabled = true;
                        }
                    }
                    else
                    {
                        if (action != 2 && action != 5)
                        {
                            if(shield.GetComponent< Collider >().enabled)
                            {
                                if (health > 0)
                                {
                                    shield.GetComponent< Collider >().enabled = false;
                                }
                            }
                        }
                    }
                }
                // TalkDelay counts down only while fighting or running between nodes, which are
                // the states that call TryToTalk.
                if(action == 2 || action == -1)
                {
                    if(TalkDelay > 0)
                    {
                        TalkDelay -= 1 * Time.deltaTime;
                    }
                }
                // A stagger takes precedence over every action. The guard slides back along
                // moveDirection at staggerSpeed, which decays by 12 per second; for example, a
                // force of 6 lasts 0.5 seconds and covers about 1.5 units. When the speed reaches
                // 0, the StaggerHold marker made by Staggered is destroyed.
                if (staggering)
                {
                    if(staggerSpeed > 0)
                    {
                        controller.Move(moveDirection * -staggerSpeed * Time.deltaTime);
                        staggerSpeed -= 12f * Time.deltaTime;
                        if(staggerSpeed <= 0)
                        {
                            Destroy(StaggerHold.gameObject);
                        }
                    }
                }
                else if(action == -2)
                {
                    // Action -2, a fall onto the arena. The first frame starts the falling clip.
                    // After that, the landing logic runs only while that clip is still playing.
                    if (!hasStartedFall)
                    {
                        anim.Play("PZAZFalling");
                        hasStartedFall = true;
                    }
                    else
                    {
                        if (anim.IsPlaying("PZAZFalling"))
                        {
                            // The ground counts as reached when FallingCast hits within 1 unit
                            // below the pivot. The landing noise plays only if a land clip is not
                            // already running, so it sounds once.
                            if (FallingCast(transform, 1f))
                            {
                                if(!anim.IsPlaying("PZAZLand1") && !anim.IsPlaying("PZAZLand1Shotgun"))
                                {
                                    MakeNoise(transform.position, true, false, 1f, pcscript.sounds[11], 20f, 100f, true);
                                }
                                if(weapon == 3 && UseShotgunAnims)
                                {
                                    anim.CrossFade("PZAZLand1Shotgun", 0.1f);
                                }
                                else
                                {
                                    anim.CrossFade("PZAZLand1", 0.1f);
                                }
                                // fightSpeed is zeroed here, and the land branch below accelerates
                                // only from values above 0. The guard stays put until a setter
                                // such as SetPZAZSpeedLow raises the speed, after which it ramps
                                // up by 16 per second to a cap of 7.
                                fightSpeed = 0f;
                                LandEffect.SetActive(true);
                                LandEffect.transform.parent = null;
                            }
                            else
                            {
                                // While still airborne, gravMult rises by 10 per second and
                                // gravity rises by gravMult per second, stopping once gravity
                                // reaches 100. For example, after one second gravMult is about 20
                                // and gravity about 25.
                                if(gravity < 100f)
                                {
                                    if(gravMult < 100)
                                    {
                                        gravMult += 10f * Time.deltaTime;
                                    }
                                    gravity += gravMult * Time.deltaTime;
                                }
                            }
                        }
                        else
                        {
                            if(anim.IsPlaying("PZAZLand1") || anim.IsPlaying("PZAZLand1Shotgun"))
                            {
                                if (fightSpeed > 0 && fightSpeed < 7)
                                {
                                    fightSpeed += 16f * Time.deltaTime;
                                    if (fightSpeed > 7f)
                                    {
                                        fightSpeed = 7f;
                                    }
                                }
                                if (fightSpeed > 0f)
                                {
                                    TurnToPoint(5f, formationNode.position, true);
                                }
                                controller.Move(moveDirection * fightSpeed * Time.deltaTime);
                            }
                            else
                            {
                                // Once the land clip ends, the guard switches to action 0 to run
                                // to its node. gravity goes back to 0, so the base downward speed
                                // of 10 applies again.
                                action = 0; 
                                fightSpeed = 0;
                                gravity = 0;
                                FallingTrail.SetActive(false);
                            }
                        }
                    }
                }
                else if (action == -1)
                {
                    // Action -1 runs toward formationNode at a fixed 7 units per second. The
                    // target rotation is reduced to yaw by zeroing its x and z, and Slerp turns
                    // the guard quickly at rate 15.
                    Quaternion rotation = Quaternion.LookRotation(formationNode.position - transform.position);
                    rotation.x = 0;
                    rotation.z = 0;
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 15 * Time.deltaTime);
                    speed = 5;
                    controller.Move(moveDirection * 7 * Time.deltaTime);
                    if(weapon == 3 && UseShotgunAnims)
                    {
                        anim.CrossFade("PZAZRunShotgun", 0.3f);
                    }
                    else
                    {
                        anim.CrossFade("PZAZRun", 0.3f);
                    }
                    // Arrival is within 0.25 units. SwitchNodes and MoveToNode set FirstMoveNode,
                    // so their first arrival is only a travel point; the target then changes to
                    // the node itself and the run continues.
                    if(formationDistance <= 0.25f)
                    {
                        if (!FirstMoveNode)
                        {
                            action = 2;
                            // Random.Range with integers gives 3 to 6 here. Reserved pass-through
                            // nodes are released now that the guard holds its destination.
                            ShootBeforeMovingTimer = Random.Range(3, 7);
                            nodescr.InPosition = true;
                            if (NodesToClear.Length > 0)
                            {
                                ClearNodes();
                            }
                            if(weapon == 3 && UseShotgunAnims)
                            {
                                anim.CrossFade("PZAZStopRun1Shotgun", 0.3f);
                            }
                            else
                            {
                                anim.CrossFade("PZAZStopRun1", 0.3f);
                            }
                            TryToTalk();
                            fightStage = 1;
                            fightSpeed = 5f;
                        }
                        else
                        {
                            // Setting 5 keeps the arrival test from firing again before the next
                            // frame measures the distance to the new target.
                            formationDistance = 5;
                            formationNode = nodescr.transform;
                            FirstMoveNode = false;
                        }
                    }
                }
                else if(action == 0f)
                {
                    // Action 0 is the first run after landing. It moves the same way as -1, but on
                    // arrival it claims formationNode's EnemyNode: occupied, in position, not
                    // wanting to switch, with this Enemy as its occupant.
                    Quaternion rotation = Quaternion.LookRotation(formationNode.position - transform.position);
                    rotation.x = 0;
                    rotation.z = 0;
                    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 15 * Time.deltaTime);
                    speed = 5;
                    controller.Move(moveDirection * 7f * Time.deltaTime);
                    if(weapon == 3 && UseShotgunAnims)
                    {
                        anim.CrossFade("PZAZRunShotgun", 0.3f);
                    }
                    else
                    {
                        anim.CrossFade("PZAZRun", 0.3f);
                    }
                    if(formationDistance <= 0.25f)
                    {
                        action = 2;
                        formationDistance = 5;
                        // Integer range, so the value is 4 to 7.
                        ShootBeforeMovingTimer = Random.Range(4, 8);
                        nodescr = formationNode.gameObject.GetComponent<EnemyNode>();
                        nodescr.IsOccupied = true;
                        nodescr.InPosition = true;
                        nodescr.WantsToSwitch = false;
                        nodescr.CurrEnemy = enscr;
                        if(weapon == 3 && UseShotgunAnims)
                        {
                            anim.CrossFade("PZAZStopRun1Shotgun", 0.3f);
                        }
                        else
                        {
                            anim.CrossFade("PZAZStopRun1", 0.3f);
                        }
                        TryToTalk();
                        fightStage = 1;
                        fightSpeed = 5f;
                    }
                }
                else if (action == 1)
                {
                    // Action 1 patrols the route. Nothing moves while the LostHim clip plays, and
                    // postTimer above 0 means the guard waits at a post instead.
                    if (!anim.IsPlaying("LostHim"))
                    {
                        if (postTimer <= 0f)
                        {
                            isInvestigating = false;
                            // Reaching a point within 0.25 units advances the index. For example,
                            // a non-circular 3-point route moving forward at index 2 switches to
                            // routeDir 2 and index 1. Then, if point 2 has no post time, the
                            // end-of-route clip plays at once; otherwise isEndOfRoute defers the
                            // clip until the post wait ends.
                            if (targetDistance < 0.25f)
                            {
                                int prevPoint = currentPoint;
                                if (routeDir == 1)
                                {
                                    if (currentPoint < route.Length - 1)
                                    {
                                        currentPoint++;
                                    }
                                    else
                                    {
                                        if (circularRoute)
                                        {
                                            currentPoint = 0;
                                        }
                                        else
                                        {
                                            routeDir = 2;
                                            // On a one-point route, the index stays at 0 instead
                                            // of going to -1.
                                            currentPoint = currentPoint > 0 ? currentPoint - 1 : 0;
                                            if( GuardPostTime[prevPoint] <= 0)
                                            {
                                                if(weapon != 3)
                                                {
                                                    anim.CrossFade("EndOfRoute", 0.5f);
                                                }
                                                else
                                                {
                                                    anim.CrossFade("EndOfRouteShotgun", 0.5f);
                                                }
                                            }
                                            else
                                            {
                                                isEndOfRoute = true;
                                            }
                                            endRouteTurnStage = 0;
                                            endRouteTurn = 0f;
                                            // turnDamp 1 freezes steering for one second after a
                                            // route end, so the turn comes from the clip and not
                                            // from the slerp.
                                            turnDamp = 1f;
                                        }
                                    }
                                }
                                else if (routeDir == 2)
                                {
                                    if (currentPoint > 0)
                                    {
                                        currentPoint--;
                                    }
                                    else
                                    {
                                        if (circularRoute)
                                        {
                                            currentPoint = route.Length - 1;
                                        }
                                        else
                                        {
                                            routeDir = 1;
                                            // Clamps to the last index, so a one-point route stays
                                            // at 0.
                                            currentPoint = Mathf.Min(currentPoint + 1, route.Length - 1);
                                            if (GuardPostTime[prevPoint] <= 0)
                                            {
                                                if (weapon != 3)
                                                {
                                                    anim.CrossFade("EndOfRoute", 0.5f);
                                                }
                                                else
                                                {
                                                    anim.CrossFade("EndOfRouteShotgun", 0.5f);
                                                }
                                            }
                                            else
                                            {
                                                isEndOfRoute = true;
                                            }
                                            endRouteTurnStage = 0;
                                            endRouteTurn = 0f;
                                            turnDamp = 1f;
                                        }
                                    }
                                }
                            }
                            if (action == 1)
                            {
                                // During the end-of-route clip, the guard rotates about its up
                                // axis by endRouteTurn degrees per second instead of steering
                                // toward the next point.
                                if (anim.IsPlaying("EndOfRoute") || anim.IsPlaying("EndOfRouteShotgun"))
                                {
                                    transform.Rotate((transform.up * -endRouteTurn) * Time.deltaTime);
                                }
                                else
                                {
                                    // Turning runs at rate 3, or at 0 while turnDamp counts down
                                    // from a route end.
                                    float turnRate = 3f;
                                    if (turnDamp > 0)
                                    {
                                        turnRate = 0;
                                        turnDamp -= 1 * Time.deltaTime;
                                        if (turnDamp <= 0)
                                        {
                                            turnDamp = 0f;
                                            turnRate = 3f;
                                        }
                                    }
                                    else
                                    {
                                        turnRate = 3f;
                                    }
                                    // pointPointer is aimed at the next point with yaw only, and
                                    // pointAngle reads that aim next frame. The guard walks only
                                    // while facing within 10 degrees, so it turns in place first
                                    // on sharp corners.
                                    pointPointer.LookAt(route[currentPoint]);
                                    pointPointer.eulerAngles = new Vector3(0f, pointPointer.eulerAngles.y, 0f);
                                    Quaternion targetRot = Quaternion.LookRotation(route[currentPoint].position - transform.position);
                                    targetRot.x = 0;
                                    targetRot.z = 0;
                                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, turnRate * Time.deltaTime);
                                    if (pointAngle < 10)
                                    {
                                        controller.Move(moveDirection * speed * Time.deltaTime);
                                        // Only weapons 2 and 3 have walk clips chosen here. Any
                                        // other weapon value moves the guard with whatever clip is
                                        // already playing.
                                        if (weapon == 2)
                                        {
                                            anim.CrossFade("Walk", 0.5f);
                                        }
                                        else if (weapon == 3)
                                        {
                                            anim.CrossFade("WalkShotgun", 0.5f);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Waiting at a post. When the wait ends, a pending end-of-route clip
                            // takes priority over the walk clip.
                            if(postTimer > 0)
                            {
                                if(weapon == 2)
                                {
                                    anim.CrossFade("IdlePistol", 0.3f);
                                }
                                else if(weapon == 3)
                                {
                                    anim.CrossFade("IdleShotgun", 0.3f);
                                }
                                postTimer -= 1 * Time.deltaTime;
                                if(postTimer <= 0)
                                {
                                    if (isEndOfRoute)
                                    {
                                        if(weapon != 3)
                                        {
                                            anim.CrossFade("EndOfRoute", 0.5f);
                                        }
                                        else
                                        {
                                            anim.CrossFade("EndOfRouteShotgun", 0.5f);
                                        }
                                        isEndOfRoute = false;
                                    }
                                    else if (weapon == 2)
                                    {
                                        anim.CrossFade("Walk", 0.6f);
                                    }
                                    else if (weapon == 3)
                                    {
                                        anim.CrossFade("WalkShotgun", 0.6f);
                                    }
                                    postTimer = 0f;
                                }
                            }
                        }

                    }
                }
                else if (action == 2)
                {
                    // Action 2 fights from the node, moving through fightStage 1, 2 and 3 as
                    // described at the fightStage field.
                    if(fightStage == 1)
                    {
                        // While the stop-run clip plays, the remaining run speed drains by 1 per
                        // second (from 5 set on arrival) and the guard turns to face the player.
                        if(anim.IsPlaying("PZAZStopRun1") || anim.IsPlaying("PZAZStopRun1Shotgun"))
                        {
                            if(fightSpeed > 0f)
                            {
                                fightSpeed -= 1 * Time.deltaTime;
                            }
                            if(fightSpeed < 0)
                            {
                                fightSpeed = 0;
                            }
                            controller.Move(moveDirection * fightSpeed * Time.deltaTime);
                            TurnToPlayer(5f);
                        }
                        else
                        {
                            // Random.Range(0, 2) gives 0 or 1, so the two fire clips are equally
                            // likely here.
                            int rand = Random.Range(0, 2);
                            if(weapon == 3 && UseShotgunAnims)
                            {
                                if(rand != 0)
                                {
                                    anim.CrossFade("PZAZFire1Shotgun", 0.3f);
                                }
                                else
                                {
                                    anim.CrossFade("PZAZFire2Shotgun", 0.3f);
                                }
                            }
                            else
                            {
                                if(rand != 0)
                                {
                                    anim.CrossFade("PZAZFire1", 0.3f);
                                }
                                else
                                {
                                    anim.CrossFade("PZAZFire2", 0.3f);
                                }
                            }
                            fightStage = 2;
                            fightSpeed = 0f;
                        }
                    }
                    else if(fightStage == 2)
                    {
                        if (anim.IsPlaying("PZAZFire1") || anim.IsPlaying("PZAZFire2") || anim.IsPlaying("PZAZFire1Shotgun") || anim.IsPlaying("PZAZFire2Shotgun"))
                        {
                            if (fightSpeed > 0f)
                            {
                                fightSpeed -= 1 * Time.deltaTime;
                            }
                            if (fightSpeed < 0)
                            {
                                fightSpeed = 0;
                            }
                            controller.Move(moveDirection * fightSpeed * Time.deltaTime);
                            TurnToPlayer(10f);
                        }
                        else
                        {
                            // Once the fire clip ends, LookForNewPosition either starts a run to
                            // another node (fightStage 3) or restarts a fire clip (fightStage 2
                            // again).
                            LookForNewPosition();
                        }
                    }
                    else if(fightStage == 3)
                    {
                        // The start-run clip accelerates only after fightSpeed has been raised
                        // above 0. SimpleNodeMove leaves it at 0, so the clip sets the start of
                        // the dash. Turning uses pzazTurnSpeed, which SetPZAZTurnOn and
                        // SetPZAZTurnOff switch between 10 and 0.
                        if (anim.IsPlaying("PZAZStartRunL") || anim.IsPlaying("PZAZStartRunR") || anim.IsPlaying("PZAZStartRunLShotgun") || anim.IsPlaying("PZAZStartRunRShotgun"))
                        {
                            if (fightSpeed > 0 && fightSpeed < 7)
                            {
                                fightSpeed += 16f * Time.deltaTime;
                                if (fightSpeed > 7f)
                                {
                                    fightSpeed = 7f;
                                }
                            }
                            controller.Move(moveDirection * fightSpeed * Time.deltaTime);
                            TurnToPoint(pzazTurnSpeed, formationNode.position, true);
                        }
                        else
                        {
                            if(weapon == 3 && UseShotgunAnims)
                            {
                                anim.CrossFade("PZAZRunShotgun", 0.3f);
                            }
                            else
                            {
                                anim.CrossFade("PZAZRun", 0.3f);
                            }
                            // When the start clip ends, the guard hands over to action -1, which
                            // runs at a fixed speed to formationNode.
                            pzazTurnSpeed = 0;
                            fightStage = 1;
                            fightSpeed = 0;
                            action = -1;
                        }
                    }
                }
                else if(action == 5)
                {
                    // Stuck detection for action 5. A horizontal move of under 1 unit in both of
                    // two checks, the first after 5 seconds and the second after 2 more, counts as
                    // stuck. Any larger move re-arms the 5-second check from the new spot.
                    if(searchStage != 2)
                    {
                        checkIfMovingTimer -= 1 * Time.deltaTime;

                        if (checkIfMovingTimer <= 0f)
                        {
                            // The first timeout only records the position to compare against.
                            if(lastSpot == new Vector3(0, 0, 0))
                            {
                                lastSpot = transform.position;
                                checkIfMovingTimer = 5f;
                            }
                            else if (timesDistChecked == 0)
                            {
                                Vector3 flatEnemCheck = new Vector3(transform.position.x, lastSpot.y, transform.position.z);
                                float mvmntCheck = Vector3.Distance(lastSpot, flatEnemCheck);
                                if (mvmntCheck < 1)
                                {
                                    checkIfMovingTimer = 2f;
                                    timesDistChecked = 1;
                                }
                                else
                                {
                                    checkIfMovingTimer = 5f;
                                    timesDistChecked = 0;
                                    lastSpot = transform.position;
                                }
                            }
                            else
                            {
                                Vector3 flatEnemCheck = new Vector3(transform.position.x, lastSpot.y, transform.position.z);
                                float mvmntCheck = Vector3.Distance(lastSpot, flatEnemCheck);
                                if (mvmntCheck < 1)
                                {
                                    checkIfMovingTimer = 5f;
                                    timesDistChecked = 0;
                                    lastSpot = new Vector3(0,0,0);
                                    // A stuck guard in stage 3 gives up and becomes idle (action
                                    // 6), with culling disabled. In other stages dontMove is set,
                                    // which starts the search spin below when in stage 1.
                                    if (searchStage == 3)
                                    {
                                        enscr.CanCull = false;
                                        action = 6;
                                        inView = false;
                                        DetectDelay = 0;
                                    }
                                    else
                                    {
                                        dontMove = true;
                                    }
                                }
                                else
                                {
                                    checkIfMovingTimer = 5f;
                                    timesDistChecked = 0;
                                    lastSpot = transform.position;
                                }
                            }
                        }
                    }
                    // Being blocked during a stage 1 walk ends the walk early with the search
                    // spin.
                    if (dontMove && !startedSearch && searchStage == 1)
                    {
                        isLooking = true;
                        startedSearch = true;
                        SearchAnim();
                        searchStage = 2;
                    }

                    // Stage 1 advances corners when within 1 unit and starts the spin at the last
                    // corner. Near the end (last corner, within 5 units), it also checks every 0.2
                    // to 0.35 seconds whether GuardCheckFront finds something on the controller
                    // layer within 2 units ahead, and if so starts the spin there.
                    if (searchStage == 1)
                    {
                        investigateCheckTimer -= 1 * Time.deltaTime;
                        if (targetDistance < 1f)
                        {
                            if (searchPoint < searchRoute.Length - 1)
                            {
                                searchPoint++;
                            }
                            else
                            {
                                searchStage = 2;
                                isLooking = true;
                                SearchAnim();
                                startedSearch = true;
                            }
                        }
                        else
                        {
                            if(searchPoint >= searchRoute.Length - 1 && targetDistance < 5f && investigateCheckTimer <= 0f)
                            {
                                bool isGuardFront = GuardCheckFront();
                                if(isGuardFront)
                                {
                                    searchStage = 2;
                                    isLooking = true;
                                    SearchAnim();
                                    startedSearch = true;
                                }
                                else
                                {
                                    investigateCheckTimer = Random.Range(0.2f, 0.35f);
                                }
                            }
                        }
                        if (searchStage == 1)
                        {
                            // Yaw-only aim at the current corner, with a fast turn rate of 15. The
                            // guard runs at speed only while facing within 10 degrees.
                            pointPointer.LookAt(searchRoute[searchPoint]);
                            pointPointer.eulerAngles = new Vector3(0f, pointPointer.eulerAngles.y, 0f);
                            Quaternion targetRot = Quaternion.LookRotation(searchRoute[searchPoint] - transform.position);
                            targetRot.x = 0;
                            targetRot.z = 0;
                            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, 15f * Time.deltaTime);
                            if (pointAngle < 10)
                            {
                                controller.Move(moveDirection * speed * Time.deltaTime);
                                if (weapon == 2)
                                {
                                    anim.CrossFade("Run", 0.3f);
                                }
                                else if (weapon == 3)
                                {
                                    anim.CrossFade("RunShotgun", 0.3f);
                                }
                                angleWide = false;
                            }
                            else
                            {
                                if (!angleWide)
                                {
                                    angleWide = true;
                                }
                            }
                        }
                    }
                    // Stage 2 spins at searchRotSpeed while a searching clip plays. When it ends,
                    // the guard plays LostHim, drops to walkSpeed and goes back to the route at
                    // index 1 moving forward, or goes idle when the route has one point or none.
                    if(searchStage == 2)
                    {
                        if(isSearching)
                        {
                            transform.Rotate((transform.up * searchRotSpeed) * Time.deltaTime);
                        }
                        else if(!isSearching)
                        {
                            anim.CrossFade("LostHim", 0.5f);
                            speed = walkSpeed;
                            targetDistance = 10;
                            searchStage = 0;
                            startedSearch = false;
                            inView = false;
                            DetectDelay = 0;
                            if(route.Length > 1)
                            {
                                action = 1;
                                currentPoint = 1;
                                routeDir = 1;
                            }
                            else
                            {
                                action = 6;
                            }
                        }
                    }
                    // Stage 3 follows the path at maxSpeed with a slower turn rate of 3, and
                    // passing the last corner goes straight to stage 4 with no search spin.
                    if(searchStage == 3)
                    {
                        if (targetDistance < 1f)
                        {
                            if (searchPoint < searchRoute.Length - 1)
                            {
                                searchPoint++;
                            }
                            else
                            {
                                searchStage = 4;
                            }
                        }
                        if(searchStage == 3)
                        {
                            if (searchRoute.Length > 0)
                            {
                                pointPointer.LookAt(searchRoute[searchPoint]);
                                pointPointer.eulerAngles = new Vector3(0f, pointPointer.eulerAngles.y, 0f);
                                Quaternion targetRot = Quaternion.LookRotation(searchRoute[searchPoint] - transform.position);
                                targetRot.x = 0;
                                targetRot.z = 0;
                                transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, 3f * Time.deltaTime);
                                
                            }
                            if (pointAngle < 10)
                            {
                                speed = maxSpeed;
                                controller.Move(moveDirection * speed * Time.deltaTime); if (weapon == 2)
                                {
                                    anim.CrossFade("Run", 0.3f);
                                }
                                else if (weapon == 3)
                                {
                                    anim.CrossFade("RunShotgun", 0.3f);
                                }
                            }
                        }
                    }
                    // Stage 4 is the immediate return. It resets detection and walking speed and
                    // switches to the route or to idle on the same frame.
                    if(searchStage == 4)
                    {
                        if (route.Length > 1)
                        {
                            action = 1;
                        }
                        else
                        {
                            action = 6;
                        }
                        inView = false;
                        DetectDelay = 0f;
                        speed = walkSpeed;
                        targetDistance = 10;
                        searchStage = 0;
                        startedSearch = false;
                    }
                }
                else if(action == 6)
                {
                    if(!anim.IsPlaying("LostHim"))
                    {
                        isInvestigating = false;
                        if (weapon == 2)
                        {
                            anim.CrossFade("IdlePistol", 0.3f);
                        }
                        else if (weapon == 3)
                        {
                            anim.CrossFade("IdleShotgun", 0.3f);
                        }
                        if (isInteracting)
                        {
                            RaycastHit interactHit;
                            if (Physics.Raycast(CoverCheck.position, transform.forward, out interactHit, 4.5f, InteractMask))
                            {
                                if (interactHit.collider.gameObject.GetComponent<Interact>() != null)
                                {
                                    interactHit.collider.gameObject.GetComponent<Interact>().Interaction();
                                }
                            }
                        }
                    }
                }
            }
            // Sleeping guards skip the state machine above but still cross-fade to the sleep clip
            // each frame.
            if (isSleeping)
            {
                anim.CrossFade("Sleeping", 0.2f);
            }
        }
    }

    /// <summary>
    /// Turns the guard into a physics body for both death (health 0) and knockout (stamina spent).
    /// Health decides the death sound, whether the shield is dropped, and OutGuard.isDead. The
    /// order matters: components are copied into OutGuard before this script and its siblings are
    /// destroyed at the end.
    /// </summary>
    public void Ragdoll(Collider col, Vector3 hitPoint, Vector3 direction, float force)
    {
        if(hasShield)
        {
            shield.GetComponent< Collider >().enabled = true;
        }
        if(Emote != null)
        {
            Destroy(Emote);
        }
        if(health <= 0)
        {
            // The death sound is 2D, using clips[0].
            MakeNoise(transform.position, false, false, 1f, clips[0], 10f, 60f, false);
        }
        if (PlayerCollider != null)
        {
            Destroy(PlayerCollider);
        }
        if(DestroySoundOnDeath != null)
        {
            Destroy(DestroySoundOnDeath);
        }
        DetectCanvas.SetActive(false);
        // The death flash faces Pointer and is mirrored on x with even odds; Random.Range(1, 3)
        // gives 1 or 2.
        if(DeathFlash != null)
        {
            GameObject newFlash = (GameObject)Instantiate(DeathFlash, transform.position, Pointer.rotation);
            Transform newFlashOut = newFlash.transform;
            int flip = Random.Range(1, 3);
            if(flip == 1)
            {
                newFlashOut.localScale = new Vector3(-newFlashOut.localScale.x, newFlashOut.localScale.y, newFlashOut.localScale.z);
            }
        }
        // Every child rigid body becomes dynamic and moves to layer 22. Joints switch from
        // preprocessing to projection.
        Rigidbody[] coll = transform.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody C in coll)
        {
            C.isKinematic = false;
            C.gameObject.layer = 22;
        }

        foreach (CharacterJoint C in transform.GetComponentsInChildren<CharacterJoint>())
        {
            C.enablePreprocessing = false;
            C.enableProjection = true;
        }

        PelvisCol.gameObject.AddComponent<RecentRagdoll>();

        // The key pickup spawns 0.6 units up and carries hasKey as its power. The carried key is
        // then removed, so it cannot drop twice.
        if (hasKey != -1)
        {
            GameObject key = (GameObject)Instantiate(SpawnKey, transform.position, transform.rotation);
            key.transform.Translate(key.transform.up * 0.6f);
            key.gameObject.GetComponent< Pickup >().power = hasKey;
            Destroy(Key);
            hasKey = -1;
        }

        if (currentCharge != null)
        {
            Destroy(currentCharge);
        }
        // PelvisCol becomes a root. Each bone is then placed under its collider, and each collider
        // under the parent bone, giving a chain of collider, bone, collider. The guard's own
        // transform moves under PelvisCol, so transform.root below refers to PelvisCol.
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
        HeadCol.parent = Spine3;
        Head.parent = HeadCol;

        ShoulderLCol.parent = Spine3;
        ShoulderL.parent = ShoulderLCol;
        ArmL1Col.parent = ShoulderL;
        ArmL1.parent = ArmL1Col;
        ArmL2Col.parent = ArmL1;
        ArmL2.parent = ArmL2Col;
        HandLCol.parent = ArmL2;
        HandL.parent = HandLCol;

        ShoulderRCol.parent = Spine3;
        ShoulderR.parent = ShoulderRCol;
        ArmR1Col.parent = ShoulderR;
        ArmR1.parent = ArmR1Col;
        ArmR2Col.parent = ArmR1;
        ArmR2.parent = ArmR2Col;
        HandRCol.parent = ArmR2;
        HandR.parent = HandRCol;

        // The weapon proxy is detached and destroyed after 8 seconds.
        WeaponCol.parent = null;
        Weapon.parent = WeaponCol;
        WeaponCol.gameObject.AddComponent<Destroy>();
        WeaponCol.gameObject.GetComponent<Destroy>().timer = 8f;

        // The shield's melee object is removed and its mesh collider made convex, which a moving
        // rigid body needs. Only on death is the shield also freed from its joint, moved to layer
        // 16 and detached.
        if(hasShield)
        {
            Destroy(melscr1.gameObject);
            shield.GetComponent< MeshCollider >().convex = true;
            if (health <= 0)
            {
                shield.AddComponent<DeadMaterialAnimator>();
                Destroy(shield.GetComponent < FixedJoint >());
                shield.layer = 16;
                shield.transform.parent = null;
            }
        }

        // If ammo was already dropped, the weapon proxy goes; otherwise the pickup proxy is
        // switched on.
        if (alreadyDroppedAmmo)
        {

            Destroy(WeaponCol.gameObject);
        }
        else
        {
            PickupCol.gameObject.SetActive(true);
        }
        // The hit impulse goes into the upper spine. For example, a force of 10 along direction
        // adds a force of 500.
        Spine3Col.GetComponent< Rigidbody >().AddForce(direction * force * 50);

        // The character controller and Animation would otherwise keep driving the transforms that
        // the physics now owns.
        Destroy(gameObject.GetComponent< CharacterController >());
        Destroy(gameObject.GetComponent< Animation >());

        // OutGuard on PelvisCol takes over the body. It receives a copy of the names, materials,
        // cull settings, route position, health, stamina, a 90-second timer and selfPrefab. A
        // one-point route marks it idle, and zero health marks it dead.
        OutGuard outscr = PelvisCol.gameObject.AddComponent<OutGuard>();
        Enemy outEnemy = PelvisCol.gameObject.AddComponent<Enemy>();
        outEnemy.health = 0;
        outscr.EnemyName = EnemyName;
        outscr.YellowMats = YellowMats;
        outscr.RedMats = RedMats;
        outscr.WhiteMats = WhiteMats;
        outscr.MeshRends = MeshRends;
        if(HelmetCol != null && HelmetCol.parent == null)
        {
            outscr.lostHelmet = true;
        }
        outscr.hitSound = clips[6];
        outscr.canCull = this.enscr.CanCull;
        outscr.cullWhenPossible = this.enscr.CullWhenPossible;
        outscr.CullTriggers = this.enscr.CullTriggers;
        outscr.UnCullTriggers = this.enscr.UnCullTriggers;
        outscr.WeaponDrop = WeaponDrop;
        outscr.health = health;
        outscr.stamina = stamina;
        outscr.timer = 90f;
        outscr.Enemy = selfPrefab;
        outscr.dead = dead;
        outscr.unconcscious = unconcscious;
        outscr.Icon = Icon;
        outscr.VentMask = VentMask;
        outscr.InTheWayMask = InTheWayMask;
        outscr.Sound = Sound2D;
        outscr.clips = new AudioClip[1];
        outscr.clips[0] = clips[0];
        outscr.DroppedMaterial = DroppedMaterial;
        outscr.route = route;
        outscr.currentPoint = currentPoint;
        if(route.Length <= 1)
        {
            outscr.isIdle = true;
        }
        if(health <= 0)
        {
            outscr.isDead = true;
        }
        // Score is awarded for knockouts as well as deaths.
        pcscript.SpawnScorePopup(this.enscr.ScoreValue, transform, false);
        pcscript.Score += this.enscr.ScoreValue;

		// transform.root is now PelvisCol, so the whole body is scheduled for removal after 10
		// seconds.
		transform.root.gameObject.AddComponent< Destroy >();
		transform.root.gameObject.GetComponent< Destroy >().timer = 10f;
        AddDeathShaderAnim();
        Destroy(gameObject.GetComponent< Enemy >());
        Destroy(gameObject.GetComponent<Navigate>());
        Destroy(gameObject.GetComponent<Guard>());
    }

    /// <summary>
    /// Public and parameterless, so it can be called without arguments, for example from an
    /// animation event. It fires from the main barrel.
    /// </summary>
    public void FireGun()
    {
        Fire(Barrel, Effect);
    }

    /// <summary>
    /// No shot is taken while the player is dead or while a fire clip is already playing.
    /// </summary>
    void Fire(Transform barrel, Transform effectPos)
    {
        if (pcscript.health > 0 && !anim.IsPlaying("FirePistol1") && !anim.IsPlaying("FirePistol2") && !anim.IsPlaying("FirePistol3") && !anim.IsPlaying("FireShotgun"))
        {
            bool sightLine = true;
            GameObject prefabHolder = (GameObject)Instantiate(PointHolder, barrel.position, barrel.rotation);
            prefabHolder.AddComponent<Destroy>();
            prefabHolder.GetComponent<Destroy>().timer = 2f;
            prefabHolder.transform.LookAt(Player.position);
            RaycastHit initialHit;
            if (Physics.Raycast(prefabHolder.transform.position, prefabHolder.transform.forward, out initialHit, 5000f, StepMask))
            {
                if(initialHit.collider.transform.root.gameObject.GetComponent< PC2 >() != null)
                {
                    sightLine = true;
                }
                else if(initialHit.collider.transform.root.gameObject.name == "Vent Cover")
                {
                    sightLine = true;
                }
                else
                {
                    sightLine = true;
                }
            }

            if (sightLine)
            {
                sightBlocked = false;
                // The shot alerts enemies within 40 units through MakeSound.
                MakeSound(transform, 40f);

                // Releases the charge effect into the world and shows its flash child.
                if (currentCharge != null)
                {
                    currentCharge.transform.parent = null;
                    if (currentCharge.transform.FindChild("flash") != null)
                    {
                        currentCharge.transform.FindChild("flash").gameObject.SetActive(true);
                    }
                }

                // A non-shotgun weapon fires one projectile from the barrel aimed at lowPlayer. A
                // shotgun aims the barrel, but each pellet comes from one of ShotgunBarrels along
                // that child's own rotation, and null entries are skipped.
                if (weapon != 3)
                {
                    barrel.LookAt(lowPlayer.position);
                    MakeNoise(barrel.position, true, false, 0.40f, clips[2], 15f, 60f, false);
                    FireProjectile(barrel.position, barrel.rotation, 1f);
                }
                else if (weapon == 3)
                {
                    MakeNoise(barrel.position, true, false, 0.45f, clips[3], 15f, 60f, false);
                    barrel.LookAt(lowPlayer.position);
                    for(int i = 0; i < ShotgunBarrels.Length; i++)
                    {
                        if(ShotgunBarrels[i] != null)
                        {
                            FireProjectile(ShotgunBarrels[i].position, ShotgunBarrels[i].rotation, 1f);
                        }
                    }
                }

                // A new cooldown is rolled only when the shot found shotCooldown below 0.5;
                // otherwise the previous coolDown is reused. The integer ranges give 2 or 3
                // seconds for pistols and 3 or 4 for the shotgun.
                if (weapon != 3 && shotCooldown < 0.5f)
                {
                    coolDown = Random.Range(2, 4);
                }
                else if (weapon == 3 && shotCooldown < 0.5f)
                {
                    coolDown = Random.Range(3, 5);
                }
                shotCooldown = coolDown;
            }
            else
            {
                sightBlocked = true;
                nextStyle = 1;
                if (fightStyle != 1)
                {
                    fightStyleTimer = 0f;
                    stepTimer = 0f;
                }
                shotCooldown = 0.25f;
            }


        }
    }

    /// <summary>
    /// Chooses a sideways step clip. Two probe points sit 1 unit to each side of sideCheck and face
    /// the player, each removed after 2 seconds. A side is closed when a 2-unit ray toward it on
    /// StepMask hits something.
    /// </summary>
    private void Step()
    {
        bool rightOpen = true;
        bool leftOpen = true;
        int stepStart = 1;
        GameObject rightCover = (GameObject)Instantiate(PointHolder, sideCheck.position, sideCheck.rotation);
        rightCover.transform.Translate(rightCover.transform.right * -1f, Space.World);
        rightCover.AddComponent<Destroy>();
        rightCover.GetComponent<Destroy>().timer = 2f;
        rightCover.transform.LookAt(Player.position);
        GameObject leftCover = (GameObject)Instantiate(PointHolder, sideCheck.position, sideCheck.rotation);
        leftCover.transform.Translate(leftCover.transform.right * 1f, Space.World);
        leftCover.AddComponent<Destroy>();
        leftCover.GetComponent<Destroy>().timer = 2f;
        leftCover.transform.LookAt(Player.position);
        RaycastHit checkHit;
        // rightOpen is judged from the probe placed 1 unit toward transform.right, which is the
        // one stored in leftCover. leftOpen mirrors this with the other probe.
        if (Physics.Raycast(sideCheck.position, transform.right, out checkHit, 2f, StepMask))
        {
            rightOpen = false;
        }
        else
        {
            if (!sightBlocked)
            {
                // When sight is not blocked, the side stays open only if the StepLosMask ray
                // reaches the player first and the controllerMask ray either hits nothing or hits
                // this guard. Another controller in the line closes the side. A StepLosMask ray
                // that hits nothing leaves the side open.
                if (Physics.Raycast(leftCover.transform.position, leftCover.transform.forward, out checkHit, 50f, StepLosMask))
                {
                    if (checkHit.collider.gameObject == Player.gameObject)
                    {
                        if (Physics.Raycast(leftCover.transform.position, leftCover.transform.forward, out checkHit, 50f, controllerMask))
                        {
                            if (checkHit.collider.gameObject == this.gameObject)
                            {
                                rightOpen = true;
                            }
                            else
                            {
                                rightOpen = false;
                            }
                        }
                        else
                        {
                            rightOpen = true;
                        }
                    }
                    else
                    {
                        rightOpen = false;
                    }
                }
            }
        }
        if (Physics.Raycast(sideCheck.position, -transform.right, out checkHit, 2f, StepMask))
        {
            leftOpen = false;
        }
        else
        {
            if (!sightBlocked)
            {
                if (Physics.Raycast(rightCover.transform.position, rightCover.transform.forward, out checkHit, 50f, StepLosMask))
                {
                    if (checkHit.collider.gameObject == Player.gameObject)
                    {
                        if (Physics.Raycast(rightCover.transform.position, rightCover.transform.forward, out checkHit, 50f, controllerMask))
                        {
                            if (checkHit.collider.gameObject == this.gameObject)
                            {
                                leftOpen = true;
                            }
                            else
                            {
                                leftOpen = false;
                            }
                        }
                        else
                        {
                            leftOpen = true;
                        }
                    }
                    else
                    {
                        leftOpen = false;
                    }
                }
            }
        }

        // Random.Range(1, 3) gives 1 or 2, so each side is preferred equally, with the other side
        // as a fallback. If both are closed, stepStart becomes 0 and no clip plays.
        int dirDecide = Random.Range(1, 3);
        if (dirDecide == 1)
        {
            if (rightOpen)
            {
                stepStart = 1;
            }
            else if (leftOpen)
            {
                stepStart = 2;
            }
        }
        else if (dirDecide == 2)
        {
            if (leftOpen)
            {
                stepStart = 2;
            }
            else if (rightOpen)
            {
                stepStart = 1;
            }
        }
        if (!leftOpen && !rightOpen)
        {
            stepStart = 0;
        }
        if (stepStart == 1)
        {
            if (weapon == 2)
            {
                anim.CrossFade("StepR", 0.3f);
            }
            else if (weapon == 3)
            {
                anim.CrossFade("StepRShotgun", 0.3f);
            }
        }
        else if (stepStart == 2)
        {
            if (weapon == 2)
            {
                anim.CrossFade("StepL", 0.3f);
            }
            else if (weapon == 3)
            {
                anim.CrossFade("StepLShotgun", 0.3f);
            }
        }
        // The next stepTimer is 2 to 4 whole seconds for shield guards and 1 to 2 seconds for
        // others. In 3 of 12 cases (newStepTime 1 to 3), it is overridden with 5 to 7 seconds.
        int newStepTime = Random.Range(1, 13);
        if (hasShield)
        {
            stepTimer = Random.Range(2, 5);
        }
        else
        {
            stepTimer = Random.Range(1f, 2f);
        }
        if (newStepTime <= 3)
        {
            stepTimer = Random.Range(5, 8);
        }
        stepSpeed = 1.8f;
    }

    /// <summary>
    /// Spawns the charge effect at the barrel, parents it to the weapon, and replaces any earlier
    /// one. Fire later detaches it.
    /// </summary>
    public void StartCharging()
    {
        GameObject chargeHold = (GameObject)Instantiate(ChargeEffect, Barrel.transform.position, Barrel.transform.rotation);
        chargeHold.transform.parent = Weapon;
        if (currentCharge != null)
        {
            Destroy(currentCharge);
        }
        currentCharge = chargeHold;
    }

    /// <summary>
    /// Two-slot node logic keyed on NodeID. At node 4, the guard swaps with InNeighbor only if that
    /// node is occupied, in position, wants to switch and has an occupant. At node 3, it moves to
    /// the neighbor when that node is free. Otherwise it waits 0.5 to 1 second and flags its own
    /// node as wanting to switch.
    /// </summary>
    private void LookForNewPositionBasic()
    {
        EnemyNode targetNode;
        if (nodescr.OutNeighbor != null)
        {
            targetNode = nodescr.OutNeighbor;
        }
        else
        {
            targetNode = nodescr.InNeighbor;
        }
        EnemyNode OtherNode = nodescr.InNeighbor;
        if (nodescr.NodeID == 4)
        {
            if (OtherNode.IsOccupied && OtherNode.InPosition && OtherNode.WantsToSwitch && OtherNode.CurrEnemy != null)
            {
                SwitchNodes(nodescr, OtherNode, nodescr.InNode, OtherNode.OutNode);
            }
            else
            {
                ShootBeforeMovingTimer = Random.Range(0.5f, 1f);
                nodescr.WantsToSwitch = true;
            }
        }
        else if (nodescr.NodeID == 3)
        {
            if (!targetNode.IsOccupied && targetNode.CurrEnemy == null)
            {
                MoveToNode(nodescr, targetNode, nodescr.OutNode);
            }
            else
            {
                ShootBeforeMovingTimer = Random.Range(0.5f, 1f);
                nodescr.WantsToSwitch = true;
            }
        }
    }

    /// <summary>
    /// Picks the next node along a line of NodeCenter plus five nodes on each side. It prefers a
    /// hop of two slots outward or inward, then a hop of one, and every node passed through must be
    /// clear and gets reserved. For example, a guard at Right ID 1 with R2 taken but R0, center and
    /// L0 free runs to L0, reserving R0 and the center. With nothing free, it fires again. The "L"
    /// and "R" strings pick the start-run clip.
    /// </summary>
    private void LookForNewPosition()
    {
        // Node lists are loaded on first use. Later calls skip the load because NodeCenter is set.
        if (NodeCenter == null)
        {
            SetNodesToWaveMaster();
        }
        EnemyNode targetNode;
        if (nodescr.OutNeighbor != null)
        {
            targetNode = nodescr.OutNeighbor;
        }
        else
        {
            targetNode = nodescr.InNeighbor;
        }
        EnemyNode OtherNode = nodescr.InNeighbor;
        // From the center, the right side is tried first (R2, then R1), then the left (L2, then
        // L1).
        if (nodescr.Side == "Center")
        {
            if (isNodeClear(NodesR[0]) && isNodeClear(NodesR[1]) && isNodeClear(NodesR[2]))
            {
                NodesToClear = new EnemyNode[2];
                NodesToClear[0] = NodesR[0];
                NodesToClear[1] = NodesR[1];
                SimpleNodeMove(NodesR[2], "L");
            }
            else if (isNodeClear(NodesR[0]) && isNodeClear(NodesR[1]))
            {
                NodesToClear = new EnemyNode[1];
                NodesToClear[0] = NodesR[0];
                SimpleNodeMove(NodesR[1], "L");
            }
            else if(isNodeClear(NodesL[0]) && isNodeClear(NodesL[1]) && isNodeClear(NodesL[2]))
            {
                NodesToClear = new EnemyNode[2];
                NodesToClear[0] = NodesL[0];
                NodesToClear[1] = NodesL[1];
                SimpleNodeMove(NodesL[2], "R");
            }
            else if (isNodeClear(NodesL[0]) && isNodeClear(NodesL[1]))
            {
                NodesToClear = new EnemyNode[1];
                NodesToClear[0] = NodesL[0];
                SimpleNodeMove(NodesL[1], "R");
            }
            else
            {
                ShootAgain();
            }
        }
        else if(nodescr.Side == "Right")
        {
            // Right ID 0 tries outward hops to R3 or R2 first, then crosses the center to L1 or
            // L0.
            if (nodescr.NodeID == 0)
            {
                if (isNodeClear(NodesR[1]) && isNodeClear(NodesR[2]) && isNodeClear(NodesR[3]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesR[1];
                    NodesToClear[1] = NodesR[2];
                    SimpleNodeMove(NodesR[3], "L");
                }
                else if(isNodeClear(NodesR[1]) && isNodeClear(NodesR[2]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesR[1];
                    SimpleNodeMove(NodesR[2], "L");
                }
                else if(isNodeClear(NodeCenter) && isNodeClear(NodesL[0]) && isNodeClear(NodesL[1]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodeCenter;
                    NodesToClear[1] = NodesL[0];
                    SimpleNodeMove(NodesL[1], "R");
                }
                else if(isNodeClear(NodeCenter) && isNodeClear(NodesL[0]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodeCenter;
                    SimpleNodeMove(NodesL[0], "R");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 1)
            {
                if(isNodeClear(NodesR[2]) && isNodeClear(NodesR[3]) && isNodeClear(NodesR[4]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesR[2];
                    NodesToClear[1] = NodesR[3];
                    SimpleNodeMove(NodesR[4], "L");
                }
                else if(isNodeClear(NodesR[2]) && isNodeClear(NodesR[3]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesR[2];
                    SimpleNodeMove(NodesR[3], "L");
                }
                else if(isNodeClear(NodesR[0]) && isNodeClear(NodeCenter) && isNodeClear(NodesL[0]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesR[0];
                    NodesToClear[1] = NodeCenter;
                    SimpleNodeMove(NodesL[0], "R");
                }
                else if(isNodeClear(NodesR[0]) && isNodeClear(NodeCenter))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesR[0];
                    SimpleNodeMove(NodeCenter, "R");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 2)
            {
                // Right ID 2 has room for only one outward hop, to R4 via R3, before trying inward
                // hops across R1 and R0.
                if(isNodeClear(NodesR[3]) && isNodeClear(NodesR[4]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesR[3];
                    SimpleNodeMove(NodesR[4], "L");
                }
                else if(isNodeClear(NodesR[1]) && isNodeClear(NodesR[0]) && isNodeClear(NodeCenter))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesR[1];
                    NodesToClear[1] = NodesR[0];
                    SimpleNodeMove(NodeCenter, "R");
                }
                else if(isNodeClear(NodesR[1]) && isNodeClear(NodesR[0]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesR[1];
                    SimpleNodeMove(NodesR[0], "R");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 3)
            {
                // Right ID 3 has only R4 beyond it, so that single hop needs nothing reserved.
                if(isNodeClear(NodesR[4]))
                {
                    NodesToClear = new EnemyNode[0];
                    SimpleNodeMove(NodesR[4], "L");
                }
                else if(isNodeClear(NodesR[2]) && isNodeClear(NodesR[1]) && isNodeClear(NodesR[0]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesR[2];
                    NodesToClear[1] = NodesR[1];
                    SimpleNodeMove(NodesR[0], "R");
                }
                else if(isNodeClear(NodesR[2]) && isNodeClear(NodesR[1]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesR[2];
                    SimpleNodeMove(NodesR[1], "R");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 4)
            {
                // Right ID 4 is the outermost node, so it only moves inward, falling back to a
                // single hop to R3.
                if(isNodeClear(NodesR[3]) && isNodeClear(NodesR[2]) && isNodeClear(NodesR[1]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesR[3];
                    NodesToClear[1] = NodesR[2];
                    SimpleNodeMove(NodesR[1], "R");
                }
                else if(isNodeClear(NodesR[3]) && isNodeClear(NodesR[2]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesR[3];
                    SimpleNodeMove(NodesR[2], "R");
                }
                else if(isNodeClear(NodesR[3]))
                {
                    NodesToClear = new EnemyNode[0];
                    SimpleNodeMove(NodesR[3], "R");
                }
                else
                {
                    ShootAgain();
                }
            }
        }
        else if(nodescr.Side == "Left")
        {
            // The left side mirrors the right with NodesL, and the clip directions swap.
            if(nodescr.NodeID == 0)
            {
                if(isNodeClear(NodesL[1]) && isNodeClear(NodesL[2]) && isNodeClear(NodesL[3]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesL[1];
                    NodesToClear[1] = NodesL[2];
                    SimpleNodeMove(NodesL[3], "R");
                }
                else if(isNodeClear(NodesL[1]) && isNodeClear(NodesL[2]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesL[1];
                    SimpleNodeMove(NodesL[2], "R");
                }
                else if(isNodeClear(NodeCenter) && isNodeClear(NodesR[0]) && isNodeClear(NodesR[1]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodeCenter;
                    NodesToClear[1] = NodesR[0];
                    SimpleNodeMove(NodesR[1], "L");
                }
                else if(isNodeClear(NodeCenter) && isNodeClear(NodesR[0]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodeCenter;
                    SimpleNodeMove(NodesR[0], "L");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 1)
            {
                if(isNodeClear(NodesL[2]) && isNodeClear(NodesL[3]) && isNodeClear(NodesL[4]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesL[2];
                    NodesToClear[1] = NodesL[3];
                    SimpleNodeMove(NodesL[4], "R");
                }
                else if(isNodeClear(NodesL[2]) && isNodeClear(NodesL[3]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesL[2];
                    SimpleNodeMove(NodesL[3], "R");
                }
                else if(isNodeClear(NodesL[0]) && isNodeClear(NodeCenter) && isNodeClear(NodesR[0]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesL[0];
                    NodesToClear[1] = NodeCenter;
                    SimpleNodeMove(NodesR[0], "L");
                }
                else if(isNodeClear(NodesL[0]) && isNodeClear(NodeCenter))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesL[0];
                    SimpleNodeMove(NodeCenter, "L");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 2)
            {
                if(isNodeClear(NodesL[3]) && isNodeClear(NodesL[4]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesL[3];
                    SimpleNodeMove(NodesL[4], "R");
                }
                else if(isNodeClear(NodesL[1]) && isNodeClear(NodesL[0]) && isNodeClear(NodeCenter))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesL[1];
                    NodesToClear[1] = NodesL[0];
                    SimpleNodeMove(NodeCenter, "L");
                }
                else if(isNodeClear(NodesL[1]) && isNodeClear(NodesL[0]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesL[1];
                    SimpleNodeMove(NodesL[0], "L");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 3)
            {
                if(isNodeClear(NodesL[4]))
                {
                    NodesToClear = new EnemyNode[0];
                    SimpleNodeMove(NodesL[4], "R");
                }
                else if(isNodeClear(NodesL[2]) && isNodeClear(NodesL[1]) && isNodeClear(NodesL[0]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesL[2];
                    NodesToClear[1] = NodesL[1];
                    SimpleNodeMove(NodesL[0], "L");
                }
                else if(isNodeClear(NodesL[2]) && isNodeClear(NodesL[1]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesL[2];
                    SimpleNodeMove(NodesL[1], "L");
                }
                else
                {
                    ShootAgain();
                }
            }
            else if(nodescr.NodeID == 4)
            {
                if(isNodeClear(NodesL[3]) && isNodeClear(NodesL[2]) && isNodeClear(NodesL[1]))
                {
                    NodesToClear = new EnemyNode[2];
                    NodesToClear[0] = NodesL[3];
                    NodesToClear[1] = NodesL[2];
                    SimpleNodeMove(NodesL[1], "L");
                }
                else if(isNodeClear(NodesL[3]) && isNodeClear(NodesL[2]))
                {
                    NodesToClear = new EnemyNode[1];
                    NodesToClear[0] = NodesL[3];
                    SimpleNodeMove(NodesL[2], "L");
                }
                else if(isNodeClear(NodesL[3]))
                {
                    NodesToClear = new EnemyNode[0];
                    SimpleNodeMove(NodesL[3], "L");
                }
                else
                {
                    ShootAgain();
                }
            }
        }
    }

    /// <summary>
    /// Leaves the current node (marking it unoccupied) and targets the new one directly.
    /// FirstMoveNode is false, so arriving in action -1 completes the move. fightStage 3 lets the
    /// start-run clip play before the run.
    /// </summary>
    private void SimpleNodeMove(EnemyNode newnode, string direction)
    {
        nodescr.IsOccupied = false;
        nodescr = newnode;
        formationDistance = 5;
        formationNode = newnode.transform;
        FirstMoveNode = false;
        if(weapon == 3 && UseShotgunAnims)
        {
            if(direction == "L")
            {
                anim.CrossFade("PZAZStartRunLShotgun", 0.3f);
            }
            else if(direction == "R")
            {
                anim.CrossFade("PZAZStartRunRShotgun", 0.3f);
            }
        }
        else
        {
            if(direction == "L")
            {
                anim.CrossFade("PZAZStartRunL", 0.3f);
            }
            else if(direction == "R")
            {
                anim.CrossFade("PZAZStartRunR", 0.3f);
            }
        }
        fightStage = 3;
        fightSpeed = 0;
        pzazTurnSpeed = 0;
        newnode.IsOccupied = true;
        if (currentCharge != null)
        {
            Destroy(currentCharge);
        }
        // Nodes passed through stay occupied until ClearNodes runs, either on arrival in action -1
        // or at death in GetHit.
        if (NodesToClear.Length > 0)
        {
            for (int i = 0; i < NodesToClear.Length; i++)
            {
                if (NodesToClear[i] != null)
                {
                    NodesToClear[i].IsOccupied = true;
                }
            }
        }
    }

    /// <summary>
    /// Random.Range(0, 3): values 1 and 2 play the first fire clip, so it plays two times in three.
    /// Play starts at once instead of blending, so stage 2 sees the clip playing on the next frame.
    /// </summary>
    private void ShootAgain()
    {
        int rand = Random.Range(0, 3);
        if(weapon == 3 && UseShotgunAnims)
        {
            if(rand != 0)
            {
                anim.Play("PZAZFire1Shotgun");
            }
            else
            {
                anim.Play("PZAZFire2Shotgun");
            }
        }
        else
        {
            if(rand != 0)
            {
                anim.Play("PZAZFire1");
            }
            else
            {
                anim.Play("PZAZFire2");
            }
        }
        fightStage = 2;
        fightSpeed = 0;
        pzazTurnSpeed = 0;
    }

    /// <summary>
    /// Reads EnemyNode components from WaveMaster's transforms. Each array's length matches
    /// WaveMaster's, and LookForNewPosition needs at least five entries per side.
    /// </summary>
    private void SetNodesToWaveMaster()
    {
        NodeCenter = wavescr.RunToNodeCenter.GetComponent< EnemyNode >();
        NodesR = new EnemyNode[wavescr.RunToNodesR.Length];
        for(int i = 0; i < wavescr.RunToNodesR.Length; i++)
        {
            NodesR[i] = wavescr.RunToNodesR[i].GetComponent< EnemyNode >();
        }
        NodesL = new EnemyNode[wavescr.RunToNodesL.Length];
        for(int i = 0; i < wavescr.RunToNodesL.Length; i++)
        {
            NodesL[i] = wavescr.RunToNodesL[i].GetComponent< EnemyNode >();
        }
    }

    /// <summary>
    /// Only IsOccupied decides the result; CurrEnemy and InPosition are not consulted.
    /// </summary>
    private bool isNodeClear(EnemyNode scr)
    {
        if(scr.IsOccupied == false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Null entries are skipped, so partly filled arrays are allowed.
    /// </summary>
    private void ClearNodes()
    {
        for(int i = 0; i < NodesToClear.Length; i++)
        {
            if (NodesToClear[i] != null)
            {
                NodesToClear[i].IsOccupied = false;
            }
        }
    }

    /// <summary>
    /// Trades places with the guard at newnode. That guard is sent via SetNewNode to currnode
    /// through OtherTravelNode, and the occupants are swapped. Both nodes drop InPosition and
    /// WantsToSwitch but stay occupied. This guard runs first to TravelNode and then, because
    /// FirstMoveNode is true, on to newnode.
    /// </summary>
    private void SwitchNodes(EnemyNode currnode, EnemyNode newnode, Transform TravelNode, Transform OtherTravelNode)
    {
        newnode.CurrEnemy.SetNewNode(currnode, OtherTravelNode);
        currnode.CurrEnemy = newnode.CurrEnemy;
        newnode.CurrEnemy = enscr;
        currnode.InPosition = false;
        currnode.WantsToSwitch = false;
        newnode.InPosition = false;
        newnode.WantsToSwitch = false;
        nodescr = newnode;
        action = -1;
        formationDistance = 5;
        formationNode = TravelNode;
        FirstMoveNode = true;
    }

    /// <summary>
    /// A one-way move. currnode is emptied and newnode claimed at once, and the run goes through
    /// TravelNode first as in SwitchNodes.
    /// </summary>
    private void MoveToNode(EnemyNode currnode, EnemyNode newnode, Transform TravelNode)
    {
        currnode.CurrEnemy = null;
        newnode.CurrEnemy = enscr;
        currnode.InPosition = false;
        currnode.WantsToSwitch = false;
        currnode.IsOccupied = false;
        newnode.InPosition = false;
        newnode.WantsToSwitch = false;
        newnode.IsOccupied = true;
        nodescr = newnode;
        action = -1;
        formationDistance = 5;
        formationNode = TravelNode;
        FirstMoveNode = true;
    }

    /// <summary>
    /// Swaps materials per index. RedMats, YellowMats and WhiteMats run in parallel with MeshRends
    /// and must be at least as long. Null renderers or materials are skipped. Indices 12 and 13 are
    /// left alone once isHelmeted is false. Any other color string changes nothing.
    /// </summary>
    private void SetColors(string newColor)
    {
        if(newColor == "Red")
        {
            for (int i = 0; i < MeshRends.Length; i++)
            {
                if(MeshRends[i] != null)
                {
                    if(RedMats[i] != null)
                    {
                        bool isHelmetMesh = false;
                        if(i == 12 || i == 13)
                        {
                            if(isHelmeted == false)
                            {
                                isHelmetMesh = true;                               
                            }                           
                        }
                        if(isHelmetMesh == false)
                        {
                            MeshRends[i].material = RedMats[i];
                        }
                    }
                }
            }
        }
        else if(newColor == "Yellow")
        {
            for (int i = 0; i < MeshRends.Length; i++)
            {
                if (MeshRends[i] != null)
                {
                    if (YellowMats[i] != null)
                    {
                        bool isHelmetMesh = false;
                        if (i == 12 || i == 13)
                        {
                            if (isHelmeted == false)
                            {
                                isHelmetMesh = true;
                            }
                        }
                        if(isHelmetMesh == false)
                        {
                            MeshRends[i].material = YellowMats[i];
                        }
                    }
                }
            }
        }
        else if(newColor == "White")
        {
            for (int i = 0; i < MeshRends.Length; i++)
            {
                if (MeshRends[i] != null)
                {
                    if (WhiteMats[i] != null)
                    {
                        bool isHelmetMesh = false;
                        if (i == 12 || i == 13)
                        {
                            if (isHelmeted == false)
                            {
                                isHelmetMesh = true;
                            }
                        }
                        if(isHelmetMesh == false)
                        {
                            MeshRends[i].material = WhiteMats[i];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns with yaw only toward lowPlayer. The slerp fraction is turnRate times deltaTime, so at
    /// rate 5 and 60 frames per second each frame covers about 8 percent of the remaining angle,
    /// easing in rather than turning at a fixed speed.
    /// </summary>
    private void TurnToPlayer(float turnRate)
    {
        Quaternion targetRot = Quaternion.LookRotation(lowPlayer.position - transform.position);
        targetRot.x = 0;
        targetRot.z = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, turnRate * Time.deltaTime);
    }

    /// <summary>
    /// Same yaw-only turn toward any point. isLerp chooses Quaternion.Lerp over Slerp.
    /// </summary>
    private void TurnToPoint(float turnRate, Vector3 pos, bool isLerp)
    {
        Quaternion targetRot = Quaternion.LookRotation(pos - transform.position);
        targetRot.x = 0;
        targetRot.z = 0;
        if (isLerp)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, turnRate * Time.deltaTime);
        }
        else
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, turnRate * Time.deltaTime);
        }
    }

    public void setStepSpeed()
    {
        stepSpeed = 0.4f;
    }

    /// <summary>
    /// Tests line of sight from a point 0.4 units right or left of CoverCheck, aimed at lowPlayer,
    /// toward a point 0.25 units behind or ahead of lowPlayer. It returns true only when the first
    /// coverAndPlayerMask hit has a PC2 on its root. Any other side string returns false.
    /// </summary>
    private bool CheckView(string side)
    {
        CoverCheck.LookAt(lowPlayer); 
        if (side == "right")
        {
            GameObject rightCover = (GameObject)Instantiate(PointHolder, CoverCheck.position, CoverCheck.rotation);
            rightCover.transform.Translate(CoverCheck.right * 0.4f);
            GameObject playerView = (GameObject)Instantiate(PointHolder, lowPlayer.position, lowPlayer.rotation);
            playerView.transform.Translate(lowPlayer.forward * -0.25f);
            rightCover.transform.LookAt(playerView.transform);

            RaycastHit checkHit;
            if (Physics.Raycast(rightCover.transform.position, rightCover.transform.forward, out checkHit, 1000f, coverAndPlayerMask))
            {
                Destroy(rightCover);
                Destroy(playerView);
                if (checkHit.collider.transform.root.gameObject.GetComponent< PC2 >() != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (side == "left")
        {
            GameObject leftCover = (GameObject)Instantiate(PointHolder, CoverCheck.position, CoverCheck.rotation);
            leftCover.transform.Translate(CoverCheck.right * -0.4f);
            GameObject playerView = (GameObject)Instantiate(PointHolder, lowPlayer.position, lowPlayer.rotation);
            playerView.transform.Translate(lowPlayer.forward * 0.25f);
            leftCover.transform.LookAt(playerView.transform);

            RaycastHit checkHit;
            if (Physics.Raycast(leftCover.transform.position, leftCover.transform.forward, out checkHit, 1000f, coverAndPlayerMask))
            {
                Destroy(leftCover);
                Destroy(playerView);
                if (checkHit.collider.transform.root.gameObject.GetComponent< PC2 >() != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Places the effect on the ground under route[0] (found by CastDown), 0.2 units up, and gives
    /// it a 5-second lifetime with its sound enabled.
    /// </summary>
    public void SpawnTeleportEffect()
    {
        if(TeleportEffect != null && route.Length > 0)
        {
            Vector3 spotHolder = CastDown(route[0]);
            Vector3 newSpot = new Vector3(spotHolder.x, spotHolder.y + 0.2f, spotHolder.z);
            SpawnedTeleportEffect2 = (GameObject)Instantiate(TeleportEffect, newSpot, transform.rotation);
            if (SpawnedTeleportEffect2.GetComponent<FadeOutParticle>() != null)
            {
                FadeOutParticle fadeScr = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
                fadeScr.lifeTime = 5;
                if (fadeScr.soundSource != null)
                {
                    fadeScr.soundSource.gameObject.SetActive(true);
                }
            }
        }
    }

    public void SpawnFinalTeleportEffect()
    {
        if(TeleportEffect != null)
        {
            SpawnedTeleportEffect1 = (GameObject)Instantiate(TeleportEffect, transform.position, transform.rotation);
        }
    }

    /// <summary>
    /// Finds the ground within 10 units below the given point on InTheWayMask, or returns the point
    /// itself if nothing is hit.
    /// </summary>
    private Vector3 CastDown(Transform pos)
    {
        RaycastHit checkHit;
        if (Physics.Raycast(pos.position, transform.up * -1, out checkHit, 10f, InTheWayMask))
        {
            return checkHit.point;
        }
        else
        {
            return pos.position;
        }
    }

    /// <summary>
    /// The ray starts 0.5 units above the pivot and runs range + 0.5, so it detects ground up to
    /// range below the pivot. For example, range 1 casts 1.5 units from y + 0.5.
    /// </summary>
    private bool FallingCast(Transform pos, float range)
    {
        RaycastHit checkHit;
        Vector3 slightUp = pos.position + (Vector3.up * 0.5f);
        if (Physics.Raycast(slightUp, transform.up * -1, out checkHit, range + 0.5f, InTheWayMask))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Footstep at the right foot. Because minDist is 10, MakeNoise overrides the step ranges with
    /// 10 to 80.
    /// </summary>
    private void  StepSoundR()
    {
        MakeNoise(FootR.position, true, true, 1f, clips[7], 10f, 80f, false);
    }

    private void StepSoundL()
    {
        MakeNoise(FootL.position, true, true, 1f, clips[8], 10f, 80f, false);
    }

    /// <summary>
    /// Paths to the ground under the player within 10 units, or to the player's own position when
    /// no ground is found.
    /// </summary>
    private void MakePathToPlayer()
    {
        RaycastHit checkHit;
        if (Physics.Raycast(Player.position, Player.up * -1, out checkHit, 10f, InTheWayMask))
        {
            MakePath(checkHit.point);
        }
        else
        {
            MakePath(Player.position);
        }
    }

    /// <summary>
    /// The optional ring faces the barrel. Each offshoot also faces the barrel and is then tilted
    /// by whole-degree angles from -30 to 29 on two axes.
    /// </summary>
    private void SpawnHitEffect(Vector3 hitPoint, Vector3 hitRot, int offShoots, bool ring)
    {
        if (ring)
        {
            GameObject effHolder = (GameObject)Instantiate(HitRing, hitPoint, Quaternion.identity);
            effHolder.transform.LookAt(Barrel);
            effHolder.transform.Translate(effHolder.transform.forward * 0.1f);
        }
        for (int i = 0; i < offShoots; i++)
        {
            GameObject effHolder = (GameObject)Instantiate(HitEffect, hitPoint, Quaternion.identity);
            effHolder.transform.LookAt(Barrel);
            float rand1 = (float)Random.Range(-30, 30);
            float rand2 = (float)Random.Range(-30, 30);
            effHolder.transform.Rotate(new Vector3(rand1, rand2, 0));
        }

    }

    /// <summary>
    /// Capsule cast of radius 0.6, starting from PathCheck and rising 0.8, swept 0.4 units forward.
    /// A door hit is passed to OpenDoor. Result 1 (blocked) stops movement in actions 2, 3 and 5,
    /// and results 2 or 3 clear dontMove. A clear path clears dontMove, and a non-door hit leaves
    /// it unchanged.
    /// </summary>
    private void checkPath()
    {
        RaycastHit pathHit;
        if (Physics.CapsuleCast(PathCheck.position, PathCheck.position + (Vector3.up * 0.8f), 0.6f, transform.forward, out pathHit, 0.40f, InTheWayMask))
        {
            if (pathHit.transform.gameObject.GetComponent< Door >() != null)
            {
                int doorStatus = OpenDoor(pathHit.transform.gameObject);
                if (doorStatus == 1)
                {
                    if ((action == 1 || action == 4) && (pointAngle < 5 && HasLeftRoute))
                    {
                    }
                    else if(action == 2 || action == 3 || action == 5)
                    {
                        dontMove = true;
                    }
                }
                else if(doorStatus == 2 || doorStatus == 3)
                {
                    dontMove = false;
                }
            }
        }
        else
        {
            dontMove = false;
        }
    }

    /// <summary>
    /// True when anything on controllerMask lies within 2 units along sideCheck's forward.
    /// </summary>
    private bool GuardCheckFront()
    {
        RaycastHit frontHit;
        if (Physics.Raycast(sideCheck.position, sideCheck.forward, out frontHit, 2f, controllerMask))
        {
            return true;
        }
        return false;
        
    }

    /// <summary>
    /// Sidesteps a guard within 5 units ahead that faces more than 45 degrees away or is idle. The
    /// hit object must carry a Guard. Moving is allowed when a 2-unit ray right and a 3-unit
    /// forward ray from a point 1 unit right are both clear. The sidestep is lateral 0.5 for 3
    /// seconds when patrolling and 1 for 2 seconds when fighting.
    /// </summary>
    private void checkForGuards()
    {
        RaycastHit sideHit;
        if (Physics.Raycast(sideCheck.position, sideCheck.forward, out sideHit, 5f, controllerMask))
        {
            float sideAngle = Quaternion.Angle(transform.rotation, sideHit.collider.gameObject.transform.rotation);
            if (sideAngle > 45f || sideHit.collider.gameObject.GetComponent< Guard >().action == 6)
            {
                bool isSideOpen = true;
                GameObject rightCheck = (GameObject)Instantiate(PointHolder, sideCheck.position, sideCheck.rotation);
                rightCheck.transform.Translate(rightCheck.transform.right, Space.World);
                rightCheck.AddComponent<Destroy>();
                rightCheck.GetComponent<Destroy>().timer = 2f;
                if (Physics.Raycast(sideCheck.position, transform.right, out sideHit, 2f, StepMask))
                {
                    isSideOpen = false;
                }
                else if (Physics.Raycast(rightCheck.transform.position, rightCheck.transform.forward, out sideHit, 3f, StepMask))
                {
                    isSideOpen = false;
                }
                if (isSideOpen)
                {
                    dontMove = false;
                    if (action == 1)
                    {
                        lateral = 0.5f;
                        latTimer = 3f;
                    }
                    else if (action == 2)
                    {
                        lateral = 1f;
                        latTimer = 2f;
                    }
                }
                else
                {
                    dontMove = true;
                }
            }
        }
        else
        {
            dontMove = false;
        }
    }

    /// <summary>
    /// Returns 1 when the door cannot be used (inaccessible, locked, or one-sided and not
    /// unlocked). It returns 2 after calling Use on a door that is closed and not opening, or one
    /// that is closing; &amp;&amp; binds tighter than ||. It returns 3 for a door already open or
    /// opening, and 4 for an object with no Door.
    /// </summary>
    private int OpenDoor(GameObject theDoor)
    {
        if (theDoor.GetComponent< Door >() != null)
        {
            Door doorscr = theDoor.GetComponent< Door >();
            if (doorscr.inaccessible || doorscr.isLocked || (doorscr.oneSide && !doorscr.sideUnlocked))
            {
                return 1;
            }
            else if (!doorscr.isOpen && !doorscr.isOpening || doorscr.isClosing)
            {
                doorscr.Use();
                return 2;
            }
            else
            {
                return 3;
            }
        }
        return 4;
    }

    /// <summary>
    /// Clears the latch that Update set. The spot and nav arguments are not read.
    /// </summary>
    public void HearSound(Vector3 spot, GameObject nav)
    {
        soundHeard = false;
    }


    /// <summary>
    /// Adds DeadMaterialAnimator to every body renderer and to the weapon when it has a renderer.
    /// The weapon is destroyed after 8 seconds.
    /// </summary>
    private void AddDeathShaderAnim()
    {
        for (int i = 0; i < MeshRends.Length; i++)
        {
            if (MeshRends[i] != null)
            {
                MeshRends[i].gameObject.AddComponent<DeadMaterialAnimator>();
            }
        }
        if (Weapon.GetComponent<Renderer>() != null)
        {
            Weapon.gameObject.AddComponent<DeadMaterialAnimator>();
        }
        Weapon.gameObject.AddComponent< Destroy >();
        Weapon.gameObject.GetComponent< Destroy >().timer = 8f;
    }

    private void RemoveKey()
    {
        Key.SetActive(false);
        hasKey = -1;
    }

    /// <summary>
    /// Alerts every Enemy whose collider lies within radius on EnemyMask. The reaction delay
    /// depends on that enemy's distance to the player: under 20 gives 0.1 to 0.5 seconds, 20 to 40
    /// gives 0.5 to 1.5, and 40 or more gives 2.5 to 5.5. Enemies already hearing a sound get 0.5.
    /// All of them share one nav object spawned at this guard.
    /// </summary>
    private void MakeSound(Transform place, float radius)
    {
        Collider[] cols = Physics.OverlapSphere(place.position, radius, EnemyMask);
        GameObject navHolder = (GameObject)Instantiate(navTemp, transform.position, Quaternion.identity);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].transform.root.gameObject.GetComponent< Enemy >() != null)
            {
                Enemy enemy = cols[i].transform.root.gameObject.GetComponent< Enemy >();
                float rand = 0.5f;
                if (!enemy.soundHeard)
                {
                    if (enemy.distance < 20f)
                    {
                        rand = Random.Range(0.1f, 0.5f);
                    }
                    else if (enemy.distance >= 20f && enemy.distance < 40f)
                    {
                        rand = Random.Range(0.5f, 1.5f);
                    }
                    else if (enemy.distance >= 40f)
                    {
                        rand = Random.Range(2.5f, 5.5f);
                    }
                }
                enemy.DetectSound(place.position, navHolder, rand);
            }
        }
    }

    /// <summary>
    /// The cast length grows with the player's distance, from 100 under 40 units to 1500 at 800 or
    /// more. The thin capsule from lowCoverCheck toward lowPlayer counts as clear if it reaches the
    /// Player root first. A non-player hit within 4 units marks it blocked, forces fightStyle 1 for
    /// 4 to 7 seconds and stands a crouching guard up. A hit beyond 4 units leaves isLowBlocked
    /// unchanged.
    /// </summary>
    private void LowObstacleCheck()
    {
        lowCoverCheck.LookAt(lowPlayer);
        float checkRange = 100f;
        if(distance < 40f)
        {
            checkRange = 100f;
        }
        else if(distance >= 40f && distance < 150f)
        {
            checkRange = 200f;
        }
        else if(distance >= 150f && distance < 400f)
        {
            checkRange = 400f;
        }
        else if(distance >= 400f && distance < 800f)
        {
            checkRange = 900f;
        }
        else if(distance >= 800f)
        {
            checkRange = 1500f;
        }
        RaycastHit lowHit;
        if (Physics.CapsuleCast(lowCoverCheck.position + (Vector3.up * 0.1f), lowCoverCheck.position  - (Vector3.up * 0.1f), 0.1f, lowCoverCheck.forward, out lowHit, checkRange, coverAndPlayerMask))
        {
            if(lowHit.transform.root.gameObject.name == "Player")
            {
                isLowBlocked = false;
            }
            else
            {
                if (lowHit.distance <= 4)
                {
                    isLowBlocked = true;
                    if(fightStyle != 1)
                    {
                        if(fightStyle == 2)
                        {
                            if(weapon == 2)
                            {
                                anim.CrossFade("UnCrouch", 0.1f);
                            }
                            else if(weapon == 3)
                            {
                                anim.CrossFade("UnCrouchShotgun", 0.1f);
                            }
                        }
                        fightStyle = 1;
                        fightStyleTimer = Random.Range(4, 8);
                    }
                }
            }
        }
        lowCheckTimer = Random.Range(0.05f, 0.1f);

    }

    /// <summary>
    /// Acts only once TalkDelay has run out. Two times in three (rand 2 or 3), the guard speaks a
    /// random tactical clip that follows it and waits 10 to 19 seconds; otherwise it stays silent
    /// for 6 to 9 seconds. TacticalClips must not be empty.
    /// </summary>
    private void TryToTalk()
    {
        if(TalkDelay <= 0)
        {
            int rand = Random.Range(1, 4);
            if(rand != 1)
            {
                int rand2 = Random.Range(0, TacticalClips.Length);
                MakeNoise(Head.position, true, false, 1f, TacticalClips[rand2], 15f, 80f, true);
                TalkDelay = Random.Range(10, 20);
            }
            else
            {
                TalkDelay = Random.Range(6, 10);
            }
        }
    }

    public void NoticeAlert()
    {
        MakeSound(transform, 20f);
    }

    /// <summary>
    /// Does nothing while PC2.SoundOn is false. The volume is vol times the player's effect and
    /// master volumes. A 3D sound takes the step ranges when isStep is set, but a nonzero minDist
    /// overrides them. With soundfollow, the sound is parented to the guard, its Destroy timer is
    /// set to 22 (the Sound3D prefab must carry Destroy), and it is remembered so Ragdoll can
    /// remove it. Only the latest following sound is remembered.
    /// </summary>
    public void MakeNoise(Vector3 spot, bool is3D, bool isStep, float vol, AudioClip theSound, float minDist, float maxDist, bool soundfollow)
    {
        if (pcscript.SoundOn == true)
        {
            if (!is3D)
            {
                GameObject currsound = (GameObject)Instantiate(Sound2D, spot, transform.rotation);
                currsound.GetComponent< AudioSource >().clip = theSound;
                currsound.GetComponent< AudioSource >().volume = vol * pcscript.soundvol * pcscript.mastervol;
                currsound.GetComponent< AudioSource >().Play();
                currsound.AddComponent<SoundEffectVolume>();
                currsound.GetComponent< SoundEffectVolume >().vol = vol;
                currsound.gameObject.tag = "SoundEffect";
            }
            else
            {
                GameObject currsound = (GameObject)Instantiate(Sound3D, spot, transform.rotation);
                AudioSource currsource = currsound.GetComponent< AudioSource >();
                currsource.clip = theSound;
                if (isStep)
                {
                    currsource.minDistance = stepSoundMin;
                    currsource.maxDistance = stepSoundMax;
                }
                if (minDist != 0)
                {
                    currsource.minDistance = minDist;
                    currsource.maxDistance = maxDist;
                }
                currsource.volume = vol * pcscript.soundvol * pcscript.mastervol;
                currsource.Play();
                currsound.AddComponent<SoundEffectVolume>();
                currsound.GetComponent< SoundEffectVolume >().vol = vol;
                currsound.gameObject.tag = "SoundEffect";
                if (soundfollow)
                {
                    currsound.transform.parent = gameObject.transform;
                    currsound.GetComponent< Destroy >().timer = 22f;
                    DestroySoundOnDeath = currsound;
                }
            }
        }
    }

    /// <summary>
    /// A light touch. It removes 0.5 health, fills the detection meter, shows the exclamation for 3
    /// seconds, switches to action 2, fades out any teleport effects and plays the discover clip.
    /// </summary>
    public void GetTapped()
    {
        health -= 0.5f;
        startedSearch = false;
        if (hasShield)
        {
            if (action == 1 || action == 6)
            {
                if (distance < 2.5f)
                {
                    shieldJumpDelay = 0.5f;
                }
            }
        }
        DetectDelay = 1f;
        RingMeter.fillAmount = DetectDelay;
        RingIcon.SetActive(false);
        Exclamation.SetActive(true);
        clearCanvasDelay = 3f;
        action = 2;
        if (SpawnedTeleportEffect1 != null)
        {
            FadeOutParticle[] fades = SpawnedTeleportEffect1.GetComponentsInChildren<FadeOutParticle>();
            foreach (FadeOutParticle scr in fades)
            {
                scr.fadingIn = false;
                scr.fadingOut = true;
            }
        }
        if (SpawnedTeleportEffect2 != null)
        {
            FadeOutParticle[] fades = SpawnedTeleportEffect2.GetComponentsInChildren<FadeOutParticle>();
            foreach (FadeOutParticle scr in fades)
            {
                scr.fadingIn = false;
                scr.fadingOut = true;
            }
        }
        if (weapon == 2)
        {
            anim.CrossFade("DiscoverPistol", 0.1f);
        }
        else if (weapon == 3)
        {
            anim.CrossFade("DiscoverShotgun", 0.1f);
        }
    }

    public void SetPZAZTurnOn()
    {
        pzazTurnSpeed = 10;
    }

    public void SetPZAZTurnOff()
    {
        pzazTurnSpeed = 0;
    }

    public void SetPZAZSpeed0()
    {
        fightSpeed = 0;
    }

    public void SetPZAZSpeedLow()
    {
        fightSpeed = 1f;
    }

    /// <summary>
    /// Starts the search spin at 200 degrees per second and sets stage 1. Each later RotSpeed call
    /// then gives 0, 35, 210, 125 and 0 in turn. Calls beyond stage 5 only increase the stage.
    /// </summary>
    public void StartRot()
    {
        searchRotSpeed = 200f;
        searchRotStage = 1;
    }

    public void RotSpeed()
    {
        if(searchRotStage == 0)
        {
            searchRotSpeed = 200f;
        }
        else if(searchRotStage == 1)
        {
            searchRotSpeed = 0f;
        }
        else if(searchRotStage == 2)
        {
            searchRotSpeed = 35f;
        }
        else if(searchRotStage == 3)
        {
            searchRotSpeed = 210f;
        }
        else if(searchRotStage == 4)
        {
            searchRotSpeed = 125f;
        }
        else if(searchRotStage == 5)
        {
            searchRotSpeed = 0f;
        }
        searchRotStage += 1;
    }

    /// <summary>
    /// Switches the shield's melee hitbox on and off. Start inserts StopDamage into the bash clips.
    /// </summary>
    public void StartDamage()
    {
        melscr1.isPowered = true;
    }

    public void StopDamage()
    {
        melscr1.isPowered = false;
        bashTime = false;
    }

    private void SearchAnim()
    {

    }

    /// <summary>
    /// Applies a hit. Damage to the collider named HelmetCol also wears down helmetHealth, and the
    /// helmet comes off at 0 or below, but health always takes the full damage. Shield guards lose
    /// stamina only when the loss exceeds 80. The health meter shows only while the guard is alive
    /// and damaged.
    /// </summary>
    public void GetHit(float Damage, float staminaLoss, bool restartFlinch, Collider col, Vector3 hitPoint, Vector3 direction, float force, int flinchType)
    {
        // getHitSoundTimer is reset to 0.2 only after it has run out, so a burst of hits within
        // 0.2 seconds resets it once.
        if(getHitSoundTimer <= 0f)
        {
            getHitSoundTimer = 0.2f;
        }
        if(col.gameObject.name == "HelmetCol")
        {
            helmetHealth -= Damage;
            if(helmetHealth <= 0f)
            {
                RemoveHelmet(hitPoint, direction, force);
            }
        }

        health -= Damage;
        enscr.health = health;
        if (!hasShield || staminaLoss > 80f)
        {
            stamina -= staminaLoss;
        }
        if (action != 2 && shotCooldown < 0.5f)
        {
            shotCooldown = 0.5f;
        }
        startedSearch = false;
        if (action != 2)
        {
            turnAroundDelay = 0.4f;
        }
        if (health > 0 && health < maxHealth)
        {
            SetHealthMeter();
        }
        if (hasShield)
        {
            if (action == 1 || action == 6)
            {
                if (distance < 2.5f)
                {
                    shieldJumpDelay = 0.5f;
                }
            }
            
        }
        if (SpawnedTeleportEffect1 != null)
        {
            FadeOutParticle[] fades = SpawnedTeleportEffect1.GetComponentsInChildren<FadeOutParticle>();
            foreach (FadeOutParticle scr in fades)
            {
                scr.fadingIn = false;
                scr.fadingOut = true;
            }
        }
        if (SpawnedTeleportEffect2 != null)
        {
            FadeOutParticle[] fades = SpawnedTeleportEffect2.GetComponentsInChildren<FadeOutParticle>();
            foreach (FadeOutParticle scr in fades)
            {
                scr.fadingIn = false;
                scr.fadingOut = true;
            }
        }
        if (health <= 0)
        {
            health = 0;
            if (HealthMeter != null)
            {
                Destroy(HealthMeter);
            }
            // At death, the guard frees its node and any reserved pass-through nodes so other
            // guards can move in. Teleport effects are cut to at most 1 second.
            if(nodescr != null)
            {
                if (NodesToClear.Length > 0)
                {
                    ClearNodes();
                }
                nodescr.IsOccupied = false;
                nodescr.InPosition = false;
                nodescr.WantsToSwitch = false;
                nodescr.CurrEnemy = null;
            }
            if(SpawnedTeleportEffect1 != null)
            {
                if(SpawnedTeleportEffect1.GetComponent< FadeOutParticle >() != null)
                {
                    FadeOutParticle fadeOutScr = SpawnedTeleportEffect1.GetComponent< FadeOutParticle >();
                    if(fadeOutScr.lifeTime > 1f)
                    {
                        fadeOutScr.lifeTime = 1;
                    }
                }
            }
            if (SpawnedTeleportEffect2 != null)
            {
                if (SpawnedTeleportEffect2.GetComponent<FadeOutParticle>() != null)
                {
                    FadeOutParticle fadeOutScr = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
                    if (fadeOutScr.lifeTime > 1f)
                    {
                        fadeOutScr.lifeTime = 1;
                    }
                }
            }
            Ragdoll(col, hitPoint, direction, force);
        }
        else if (stamina <= 0)
        {
            Ragdoll(col, hitPoint, direction, force);
        }
    }

    /// <summary>
    /// Sets the main bar to health / maxHealth; for example, 35 of 100 gives 0.35. The 0.25-second
    /// chip delay restarts only when the chip has caught up with the main bar, so hits landing
    /// while it shrinks do not pause it. The first call moves the meter onto the player's canvas.
    /// </summary>
    private void SetHealthMeter()
    {
        if (HealthMeter.activeSelf == false)
        {
            HealthMeter.SetActive(true);
            HealthMeter.transform.parent = pcscript.DDOSCanvas.transform;
        }
        if (HealthMain.localScale.x == chipHealth)
        {
            chipDelay = 0.25f;
        }
        float healthPer = health / maxHealth;
        HealthMain.localScale = new Vector3(healthPer, HealthMain.localScale.y, HealthMain.localScale.z);
    }

    /// <summary>
    /// The helmet is released from its joint and detached, becomes dynamic on layer 31, and is
    /// thrown 4000 along the hit direction and 12000 up. It gets a random torque of up to 5000 on
    /// each axis and is destroyed after 8 seconds. isHelmeted false then makes SetColors skip
    /// indices 12 and 13.
    /// </summary>
    private void RemoveHelmet(Vector3 hitPoint, Vector3 direction, float force)
    {
        helmetRend1.gameObject.AddComponent<DeadMaterialAnimator>();
        helmetRend2.gameObject.AddComponent<DeadMaterialAnimator>(); 
        Destroy(HelmetCol.GetComponent< FixedJoint >());
        HelmetCol.parent = null;
        HelmetCol.GetComponent< Rigidbody >().isKinematic = false;
        HelmetCol.gameObject.layer = 31;
        HelmetCol.GetComponent< Rigidbody >().AddForce(direction * 4000);
        HelmetCol.GetComponent< Rigidbody >().AddForce(transform.up * 12000);
        float rand1 = Random.Range(-1f, 1f);
        float rand2 = Random.Range(-1f, 1f);
        float rand3 = Random.Range(-1f, 1f);
        HelmetCol.GetComponent< Rigidbody >().AddTorque(new Vector3(rand1, rand2, rand3) * 5000);
        HelmetCol.gameObject.AddComponent<BecomeTransPhys>();
        HelmetCol.gameObject.AddComponent<Destroy>();
        HelmetCol.gameObject.GetComponent<Destroy>().timer = 8f;
        isHelmeted = false;
    }

    /// <summary>
    /// The agent is moved to the guard and enabled only long enough to compute a path. Its corners
    /// are copied into searchRoute, and searchPoint restarts at 0.
    /// </summary>
    private void MakePath(Vector3 routeTarget)
    {
        agent.gameObject.SetActive(true);
        agent.transform.position = transform.position;
        NavMeshPath myPath = agent.path;
        agent.CalculatePath(routeTarget, myPath);
        int tempSize = myPath.corners.Length;
        Vector3[] tempList;
        tempList = new Vector3[tempSize];
        for (int i = 0; i < tempSize; i++)
        {
            tempList[i] = myPath.corners[i];
        }
        searchRoute = tempList;
        searchPoint = 0;
        agent.gameObject.SetActive(false);
    }

    private void SpawnPlaceHolder(Vector3 spawnPlace, string placeName)
    {
        GameObject holder = (GameObject)Instantiate(PointHolder, spawnPlace, Quaternion.identity);
        holder.name = placeName;
    }

    /// <summary>
    /// Faces the player with yaw only and starts the backward slide at the given force. The marker
    /// spawned at the player's position is destroyed by Update when the slide ends.
    /// </summary>
    public void Staggered(float force)
    {
        transform.LookAt(Player.position, transform.up);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        staggerSpeed = force;
        GameObject hold = (GameObject)Instantiate(PointHolder, Player.position, Player.rotation);
        StaggerHold = hold.transform;
    }

    /// <summary>
    /// Breaks a vent open. The vent needs a child named frame. The broken pieces move to the intact
    /// vent's position, are detached and shown, and each is pushed 80 to 120 along dir with a
    /// vertical jitter of up to 0.4. Each also gets up to 160 of torque per axis and is destroyed
    /// after 10 seconds.
    /// </summary>
    public void DestroyVent(GameObject vent, Vector3 dir)
    {
        if(vent.transform.FindChild("ventCoverBroken") != null)
        {
            GameObject chunks = vent.transform.FindChild("ventCoverBroken").gameObject;
            if (vent.transform.FindChild("vent") != null)
            {
                chunks.transform.position = vent.transform.FindChild("vent").transform.position;
            }
            chunks.transform.parent = null;
            if(vent.transform.FindChild("vent") != null)
            {
                vent.transform.FindChild("vent").gameObject.SetActive(false);
            }
            if(vent.transform.FindChild("frame").gameObject.GetComponent< Door >() != null)
            {
                Destroy(vent.transform.FindChild("frame").gameObject.GetComponent< Door >());
            }
            Rigidbody[] rigs = chunks.GetComponentsInChildren<Rigidbody>();
            for (int i = 0; i < rigs.Length; i++)
            {
                rigs[i].gameObject.AddComponent<Destroy>();
                rigs[i].gameObject.GetComponent<Destroy>().timer = 10f;
                rigs[i].gameObject.GetComponent<Rigidbody>().isKinematic = false;
                rigs[i].GetComponent<Renderer>().enabled = true;
                float randMult = Random.Range(0.8f, 1.2f);
                float randY = Random.Range(-0.4f, 0.4f);
                float randX = Random.Range(-0.8f, 0.8f);
                float randY1 = Random.Range(-0.8f, 0.8f);
                float randZ1 = Random.Range(-0.8f, 0.8f);
                Vector3 rot = new Vector3(randX, randY1, randZ1);
                Vector3 trueDir = dir + (Vector3.up * randY);
                float forceMult = 100f * randMult;
                rigs[i].AddForce(trueDir * forceMult);
                rigs[i].AddTorque(rot * 200f);
            }
        }
    }
    
    /// <summary>
    /// Sets the damage on the spawned Projectile. Fire always passes 1.
    /// </summary>
    private void FireProjectile(Vector3 pos, Quaternion rot, float damage)
    {
        GameObject pro = (GameObject)Instantiate(ddosProjectile, pos, rot);
        pro.GetComponent<Projectile>().damage = damage;
    }

}
