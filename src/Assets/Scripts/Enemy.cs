/*
 * Gives every enemy-like game object one shared entry point: callers hit, tap, alert, wake or cull
 * it through these methods, and each method checks which behaviour component is attached and
 * forwards to the first match in a fixed order. Update replaces a calm enemy with a lighter bot
 * spawned from SimpleBot once culling is both wanted and allowed, copying route, health and
 * collider shape before destroying this object. While setTriggers is true, Update also writes this
 * enemy into the Cull and UnCull lists of its CullAI triggers, once. Start looks up the object
 * named Player, whose hit markers GetHit then sets.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public float distance = 10f;
	
	public float health = 100f;
	public float maxHealth = 100f;
	public string enemyName = "Security Program";
	public int ScoreValue = 100;
	
	public float PCAngle = 0;
	/// <summary>
	/// While true, Update never culls this enemy.
	/// </summary>
	public bool soundHeard = false;
	public bool newSound = false;
	/// <summary>
	/// Null until Start runs; GetHit checks it before touching the player's hit markers.
	/// </summary>
	private PC1 pcscr = null;
	
	/// <summary>
	/// Culling needs both flags true; Update checks them every frame.
	/// </summary>
	public bool CullWhenPossible = false;
	public bool CanCull = false;
	/// <summary>
	/// Prefab that Cull instantiates; it must carry Enemy, SimpleAI and CharacterController
	/// components, because Cull reads them without null checks.
	/// </summary>
	public GameObject SimpleBot = null;
	/// <summary>
	/// Cull hands these arrays on to the spawned bot, and SetTriggers fills their entries.
	/// </summary>
	public CullAI[] CullTriggers;
	public CullAI[] UnCullTriggers;
	/// <summary>
	/// When set, the next Update registers this enemy with its triggers; SetTriggers then clears
	/// it.
	/// </summary>
	public bool setTriggers = false;
	public LayerMask coverAndPlayerMask;
	public LayerMask controllerMask;
	public LayerMask StepMask;
	public LayerMask StepLosMask;
	public LayerMask InTheWayMask;
	public LayerMask SwerveMask;
	public GameObject Sound2D;
	public GameObject Sound3D;
	public LayerMask VentMask;
	public Texture2D dead;
	public Texture2D unconcscious;
	public GameObject Icon = null;
	public GameObject navTemp = null;
	public GameObject PointHolder = null;
	public GameObject StartHold = null;
	
	//flinchType of GetHit: a player's blow staggers a little, a kick a lot
	public static class DamageType {
		public const int PLAYER = 1, KICK = 2;
	}
	
	// Use this for initialization
	void Start () {
		pcscr = GameObject.Find("Player").GetComponent<PC1>();
	}
	
	// Update is called once per frame
	void Update () {
		// Culling proceeds only for a Guard, GridBug or Warden in action 1 or 6, with soundHeard
		// false on this component and a controller present; Guard and Warden must also not be
		// playing LostHim.
		if(CullWhenPossible && CanCull) {
			if(gameObject.GetComponent<Guard>() != null) {
				Guard gscr = gameObject.GetComponent<Guard>();
				if(gscr.action == 1 || gscr.action == 6) {
					if(!gscr.GetComponent<Animation>().IsPlaying("LostHim") && !soundHeard) {
						if(gscr.controller != null) {
							Cull();							
						}
					}
				}
			} else if(gameObject.GetComponent<GridBug>() != null) {
				GridBug gscr = gameObject.GetComponent<GridBug>();
				if(gscr.action == 1 || gscr.action == 6) {
					if(!soundHeard) {
						if(gscr.controller != null) {
							Cull();							
						}
					}
				}
			} else if(gameObject.GetComponent<Warden>() != null) {
				Warden gscr = gameObject.GetComponent<Warden>();
				if(gscr.action == 1 || gscr.action == 6) {
					if(!gscr.GetComponent<Animation>().IsPlaying("LostHim")) {
						// Warden also needs soundReactTimer at or below 0 or exactly 1: a value of
						// 0.5 blocks culling, while 1 or -0.2 allows it.
						if(gscr.soundReactTimer <= 0 || gscr.soundReactTimer == 1) {
							if(!soundHeard) {
								if(gscr.controller != null) {
									Cull();						
								}
							}
						}
					}
				}
			}
		}
		
		// SetTriggers clears the flag itself, so the registration happens once each time the flag
		// is set.
		if(setTriggers) {
			SetTriggers();
		}
	}
	
	/// <summary>
	/// Components are checked in order and only the first match receives the hit. flinchType is
	/// forwarded only to Guard, Warden, Orc, Dog and Drone. A collider tagged Shield skips the
	/// Guard, OutGuard and Wraith branches, so for those objects the hit goes to a later matching
	/// component, or to none.
	/// </summary>
	public void GetHit(float Damage,float staminaLoss,bool restartFlinch,Collider col,Vector3 hitPoint,Vector3 direction,float force,int flinchType) {
		if(gameObject.GetComponent<Guard>() != null && col.gameObject.tag != "Shield") {
			gameObject.GetComponent<Guard>().GetHit(Damage,staminaLoss,restartFlinch,col,hitPoint,direction,force,flinchType);
		} else if(gameObject.GetComponent<OutGuard>() != null && col.gameObject.tag != "Shield") {
			gameObject.GetComponent<OutGuard>().GetHit(Damage);
		} else if(gameObject.GetComponent<Warden>() != null) {
			gameObject.GetComponent<Warden>().GetHit(Damage,staminaLoss,restartFlinch,col,hitPoint,direction,force,flinchType);
		} else if(gameObject.GetComponent<Orc>() != null) {
			gameObject.GetComponent<Orc>().GetHit(Damage,staminaLoss,restartFlinch,col,hitPoint,direction,force,flinchType);
		} else if(gameObject.GetComponent<Dog>() != null) {
			gameObject.GetComponent<Dog>().GetHit(Damage,staminaLoss,restartFlinch,col,hitPoint,direction,force,flinchType);
		} else if(gameObject.GetComponent<GridBug>() != null) {
			gameObject.GetComponent<GridBug>().GetHit(Damage,staminaLoss,restartFlinch,col,hitPoint,direction,force);
		} else if(gameObject.GetComponent<Wraith>() != null && col.gameObject.tag != "Shield") {
			gameObject.GetComponent<Wraith>().GetHit(Damage);
		} else if(gameObject.GetComponent<Symlink>() != null) {
			gameObject.GetComponent<Symlink>().GetHit(Damage);
		} else if(gameObject.GetComponent<HammerBoss>() != null) {
			gameObject.GetComponent<HammerBoss>().GetHit(Damage);
		} else if(gameObject.GetComponent<Breakable>() != null) {
			gameObject.GetComponent<Breakable>().GetHit(Damage,force,direction);
		} else if(gameObject.GetComponent<ExtinguisherMimic>() != null) {
			gameObject.GetComponent<ExtinguisherMimic>().GetHit(Damage,staminaLoss,hitPoint,direction,force);
		} else if(gameObject.GetComponent<Projectile>() != null) {
			gameObject.GetComponent<Projectile>().GetHit(Damage);
		} else if(gameObject.GetComponent<Drone>() != null) {
			gameObject.GetComponent<Drone>().GetHit(Damage,direction,hitPoint,force,flinchType);
		}
		// Player hit markers are skipped for Breakable objects and for shield hits; a Head-tagged
		// collider also sets the headshot timer and size to 1.
		if(gameObject.GetComponent<Breakable>() == null && pcscr != null && col.gameObject.tag != "Shield") {
			pcscr.aHitTimer = 1;
			pcscr.hitTickSize = 1;
			if(col.gameObject.tag == "Head") {
				pcscr.HeadshotTimer = 1.0f;
				pcscr.HeadshotSize = 1.0f;
			}
		}
	}
	
	/// <summary>
	/// Symlink takes 0.5 damage instead of a tap; components not listed ignore the call.
	/// </summary>
	public void GetTapped() {
		if(gameObject.GetComponent<Guard>() != null) {
			gameObject.GetComponent<Guard>().GetTapped();
		} else if(gameObject.GetComponent<GridBug>() != null) {
			gameObject.GetComponent<GridBug>().GetTapped();
		} else if(gameObject.GetComponent<Symlink>() != null) {
			gameObject.GetComponent<Symlink>().GetHit(0.5f);
		} else if(gameObject.GetComponent<Orc>() != null) {
			gameObject.GetComponent<Orc>().GetTapped();
		} else if(gameObject.GetComponent<Dog>() != null) {
			gameObject.GetComponent<Dog>().GetTapped();
		}
	}
	
	/// <summary>
	/// Only a Guard reacts: it gets the node, action -1, formation distance 5 and TravelNode as its
	/// formation node. Other types ignore the call.
	/// </summary>
	public void SetNewNode(EnemyNode nodescr,Transform TravelNode) {
		if(gameObject.GetComponent<Guard>() != null) {
			Guard gscr = gameObject.GetComponent<Guard>();
			gscr.nodescr = nodescr;
			gscr.action = -1;
			gscr.formationDistance = 5;
			gscr.formationNode = TravelNode;
			gscr.FirstMoveNode = true;
		}
	}
	
	/// <summary>
	/// Guard and OutGuard get the same name; a type not listed keeps the inspector value.
	/// </summary>
	private void SetName() {
		if(gameObject.GetComponent<Guard>() != null) {
			enemyName = "Security Program 0";			
		} else if(gameObject.GetComponent<OutGuard>() != null) {
			enemyName = "Security Program 0";
		} else if(gameObject.GetComponent<Warden>() != null) {
			enemyName = "Grave Warden";
		} else if(gameObject.GetComponent<Orc>() != null) {
			enemyName = "Orc";
		} else if(gameObject.GetComponent<GridBug>() != null) {
			enemyName = "Security Spider";
		} else if(gameObject.GetComponent<Symlink>() != null) {
			enemyName = "Symlink";
		} else if(gameObject.GetComponent<ExtinguisherMimic>() != null) {
			enemyName = "Mimic";
		} else if(gameObject.GetComponent<Dog>() != null) {
			enemyName = "Attack Dog";
		}
	}
	
	/// <summary>
	/// Guard and Warden count as aggressive for any action except 1, 4, 5 and 6, so action 2 or -1
	/// gives true. GridBug counts only at action 2, and the mimic only once revealed. Every other
	/// type returns false.
	/// </summary>
	public bool isAggro() {
		bool aggro = false;
		if(gameObject.GetComponent<Guard>() != null) {
			Guard gscr = gameObject.GetComponent<Guard>();
			if(gscr.action != 1 && gscr.action != 4 && gscr.action != 5 && gscr.action != 6) {
				aggro = true;
			}
		} else if(gameObject.GetComponent<GridBug>() != null) {
			GridBug gscr = gameObject.GetComponent<GridBug>();
			if(gscr.action == 2) {
				aggro = true;
			}
		} else if(gameObject.GetComponent<ExtinguisherMimic>() != null) {
			ExtinguisherMimic escr = gameObject.GetComponent<ExtinguisherMimic>();
			if(escr.isRevealed) {
				aggro = true;
			}
		} else if(gameObject.GetComponent<Warden>() != null) {
			Warden gscr = gameObject.GetComponent<Warden>();
			if(gscr.action != 1 && gscr.action != 4 && gscr.action != 5 && gscr.action != 6) {
				aggro = true;
			}
		}
		
		return aggro;
	}
	
	/// <summary>
	/// The two checks are independent rather than else-if, so an object with both components wakes
	/// both.
	/// </summary>
	public void WakeUp() {
		if(gameObject.GetComponent<HammerBoss>() != null) {
			gameObject.GetComponent<HammerBoss>().WakeUp();
		}
		if(gameObject.GetComponent<Wraith>() != null) {
			gameObject.GetComponent<Wraith>().awake = true;
		}
	}
	
	/// <summary>
	/// Wraith is checked first; an object with both only stops the Wraith.
	/// </summary>
	public void StopDamage() {
		if(gameObject.GetComponent<Wraith>() != null) {
			gameObject.GetComponent<Wraith>().StopDamage();
		} else if(gameObject.GetComponent<HammerBoss>() != null) {
			gameObject.GetComponent<HammerBoss>().StopDamage();
		}
	}
	
	/// <summary>
	/// For each non-null trigger, writes this enemy into the first empty slot of its Cull array,
	/// then pushes i2 past the end to stop. A trigger whose array is full does not get this enemy.
	/// </summary>
	private void SetTriggers() {
		if(setTriggers) {
			CullAI[] TempTrig = gameObject.GetComponent<Enemy>().CullTriggers;
			for(int i = 0;i < TempTrig.Length;i ++) {
				if(TempTrig[i] != null) {
					for(int i2 = 0;i2 < TempTrig[i].Cull.Length;i2 ++) {
						if(TempTrig[i].Cull[i2] == null) {
							TempTrig[i].Cull[i2] = gameObject.GetComponent<Enemy>();
							i2 = TempTrig[i].Cull.Length;
						}
					}
				}
			}
			
			// The same first-empty-slot rule applies to the UnCull arrays of UnCullTriggers.
			CullAI[] TempUnTrig = gameObject.GetComponent<Enemy>().UnCullTriggers;
			for(int i = 0;i < TempUnTrig.Length;i ++) {
				if(TempUnTrig[i] != null) {
					for(int i2 = 0;i2 < TempUnTrig[i].UnCull.Length;i2 ++) {
						if(TempUnTrig[i].UnCull[i2] == null) {
							TempUnTrig[i].UnCull[i2] = gameObject.GetComponent<Enemy>();
							i2 = TempUnTrig[i].UnCull.Length;
						}
					}
				}
			}
			
			setTriggers = false;
		}
	}
	
	/// <summary>
	/// newSound is set for every type, even one that no branch matches. SimpleAI is checked first,
	/// so a culled bot receives the sound before any full enemy component would.
	/// </summary>
	public void DetectSound(Vector3 soundPos,GameObject soundNav,float soundReactTimer) {
		newSound = true;
		if(gameObject.GetComponent<SimpleAI>() != null) {
			gameObject.GetComponent<SimpleAI>().DetectSound(soundPos,soundNav,soundReactTimer);
		} else if(gameObject.GetComponent<Guard>() != null) {
			Guard gscr = gameObject.GetComponent<Guard>();
			gscr.soundPos = soundPos;
			gscr.soundNav = soundNav;
			gscr.soundReactTimer = soundReactTimer;
			gscr.soundHeard = true;
		} else if(gameObject.GetComponent<Warden>() != null) {
			Warden gscr = gameObject.GetComponent<Warden>();
			gscr.soundPos = soundPos;
			gscr.soundNav = soundNav;
			gscr.soundReactTimer = soundReactTimer;
			gscr.soundHeard = true;
		} else if(gameObject.GetComponent<GridBug>() != null) {
			GridBug atk = gameObject.GetComponent<GridBug>();
			// A GridBug in action 3 keeps it; any other action switches to 2 and clears
			// seenPlayerTime and the cover flag.
			if(atk.action != 3) {
				atk.action = 2;
				atk.seenPlayerTime = 0;
				atk.isPlayerInCover = false;
			}
		} else if(gameObject.GetComponent<HammerBoss>() != null) {
			// HammerBoss ignores where the sound came from and only marks the player as seen.
			HammerBoss wscr = gameObject.GetComponent<HammerBoss>();
			wscr.playerSeen = true;
		} else if(gameObject.GetComponent<Orc>() != null) {
			Orc gscr = gameObject.GetComponent<Orc>();
			gscr.soundPos = soundPos;
			gscr.soundNav = soundNav;
			gscr.soundReactTimer = soundReactTimer;
			gscr.soundHeard = true;
		} else if(gameObject.GetComponent<Dog>() != null) {
			Dog gscr = gameObject.GetComponent<Dog>();
			gscr.soundPos = soundPos;
			gscr.soundNav = soundNav;
			gscr.soundReactTimer = soundReactTimer;
			gscr.soundHeard = true;
		}
	}
	
	/// <summary>
	/// Guard, Warden and GridBug become a SimpleAI bot with enemyType 0, 1 or 2, and that value
	/// tells the bot which kind it replaced. Any other type is left untouched.
	/// </summary>
	public void Cull() {
		if(gameObject.GetComponent<Guard>() != null) {
			Guard gscr = gameObject.GetComponent<Guard>();
			GameObject Bot = Instantiate(SimpleBot,transform.position,transform.rotation) as GameObject;
			// The same array objects are assigned, so trigger slots that already point at this
			// Enemy are shared with the bot.
			Bot.GetComponent<Enemy>().CullTriggers = CullTriggers;
			Bot.GetComponent<Enemy>().UnCullTriggers = UnCullTriggers;
			SimpleAI sscr = Bot.GetComponent<SimpleAI>();
			if(gscr.isSad) {
				print("is sad");
				sscr.newEmote = gscr.Sadness;
			}
			sscr.EnemyName = gscr.EnemyName;
			sscr.enemyType = 0;
			// selfPrefab is handed to the bot as Clone, alongside the state needed to resume the
			// patrol route from currentPoint in routeDir.
			sscr.Clone = gscr.selfPrefab;
			sscr.health = gscr.health;
			sscr.stamina = gscr.stamina;
			sscr.formerAction = gscr.action;
			sscr.GuardPostTime = gscr.GuardPostTime;
			sscr.route = gscr.route;
			sscr.hasKey = gscr.hasKey;
			sscr.currentPoint = gscr.currentPoint;
			sscr.routeDir = gscr.routeDir;
			sscr.targetDistance = gscr.targetDistance;
			sscr.circularRoute = gscr.circularRoute;
			sscr.WillPoint = gscr.willPoint;
			
			// Copying height, radius and center makes the bot's collider take up the same space as
			// the enemy it replaces.
			CharacterController controller = sscr.GetComponent<CharacterController>();
				controller.height = gscr.controller.height;
				controller.radius = gscr.controller.radius;
				controller.center = gscr.controller.center;
			
			// Unity destroys the object at the end of the frame, after the bot has already been
			// set up.
			Destroy(gameObject);
		} else if(gameObject.GetComponent<Warden>() != null) {
			Warden atk = gameObject.GetComponent<Warden>();
			GameObject Bot = Instantiate(SimpleBot,transform.position,transform.rotation) as GameObject;
			Bot.GetComponent<Enemy>().CullTriggers = CullTriggers;
			Bot.GetComponent<Enemy>().UnCullTriggers = UnCullTriggers;
			SimpleAI sscr = Bot.GetComponent<SimpleAI>();
				// Only a Warden passes on isTough.
				sscr.enemyType = 1;
				sscr.isTough = atk.isTough;
				sscr.Clone = atk.selfPrefab;
				sscr.health = atk.health;
				sscr.stamina = atk.stamina;
				sscr.formerAction = atk.action;
				sscr.route = atk.route;
				sscr.currentPoint = atk.currentPoint;
				sscr.routeDir = atk.routeDir;
				sscr.targetDistance = atk.targetDistance;
				sscr.circularRoute = atk.circularRoute;
				
				CharacterController controller = sscr.GetComponent<CharacterController>();
					controller.height = atk.controller.height;
					controller.radius = atk.controller.radius;
					controller.center = atk.controller.center;
				
				Destroy(gameObject);
		} else if(gameObject.GetComponent<GridBug>() != null) {
			GridBug atk = gameObject.GetComponent<GridBug>();
			GameObject Bot = Instantiate(SimpleBot,transform.position,transform.rotation) as GameObject;
			Bot.GetComponent<Enemy>().CullTriggers = CullTriggers;
			Bot.GetComponent<Enemy>().UnCullTriggers = UnCullTriggers;
			SimpleAI sscr = Bot.GetComponent<SimpleAI>();
				// A GridBug passes no name, emote, key or guard post time, only its route, health,
				// stamina, action and collider shape.
				sscr.enemyType = 2;
				sscr.Clone = atk.selfPrefab;
				sscr.health = atk.health;
				sscr.stamina = atk.stamina;
				sscr.formerAction = atk.action;
				sscr.route = atk.route;
				sscr.currentPoint = atk.currentPoint;
				sscr.routeDir = atk.routeDir;
				sscr.targetDistance = atk.targetDistance;
				sscr.circularRoute = atk.circularRoute;
				
				CharacterController controller = sscr.GetComponent<CharacterController>();
					controller.height = atk.controller.height;
					controller.radius = atk.controller.radius;
					controller.center = atk.controller.center;
				
				Destroy(gameObject);
		}
	}
}
