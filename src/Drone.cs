using UnityEngine;

/// <summary>
/// States are held in action: 0 flies kinematically to MoveToFromSpawn, 1 approaches FormationNode
/// and settles, 2 is physics combat, 3 travels to a new combat node. Stagger overrides them while
/// isStaggered is set.
/// </summary>
public class Drone : MonoBehaviour {

	//This script controls the comportment and behaviour of the Drone enemy.

	public LayerMask GunMask;
	public Rigidbody phys;
	public Transform Pointer;
	public Transform Pointer2;
	/// <summary>
	/// Angles are 0 to 180 degrees and unsigned; the turn methods take direction from whether the
	/// matching "2" angle is at least 90.
	/// </summary>
	public float YPCAngle;
	public float YPCAngle2;

	public Transform VerticalPointer;
	public Transform VerticalPointer2;
	public Transform VerticalStationary;
	public float ZPCAngle;
	public float ZPCAngle2;

	public Transform HorizontalPointer;
	public Transform HorizontalPointer2;
	public Transform HorizontalStationary;
	public float XPCAngle;
	public float XPCAngle2;

	private Transform Player;
	private Transform lowPlayer;
	private PC2 pcscr;
	private WaveMaster wavescr;
	private Enemy enscr;

	private float angx;
	private float angy;
	private float angz;
	private float actualx;
	private float actualy;
	private float actualz;

	private float staggertimer;
	public bool isStaggered;

	public float minHeight;
	public float maxHeight;

	public LookAtPC lookx;
	public LookAtPC looky;
	public LookAtPC lookz;

	public Transform DriftDirection;

	public Transform MoveToFromSpawn;
	public Transform FormationNode;

	public GameObject ChargeEffect;
	private GameObject currentCharge;

	public Transform FireNode;
	public GameObject PointHolder;

	public GameObject ddosProjectile;

	private bool lineUpHeight;
	private bool hasReachedDriftTarget;

	private float fightdist;

	public Transform[] CombatNodes;
	public int currentNode = 0;

	private float switchDelay;
	private float chargeDelay;
	private float fireDelay;
	public Transform StraightenFireNode;

	public float health = 100;
	public float maxHealth = 100;

	/// <summary>
	/// Action 3 travels to a new combat node, chosen after firing or after a stagger far from the
	/// node, and returns to action 2 on stopping.
	/// </summary>
	public int action = 1;
	//Action 0 is spawning, from 0-100% in height, moving from spawn spot to engage the player.
	//Action 1 is both turning towards the player and pinpointing the player, turning and moving to engazge. It is used to both make the drones turn and pinpoint the player and switch between combat nodes during combat.
	//Action 2 is used to make the drone turn around smoothly. Once there is little to no angular velocity and the drone is facing the player, it stays in action 2.
	//During an action 2 (combat), there is a delay during where the drone will slow down and then switch its combat node. This is used to make the AI showcase more positional variety during combat.

	public GameObject Explosion;
	public GameObject Shrapnel;
	public GameObject HealthMeter;
	public Transform HealthMain;
	public Transform HealthChip;

	private float chipDelay;
	private float correctionSpeed = 4;
	private float act0Speed = 5;
	private float act1Speed = 5;
	private bool setHeightWhenPossible = true;
	private float chipHealth = 1;

	// Use this for initialization
	void Start () {

		//Initializes values and references.

		Player = GameObject.Find ("Player").transform;
		lowPlayer = GameObject.Find ("LookNode2").transform;
		pcscr = Player.GetComponent<PC2> ();
		enscr = gameObject.GetComponent<Enemy> ();
		if(GameObject.Find("WaveMaster") != null){
			wavescr = GameObject.Find ("WaveMaster").GetComponent<WaveMaster> ();
		}

		// Spawn-relative band: at y 10 it is 9 to 14. Settling from action 1 replaces it.
		minHeight = transform.position.y - (1);
		maxHeight = minHeight + 5;

	}
	
	// Update is called once per frame
	void Update () {

		//Constantly measures angles.

		YPCAngle = Quaternion.Angle(Pointer.transform.rotation, transform.rotation);
		YPCAngle2 = Quaternion.Angle(Pointer2.transform.rotation, transform.rotation);

		ZPCAngle = Quaternion.Angle(VerticalPointer.transform.rotation, VerticalStationary.rotation);
		ZPCAngle2 = Quaternion.Angle(VerticalPointer2.transform.rotation, VerticalStationary.rotation);

		XPCAngle = Quaternion.Angle(HorizontalPointer.transform.rotation, HorizontalStationary.rotation);
		XPCAngle2 = Quaternion.Angle(HorizontalPointer2.transform.rotation, HorizontalStationary.rotation);

		actualx = phys.angularVelocity.x;
		actualy = phys.angularVelocity.y;
		actualz = phys.angularVelocity.z;

		// Only this line writes the field; actions 1 and 3 declare a local fightdist that hides
		// it.
		if (FormationNode != null) {
			fightdist = Vector3.Distance (transform.position, FormationNode.position);
		}

		//Health indicator is separated into two parts, the primary indicator is immediate, while the secondary part activates upon taking damage, and shrinks more slowly after a time delay. This gives the enemy's health the appearance as being slightly more "dynamic".

		if (health < maxHealth) {
			// The chip drains 1 scale unit per second once chipDelay is spent, never below the
			// main bar.
			if (HealthChip.localScale.x > HealthMain.localScale.x) {
				chipDelay -= 1 * Time.deltaTime;
				if (chipDelay <= 0) {
					chipHealth -= 1 * Time.deltaTime;
					if (chipHealth < HealthMain.localScale.x) {
						chipHealth = HealthMain.localScale.x;
					}
					HealthChip.localScale = new Vector3 (chipHealth, HealthChip.localScale.y, HealthChip.localScale.z);
				}
			}
		}
	
		if (chargeDelay > 0 || fireDelay > 0) {
			switchDelay = 0; //setting switchDelay to 0 prevents switchDelay ticking down while chargeDelay or fireDelay do.
		}

		//1 tick of firedelay, once the clock ticks down it sets chargedelay to 2 and the drone begins charging for combat.

		if (fireDelay > 0 && action == 2) {
			fireDelay -= 1 * Time.deltaTime;
			if (fireDelay <= 0) {
				fireDelay = 0;
				chargeDelay = 2;
				StartCharging ();
			}
		}

		//chargedelay countdown to fire. After firing, the drone most likely switches combat nodes after a short delay, otherwise it waits to fire again.

		if (chargeDelay > 0) {
			chargeDelay -= 1 * Time.deltaTime;
			if (chargeDelay <= 0) {
				Fire (FireNode, FireNode);
				// Integer Range excludes 10, giving 1 to 9: 8 in 9 schedule a node switch in 0.5
				// to 3 s, 1 in 9 fire again after 3, 4 or 5 s.
				int differentAction = Random.Range (1, 10);
				if (differentAction != 1) {
					switchDelay = Random.Range (0.5f, 3);
				} else {
					fireDelay = Random.Range (3, 6);
				}
			}
		}

		//Something breaks the drone's charge attack (such as being staggered), it destroys the charging effect and resets the chargeDelay back to 0.

		if (action != 2 && currentCharge != null) {
			Destroy (currentCharge);
			chargeDelay = 0;
		}

		//While staggered, which is a recoil animation from taking damage, the drone will quickly correct back to its normal position while becoming gravitated downwards (due to physics).
		//The drone will not correct towards the player if the angle of correction is too severe, so it will only turn a limited amount.
		//The drone eventually chooses a new combat node to switch to after it finishes getting staggered.
		//While staggered, it can't charge or fire.

		if (isStaggered) {
			// Correction starts only after the knock-back time. Worse misalignment sets a stronger
			// torque target that is approached more slowly; under 4 degrees on every axis nothing
			// is applied.
			if (staggertimer <= 0) {
				if (YPCAngle > 60 || ZPCAngle > 60 || XPCAngle > 60) {
					TurnToPlayerStaggered (4, correctionSpeed);
				} else if (YPCAngle > 30 || ZPCAngle > 30 || XPCAngle > 30) {
					TurnToPlayerStaggered (3, correctionSpeed);
				} else if (YPCAngle > 15 || ZPCAngle > 15 || XPCAngle > 15) {
					TurnToPlayerStaggered (2, correctionSpeed + 2);
				} else if (YPCAngle > 4 || ZPCAngle > 4 || XPCAngle > 4) {
					TurnToPlayerStaggered (1, correctionSpeed + 4);
				}
			}

			staggertimer -= 1 * Time.deltaTime;
			if (staggertimer <= 0) {
				// GetHit turns gravity on for flinch 2 or 4; spin is stopped on the first recovery
				// frame, then gravity goes off so this runs once.
				if (phys.useGravity) {
					phys.angularVelocity = Vector3.zero;
				}

				correctionSpeed += 8 * Time.deltaTime;

				phys.useGravity = false;

				// The faster it falls below minHeight, the harder it is pushed up along the
				// player's up axis. VelocityChange times deltaTime makes each figure a rate per
				// second.
				if (transform.position.y < minHeight && phys.velocity.y < -2) {
					phys.AddForce (Player.up * 80f * Time.deltaTime, ForceMode.VelocityChange);
				} else if (transform.position.y < minHeight && phys.velocity.y < 1) {
					phys.AddForce (Player.up * 40f * Time.deltaTime, ForceMode.VelocityChange);
				} else if (transform.position.y < minHeight && phys.velocity.y < 8) {
					phys.AddForce (Player.up * 10f * Time.deltaTime, ForceMode.VelocityChange);
				} else if (transform.position.y > maxHeight && phys.velocity.y > -6) {
					phys.AddForce (Player.up * -20f * Time.deltaTime, ForceMode.VelocityChange);
				} else {
					// Inside the band vertical speed is braked and clamped at zero, so braking
					// never reverses it.
					if (phys.velocity.y > 0) {
						phys.AddForce (Player.up * -40f * Time.deltaTime, ForceMode.VelocityChange);
						if (phys.velocity.y <= 0) {
							phys.velocity = new Vector3 (phys.velocity.x, 0, phys.velocity.z);
						}
					} else if (phys.velocity.y < 0) {
						phys.AddForce (Player.up * 40f * Time.deltaTime, ForceMode.VelocityChange);
						if (phys.velocity.y >= 0) {
							phys.velocity = new Vector3 (phys.velocity.x, 0, phys.velocity.z);
						}
					}
				}
				DampenXVelocity ();
				DampenZVelocity ();
			}
			// Stagger ends once within 20 degrees on every axis after the timer, or in any case 2
			// seconds after the timer ran out.
			if((staggertimer <= 0 && XPCAngle < 20 && YPCAngle < 20 && ZPCAngle < 20) || staggertimer < -2){
				isStaggered = false;
				phys.useGravity = false;
				// Reads the field set at the top of Update. Over 10 units off its node, the drone
				// goes to action 3 at speed 8; the drift heading is reset only within 30.
				if (fightdist > 10) {
					if(action == 1 || action == 2 || action == 3){
						hasReachedDriftTarget = false;
						action = 3;
						if (fightdist < 30) {
							act1Speed = 8;
							DriftDirection.LookAt (FormationNode);
						} else {
							act1Speed = 8;
						}
					}
				}
			}

		} else {

			//action 0 code: Steadily homing into a specified location, with a little bit of height variety. If the drone is far away from its destination, it turns towards its destination with a lowered angle of acceleration, so it only makes subtle turns.
			//Action 0 makes kinematic "true", which disables gravity, preventing the drone from becoming influenced by physics while moving.
			//Kinematic "false" in all other actions, allowing physics to control over the drone's movement.

			if (action == 0) {
				phys.isKinematic = true;
				float dist = (Vector3.Distance (transform.position, MoveToFromSpawn.position));
				TurnStraightNoPhys (6, MoveToFromSpawn.position, true);
				if (act0Speed < 8) {
					act0Speed += 0.5f * Time.deltaTime;
				}
				// Arrival is within 1 unit. Height catch-up quickens near the goal: 1 unit/s
				// beyond 25, 2 beyond 15, 3 beyond 10, else 6.
				if (dist > 1) {
					transform.Translate (transform.forward * act0Speed * Time.deltaTime, Space.World);
					if(dist > 25){
						MatchHeight (MoveToFromSpawn, 1f);
					} else if (dist > 15) {
						MatchHeight (MoveToFromSpawn, 2f);
					}else if (dist > 10) {
						MatchHeight (MoveToFromSpawn, 3f);
					}else{
						MatchHeight (MoveToFromSpawn, 6f);
					}
				} else {
					action = 1;
					act1Speed = 5f;
				}
			} else if (action == 1) {
			
				//Action 1 code: Homing to the the first combat node / formation node, beginning to face the player as the combat node homes in.
				//Once within 20 units of the formation node, it begins to decelerate until its speed reaches 0, sets kinematic to false for the first time, and enters action 2 for combat.

				phys.isKinematic = true;
				float fightdist = (Vector3.Distance (transform.position, FormationNode.position));

				if (fightdist > 20) {

					if (fightdist > 50) {
						// Beyond 50 units it accelerates at 3 per second while under 14; from 20
						// to 50 any speed over 10 decays at 5 per second down to 10.
						if (act1Speed < 14) {
							act1Speed += 3 * Time.deltaTime;
							if(act1Speed > 18){
								act1Speed = 18;
							}
						}
					} else if (act1Speed > 10) {
						act1Speed -= 5 * Time.deltaTime;
						if (act1Speed < 10) {
							act1Speed = 10;
						}
					}
					TurnStraightNoPhys (2, FormationNode.position, true);
					transform.Translate (transform.forward * act1Speed * Time.deltaTime, Space.World);
					MatchHeight (FormationNode, 2f);
				} else {

					if (act1Speed > 1) {
						TurnNoPhys (2, lowPlayer.position, true);
					} else {
						TurnNoPhys (3, lowPlayer.position, true);
					}

					if (act1Speed > 0) {
						// Brakes at 5 per second inside 3 units while above 2, else at 2; from 8
						// at the slower rate it coasts about 4 seconds.
						if (fightdist < 3 && act1Speed > 2) {
							act1Speed -= 5 * Time.deltaTime;
						} else {
							act1Speed -= 2 * Time.deltaTime;
						}
						if (act1Speed < 0) {
							act1Speed = 0;
							action = 2;
							fireDelay = Random.Range (0.2f, 3);
							// Band is 2 below to 5 above the settling height; clearing
							// setHeightWhenPossible stops action 3 from replacing it.
							minHeight = transform.position.y - 2;
							maxHeight = transform.position.y + 5;
							setHeightWhenPossible = false;
							phys.isKinematic = false;
							phys.velocity = Vector3.zero;
						}
					}

					// The heading tracks the node until within 1 unit, then freezes, so passing
					// the node does not turn the drift back.
					if (fightdist > 1 && hasReachedDriftTarget == false) {
						DriftDirection.LookAt (FormationNode);
					}
					if (fightdist <= 1) {
						hasReachedDriftTarget = true;
					}
					transform.Translate (DriftDirection.forward * act1Speed * Time.deltaTime, Space.World);

					if(fightdist > 20){
						MatchHeight (FormationNode, 1);
					} else if (fightdist > 15) {
						MatchHeight (FormationNode, 2);
					}else if (fightdist > 10) {
						MatchHeight (FormationNode, 3);
					}else{
						MatchHeight (FormationNode, 6);
					}
				}

			} else if (action == 2) {

				//Action 2 code (Combat):
				//A Large amount of turning, if the drone isn't facing the player directly by a small amount, it will become more influenced to turn, this controls the lock-on (TurnToPlayer is specifically the lock-on)
				//Chance to fire after a set amount of time (chargeDelay, explained above). It is affected by gravity, and only the Z and X forces (pitch and roll) should change by physical influences.
				//A chance to move to a new combat node after a set amount of time (switchDelay, explained above). Changes action to 3.

				if (YPCAngle > 60 || ZPCAngle > 60 || XPCAngle > 60) {
					// Lock-on steps with the worst axis: over 60 degrees gives torque 80, over 30
					// gives 40, over 15 gives 20, over 4 gives 10; below that none.
					TurnToPlayer (8);
				} else if (YPCAngle > 30 || ZPCAngle > 30 || XPCAngle > 30) {
					TurnToPlayer (4);
				} else if (YPCAngle > 15 || ZPCAngle > 15 || XPCAngle > 15) {
					TurnToPlayer (2);
				} else if (YPCAngle > 4 || ZPCAngle > 4 || XPCAngle > 4) {
					TurnToPlayer (1);
				}

				//Conditional behaviour based upon height, which will be more controlled if the drone is low, and less controlled if the drone is high (due to the risk of the drone otherwise going into space, which it does not need to do).

				if (transform.position.y < minHeight && phys.velocity.y < -2) {
					phys.AddForce (Player.up * 80f * Time.deltaTime, ForceMode.VelocityChange);
				} else if (transform.position.y < minHeight && phys.velocity.y < 1) {
					phys.AddForce (Player.up * 40f * Time.deltaTime, ForceMode.VelocityChange);
				} else if (transform.position.y < minHeight && phys.velocity.y < 8) {
					phys.AddForce (Player.up * 20f * Time.deltaTime, ForceMode.VelocityChange);
				} else if (transform.position.y > maxHeight && phys.velocity.y > -6) {
					phys.AddForce (Player.up * -20f * Time.deltaTime, ForceMode.VelocityChange);
				} else {
					if (phys.velocity.y > 0) {
						phys.AddForce (Player.up * -30f * Time.deltaTime, ForceMode.VelocityChange);
						if (phys.velocity.y <= 0) {
							phys.velocity = new Vector3 (phys.velocity.x, 0, phys.velocity.z);
						}
					} else if (phys.velocity.y < 0) {
						phys.AddForce (Player.up * 20f * Time.deltaTime, ForceMode.VelocityChange);
						if (phys.velocity.y >= 0) {
							phys.velocity = new Vector3 (phys.velocity.x, 0, phys.velocity.z);
						}
					}
				}
				DampenXVelocity ();
				DampenZVelocity ();
			
				// Counts only between attacks; while a charge or fireDelay runs it is held at 0
				// near the top of Update.
				if (switchDelay > 0 && chargeDelay <= 0) {
					switchDelay -= 1 * Time.deltaTime;
					if (switchDelay <= 0) {
						// Integer Range excludes Length. Repeating the current node sends it to
						// node 0, or to node 3 when already at 0, so CombatNodes needs at least 4
						// entries.
						int newNode = Random.Range (0, CombatNodes.Length);
						if (newNode == currentNode && currentNode != 0) {
							newNode = 0;
						} else if(newNode == currentNode && currentNode == 0){
							newNode = 3;
						}
						FormationNode = CombatNodes [newNode];
						currentNode = newNode;
						action = 3;
						hasReachedDriftTarget = false;
						act1Speed = 6;
						DriftDirection.LookAt (FormationNode);
						if (currentCharge != null) {
							Destroy (currentCharge);
						}
					}
				}
			} else if (action == 3) {

				//Action 3:
				//Turns and then moves to new combat node (the new one chosen in action 2)

				phys.isKinematic = true;
				float fightdist = (Vector3.Distance (transform.position, FormationNode.position));
			
				if (fightdist > 10) {
					// Accelerates at 4 per second up to 10 and moves only within 30 degrees on
					// every axis, so it turns before travelling.
					if (act1Speed < 10) {
						act1Speed += 4 * Time.deltaTime;
						if (act1Speed > 10) {
							act1Speed = 10;
						}
					}
					TurnNoPhys (6, FormationNode.position, true);
					// Retargets the look pointers to the node and remeasures the angles the gate
					// below uses.
					SetLookTarget (FormationNode);
					if (YPCAngle < 30 && XPCAngle < 30 && ZPCAngle < 30) {
						transform.Translate (transform.forward * act1Speed * Time.deltaTime, Space.World);
					}
				} else {

					if (act1Speed > 1) {
						TurnNoPhys (2, lowPlayer.position, true);
					} else {
						TurnNoPhys (3, lowPlayer.position, true);
					}

					if (act1Speed > 0) {
						if (fightdist < 3 && act1Speed > 2) {
							act1Speed -= 5 * Time.deltaTime;
						} else {
							act1Speed -= 2 * Time.deltaTime;
						}
						if (act1Speed < 0) {
							act1Speed = 0;
							action = 2;
							fireDelay = Random.Range (0.2f, 3);
							if (setHeightWhenPossible) {
								minHeight = FormationNode.position.y - 2;
								maxHeight = FormationNode.position.y + 5;
								setHeightWhenPossible = false;
							}
							phys.isKinematic = false;
							phys.velocity = Vector3.zero;
						}
					}

					if (fightdist > 1 && hasReachedDriftTarget == false) {
						DriftDirection.LookAt (FormationNode);
					}
					if (fightdist <= 1) {
						hasReachedDriftTarget = true;
					}
					transform.Translate (DriftDirection.forward * act1Speed * Time.deltaTime, Space.World);
				}
			}
		}
	}

	/// <summary>
	/// One hit from 100 to 0 explodes without shrapnel; shrapnel drops only on the hit that crosses
	/// 80.
	/// </summary>
	public void GetHit (float damage, Vector3 HitDirection, Vector3 point, float force, int flinch) {

		//Called when the drone receives damage (from a projectile or physical attack).

		float oldHealth = health;
		health -= damage;

		if (health <= 0 && oldHealth > 0) {
			Explode ();
		} else if (oldHealth > 80 && health <= 80) {
			DropShrapnel ();
		}
		if (health > 0 && health < maxHealth) {
			SetHealthMeter ();
		}

		// A charge with over 0.5 s left is cancelled; one with 0.5 s or less still fires. Integer
		// Range gives 1 to 3: one in three switches node, else refire after 2 or 3 s.
		if (chargeDelay > 0.5f) {
			chargeDelay = 0;
			if (currentCharge != null) {
				Destroy (currentCharge);
			}
			int differentAction = Random.Range (1, 4);
			if (differentAction == 1) {
				switchDelay = Random.Range (0.5f, 3);
			} else {
				fireDelay = Random.Range (2, 4);
			}
		}
	
		//Each stagger behaviours is different depending upon the <"flinch"> variable, this is called from player attack scripts which have a chance to select variables of different sizes (most commonly 1, 2 or 4).

		if (action == 2) {
			if (flinch == 1) {
				staggertimer = 0.5f;
			} else if (flinch == 2 || flinch == 4) {
				staggertimer = 1;
				phys.useGravity = true;
			}
			isStaggered = true;
			correctionSpeed = 4; 
			phys.isKinematic = false;
			//Do the physical movement
			phys.AddForceAtPosition (HitDirection * force, point);
		}
	}

	private void DropShrapnel(){
		//Drop a piece of shrapnel when health drops to 80 or below.
		Shrapnel.SetActive (true);
		Shrapnel.transform.parent = null;
		Rigidbody[] frags = Shrapnel.transform.GetComponentsInChildren<Rigidbody> ();
		for (int d = 0; d < frags.Length; d++) {
			frags [d].AddExplosionForce (50, transform.position, 5);
		}
	}

	private void Explode(){
		//Explode and shed several rigidbody pieces in an explosion force, and destroy the drone.
		pcscr.SpawnScorePopup(enscr.ScoreValue, transform, false);
		pcscr.Score += enscr.ScoreValue;
		Explosion.SetActive (true);
		Explosion.transform.parent = null;
		Rigidbody[] frags = Explosion.transform.GetComponentsInChildren<Rigidbody> ();
		for (int d = 0; d < frags.Length; d++) {
			frags [d].AddExplosionForce (1000, transform.position, 7);
		}
		if (HealthMeter != null) {
			Destroy (HealthMeter);
		}
		if (currentCharge != null) {
			Destroy (currentCharge);
		}
		MakeNoise (transform.position, true, false, 1f, pcscr.sounds[6], 30, 150);
		Destroy (gameObject);
	}

	private void SetHealthMeter(){
		//Health meter is dynamic, and will be inactive until the drone first takes damage, activating the main meter, and setting a delay to spawn the second "chip" meter, which will lose itself over time.
		//The chip sizing is separated from the primary meter reduction, to purposufully intentionally give the player advance notice on how little health they have left with an easy to see "chip".
		if (!HealthMeter.activeSelf) {
			HealthMeter.SetActive (true);
			// Reparented to the shared canvas, so it no longer dies with the drone; Explode
			// destroys it separately.
			HealthMeter.transform.parent = pcscr.DDOSCanvas.transform;
		}
		// The delay restarts only once the chip has caught up. With both bars at 1 and health
		// going from 100 to 60, main drops to 0.6 at once, the chip waits 0.25 s, then drains for
		// 0.4 s.
		if (HealthMain.localScale.x == chipHealth) {
			chipDelay = 0.25f; 
		} 
		float newHealth = health / maxHealth;
		HealthMain.localScale = new Vector3 (newHealth, HealthMain.localScale.y, HealthMain.localScale.z);

	}

	/// <summary>
	/// Latches once more than 0.75 off and corrects until level, snapping the last step instead of
	/// overshooting. Moves along the drone's own up axis.
	/// </summary>
	private void MatchHeight(Transform Target, float correctSpeed){

		//This adjusts the drone's height to match the target. This assists the AI to move with more versatility and positional variety, while engaging the player with more danger.
		//It is probably the most jagged looking code in this scrit, be careful.
			
		if (Target.position.y > transform.position.y + 0.75f) {
			lineUpHeight = true;
		} else if (Target.position.y < transform.position.y - 0.75f) {
			lineUpHeight = true;
		}
		if (lineUpHeight) {
			if (Target.position.y > transform.position.y) { //sine 2 down. target.y = 2 , actual.y = 1
				if (Target.position.y <= transform.position.y + (correctSpeed * Time.deltaTime)) {
					transform.Translate (transform.up * (Target.position.y - transform.position.y), Space.World);
					lineUpHeight = false;
				} else {
					transform.Translate (transform.up * correctSpeed * Time.deltaTime, Space.World);
				}
			}else if(Target.position.y < transform.position.y){
				if (Target.position.y >= transform.position.y - (correctSpeed * Time.deltaTime)) {
					transform.Translate (transform.up * (Target.position.y - transform.position.y), Space.World);
					lineUpHeight = false;
				} else {
					transform.Translate (transform.up * -correctSpeed * Time.deltaTime, Space.World);
				}
			}else {
				lineUpHeight = false;
			}
		}

	}

	/// <summary>
	/// Positive speed loses 30 per second, negative gains 20, each clamped at zero so damping never
	/// reverses direction. The Z method below follows the same rule.
	/// </summary>
	private void DampenXVelocity(){
		//Rigidbody velocity damping for the X axis.
		if (phys.velocity.x > 0) {
			phys.AddForce (Vector3.right * -30f * Time.deltaTime, ForceMode.VelocityChange);
			if (phys.velocity.x <= 0) {
				phys.velocity = new Vector3 (0, phys.velocity.y, phys.velocity.z);
			}
		} else if (phys.velocity.x < 0) {
			phys.AddForce (Vector3.right * 20f * Time.deltaTime, ForceMode.VelocityChange);
			if (phys.velocity.x >= 0) {
				phys.velocity = new Vector3 (0, phys.velocity.y, phys.velocity.z);
			}
		}
	}
	private void DampenZVelocity(){
		//Rigidbody velocity damping for the Z axis.
		if (phys.velocity.z > 0) {
			phys.AddForce (Vector3.forward * -30f * Time.deltaTime, ForceMode.VelocityChange);
			if (phys.velocity.z <= 0) {
				phys.velocity = new Vector3 (phys.velocity.x, phys.velocity.y, 0);
			}
		} else if (phys.velocity.z < 0) {
			phys.AddForce (Vector3.forward * 20f * Time.deltaTime, ForceMode.VelocityChange);
			if (phys.velocity.z >= 0) {
				phys.velocity = new Vector3 (phys.velocity.x, phys.velocity.y, 0);
			}
		}
	}

	void SetLookTarget(Transform newTarget){
		lookx.Target = newTarget;
		looky.Target = newTarget;
		lookz.Target = newTarget;
		YPCAngle = Quaternion.Angle(Pointer.transform.rotation, transform.rotation);
		YPCAngle2 = Quaternion.Angle(Pointer2.transform.rotation, transform.rotation);

		ZPCAngle = Quaternion.Angle(VerticalPointer.transform.rotation, VerticalStationary.rotation);
		ZPCAngle2 = Quaternion.Angle(VerticalPointer2.transform.rotation, VerticalStationary.rotation);

		XPCAngle = Quaternion.Angle(HorizontalPointer.transform.rotation, HorizontalStationary.rotation);
		XPCAngle2 = Quaternion.Angle(HorizontalPointer2.transform.rotation, HorizontalStationary.rotation);
	}

	/// <summary>
	/// An axis at exactly 6 degrees keeps its previous target, since neither comparison holds.
	/// </summary>
	void TurnToPlayerStaggered(float turnRate, float controlspeed){

		//rotates the drone when it is staggered, but caps the angle of correction, to prevent some wild movements when there are large distances.

		turnRate *= 10;

		SetLookTarget (lowPlayer);

		float deltaAngle = 6;

		if (YPCAngle > deltaAngle && YPCAngle2 >= 90) {
			angy = -turnRate;
		} else if (YPCAngle > deltaAngle && YPCAngle2 < 90) {
			angy = turnRate;
		}
		if (YPCAngle < deltaAngle) {
			angy = 0;
		}
		if (ZPCAngle > deltaAngle && ZPCAngle2 >= 90) {
			angz = -turnRate;
		} else if (ZPCAngle > deltaAngle && ZPCAngle2 < 90) {
			angz = turnRate;
		}
		if (ZPCAngle < deltaAngle) {
			angz = 0;
		}
		if (XPCAngle > deltaAngle && XPCAngle2 >= 90) {
			angx = -turnRate;
		} else if (XPCAngle > deltaAngle && XPCAngle2 < 90) {
			angx = turnRate;
		}
		if (XPCAngle < deltaAngle) {
			angx = 0;
		}

		float lerpRate = 4;

		lerpRate = controlspeed;

		// Starts from the angular velocity read in Update and steps towards the target at
		// controlspeed per second, applied as torque; at 4 and 60 fps each step is about 0.07.
		if (actualx > angx) {
			actualx -= lerpRate * Time.deltaTime;
			if (actualx < angx) {
				actualx = angx;
			}
		} else if (actualx < angx) {
			actualx += lerpRate * Time.deltaTime;
			if (actualx > angx) {
				actualx = angx;
			}
		}
		if (actualy > angy) {
			actualy -= lerpRate * Time.deltaTime;
			if (actualy < angy) {
				actualy = angy;
			}
		} else if (actualy < angy) {
			actualy += lerpRate * Time.deltaTime;
			if (actualy > angy) {
				actualy = angy;
			}
		}
		if (actualz > angz) {
			actualz -= lerpRate * Time.deltaTime;
			if (actualz < angz) {
				actualz = angz;
			}
		} else if (actualz < angz) {
			actualz += lerpRate * Time.deltaTime;
			if (actualz > angz) {
				actualz = angz;
			}
		}

		phys.AddTorque (transform.right * actualx);
		phys.AddTorque (transform.up * actualy);
		phys.AddTorque (transform.forward * actualz);
	}

	void TurnToPlayer(float turnRate){

		turnRate *= 10;

		SetLookTarget (lowPlayer);

		float deltaAngle = 6;

		if (YPCAngle > deltaAngle && YPCAngle2 >= 90) {
			angy = -turnRate;
		} else if (YPCAngle > deltaAngle && YPCAngle2 < 90) {
			angy = turnRate;
		}
		if (YPCAngle < deltaAngle) {
			angy = 0;
		}
		if (ZPCAngle > deltaAngle && ZPCAngle2 >= 90) {
			angz = -turnRate;
		} else if (ZPCAngle > deltaAngle && ZPCAngle2 < 90) {
			angz = turnRate;
		}
		if (ZPCAngle < deltaAngle) {
			angz = 0;
		}
		if (XPCAngle > deltaAngle && XPCAngle2 >= 90) {
			angx = -turnRate;
		} else if (XPCAngle > deltaAngle && XPCAngle2 < 90) {
			angx = turnRate;
		}
		if (XPCAngle < deltaAngle) {
			angx = 0;
		}
			
		// Each frame's turn starts from rest instead of adding to last frame's spin.
		phys.angularVelocity = new Vector3 (0, 0, 0);
		phys.AddTorque (transform.right * angx);
		phys.AddTorque (transform.up * angy);
		phys.AddTorque (transform.forward * angz);
	}

	void TurnToPoint(float turnRate, Transform point){

		SetLookTarget (point);

		float deltaAngle = 6;

		if (YPCAngle > deltaAngle && YPCAngle2 >= 90) {
			angy = -turnRate;
		} else if (YPCAngle > deltaAngle && YPCAngle2 < 90) {
			angy = turnRate;
		}
		if (YPCAngle < deltaAngle) {
			angy = 0;
		}
		if (ZPCAngle > deltaAngle && ZPCAngle2 >= 90) {
			angz = -turnRate;
		} else if (ZPCAngle > deltaAngle && ZPCAngle2 < 90) {
			angz = turnRate;
		}
		if (ZPCAngle < deltaAngle) {
			angz = 0;
		}
		if (XPCAngle > deltaAngle && XPCAngle2 >= 90) {
			angx = -turnRate;
		} else if (XPCAngle > deltaAngle && XPCAngle2 < 90) {
			angx = turnRate;
		}
		if (XPCAngle < deltaAngle) {
			angx = 0;
		}

		phys.angularVelocity = new Vector3 (angx, angy, angz);
	}

	/// <summary>
	/// Lerp factor is turnRate times deltaTime: 6 at 60 fps closes a tenth of the remaining turn
	/// per frame.
	/// </summary>
	void TurnNoPhys(float turnRate, Vector3 pos, bool isLerp){

		//Turns the drone to a specified position, without any physics.

		Quaternion turn = Quaternion.LookRotation (pos - transform.position);
		if (isLerp) {
			transform.rotation = Quaternion.Lerp (transform.rotation, turn, turnRate * Time.deltaTime);
		} else {
			transform.rotation = Quaternion.Slerp (transform.rotation, turn, turnRate * Time.deltaTime);
		}
	}

	void TurnStraightNoPhys(float turnRate, Vector3 pos, bool isLerp){
		//Turns the drone to a specified position, without any physics, and always remains at 0 for the x (pitch) and z (roll) axis.
		Quaternion turn = Quaternion.LookRotation (pos - transform.position);
		// Dropping x and z leaves a yaw-only rotation that is not unit length; Quaternion.Lerp
		// normalizes its result, and both callers pass isLerp true.
		turn.x = 0;
		turn.z = 0;
		if (isLerp) {
			transform.rotation = Quaternion.Lerp (transform.rotation, turn, turnRate * Time.deltaTime);
		} else {
			transform.rotation = Quaternion.Slerp (transform.rotation, turn, turnRate * Time.deltaTime);
		}
	}

	public void StartCharging(){
		GameObject newCharge = Instantiate(ChargeEffect, FireNode.transform.position, FireNode.transform.rotation) as GameObject;
		newCharge.transform.parent = FireNode;
		if (currentCharge != null) {
			Destroy (currentCharge);
		}
		currentCharge = newCharge;
	}

    private void Fire(Transform barrel, Transform effectPos){
		if (pcscr.health > 0) {
			//Set firing properties on charge effect.
			if (currentCharge != null) {
				currentCharge.transform.parent = null;
				if (currentCharge.transform.FindChild ("flash") != null) {
					currentCharge.transform.FindChild ("flash").gameObject.SetActive (true);
				}
			}
			if (!isStaggered) {
				barrel.LookAt (lowPlayer.position);
			} else {
				// A charge with 0.5 s or less left survives a hit, so a staggered drone can still
				// fire, aimed at StraightenFireNode.
				barrel.LookAt (StraightenFireNode.position);
			}
			MakeNoise (FireNode.position, true, false, 1f, pcscr.sounds [5], 20, 100); 
			FireProjectile (barrel.position, barrel.rotation, 1f);
		}
	}

	void FireProjectile(Vector3 pos, Quaternion rot, float damage){
		GameObject spawnedProjectile = Instantiate(ddosProjectile, pos, rot) as GameObject;
		spawnedProjectile.GetComponent<Projectile> ().damage = damage;
		if (isStaggered) {
			spawnedProjectile.GetComponent<Projectile> ().IgnoreEnemies = false;
		} //projectile has a chance to hit a different drone, or the projectile can apply to the player. This can benefit the player too.
	}

    /// <summary>
    /// Silent while SoundOn is false. Volume is vol times soundvol times mastervol: 1, 0.5 and 0.8
    /// give 0.4.
    /// </summary>
    public void MakeNoise(Vector3 spot, bool is3D, bool isStep, float vol, AudioClip theSound, float minDist, float maxDist)
	{
		if(pcscr.SoundOn){
		if(is3D == false){ //filters if the sound is 2d or 3d.
			GameObject newSound = Instantiate(pcscr.Sound2D, spot, transform.rotation) as GameObject; //spawn the temporary audio source prefab.
			newSound.GetComponent<AudioSource>().clip = theSound; //set the clip and volume of the audio source.
			newSound.GetComponent<AudioSource>().volume = vol * pcscr.soundvol * pcscr.mastervol;
			newSound.GetComponent<AudioSource>().Play(); //play the sound from the audio source.
			newSound.AddComponent<SoundEffectVolume>(); //give it the same volume changer script as the music, but separated into a different tag.
			newSound.GetComponent<SoundEffectVolume>().vol = vol;
			newSound.gameObject.tag = "SoundEffect";
		} else {
			GameObject newSound = Instantiate(pcscr.Sound3D, spot, transform.rotation) as GameObject; //spawn the temporary audio source prefab.
			AudioSource audiosource = newSound.GetComponent<AudioSource>(); //set the clip and volume of the audio source.
			audiosource.clip = theSound;
			// minDist 0 keeps the prefab's distances and ignores maxDist.
			if(minDist != 0){
				audiosource.minDistance = minDist; //set the clip and volume of the audio source.
				audiosource.maxDistance = maxDist; //set the clip and volume of the audio source.
			}
			audiosource.volume = vol * pcscr.soundvol * pcscr.mastervol;
			audiosource.Play(); //play the 3d sound from the audio source.
			newSound.AddComponent<SoundEffectVolume>(); //give it the same volume changer script as the music, but separated into a different tag.
			newSound.GetComponent<SoundEffectVolume>().vol = vol;
			newSound.gameObject.tag = "SoundEffect";
		}
		}
	}
}
