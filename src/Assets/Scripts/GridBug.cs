/*
 * Runs one guard enemy as a per-frame state machine keyed on the integer action: patrolling a
 * waypoint route, filling a detection meter when it glimpses the player, turning to shoot
 * fireballs, lying knocked out, and walking or running a search route before returning to patrol.
 * Update does all the timing. A capsule cast every 0.05–0.1 s decides whether the player is
 * visible or behind cover, and the other branches read that result together with shotCooldown,
 * DetectDelay and AlertLevel. GetHit and GetTapped are entry points for other code and push the
 * guard straight into attack. StepSound is registered in Start as an event on the Walk clip. Start
 * must run before Update, since it finds the player and the sibling Enemy component that Update
 * uses.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads and writes the sibling Enemy component (PCAngle, CanCull, masks) and the player's PC1
/// script (Detections, volumes, GameDifficulty, CurrentEnemy).
/// </summary>
public class GridBug : MonoBehaviour {

	/// <summary>
	/// Update rebuilds these three each frame as world-space versions of local forward, local right
	/// and a local downward push of 10 × heightMult.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 moveDirection2 = Vector3.zero;
	private Vector3 moveDirection3 = Vector3.zero;
	/// <summary>
	/// Update has branches for 1, 2, 3 and 4; state 6 only takes part in the detection meter, and 1
	/// and 6 are the only states in which a sighting fills the meter or counts a detection.
	/// </summary>
	public int action = 1;  //1 - wandering;  2 - attacking;  3 - knocked out;  4 - investigating; 6 - end of patrol;
	public float speed = 0.5f;
	public float walkSpeed = 1.0f;
	public float maxSpeed = 5.0f;
	public float health = 30.0f;
	public float maxHealth = 30.0f;
	public float stamina = 100.0f;
	public string EnemyName = "SECURITY SPIDER";
	public Transform Player;
	private PC1 pcscript;
	public Transform lowPlayer;
	/// <summary>
	/// Seconds to pause at a route point, indexed by the point just reached; Start replaces it with
	/// a new zero-filled array of route length when it is shorter than route, so a shorter set of
	/// values is dropped.
	/// </summary>
	public float[] GuardPostTime;
	/// <summary>
	/// Counts down a guard-post pause; it is forced back to 0 whenever action is not 1.
	/// </summary>
	private float postTimer = 0.0f;
	/// <summary>
	/// Set when a non-circular route turns around at a point that has a post time, so LookAround
	/// plays after the pause instead of straight away.
	/// </summary>
	private bool isEndOfRoute = false;
	public Transform[] route;
	/// <summary>
	/// Index into route; routeDir 1 walks toward higher indices and 2 toward lower ones.
	/// </summary>
	public int currentPoint = 0;
	private float aimAngle;
	/// <summary>
	/// Angles in degrees against HeadForward; detection and firing treat PCAngle as how far the
	/// player sits off the head's facing, and it is copied to Enemy every frame.
	/// </summary>
	public float PCAngle = 0.0f;   
	public float PCAngle2 = 0.0f;   
	public float pointAngle = 0.0f;
	public float pointAngle2 = 0.0f;  
	/// <summary>
	/// Horizontal distance to the player, with the player's height flattened to this object's y.
	/// </summary>
	private float distance = 10.0f;
	/// <summary>
	/// Horizontal distance to the current search point while investigating, otherwise to the
	/// current route point; if neither applies it keeps its last value.
	/// </summary>
	public float targetDistance = 10.0f;
	public Transform Pointer;    
	public Transform Pointer2;    
	public Transform pointPointer;
	public Transform pointPointer2;
	public CharacterController controller;
	public Transform HeadForward;
	private Enemy enscr;
	public Transform CoverCheck;
	/// <summary>
	/// After each visibility check it is reset to a random 0.05–0.1 s.
	/// </summary>
	private float coverCheckTimer = 1.0f;
	public LayerMask coverAndPlayerMask;
	public LayerMask shotMask;
	/// <summary>
	/// Grows while attacking a player in cover; once past 5 s the guard drops back to patrol. Every
	/// sighting or hit resets it to 0.
	/// </summary>
	public float seenPlayerTime = 0.0f;
	public bool isPlayerInCover = false;
	private float searchTimer = 5.0f;
	private bool isLooking = true;
	/// <summary>
	/// Set to 90 on knockout; the red/yellow blinking starts once 10 s or less remain.
	/// </summary>
	public float knockoutTimer = 0.0f;
	public int routeDir = 1;
	public bool circularRoute = false;
	public GameObject projectile;
	public Transform fireNode;
	public GameObject deadCol;
	public bool isOnCeiling = false;
	/// <summary>
	/// Seconds until Fire may run; Fire resets it to 3 or 4.
	/// </summary>
	private float shotCooldown = 0.5f;
	public float coolDown = 1.0f;
	private int heightMult = 1;
	private float blinkTimer = 1.0f;
	private float blinkSpeed = 1.0f;
	private float deadTimer = 5.0f;
	public bool down = false;
	public GameObject Icon;
	private GameObject theIcon;
	private Renderer iconRend;
	private bool iconSet = false;
	public Texture2D dead;
	public Texture2D unconcscious;
	private float stepSoundMin = 1.0f;
	private float stepSoundMax = 6.0f;
	public LayerMask PlayerMask;
	public AnimationClip DieHigh;
	public GameObject Sound2D;
	public GameObject Sound3D;
	public AudioClip[] sounds;
		//0 - shoot sound
		//1 - hit sound
		//2 - step
		//3 - knockout
		//4 - alert sound
	private bool isFlinching = false;
	public GameObject selfPrefab;
	private float stepSoundDelay = 0.0f;
	private bool isYellow = true;
	public Material Yellow;
	public Material Red;
	public Material White;
	public Renderer meshRend;
	/// <summary>
	/// 0 none, 1 walking the search route, 2 looking around, 3 running the search route, 4
	/// finishing and returning to patrol.
	/// </summary>
	public int searchStage = 0;
	/// <summary>
	/// Stuck detection while investigating: lastSpot equal to the zero vector means no sample has
	/// been taken yet.
	/// </summary>
	private Vector3 lastSpot;
	private float checkIfMovingTimer = 5.0f;
	private int timesDistChecked = 0;
	/// <summary>
	/// Set when the guard is stuck outside stage 3; during stage 1 it starts the look-around early.
	/// </summary>
	private bool dontMove = false;
	private int failedReroutes = 0;
	public bool startedSearch = false;
	private bool angleWide = false;
	private float searchingSoundTimer = 0.0f;
	private bool isSearching = false;
	public Vector3[] searchRoute;
	public int searchPoint = 0;
	private float investigateCheckTimer = 0.2f;
	public GameObject TeleportEffect;
	public GameObject SpawnedTeleportEffect1;
	public GameObject SpawnedTeleportEffect2;
	public Transform sideCheck;
	public Animation anim;
	private float searchRotSpeed = 0.0f;
	private int searchRotStage = 0;
	public LayerMask controllerMask;
	public LayerMask InTheWayMask;
	public GameObject PlayerCollider;
	private bool inView = false;
	/// <summary>
	/// Detection meter from 0 to 1, mirrored in RingMeter.fillAmount; detectSpeed is how much it
	/// gains or loses per second.
	/// </summary>
	private float DetectDelay;
	private float detectSpeed = 1.0f;
	/// <summary>
	/// Seconds left before the exclamation and detect canvas are hidden.
	/// </summary>
	private float clearCanvasDelay = 0.0f;
	public GameObject DetectCanvas;
	public GameObject Exclamation;
	public GameObject RingIcon;
	public Image RingMeter;
	/// <summary>
	/// 0 calm, 1 after a partly filled meter starts draining, 2 once action leaves 1 and 6; levels
	/// 1 and 2 speed up detection by 1.25 and 1.5, and nothing in this class lowers the level.
	/// </summary>
	private int AlertLevel = 0;
	public GameObject Fireball;
	
	private float EasyHealth = 40.0f;
	private float EasyDamage = 20.0f;
	private float EasyRange = 5.0f;
	
	void Start () {
		// Needs a scene object named Player that carries PC1 and has a child LookNode2.
		Player = GameObject.Find("Player").transform;
		lowPlayer = Player.FindChild("LookNode2");
		pcscript = Player.GetComponent<PC1>();
		controller = gameObject.GetComponent<CharacterController>();
		enscr = gameObject.GetComponent<Enemy>();
		// Ceiling guards use the DieHigh clip as the default animation clip.
		if (isOnCeiling == true) {
			GetComponent<Animation>().clip = DieHigh;
		}
		if (anim == null) {
			anim = gameObject.GetComponent<Animation>();
		}
		// Easy values apply only when SetDifficulty is 1 and GameDifficulty is 1. A full-health
		// guard (30/30) becomes 40/40, while a damaged one at 20 keeps 20 against a max of 40.
		if (PlayerPrefs.GetInt("SetDifficulty") == 1) {
			int gameDiff = PlayerPrefs.GetInt("GameDifficulty");
			if (gameDiff == 1) {
				if (health == maxHealth) {
					health = EasyHealth;
				}
				maxHealth = EasyHealth;
				if (health > maxHealth) {
					health = EasyHealth;
				}
			}
		}
		// Copies the masks from Enemy, so an Enemy component must sit on the same object.
		controllerMask = enscr.controllerMask;
		InTheWayMask = enscr.InTheWayMask;
		AnimationEvent footsteps = new AnimationEvent();
		footsteps.functionName = "StepSound";
		// Fires StepSound 52 × 0.004 = 0.208 s into each loop of the Walk clip.
		footsteps.time = (52f*0.004f);
		anim.GetClip("Walk").AddEvent(footsteps);
		if (route.Length > GuardPostTime.Length) {
			GuardPostTime = new float[route.Length];
		}
		// Gives every child renderer that lacks a RenderSet a new one on RenderLayer 1.
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends) {
			if (rend.gameObject.GetComponent<RenderSet>() == null) {
				rend.gameObject.AddComponent<RenderSet>();
				rend.gameObject.GetComponent<RenderSet>().RenderLayer = 1;
			}
		}
	}
	
	void Update () {
		// TransformDirection turns the local axes into world space, so a ceiling guard's downward
		// push points toward the ceiling.
		moveDirection = new Vector3(0, 0, 1);
		moveDirection = transform.TransformDirection(moveDirection);

		moveDirection2 = new Vector3(1, 0, 0);
		moveDirection2 = transform.TransformDirection(moveDirection2);

		moveDirection3 = new Vector3(0, -10 * heightMult, 0);
		moveDirection3 = transform.TransformDirection(moveDirection3);
		if (Player != null) {
			Vector3 playerNoY = new Vector3 (Player.position.x, transform.position.y, Player.position.z);
			distance = Vector3.Distance (playerNoY, transform.position);
		}

		if (action == 4 && searchPoint < searchRoute.Length) {
			Vector3 searchNoY = new Vector3 (searchRoute[searchPoint].x, transform.position.y, searchRoute[searchPoint].z);
			targetDistance = Vector3.Distance (searchNoY, transform.position);
		} else if (route.Length > 0) {
			Vector3 routeNoY = new Vector3(0,0,0);
			routeNoY = new Vector3 (route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
			targetDistance = Vector3.Distance (routeNoY, transform.position);
		}
		
		// These angles are refreshed even while paused or dead, because they come before the
		// timeScale and health check.
		PCAngle = Quaternion.Angle(Pointer.transform.rotation , HeadForward.rotation);
		PCAngle2 = Quaternion.Angle(Pointer2.transform.rotation , HeadForward.rotation);
		enscr.PCAngle = PCAngle;
		pointAngle = Quaternion.Angle(pointPointer.transform.rotation , HeadForward.rotation);
		pointAngle2 = Quaternion.Angle(pointPointer2.transform.rotation , HeadForward.rotation);
		// Nothing else runs while the game is paused (timeScale 0) or once health has reached 0.
		if (Time.timeScale != 0 && health > 0) {
			// The downward push is applied every frame in every state and keeps the
			// CharacterController pressed to its surface.
			controller.Move (moveDirection3 * Time.deltaTime);

			shotCooldown -= 1.0f * Time.deltaTime;

			// down covers the knockout countdown and both get-up animations; it blocks visibility
			// checks, patrol and attack.
			if (knockoutTimer > 0.0f || (GetComponent<Animation>().IsPlaying("GetUp") || GetComponent<Animation>().IsPlaying("GetUpHigh"))) {
				down = true;
			} else {
				down = false;
			}
			if (GetComponent<Animation>().IsPlaying("Flinch1")) {
				isFlinching = true;
			} else {
				isFlinching = false;
			}
			if (GetComponent<Animation>().IsPlaying("LookAround")) {
				isSearching = true;
			} else {
				isSearching = false;
			}
			if (stepSoundDelay > 0) {
				stepSoundDelay -= 1.0f * Time.deltaTime;
			}
			shotCooldown -= 1.0f * Time.deltaTime;
			coverCheckTimer -= 1.0f * Time.deltaTime;
			// Visibility is sampled at short random intervals rather than every frame, and never
			// while down, flinching or knocked out.
			if (coverCheckTimer <= 0.0f && down == false && isFlinching == false && action != 3) {
				CoverCheck.LookAt(lowPlayer);
				float checkRange = 100.0f;
				// The cast range grows with distance in tiers: a player 100 away gets a 200 range,
				// and one 500 away gets 900.
				if (distance < 40.0f) {
					checkRange = 100.0f;
				} else if (distance >= 40.0f && distance < 150.0f) {
					checkRange = 200.0f;
				} else if (distance >= 150.0f && distance < 400.0f) {
					checkRange = 400.0f;
				} else if (distance >= 400.0f && distance < 800.0f) {
					checkRange = 900.0f;
				} else if (distance >= 800.0f) {
					checkRange = 1500.0f;
				}
				RaycastHit hit;
				// The capsule goes from CoverCheck toward lowPlayer. If the first thing hit
				// belongs to the Player hierarchy, that is line of sight; anything else marks the
				// player as in cover; if nothing is hit, neither changes.
				if (Physics.CapsuleCast (CoverCheck.position + (Vector3.up*0.1f), CoverCheck.position - (Vector3.up*0.1f), 0.1f, CoverCheck.forward, out hit, checkRange, coverAndPlayerMask)) {
					if (hit.transform.root.gameObject.name == "Player") {
						bool seePlayer = true;
						bool aimMore = false;
						// The peripheral band from 80 to 100 degrees counts as seen when
						// distFactor + angleFactor ≥ 1. At 90° and distance 10 that is 0.5 + 0.5 =
						// 1, so the player is seen. At 85° and distance 30 while running at speed
						// 5, it is 0 + 0.75 × 1.5 = 1.125, also seen.
						if (PCAngle < 100.0f && PCAngle >= 80.0f) {
							float distFactor = 1.0f;
							if (distance < 20.0f) {
								distFactor = 1.0f - (distance / 20.0f);
							} else {
								distFactor = 0.0f;
							}
							float angleFactor = 1.0f;

							if (PCAngle < 100.0f) {
								angleFactor = 1.0f - ((PCAngle-80.0f)/20.0f);
							} else {
								distFactor = 0.0f;
							}
							if (pcscript.speed == 5) {
								if (pcscript.moving == true || pcscript.jumping == true) {
									angleFactor *= 1.5f;
								}
							}
							if (distFactor + angleFactor >= 1.0f) {
								aimMore = true;
							} else {
								aimMore = false;
							}
						}
						// Outside the cone, the player is seen only within 8 units while moving or
						// jumping at speed 5.
						if (PCAngle < 80.0f || aimMore == true) {
							seePlayer = true;
						} else {
							if (distance < 8.0f && pcscript.speed == 5) {
								if (pcscript.moving == true || pcscript.jumping == true) {
									seePlayer = true;
								} else {
									seePlayer = false;
								}
							} else {
								seePlayer = false;
							}
						}
						// A player who is neither moving nor jumping is never seen, whatever the
						// angle or distance.
						if (pcscript.moving == false && pcscript.jumping == false) {
							seePlayer = false;
						}
						if (seePlayer == true) {
							// While patrolling on difficulty 2 or lower, a sighting fills the
							// meter instead of alerting at once; on higher difficulties, or when
							// already in another state, the else branch alerts immediately.
							if ((action == 1 || action == 6) && pcscript.GameDifficulty <= 2) {
								DetectCanvas.SetActive (true);
								RingIcon.SetActive (true);
								RingMeter.fillAmount = DetectDelay;
								Exclamation.SetActive (false);
								inView = true;
								if (distance < 8.0f && pcscript.speed == 5) {
									if (pcscript.moving == true || pcscript.jumping == true) {
										detectSpeed = 2.0f;
									} else {
										if (PCAngle > 80.0f && distance > 30.0f) {
											detectSpeed = 0.75f;
										} else if (PCAngle > 80.0f) {
											detectSpeed = 1.0f;
										} else if (PCAngle > 40.0f && distance > 20.0f) {
											if (pcscript.speed == 5) {
												if (pcscript.moving == true || pcscript.jumping == true) {
													detectSpeed = 1.75f;
												} else {
													detectSpeed = 1.5f;
												}
											} else {
												detectSpeed = 1.5f;
											}
										} else if (PCAngle > 40.0f && distance <= 20.0f) {
											detectSpeed = 1.75f;
										} else if (PCAngle <= 40.0f && distance > 20.0f) {
											if (pcscript.speed == 5) {
												if (pcscript.moving == true || pcscript.jumping == true) {
													detectSpeed = 2.0f;
												} else {
													detectSpeed = 1.75f;
												}
											} else {
												detectSpeed = 1.75f;
											}
										} else if (PCAngle <= 40.0f && distance <= 20.0f && distance > 7.0f) {
											detectSpeed = 2.0f;
										} else if (PCAngle <= 40.0f && distance <= 7.0f) {
											detectSpeed = 4.0f;
										}
									}
								} else {
									// The rate table: beyond 80° it is 0.75 past 30 units and 1
									// otherwise; from 40 to 80° it is 1.5 past 20 (1.75 when
									// running) and 1.75 within 20; under 40° it is 1.75 past 20 (2
									// when running), 2 at 7–20 and 4 within 7, which fills an
									// empty meter in 0.25 s.
									if (PCAngle > 80.0f && distance > 30.0f) {
										detectSpeed = 0.75f;
									} else if (PCAngle > 80.0f) {
										detectSpeed = 1.0f;
									} else if (PCAngle > 40.0f && distance > 20.0f) {
										if (pcscript.speed == 5) {
											if (pcscript.moving == true || pcscript.jumping == true) {
												detectSpeed = 1.75f;
											} else {
												detectSpeed = 1.5f;
											}
										} else {
											detectSpeed = 1.5f;
										}
									} else if (PCAngle > 40.0f && distance <= 20.0f) {
										detectSpeed = 1.75f;
									} else if (PCAngle <= 40.0f && distance > 20.0f) {
										if (pcscript.speed == 5) {
											if (pcscript.moving == true || pcscript.jumping == true) {
												detectSpeed = 2.0f;
											} else {
												detectSpeed = 1.75f;
											}
										} else {
											detectSpeed = 1.75f;
										}
									} else if (PCAngle <= 40.0f && distance <= 20.0f && distance > 7.0f) {
										detectSpeed = 2.0f;
									} else if (PCAngle <= 40.0f && distance <= 7.0f) {
										detectSpeed = 4.0f;
									}
								}
								
								// The multipliers stack. A base of 2 at AlertLevel 2 on easy gives
								// 2 × 1.5 × 0.25 = 0.75, so an empty meter fills in about 1.33 s.
								if (AlertLevel == 1) {
									detectSpeed *= 1.25f;
								} else if (AlertLevel == 2) {
									detectSpeed *= 1.5f;
								}
								if (pcscript.GameDifficulty == 1) {
									detectSpeed *= 0.25f;
								}
							} else {
								if (action == 1 || action == 6) {
									if (pcscript.GameDifficulty > 2) {
										DetectCanvas.SetActive(true);
										RingIcon.SetActive(false);
										Exclamation.SetActive(true);
										clearCanvasDelay = 3.0f;
									}
								}
								if (action != 2) {
									anim.CrossFade("Attack", 0.1f);
								}
								seenPlayerTime = 0.0f;
								if (action == 2 && isPlayerInCover == true && shotCooldown < 0.5f) {
									shotCooldown = 0.5f;
								}
								if (action == 1) {
									// Alerting from patrol delays the first shot by 1.25 s and
									// plays the alert sound.
									shotCooldown = 0.25f + 1.0f;
									MakeNoise(fireNode.position, true, 50.0f, 10.0f, 0.4f, sounds[4]);
								}
								isPlayerInCover = false;
								if (action == 1 || action == 6) {
									// A detection is counted only on the change out of a patrol
									// state, never while already attacking.
									pcscript.Detections += 1;
								}
								DetectDelay = 1.0f;
								RingMeter.fillAmount = DetectDelay;
								RingIcon.SetActive(false);
								Exclamation.SetActive(true);
								clearCanvasDelay = 3.0f;
								action = 2;
								searchTimer = 10.0f;
								isLooking = false;
							}
						} else {
							// Out of view, the meter drains at 0.1 per second (0.2 on easy), so a
							// full meter takes 10 s (5 s on easy) to empty.
							inView = false;
							if (pcscript.GameDifficulty == 1) {
								detectSpeed = 0.2f;
							} else {
								detectSpeed = 0.1f;
							}
						}
					} else {
						isPlayerInCover = true;
					}
				}
				coverCheckTimer = Random.Range(0.05f, 0.1f);
			}

			// Between checks the meter integrates every frame; reaching 1 runs the same alert
			// sequence as the immediate path above.
			if (action == 1 || action == 6) {
				if (inView == true) {
					DetectDelay += detectSpeed*Time.deltaTime;
					RingMeter.fillAmount = DetectDelay;
					if (DetectDelay >= 1.0f) {
						DetectDelay = 1.0f;
						RingMeter.fillAmount = DetectDelay;
						RingIcon.SetActive(false);
						Exclamation.SetActive(true);
						clearCanvasDelay = 3.0f;
						if (action != 2) {
							anim.CrossFade("Attack", 0.1f);
						}
						seenPlayerTime = 0.0f;
						if (action == 2 && isPlayerInCover == true && shotCooldown < 0.5f) {
							shotCooldown = 0.5f;
						}
						if (action == 1) {
							shotCooldown = 0.25f + 1.0f;
							MakeNoise(fireNode.position, true, 50.0f, 10.0f, 0.4f, sounds[4]);
						}
						isPlayerInCover = false;
						if (action == 1 || action == 6) {
							pcscript.Detections += 1;
						}
						DetectDelay = 1.0f;
						RingMeter.fillAmount = DetectDelay;
						RingIcon.SetActive(false);
						Exclamation.SetActive(true);
						clearCanvasDelay = 3.0f;
						action = 2;
						searchTimer = 10.0f;
						isLooking = false;
					}
				} else if (inView == false) {
					// The first time a nonzero meter starts draining, AlertLevel moves from 0 to
					// 1.
					if (DetectDelay > 0.0f && AlertLevel == 0) {
						AlertLevel = 1;
					}
					DetectDelay -= detectSpeed*Time.deltaTime;
					RingMeter.fillAmount = DetectDelay;
					if (DetectDelay <= 0.0f) {
						DetectDelay = 0.0f;
						RingMeter.fillAmount = DetectDelay;
						RingIcon.SetActive(false);
						DetectCanvas.SetActive(false);
					}
				}
			}
			
			if (clearCanvasDelay > 0.0f) {
				clearCanvasDelay -= 1.0f * Time.deltaTime;
				if (clearCanvasDelay <= 0.0f) {
					clearCanvasDelay = 0.0f;
					Exclamation.SetActive(false);
					DetectCanvas.SetActive(false);
				}
			}
			
			if (action != 1 && action != 6 && AlertLevel != 2) {
				AlertLevel = 2;
			}

			if (action != 1) {
				postTimer = 0.0f;
			}

			// Patrol: walk waypoints, pause at posts, and let checkFront catch a player the guard
			// bumps into.
			if (action == 1) {
				if (down == false) {
					if (postTimer <= 0.0f) {
						checkFront();
						// A waypoint counts as reached within 0.25 units horizontally.
						if (targetDistance < 0.25f) {
							int oldPoint = currentPoint;
							// Non-circular routes ping-pong. With three points, reaching index 2
							// going forward sets routeDir 2 and currentPoint 1. Circular routes
							// wrap to 0 instead.
							if (routeDir == 1) {
								if (currentPoint < route.Length - 1) {
									currentPoint += 1;
								} else {
									if (circularRoute == true) {
										currentPoint = 0;
									} else {
										routeDir = 2;
										currentPoint -= 1;
										// At a turnaround with no post time the guard looks around
										// at once; with a post time, isEndOfRoute defers it until
										// the pause ends.
										if (GuardPostTime[oldPoint] <= 0.0f) {
											anim.CrossFade("LookAround", 0.5f);
										} else {
											isEndOfRoute = true;
										}
									}
								}
							} else if (routeDir == 2) {
								if (currentPoint > 0) {
									currentPoint -= 1;
								} else {
									if (circularRoute == true) {
										currentPoint = route.Length - 1;
									} else {
										routeDir = 1;
										currentPoint += 1;
										if (GuardPostTime[oldPoint] <= 0.0f) {
											anim.CrossFade("LookAround", 0.5f);
										} else {
											isEndOfRoute = true;
										}
									}
								}
							}
							// The pause depends on difficulty: as set on 2, plus 2 s on 1, capped
							// at 2 s on 3, and left at 0 for any other value. A 5 s post becomes 7
							// s on easy and 2 s on hard.
							if (GuardPostTime[oldPoint] > 0.0f) {
								if (pcscript.GameDifficulty == 2) {
									postTimer = GuardPostTime[oldPoint];
								} else if (pcscript.GameDifficulty == 1) {
									postTimer = GuardPostTime[oldPoint] + 2f;
								} else if (pcscript.GameDifficulty == 3) {
									if (GuardPostTime[oldPoint] > 2.0f) {
										postTimer = 2f;
									} else {
										postTimer = GuardPostTime[oldPoint];
									}
								}
							}
						}
						// Zeroes the rotation's x and, off the ceiling, z components; on the
						// ceiling it keeps the current x and z Euler angles and takes only the
						// yaw. The guard walks only once pointPointer is within 5° of the head's
						// facing.
						if (action == 1 && !anim.IsPlaying("LookAround")) {
							pointPointer.LookAt(route[currentPoint].position);
							pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
							Quaternion rotation = Quaternion.LookRotation(route[currentPoint].position - transform.position);
							rotation.x = 0;
							if (isOnCeiling == false) {
								rotation.z = 0;
							} else {
								rotation.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
							}
							transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3.0f*Time.deltaTime);
							if (pointAngle < 5.0f) {
								controller.Move(moveDirection * speed*Time.deltaTime);
								anim.CrossFade("Walk", 0.3f);
							}
						}
					} else if (postTimer > 0) {
						anim.CrossFade("Idle", 0.5f);
						postTimer -= 1.0f * Time.deltaTime;
						if (postTimer <= 0) {
							if (isEndOfRoute == true) {
								anim.CrossFade("LookAround", 0.5f);
								isEndOfRoute = false;
							} else {
								anim.CrossFade("Walk", 0.5f);
							}
							postTimer = 0f;
						}
					}
				}
			} else if (action == 2 && isFlinching == false) {
				if (down == false) {
					anim.CrossFade("Attack", 0.1f);
					if (isPlayerInCover == false) {
						Quaternion rotation = Quaternion.LookRotation(Player.position - transform.position);
						rotation.x = 0;
						if (isOnCeiling == false) {
							rotation.z = 0;
						} else {
							rotation.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
						}
						transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 15.0f*Time.deltaTime);

						if (PCAngle < 10.0f && shotCooldown <= 0.0f) {
							Fire();
						}
					} else if (isPlayerInCover == true) {
						seenPlayerTime += 1.0f * Time.deltaTime;
						if (seenPlayerTime > 5.0f) {
							DetectDelay = 0f;
							action = 1;
						}
					}
				}
			} else if (action == 3) {
				// Each red or yellow phase lasts blinkSpeed, which shrinks by 0.15 per cycle (1.0,
				// 0.85, 0.7 …) down to a floor of 0.2.
				if (knockoutTimer <= 10.0f && health > 0) {
					blinkTimer -= 1.0f * Time.deltaTime;
					if (blinkTimer <= 0.0f && isYellow == true) {
						meshRend.material = Red;
						isYellow = false;
					} else if (blinkTimer <= -blinkSpeed && isYellow == false) {
						meshRend.material = Yellow;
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
				
				if (iconSet == false) {
					iconSet = true;
				}
				knockoutTimer -= 1.0f * Time.deltaTime;
				
				// On waking, stamina is refilled to 100, the guard plays GetUp and returns to
				// patrol with an empty meter.
				if (knockoutTimer <= 0.0f) {
					iconSet = false;
					meshRend.material = Red;
					stamina = 100.0f;
					GetComponent<Animation>().CrossFade("GetUp");
					DetectDelay = 0.0f;
					action = 1;
				}
			} else if (action == 4) {
				// Stuck check: take a sample, then 5 s later, if the guard has moved under 1 unit
				// horizontally, check again after 2 s. A second failure in stage 3 clears
				// Enemy.CanCull and switches to 6; in any other stage it sets dontMove.
				if (searchStage != 2) {
					checkIfMovingTimer -= 1.0f * Time.deltaTime;
					if (checkIfMovingTimer <= 0.0f) {
						if (lastSpot == new Vector3(0, 0, 0)) {
							lastSpot = transform.position;
							checkIfMovingTimer = 5.0f;
						} else if (timesDistChecked == 0) {
							Vector3 tempSpot = new Vector3(transform.position.x, lastSpot.y, transform.position.z);
							float tempDistance = Vector3.Distance(lastSpot, tempSpot);
							if (tempDistance < 1.0f) {
								checkIfMovingTimer = 2f;
								timesDistChecked = 1;
							} else {
								checkIfMovingTimer = 5f;
								timesDistChecked = 0;
								lastSpot = transform.position;
							}
						} else {
							Vector3 tempSpot = new Vector3(transform.position.x, lastSpot.y, transform.position.z);
							float tempDistance = Vector3.Distance(lastSpot, tempSpot);
							if (tempDistance < 1.0f) {
								checkIfMovingTimer = 5f;
								timesDistChecked = 0;
								lastSpot = new Vector3(0, 0, 0);
								if (searchStage == 3) {
									enscr.CanCull = false;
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
				if (dontMove == true && startedSearch == false) {
					if (searchStage == 1) {
						isLooking = true;
						startedSearch = true;
						SearchAnim();
						searchStage = 2;
					}
				}
				// Stage 1 advances to the next point within 1 unit. At the last point it starts
				// looking around, or earlier when within 5 units of that point and GuardCheckFront
				// finds something ahead, probed every 0.2–0.35 s.
				if (searchStage == 1) {
					investigateCheckTimer -= 1.0f * Time.deltaTime;
	 				if (targetDistance < 1.0f) {
						if (searchPoint < searchRoute.Length - 1) {
							searchPoint += 1;
						} else {
							searchStage = 2;
							isLooking = true;
							SearchAnim();
							startedSearch = true;
						}
					} else if (searchPoint >= searchRoute.Length - 1) {
						if (targetDistance < 5.0f) {
							if (investigateCheckTimer <= 0.0f) {
								if (GuardCheckFront() == true) {
									searchStage = 2;
									isLooking = true;
									SearchAnim();
									startedSearch = true;
								} else {
									investigateCheckTimer = Random.Range(0.2f, 0.35f);
								}
							}
						}
					}
					if (searchStage == 1) {
						pointPointer.LookAt(searchRoute[searchPoint]);
						pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
						Quaternion rotation = Quaternion.LookRotation(searchRoute[searchPoint] - transform.position);
						rotation.x = 0;
						rotation.z = 0;
						transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 15.0f*Time.deltaTime);
						// The guard runs only when within 10° of the point; a wider angle just
						// keeps turning.
						if (pointAngle < 10.0f) {
							controller.Move(moveDirection * speed*Time.deltaTime);
							anim.CrossFade ("Run", 0.3f);
							angleWide = false;
						} else {
							if (angleWide == false) {
								angleWide = true;
							}
						}
					}
				}
				// Stage 2 spins while LookAround plays. When the clip ends, it plays LostHim and
				// resumes patrol toward point 1 going forward, or switches to 6 if the route has
				// one point or none.
				if (searchStage == 2) {
					if (isSearching == true) {
						transform.Rotate(transform.up * searchRotSpeed * Time.deltaTime);
					} else if (isSearching == false) {
						GetComponent<Animation>().CrossFade("LostHim", 0.5f);
						speed = walkSpeed;
						targetDistance = 10.0f;
						searchStage = 0;
						startedSearch = false;
						DetectDelay = 0.0f;
						if (route.Length > 1) {
							action = 1;
							currentPoint = 1;
							routeDir = 1;
						} else {
							action = 6;
						}
					} 
				}
				// Stage 3 runs at maxSpeed through every search point and then hands over to stage
				// 4.
				if (searchStage == 3) {
					if (targetDistance < 1.0f) {
						if (searchPoint < searchRoute.Length - 1) {
							searchPoint += 1;
						} else {
							searchStage = 4;
						}
					}
					if (searchStage == 3) {
						if (searchRoute.Length > 0) {
							pointPointer.LookAt(searchRoute[searchPoint]);
							pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
							Quaternion rotation = Quaternion.LookRotation(searchRoute[searchPoint] - transform.position);
							rotation.x = 0;
							rotation.z = 0;
							transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3.0f*Time.deltaTime);
						}
						if (pointAngle < 10.0f) {
							speed = maxSpeed;
							controller.Move(moveDirection * speed*Time.deltaTime);
							anim.CrossFade ("Run", 0.3f);
						}
					}
				}
				// Stage 4 resets the search fields and returns to patrol, or to 6 for routes of
				// one point or none.
				if (searchStage == 4) {
					if (route.Length > 1) {
						action = 1;
					} else {
						action = 6;
					}
					DetectDelay = 0.0f;
					speed = walkSpeed;
					targetDistance = 10.0f;
					searchStage = 0;
					startedSearch = false;
				}
			}
		}
	}

	/// <summary>
	/// Applies damage and stamina loss, alerts the guard, then picks death, knockout or a plain
	/// flinch. The cooldown branch reads action before it is changed to 2, so a hit during patrol
	/// plays the alert sound and delays the return shot by 1.25 s.
	/// </summary>
	public void GetHit(float Damage, float staminaLoss, bool restartFlinch, Collider col, Vector3 hitPoint, Vector3 direction, float force) {
		health -= Damage;
		stamina -= staminaLoss;
		if (action == 2 && isPlayerInCover == true && shotCooldown < 0.5f) {
			shotCooldown = 0.5f;
		} else if (action == 1) {
			shotCooldown = 0.25f + 1.0f;
			MakeNoise(fireNode.position, true, 50.0f, 10.0f, 0.4f, sounds[4]);
		} else if (action == 2 && shotCooldown < 0.5f) {
			shotCooldown = 0.5f;
		}

		// A knocked-out guard stays in state 3 while taking damage; any other state switches to
		// attack, and a hit above 3 damage during patrol counts as a detection.
		if (action != 3) {
			if (action == 1 || action == 6) {
				if (Damage > 3) {
					pcscript.Detections += 1;
				}
			}
			action = 2;
		}

		seenPlayerTime = 0.0f;
		if (anim.IsPlaying("KnockedOut") == false) {
			anim.CrossFade ("Flinch1", 0.02f);
		}
		
		// Death takes priority over knockout; Ragdoll removes this component, so nothing after it
		// runs for this guard again.
		if (health <= 0) {
			health = 0;
			if (enscr == pcscript.CurrentEnemy) {
				pcscript.UpdateCurrentEnemy();
			}
			meshRend.material = White;
			MakeNoise(transform.position, false, 7.0f, 1.0f, 0.5f, sounds[1]);
			Ragdoll(hitPoint, direction, force);
		} else if (stamina <= 0 && knockoutTimer <= 0.0f) {
			action = 3;
			meshRend.material = Yellow;
			isYellow = true;
			MakeNoise(transform.position, true, 8.0f, 1.0f, 0.7f, sounds[3]);
			GetComponent<Animation>().CrossFade("KnockedOut", 0.1f);
			knockoutTimer = 90.0f;
		}
	}

	/// <summary>
	/// Turns the guard into a physics body: it disables colliders on layer-10 rigidbodies, detaches
	/// deadCol and parents this transform under it so the body follows deadCol's physics, pushes it
	/// at the hit point plus 1000 upward, then destroys the controller, the Enemy component and
	/// this script.
	/// </summary>
	private void Ragdoll(Vector3 hitpoint, Vector3 direction, float force) {
		DetectCanvas.SetActive(false);
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigidbody in rigidbodies) {
			if (rigidbody.gameObject.layer == 10) {
				rigidbody.GetComponent<Collider>().enabled = false;
			}
		}
		if (PlayerCollider != null) {
			Destroy (PlayerCollider);
		}
		if (isOnCeiling == false) {
			GetComponent<Animation>().Play("Die");
		} else {
			GetComponent<Animation>().Play("DieHigh");
		}
		meshRend.material = White;
		deadCol.transform.parent = null;
		transform.parent = deadCol.transform;
		deadCol.SetActive(true);
		deadCol.GetComponent<Rigidbody>().AddForceAtPosition(direction*force, hitpoint);
		deadCol.GetComponent<Rigidbody>().AddForce(Vector3.up*1000.0f);
		Destroy (controller);
		Destroy (enscr);
		Destroy (gameObject.GetComponent<GridBug>());

	}

	/// <summary>
	/// Called by the Walk clip event; steps less than 0.14 s apart are muted, and each call
	/// restarts that window even when muted.
	/// </summary>
	void StepSound() {
		if (stepSoundDelay <= 0.0f) {
			MakeNoise (transform.position, true, 10.0f, 2.5f, 0.05f, sounds[2]);
		}
		stepSoundDelay = 0.14f;
	}

	/// <summary>
	/// Spawns a one-shot sound prefab at spot with volume scaled by the player's sound and master
	/// volumes; the prefabs need an AudioSource, and footstep clones also need a Destroy component,
	/// whose timer is set to 2 s.
	/// </summary>
	public void MakeNoise(Vector3 spot, bool is3D, float maxDist, float minDist, float volume, AudioClip theSound) {
		GameObject clone;
		if (is3D == true) {
			clone = Instantiate(Sound3D, spot, transform.rotation) as GameObject;
		} else {
			clone = Instantiate(Sound2D, spot, transform.rotation) as GameObject;
		}
		clone.GetComponent<AudioSource>().clip = theSound;
		clone.GetComponent<AudioSource>().volume = volume * pcscript.soundvol* pcscript.mastervol;
		clone.GetComponent<AudioSource>().maxDistance = maxDist;
		clone.GetComponent<AudioSource>().minDistance = minDist;
		clone.GetComponent<AudioSource>().Play();
		if (theSound == sounds[2]) {
			clone.GetComponent<Destroy>().timer = 2.0f;
		}
	}
	
	/// <summary>
	/// A light touch costs 0.5 health and causes an immediate full alert with no meter; from patrol
	/// it also shows the exclamation for 3 s.
	/// </summary>
	public void GetTapped() {
		health -= 0.5f;
		if (action == 2 && isPlayerInCover == true && shotCooldown < 0.5f) {
			shotCooldown = 0.5f;
		} else if (action == 1) {
			shotCooldown = 0.25f + 1.0f;
			MakeNoise(fireNode.position, true, 50.0f, 10.0f, 0.4f, sounds[4]);

			DetectDelay = 1.0f;
			RingMeter.fillAmount = DetectDelay;
			RingIcon.SetActive(false);
			Exclamation.SetActive(true);
			clearCanvasDelay = 3.0f;
		}
		
		if (action == 1 || action == 6) {
			pcscript.Detections += 1;
		}
		
		action = 2;
		seenPlayerTime = 0.0f;
		isPlayerInCover = false;
	}
	
	/// <summary>
	/// True when anything on controllerMask lies within 2 units ahead of sideCheck.
	/// </summary>
	private bool GuardCheckFront() {
		RaycastHit hit;
		if (Physics.Raycast(sideCheck.position, sideCheck.forward, out hit, 2.0f, controllerMask)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays LookAround and shows the teleport effect at the first route point; Update recomputes
	/// isSearching from the clip every frame, so stage 2 lasts as long as the clip.
	/// </summary>
	public void SearchAnim() {
		anim.Play("LookAround");
		if (searchingSoundTimer <= 0.0f) {
			searchingSoundTimer = 30.0f;
		}
		SpawnTeleportEffect();
		isSearching = true;
	}

	/// <summary>
	/// Places the effect 0.2 above the ground under route[0] and gives it a 5 s lifetime with its
	/// sound enabled.
	/// </summary>
	public void SpawnTeleportEffect() {
		if (TeleportEffect != null) {
			if (route.Length > 0) {
				Vector3 point = CastDown(route[0]);
				Vector3 place = new Vector3(point.x, point.y + 0.2f, point.z);
				SpawnedTeleportEffect2 = Instantiate(TeleportEffect, place, transform.rotation) as GameObject;
				if (SpawnedTeleportEffect2.GetComponent<FadeOutParticle>() != null) {
					FadeOutParticle fadeOut = SpawnedTeleportEffect2.GetComponent<FadeOutParticle>();
					fadeOut.lifeTime = 5.0f;
					if (fadeOut.soundSource != null) {
						fadeOut.soundSource.gameObject.SetActive(true);
					}
				}
			}
		}
	}
	
	public void SpawnFinalTeleportEffect() {
		if (TeleportEffect != null) {
			SpawnedTeleportEffect1 = Instantiate(TeleportEffect, transform.position, transform.rotation) as GameObject;
		}
	}
	
	/// <summary>
	/// Fades out both spawned effects, then moves the guard to 0.2 above the ground under route[0],
	/// facing route[1] or, with a single point, copying route[0]'s yaw. With an empty route it only
	/// switches to state 6.
	/// </summary>
	public void TeleportToRoute() {
		if (route.Length > 0) {
			if (TeleportEffect != null) {
				if (SpawnedTeleportEffect1 != null) {
					FadeOutParticle[] fades1 = SpawnedTeleportEffect1.GetComponentsInChildren<FadeOutParticle>();
					foreach (FadeOutParticle fade in fades1) {
						fade.fadingIn = false;
						fade.fadingOut = true;
					}
				}
				if (SpawnedTeleportEffect2 != null) {
					FadeOutParticle[] fades2 = SpawnedTeleportEffect2.GetComponentsInChildren<FadeOutParticle>();
					foreach (FadeOutParticle fade in fades2) {
						fade.fadingIn = false;
						fade.fadingOut = true;
					}
				}
			}
			Vector3 point = CastDown(route[0]);
			transform.position = new Vector3(point.x, point.y + 0.2f, point.z);
			if (route.Length > 1) {
				transform.LookAt(route[1].position, transform.up);
				transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
			} else {
				transform.eulerAngles = new Vector3(0, route[0].eulerAngles.y, 0);
			}
		} else {
			action = 6;
		}
	}

	/// <summary>
	/// Casts 10 units along this object's own down axis from the point; when nothing on
	/// InTheWayMask is hit, the point itself is returned.
	/// </summary>
	private Vector3 CastDown(Transform pos) {
		RaycastHit hit;
		if (Physics.Raycast (pos.position, transform.up*-1, out hit, 10, InTheWayMask)) {
			return hit.point;
		} else {
			return pos.position;
		}
	}

	/// <summary>
	/// Sweeps a 0.45-tall, 0.2-radius capsule 0.2 ahead of the head; touching anything on
	/// PlayerMask causes an instant alert without the meter.
	/// </summary>
	private void checkFront() {
		RaycastHit hit;
		Vector3 Up = HeadForward.position;
		Vector3 Down = HeadForward.position - Vector3.up*0.45f;
		if (Physics.CapsuleCast(Up, Down, 0.2f, HeadForward.forward, out hit, 0.2f, PlayerMask)) {
			print (hit.collider.gameObject.name);
			if (action == 2 && isPlayerInCover == true && shotCooldown < 0.5f) {
				shotCooldown = 0.5f;
			}
			if (action == 1) {
				shotCooldown = 0.25f + 1.0f;
				MakeNoise(fireNode.position, true, 50.0f, 10.0f, 0.4f, sounds[4]);
			}
			
			if (action == 1 || action == 6) {
				pcscript.Detections += 1;
			}
			
			action = 2;
			seenPlayerTime = 0.0f;
			isPlayerInCover = false;
		}
	}

	/// <summary>
	/// A fireball is spawned only when a ray within 100 units from fireNode reaches something whose
	/// root has PC1; the shot sound and cooldown apply either way.
	/// </summary>
	private void Fire() {
		fireNode.LookAt(pcscript.enemyAimNode.position);
		RaycastHit hit;
		if (Physics.Raycast(fireNode.position, fireNode.forward, out hit, 100.0f, shotMask)) {
			if (hit.collider.transform.root.GetComponent<PC1>() != null) {
				GameObject clone = Instantiate(Fireball, fireNode.position, fireNode.rotation) as GameObject;
				if (pcscript.GameDifficulty == 1) {
					clone.GetComponent<Projectile>().damage = EasyRange;
				}
			}
		}
		// The integer overload of Random.Range excludes the maximum, so the next shot waits 3 or 4
		// seconds.
		shotCooldown = (Random.Range(3, 5));
		MakeNoise(fireNode.position, true, 30.0f, 6.0f, 1.0f, sounds[0]);
	}
}
