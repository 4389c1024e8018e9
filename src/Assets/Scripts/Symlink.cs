/*
 * Runs a patrolling enemy that walks navigation routes it gets from a Navigate component. At short
 * random intervals it raycasts toward the player's lower look node and decides from view angle,
 * distance and player movement whether it has been spotted. Once it sees the player it stops
 * patrolling, plays the Scream animation and keeps turning toward the player. Helper methods alert
 * nearby enemies through their Enemy component, spawn a guard at a nearby navigation node and play
 * 2D or 3D sounds scaled by the player's volume settings. Any hit drops health to zero and stops
 * Update.
 */
using UnityEngine;

public class Symlink : MonoBehaviour {
	public Transform Player;
	public Transform lowPlayer;
	public Transform CoverCheck;
	public LayerMask coverAndPlayerMask;
	public bool playerSeen;
	public float PCAngle;
	public float pointAngle;
	public Transform Pointer;
	public Transform pointPointer;
	/// <summary>
	/// Forward, right and downward vectors in world space, rebuilt each frame from the current
	/// rotation.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 moveDirection2 = Vector3.zero;
	private Vector3 moveDirection3 = Vector3.zero;
	public float speed = 0.5f;
	public float health = 0.1f;
	public float maxHealth = 0.1f;
	public Transform[] route;
	public int currentPoint;
	public Transform HeadForward;
	public LayerMask EnemyMask;
	public GameObject navTemp;
	public GameObject Sound2D;
	public GameObject Sound3D;
	public AudioClip[] clips;
	public LayerMask navMask;
	public GameObject SummonedGuard;
	public GameObject PlayerCollider;
	public string EnemyName = "SYMLINK";
	private PC1 pcscript;
	private CharacterController controller;
	private Enemy enscr;
	private Navigate navscr;
	private float distance = 10f;
	private float targetDistance = 10f;
	/// <summary>
	/// The first sight check waits 1 second; later checks recur every 0.05 to 0.1 seconds.
	/// </summary>
	private float coverCheckTimer = 1f;
	/// <summary>
	/// Counts down while patrolling; at zero the look-around animation replaces walking until
	/// SetLook restarts it.
	/// </summary>
	private float lookAroundTimer = 10f;
	/// <summary>
	/// When true, the next patrol frame asks Navigate for a fresh route and restarts at point 0.
	/// </summary>
	public bool setRoute = true;
	private float stepSoundMin = 1.0f;
	private float stepSoundMax = 6.0f;
	
	void Start () {
		// Depends on an object named Player with a child LookNode2 and a PC1 script.
		Player = GameObject.Find("Player").transform;
		lowPlayer = Player.FindChild("LookNode2");
		pcscript = Player.GetComponent<PC1>();
		controller = gameObject.GetComponent<CharacterController>();
		enscr = gameObject.GetComponent<Enemy>();
		navscr = gameObject.GetComponent<Navigate>();
		
		// Every child renderer without a RenderSet gets one on RenderLayer 1; existing RenderSets
		// keep their settings.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer ren in renderers) {
			if(ren.gameObject.GetComponent<RenderSet>()==null){
				ren.gameObject.AddComponent<RenderSet>();
				ren.gameObject.GetComponent<RenderSet>().RenderLayer = 1;
			}
		}
	}
	
	void Update () {
		moveDirection = new Vector3(0, 0, 1);
		moveDirection = transform.TransformDirection(moveDirection);
		
		moveDirection2 = new Vector3(1, 0, 0);
		moveDirection2 = transform.TransformDirection(moveDirection2);
		
		// Constant downward push of 10 units per second, used as gravity.
		moveDirection3 = new Vector3(0, -10, 0);
		moveDirection3 = transform.TransformDirection(moveDirection3);
		
		if(Player != null){
			Vector3 playerNoY = new Vector3(Player.position.x, transform.position.y, Player.position.z);
			distance = Vector3.Distance(playerNoY, transform.position);
		}
		
		if(route.Length > 0){
			Vector3 routeNoY = new Vector3(0, 0, 0);
			routeNoY = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
			targetDistance = Vector3.Distance(routeNoY, transform.position);
		}
		
		// Angle between the player-facing Pointer and the head's forward direction; values below
		// 80 degrees count as in view. It is shared with the Enemy component.
		PCAngle = Quaternion.Angle(Pointer.transform.rotation, HeadForward.rotation);
		enscr.PCAngle = PCAngle;
		// Read before pointPointer is re-aimed below, so the walk check uses the previous frame's
		// aim.
		pointAngle = Quaternion.Angle(pointPointer.transform.rotation, transform.rotation);
		
		if(Time.timeScale != 0 && health > 0){
			controller.Move((moveDirection3 * Time.deltaTime));
			
			coverCheckTimer -= (1.0f * Time.deltaTime);
			if(coverCheckTimer <= 0 && playerSeen == false){
				CoverCheck.LookAt(lowPlayer);
				
				// Ray length grows with horizontal distance: under 40 gives 100, under 150 gives
				// 200, under 400 gives 400, under 800 gives 900, beyond that 1500.
				float tempRange = 100;
				if(distance < 40){
					tempRange = 100;
				}else if(distance >= 40 && distance < 150){
					tempRange = 200;
				}else if(distance >= 150 && distance < 400){
					tempRange = 400;
				}else if(distance >= 400 && distance < 800){
					tempRange = 900;
				}else if(distance >= 800){
					tempRange = 1500;
				}
						
				RaycastHit hit;
				if(Physics.Raycast(CoverCheck.position, CoverCheck.forward, out hit, tempRange, coverAndPlayerMask)){
					// Only a hit on the Player hierarchy counts; cover on coverAndPlayerMask stops
					// the ray first.
					if(hit.transform.root.gameObject.name == "Player"){
						//PLAYER HAS BEEN SPOTTED
						
						bool tempseen = true;
						bool cornercase = false;
						
						// Peripheral band from 80 to 100 degrees. At 90 degrees and 10 units,
						// distFactor is 0.5 and angleFactor is 0.5; their sum of 1 spots the
						// player. A player at speed 5 who is moving or jumping multiplies
						// angleFactor by 1.5.
						if(PCAngle < 100 && PCAngle >= 80){
							float distFactor = 1.0f;
							if(distance < 20){
								distFactor = 1.0f-(distance/20);
							}else{
								distFactor = 0;
							}
							float angleFactor = 1.0f;
							if(PCAngle < 100){
								angleFactor = 1.0f-((PCAngle-80)/20);
							}else{
								distFactor = 0;
							}
							if(pcscript.speed == 5){
								if(pcscript.moving == true || pcscript.jumping == true){
									angleFactor *= 1.5f;
								}
							}
							if(distFactor + angleFactor >= 1){
								cornercase = true;
							}else{
								cornercase = false;
							}
						}
						
						if(PCAngle < 80 || cornercase == true){
							tempseen = true;
						}else{
							// Outside the view cone, a player at speed 5 who is moving or jumping
							// within 8 units is still noticed.
							if(distance < 8 && pcscript.speed == 5){
								if(pcscript.moving == true || pcscript.jumping == true){
									tempseen = true;
								}else{
									tempseen = false;
								}
							}else{
								tempseen = false;
							}
						}
						// A player who is neither moving nor jumping is never spotted, whatever
						// the angle.
						if(pcscript.moving == false && pcscript.jumping == false){
							tempseen = false;
						}
						
						if(tempseen == true){
							// Nothing in this class sets playerSeen back to false, so the switch
							// to screaming is permanent here.
							playerSeen = true;
						}
					}
				}
				coverCheckTimer = Random.Range(0.05f,0.1f);
			}
			
			if(playerSeen == false){
				if(setRoute == true){
					//GENERATE NAVIGATION ROUTE HERE
					navscr.SetRoute();
					// If Navigate returns an empty plan, the previous route is kept and restarted
					// from point 0.
					if(navscr.planLength > 0){
						route = navscr.routePlan;
					}
					currentPoint = 0;
					
					setRoute = false;
				}
				
				lookAroundTimer -= (1.0f * Time.deltaTime);
				// While Look1Alt plays, neither steering nor walking happens.
				if(lookAroundTimer <= 0){
					
					GetComponent<Animation>().CrossFade("Look1Alt", 0.4f);
				}else if(!GetComponent<Animation>().IsPlaying("Look1Alt")){
					GetComponent<Animation>().CrossFade("WalkAlt", 1.5f);
				
					bool checkDist = true;
					// Within 1 unit of a waypoint it advances; past the last one it requests a new
					// route and skips steering for this frame.
					if(targetDistance < 1.0f){
						if(currentPoint < (route.Length - 1)){
							currentPoint++;
						}else{
							navscr.SetRoute();
							if(navscr.planLength > 0){
								route = navscr.routePlan;
							}
							currentPoint = 0;
							checkDist = false;
						}
					}
					if(checkDist == true){
						pointPointer.LookAt(route[currentPoint].position);
						pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
						// Zeroing the quaternion's x and z keeps mostly the yaw part, so the body
						// turns without tilting, at rate 3 via Slerp.
						var rotation = Quaternion.LookRotation(route[currentPoint].position - transform.position);
						rotation.x = 0;
						rotation.z = 0;
						transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3* Time.deltaTime);
						
						// It walks only when it faces within 5 degrees of the waypoint, so it
						// turns in place at corners.
						if(pointAngle < 5){
							controller.Move((moveDirection * speed * Time.deltaTime));
						}
					}
				}
			}else{
				GetComponent<Animation>().CrossFade("Scream",0.1f);
				
				var rotation2 = Quaternion.LookRotation(Player.position - transform.position);
				rotation2.x = 0;
				rotation2.z = 0;
				// Turns toward the player five times faster than the patrol turn.
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation2, 15* Time.deltaTime);
			}
		}
	}
	
	public void GetHit(float Damage){
		health -= Damage;
		
		// Health is forced to zero, so any hit kills. The health check in Update then stops all
		// movement and sight checks.
		health = 0;
		// If the player had this enemy selected, PC1 picks a new current enemy.
		if(enscr == pcscript.CurrentEnemy){
			pcscript.UpdateCurrentEnemy();
		}
		if(PlayerCollider != null){
			Destroy(PlayerCollider);
		}
		GetComponent<Animation>().CrossFade("Die",0.1f);
	}
	
	public void Destroy(){
		Destroy(gameObject);
	}
	
	public void Scream(){
		// Alerts enemies within 60 units and plays clips[0] as a 2D sound at volume 0.8.
		MakeSound(transform, 60);
		MakeNoise(transform.position, false, false, 0.8f, clips[0]);
	}
	
	public void WalkFaster(){
		speed = 0.6f;
	}
	
	public void WalkSlower(){
		speed = 0.05f;
	}

	public void SetLook(){
		// The integer overload returns 4 to 14 whole seconds.
		lookAroundTimer = Random.Range(4, 15);
	}
	
	/// <summary>
	/// Every Enemy on EnemyMask within radius gets the same new navigation parent and a reaction
	/// delay; the parent is created even when no enemy is in range.
	/// </summary>
	private void MakeSound(Transform place, float radius){
		Collider[] colliders = Physics.OverlapSphere (place.position, radius, EnemyMask);
		GameObject newNavParent = Instantiate(navTemp, transform.position, Quaternion.identity) as GameObject;
		for(int j=0; j<colliders.Length; j++){
			if(colliders[j].transform.root.gameObject.GetComponent<Enemy>() != null){
				Enemy enemy = colliders[j].transform.root.gameObject.GetComponent<Enemy>();
				
				// Delay by hearer distance: under 20 gives 0.1 to 0.5 seconds, 20 to 40 gives 0.5
				// to 1.5, 40 or more gives 2.5 to 5.5. Enemies that already heard a sound keep
				// 0.5.
				float calcNavTimer = 0.50f;
				
				if(enemy.soundHeard == false){
					if(enemy.distance < 20){
						calcNavTimer = Random.Range(0.1f,0.5f);
					}else if(enemy.distance >= 20 && enemy.distance < 40){
						calcNavTimer = Random.Range(0.5f,1.5f);
					}else if(enemy.distance >= 40){
						calcNavTimer = Random.Range(2.5f,5.5f);
					}
				}
				
				enemy.DetectSound(place.position, newNavParent, calcNavTimer);
			}
		}
	}
	
	/// <summary>
	/// Picks a navigation node within 15 units and spawns SummonedGuard there, yawed to face the
	/// player.
	/// </summary>
	void SummonGuard(){
		Collider[] colliders = Physics.OverlapSphere(transform.position, 15, navMask);
		float nearestDist = 16.0f;
		int nearestIndex = -1;
		
		for(int j=0; j<colliders.Length; j++){
			float yDist = 0;
			if(transform.position.y > colliders[j].transform.position.y){
				yDist = transform.position.y - colliders[j].transform.position.y;
			}else{
				yDist = colliders[j].transform.position.y - transform.position.y;
			}
			Vector3 nodeNoY = new Vector3(colliders[j].transform.position.x, transform.position.y, colliders[j].transform.position.z);
			float nodeDist = Vector3.Distance(transform.position, nodeNoY);
			if(nodeDist < nearestDist){
				// The first node in range is always taken. Later nodes replace it only if closer,
				// more than 2 units away horizontally and less than 10 units apart vertically.
				if(nearestIndex == -1 || (nodeDist > 2.0f && yDist < 10)){
					nearestIndex = j;
					nearestDist = nodeDist;
				}
			}
		}
		if(nearestIndex != -1){
			GameObject guard = Instantiate(SummonedGuard, colliders[nearestIndex].transform.position, colliders[nearestIndex].transform.rotation) as GameObject;
			guard.transform.LookAt(Player.transform.position);
			guard.transform.eulerAngles = new Vector3(0, guard.transform.eulerAngles.y, 0);
		}
	}
	
	/// <summary>
	/// 2D sounds ignore position in the mix; 3D ones use the spawn spot. Both scale vol by the
	/// player's sound and master volume.
	/// </summary>
	void MakeNoise(Vector3 spot, bool is3D, bool isStep, float vol, AudioClip theSound){
		if(is3D == false){
			GameObject newNoise = Instantiate (Sound2D, spot, transform.rotation) as GameObject;
			newNoise.GetComponent<AudioSource> ().clip = theSound;
			newNoise.GetComponent<AudioSource> ().volume = vol * pcscript.soundvol * pcscript.mastervol;
			newNoise.GetComponent<AudioSource> ().Play();
		}else{
			GameObject newNoise = Instantiate (Sound3D, spot, transform.rotation) as GameObject;
			AudioSource newSound = newNoise.GetComponent<AudioSource> ();
			newSound.clip = theSound;
			// Footsteps fade out between 1 and 6 units; other 3D sounds keep the prefab's
			// distances.
			if(isStep == true){
				newSound.minDistance = stepSoundMin;
				newSound.maxDistance = stepSoundMax;
			}
			newSound.volume = vol * pcscript.soundvol * pcscript.mastervol;
			newSound.Play();
		}
	}
}
