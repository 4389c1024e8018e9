/*
 * Turns a placeholder enemy into a live one. While formerAction is 1, Update walks the object
 * along its route of transforms with a CharacterController. Uncull or DetectSound then
 * instantiates the Clone prefab and copies this object's patrol, health and identity state onto
 * the Guard, Warden or GridBug script that enemyType selects. Only DetectSound adds the sound
 * data. Both then destroy this object. On its first Update the object also registers its Enemy
 * component with each uncull trigger it lists, so the triggers can find it later.
 */
using UnityEngine;

public class SimpleAI : MonoBehaviour {
	/// <summary>
	/// Prefab spawned by Uncull and DetectSound; it must carry an Enemy component and the script
	/// that matches enemyType.
	/// </summary>
	public GameObject Clone;
	public float health;
	public float stamina;
	/// <summary>
	/// Action code passed to the spawned script as its action; only the value 1 makes this object
	/// walk its route here.
	/// </summary>
	public int formerAction;
	public float[] GuardPostTime;
	public Transform[] route;
	public int hasKey;
	public int currentPoint;
	/// <summary>
	/// When true, the route wraps from its last point to its first (or first to last); when false,
	/// it reverses direction at either end.
	/// </summary>
	public bool circularRoute;
	/// <summary>
	/// 1 advances currentPoint upward, 2 downward; any other value leaves currentPoint fixed on
	/// arrival.
	/// </summary>
	public int routeDir = 1;
	public float targetDistance = 5.0f;
	/// <summary>
	/// 0 spawns a Guard, 1 a Warden, 2 a GridBug; any other value makes Uncull and DetectSound do
	/// nothing.
	/// </summary>
	public int enemyType;
	public bool WillPoint;
	public string EnemyName = "SECURITY PROGRAM 0";
	private Vector3 targetSpot;
	private CharacterController controller;
	private bool setTarg = true;
	/// <summary>
	/// Set once a replacement exists, so a second Uncull or DetectSound call in the same frame,
	/// before Destroy removes this object at frame end, spawns nothing more.
	/// </summary>
	private bool spawning;
	/// <summary>
	/// True only until the first Update has registered this object with its uncull triggers.
	/// </summary>
	private bool setTriggers = true;
	public GameObject newEmote;
	public bool isTough;
	
	
	void Start () {
		controller = gameObject.GetComponent<CharacterController>();
		// Requires a non-empty route and a valid currentPoint; the target keeps this object's own
		// height, so distances are measured on the horizontal plane only.
		targetSpot = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
	}
	
	void Update () {
		if(setTriggers){
			
			// Each trigger gets this object's Enemy in its first null UnCull slot; a trigger whose
			// array has no free slot is left without it.
			CullAI[] tempCulls = gameObject.GetComponent<Enemy>().UnCullTriggers;
			for(int i = 0; i < tempCulls.Length; i++){
				if(tempCulls[i] != null){
					for(int j = 0; j < tempCulls[i].UnCull.Length; j++){
						if(tempCulls[i].UnCull[j] == null){
							tempCulls[i].UnCull[j] = gameObject.GetComponent<Enemy>();
							// Pushing j to the array length ends the inner loop, so only one slot
							// per trigger is filled.
							j = tempCulls[i].UnCull.Length;
						}
					}
				}
			}
			
			setTriggers = false;
		}
		
		if(formerAction == 1){
			if(setTarg){
				targetSpot = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
				// The object turns to face the waypoint, and the Euler angles are then reset to
				// keep only the yaw, so the walk stays level.
				transform.LookAt(route[currentPoint].position);
				transform.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y, 0);
				setTarg = false;
			}
			
			
			transform.LookAt(route[currentPoint].position);
			transform.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y, 0);
			targetSpot = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
			targetDistance = Vector3.Distance(targetSpot, transform.position);
			// A waypoint counts as reached within 0.25 units horizontally.
			if(targetDistance < 0.25f){
				if(routeDir == 1){
					if(currentPoint < (route.Length - 1)){
						currentPoint++;
					}else{
						if(circularRoute){
							currentPoint = 0;
						}else{
							// Ping-pong reversal: with 3 points, reaching index 2 going forward
							// sets routeDir to 2 and targets index 1. The target and facing are
							// refreshed at once so the next Move heads back.
							routeDir = 2;
							currentPoint = currentPoint > 0 ? currentPoint - 1 : 0;
							targetSpot = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
							transform.LookAt(route[currentPoint].position);
							transform.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y, 0);
						}
					}
				}else if(routeDir == 2){
					if(currentPoint > 0){
						currentPoint--;
					}else{
						if(circularRoute){
							currentPoint = (route.Length - 1);
						}else{
							routeDir = 1;
							// Mirror of the forward reversal: from index 0 the walk turns to index
							// 1, clamped for one-point routes.
							currentPoint = Mathf.Min(currentPoint + 1, route.Length - 1);
							targetSpot = new Vector3(route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
							transform.LookAt(route[currentPoint].position);
							transform.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y, 0);
						}
					}
				}
			}
			// Walks forward at 1 unit per second, then pushes down at 10 units per second to keep
			// the controller grounded.
			controller.Move((transform.forward * 1.0f * Time.deltaTime));
			controller.Move((transform.up * -10.0f * Time.deltaTime));
		}
	}
	
	/// <summary>
	/// Swaps this object for a full enemy of the enemyType kind. The copy inherits the route
	/// position and direction and the cull triggers. Its Enemy is set with CullWhenPossible on and
	/// CanCull off, and its setTriggers flag is set.
	/// </summary>
	public void Uncull(){
		if(enemyType == 0 && spawning == false){
			GameObject temp = Instantiate(Clone, transform.position, transform.rotation) as GameObject;
			spawning = true;
			Guard tempscr = temp.GetComponent<Guard>();
			if(newEmote != null){
				// The status prefab is placed at the guard's CoverCheck point, nudged up 0.3 and
				// rotated 270 degrees about its right axis, then parented to the guard so it
				// follows it.
				GameObject newStatus = Instantiate(newEmote, tempscr.CoverCheck.position, transform.rotation) as GameObject;
				newStatus.transform.Translate(newStatus.transform.up * 0.3f);
				newStatus.transform.Rotate(newStatus.transform.right * 270f);
				newStatus.transform.parent = tempscr.transform;
				tempscr.Emote = newStatus;
				tempscr.Sadness = newEmote;
				tempscr.isSad = true;
			}
			tempscr.EnemyName = EnemyName;
			tempscr.health = health;
			tempscr.stamina = stamina;
			tempscr.action = formerAction;
			tempscr.GuardPostTime = GuardPostTime;
			tempscr.route = route;
			tempscr.hasKey = hasKey;
			tempscr.currentPoint = currentPoint;
			tempscr.routeDir = routeDir;
			tempscr.circularRoute = circularRoute;
			tempscr.willPoint = WillPoint;
			Enemy tempEnemy = temp.GetComponent<Enemy>();
			tempEnemy.CullWhenPossible = true;
			tempscr.GetComponent<Enemy>().CanCull = false;
			tempEnemy.CullTriggers = gameObject.GetComponent<Enemy>().CullTriggers;
			tempEnemy.UnCullTriggers = gameObject.GetComponent<Enemy>().UnCullTriggers;
			tempEnemy.setTriggers = true;
			
			Destroy(gameObject);
		}
		
		if(enemyType== 1 && spawning == false){
			GameObject temp = Instantiate(Clone, transform.position, transform.rotation) as GameObject;
			spawning = true;
			Warden tempscr = temp.GetComponent<Warden>();
			tempscr.isTough = isTough;
			tempscr.health = health;
			tempscr.stamina = stamina;
			tempscr.action = formerAction;
			tempscr.route = route;
			tempscr.currentPoint = currentPoint;
			tempscr.routeDir = routeDir;
			tempscr.circularRoute = circularRoute;
			Enemy tempEnemy = temp.GetComponent<Enemy>();
			tempEnemy.CullWhenPossible = true;
			tempscr.GetComponent<Enemy>().CanCull = false;
			tempEnemy.CullTriggers = gameObject.GetComponent<Enemy>().CullTriggers;
			tempEnemy.UnCullTriggers = gameObject.GetComponent<Enemy>().UnCullTriggers;
			tempEnemy.setTriggers = true;
			
			Destroy(gameObject);
		}
		
		if(enemyType== 2 && spawning == false){
			GameObject temp = Instantiate(Clone, transform.position, transform.rotation) as GameObject;
			spawning = true;
			GridBug tempscr = temp.GetComponent<GridBug>();
			tempscr.health = health;
			tempscr.stamina = stamina;
			tempscr.action = formerAction;
			tempscr.route = route;
			tempscr.currentPoint = currentPoint;
			tempscr.routeDir = routeDir;
			tempscr.circularRoute = circularRoute;
			Enemy tempEnemy = temp.GetComponent<Enemy>();
			tempEnemy.CullWhenPossible = true;
			tempscr.GetComponent<Enemy>().CanCull = false;
			tempEnemy.CullTriggers = gameObject.GetComponent<Enemy>().CullTriggers;
			tempEnemy.UnCullTriggers = gameObject.GetComponent<Enemy>().UnCullTriggers;
			tempEnemy.setTriggers = true;
			
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Same swap as Uncull, but the new enemy also gets the sound position, navigation object,
	/// reaction delay, soundHeard set and the current targetDistance. Its Enemy has CanCull set to
	/// true instead of false. There is no GridBug branch, so enemyType 2 ignores sounds.
	/// </summary>
	public void DetectSound(Vector3 soundPos, GameObject soundNav, float soundReactTimer){
		if(enemyType == 0 && spawning == false){
			GameObject temp = Instantiate(Clone, transform.position, transform.rotation) as GameObject;
			spawning = true;
			Guard tempscr = temp.GetComponent<Guard>();
			if(newEmote != null){
				GameObject newStatus = Instantiate(newEmote, tempscr.CoverCheck.position, transform.rotation) as GameObject;
				newStatus.transform.Translate(newStatus.transform.up * 0.3f);
				newStatus.transform.Rotate(newStatus.transform.right * 270f);
				newStatus.transform.parent = tempscr.transform;
				tempscr.Emote = newStatus;
				tempscr.isSad = true;
				tempscr.Sadness = newEmote;
			}
			tempscr.EnemyName = EnemyName;
			tempscr.health = health;
			tempscr.stamina = stamina;
			tempscr.action = formerAction;
			tempscr.GuardPostTime = GuardPostTime;
			tempscr.route = route;
			tempscr.hasKey = hasKey;
			tempscr.currentPoint = currentPoint;
			tempscr.routeDir = routeDir;
			tempscr.targetDistance = targetDistance;
			tempscr.circularRoute = circularRoute;
			tempscr.willPoint = WillPoint;
			tempscr.soundPos = soundPos;
			tempscr.soundNav = soundNav;
			tempscr.soundReactTimer = soundReactTimer;
			tempscr.soundHeard = true;
			Enemy tempEnemy = temp.GetComponent<Enemy>();
			tempEnemy.CullWhenPossible = true;
			tempEnemy.GetComponent<Enemy>().CanCull = true;
			tempEnemy.CullTriggers = gameObject.GetComponent<Enemy>().CullTriggers;
			tempEnemy.UnCullTriggers = gameObject.GetComponent<Enemy>().UnCullTriggers;
			tempEnemy.setTriggers = true;
			
			Destroy(gameObject);
		}
		
		if(enemyType== 1 && spawning == false){
			GameObject temp = Instantiate(Clone, transform.position, transform.rotation) as GameObject;
			spawning = true;
			Warden tempscr = temp.GetComponent<Warden>();
			tempscr.soundHeard = true;
			tempscr.isTough = isTough;
			tempscr.health = health;
			tempscr.stamina = stamina;
			tempscr.action = formerAction;
			tempscr.route = route;
			tempscr.currentPoint = currentPoint;
			tempscr.routeDir = routeDir;
			tempscr.targetDistance = targetDistance;
			tempscr.circularRoute = circularRoute;
			tempscr.soundPos = soundPos;
			tempscr.soundNav = soundNav;
			tempscr.soundReactTimer = soundReactTimer;
			Enemy tempEnemy = temp.GetComponent<Enemy>();
			tempEnemy.CullWhenPossible = true;
			tempscr.GetComponent<Enemy>().CanCull = true;
			tempEnemy.CullTriggers = gameObject.GetComponent<Enemy>().CullTriggers;
			tempEnemy.UnCullTriggers = gameObject.GetComponent<Enemy>().UnCullTriggers;
			tempEnemy.setTriggers = true;
			
			Destroy(gameObject);
		}
	}
}
