/*
 * A projectile that flies straight ahead each frame, casts in front of itself to find what it is
 * about to touch, and reacts by target type: it damages the player or enemies, bounces off
 * shields, breaks vents and Breakable objects, pushes rigidbodies, and usually destroys itself.
 * Each Update first picks the layer mask and damage from IgnorePlayer and widens the cast to cover
 * this frame's travel. It then runs GeometryCast (a UI-button raycast plus a raycast), then a
 * sphere cast or, with useSpherecast off, a single raycast, and finally moves. IgnorePlayer and
 * IgnoreEnemies hold which side the shot is on, and shield hits flip them. isPowered lets the shot
 * deal player or enemy damage only once in the cast branches that check it. Start must have found
 * the Player object before Update runs, because every branch reads pcscr.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	
	public float health = 5;
	public LayerMask projectileMask;
	public float speed = 20;
	public float damage = 1;
	public float friendlyDamage = 20;
	public LayerMask FriendlyMask;
	public LayerMask MeanMask;
	public LayerMask NeutralMask;
	public LayerMask UIMask;
	public Transform sphereNode;
	public bool useSpherecast = true;
	public float radius = 1;
	public float force = 500;
	public float CastDistance = 2;
	private PC2 pcscr;
	public bool IgnorePlayer = false;
	public bool IgnoreEnemies = true;
	
	public GameObject HitEffect;
	
	public GameObject ShotOrigin;
	public GameObject DirectionLine;
	public Transform LineStart;
	public Transform LineEnd;
	public Renderer LineMat;
	public GameObject PointHolder;
	/// <summary>
	/// Reach of the per-frame casts. It starts at 0.5 and only ever grows to this frame's travel
	/// distance.
	/// </summary>
	private float castdist = 0.5f;
	public bool isPlayerLaser;
	private bool isPowered = true;
	/// <summary>
	/// Measured length of the aim line at a hit; maxLineDist is its rest length, measured in Start.
	/// </summary>
	private float lineDist = 1000;
	private float maxLineDist = 1000;
	
	
	// Use this for initialization
	void Start () {
		
		pcscr = GameObject.Find("Player").GetComponent<PC2>();

		
		// With a PointHolder set, the spawn point is marked by a separate object so the aim line
		// can later be drawn from where the shot was fired. The line's rest length (LineStart to
		// LineEnd) is recorded for the compression ratio in SetDirectionLine.
		if (PointHolder != null){
			ShotOrigin = Instantiate(PointHolder , transform.position, transform.rotation) as GameObject;
			
			DirectionLine.SetActive(true);
			
			maxLineDist = Vector3.Distance(LineStart.position, LineEnd.position);
			
			
			DirectionLine.SetActive(false);
		}
		
		
		
		
	}
	
	/// <summary>
	/// Cooldown state for UI buttons, so one shot can't press a button on several frames in a row.
	/// </summary>
	private bool shotAButton = false;
	private float ButtonDelay = 0;

	// Update is called once per frame
	void Update () {
		
		// Re-evaluated every frame, so a shield bounce changes the mask and damage from the next
		// frame onward.
		if (IgnorePlayer == true){
			projectileMask = FriendlyMask;
			damage = friendlyDamage;
			
		}
		else if (IgnorePlayer == false){
			projectileMask = MeanMask;
			damage = 1;
		}

		
		
		// When the player is dead, every projectile except the player's own laser removes itself.
		if (pcscr.health <= 0 && !isPlayerLaser){
			Destroy(gameObject);
		}
		

		
		// The button cooldown only counts down while the player is not fighting. Once it reaches
		// zero, shotAButton is cleared and buttons can be hit again.
		if (pcscr.IsFighing == false && ButtonDelay > 0){
			ButtonDelay -= 1 * Time.deltaTime;
		}
		
		if (ButtonDelay <= 0 && shotAButton == true){
			shotAButton = false;
		}
		

		if (debugtimer > 0){
					debugtimer -= 1 * Time.deltaTime;
		}
		
		// Example: with speed 20 and a 0.05 s frame, the shot moves 1.0 units, so castdist rises
		// from 0.5 to 1.0. The cast then spans the whole step and the shot can't skip through thin
		// colliders.
		if (speed * Time.deltaTime > castdist){
			castdist = speed * Time.deltaTime;
			
		}
		
		// Unity defers Destroy to the end of the frame, so the sphere cast below still runs this
		// frame even if GeometryCast has already ended the shot.
		GeometryCast();
		
		
		if (useSpherecast == true){
		
			RaycastHit hit;
		
			// The sphere cast uses projectileMask, chosen above from the side the shot is on, and
			// starts at sphereNode rather than the object's own pivot.
			if (IgnorePlayer == false || IgnoreEnemies == false){
			if (Physics.SphereCast (sphereNode.position, radius , transform.forward , out hit, castdist, (int)projectileMask )){
				if (!IgnorePlayer){
					
					
					
			           	// A player shield turns the shot friendly. Only the colliders named
			           	// ShieldR and ShieldL also redirect it; another name just flips the side
			           	// without changing the direction.
			           	if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
							IgnorePlayer = true;
							
							
							if (hit.collider.gameObject.name == "ShieldR"){
								BounceShot(hit.point, "Right");
							}
							else if (hit.collider.gameObject.name == "ShieldL"){
								BounceShot(hit.point, "Left");
							}
							pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
			                
			               
			           	}
					
					
						else if (hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
						// Damage and the aim line happen only on the first contact. The shot is
						// still destroyed on every player hit.
						if (isPowered == true){
						    SetDirectionLine(hit.point);
						    hit.collider.transform.root.gameObject.GetComponent<PC2>().GetHit(1, 1);
						}
							isPowered = false;
							
							HitSomething(hit);
						}
						else if (hit.collider.transform.root.gameObject.name == "Vent Cover"){
							// Vents and Breakable objects are broken without calling HitSomething,
							// so the shot keeps flying through them.
							DestroyVent(hit.collider.transform.root.gameObject, transform.forward);
						}
						else if (hit.collider.gameObject.GetComponent<Breakable>() != null){
							hit.collider.gameObject.GetComponent<Breakable>().Break(force, transform.forward);
						}
						else if (hit.rigidbody != null){
							HitSomething(hit);
							if (hit.rigidbody.isKinematic == false){
							hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
							}
						}


						
			
						
					
	
					
					
					
					
				}	
				
				else if (IgnorePlayer){
					
					
					// A Guard's shield turns the shot hostile again and sends it off along the
					// guard's facing.
					if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<Guard>() != null){
							IgnorePlayer = false;
							HostileBounceShot(hit.point, hit.collider.transform.root.transform.rotation);
							pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
			               
			           }
					
					
					else if (hit.collider.transform.root.gameObject.GetComponent<Enemy>() != null && (hit.collider.transform.root.gameObject.GetComponent<Projectile>() == null || isPlayerLaser == true)){
							Enemy scr = hit.transform.root.gameObject.GetComponent<Enemy>();
							
							if (isPowered == true){
							isPowered = false;
							
							// A head hit on a living enemy counts a crit, adds 30 score with a
							// popup, and deals double damage: with friendlyDamage 20, 40 instead
							// of 20.
							if (hit.collider.gameObject.tag == "Head"){
								if (scr.health > 0){
								pcscr.Crits++;
								pcscr.Score += 30;
								pcscr.SpawnScorePopup(30, hit.transform.root, true);
								}
								scr.GetHit(friendlyDamage * 2, 0, false, hit.collider, hit.point, transform.forward, 200, Enemy.DamageType.PLAYER);
							}
							else{
								scr.GetHit(friendlyDamage, 0, false, hit.collider, hit.point, transform.forward, 200, Enemy.DamageType.PLAYER);	
							}
							
							
		
							}
							
							
							// Runs even when the shot is no longer powered, so a second enemy
							// contact still ends it, without more damage.
							HitSomething(hit);
					}
					
					else if (hit.rigidbody != null){
						// A kinematic body stops the shot. A dynamic one is only pushed, and the
						// shot carries on.
						if (hit.rigidbody.isKinematic == true){
							HitSomething(hit);
						}
						else{
							hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
						}
					}
					
					
				}
	
			}	
			
		}
			
		
		
			else if ((IgnorePlayer == false && IgnoreEnemies == false)){
			if (Physics.SphereCast (sphereNode.position, radius , transform.forward , out hit, castdist, (int)NeutralMask )){
				if (!IgnorePlayer){
					
					
					
			           	if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
							IgnorePlayer = true;
							
							
							if (hit.collider.gameObject.name == "ShieldR"){
								BounceShot(hit.point, "Right");
							}
							else if (hit.collider.gameObject.name == "ShieldL"){
								BounceShot(hit.point, "Left");
							}
							pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
			                
			               
			           	}
					
					
						else if (hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
						if (isPowered == true){
						    SetDirectionLine(hit.point);
						    hit.collider.transform.root.gameObject.GetComponent<PC2>().GetHit(1, 1);
						}
						isPowered = false;
							
							HitSomething(hit);
						}
						else if (hit.collider.transform.root.gameObject.name == "Vent Cover"){
							DestroyVent(hit.collider.transform.root.gameObject, transform.forward);
						}
						else if (hit.collider.gameObject.GetComponent<Breakable>() != null){
							hit.collider.gameObject.GetComponent<Breakable>().Break(force, transform.forward);
						}
						else if (hit.rigidbody != null){
						if (hit.rigidbody.isKinematic == true){
								HitSomething(hit);
							}
							else{
							hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
							}
						}

						
					
	
					
					
					
					
				}	
				
				if (!IgnoreEnemies){
					
					
					
					if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<Guard>() != null){
							IgnorePlayer = false;
							HostileBounceShot(hit.point, hit.collider.transform.root.transform.rotation);
							pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
			               
			           }
					
					
					else if (hit.collider.transform.root.gameObject.GetComponent<Enemy>() != null && (hit.collider.transform.root.gameObject.GetComponent<Projectile>() == null || isPlayerLaser == true)){
							Enemy scr = hit.transform.root.gameObject.GetComponent<Enemy>();
							
							if (isPowered == true){
							isPowered = false;
							
							if (hit.collider.gameObject.tag == "Head"){
								if (scr.health > 0){
								pcscr.Crits++;
								pcscr.Score += 30;
								pcscr.SpawnScorePopup(30, hit.transform.root, true);
								}
								scr.GetHit(friendlyDamage * 2, 0, false, hit.collider, hit.point, transform.forward , 200, Enemy.DamageType.PLAYER);
							}
							else{
								scr.GetHit(friendlyDamage, 0, false, hit.collider, hit.point, transform.forward , 200, Enemy.DamageType.PLAYER);	
							}
							
							HitSomething(hit);

						}
					}
					
					else if (hit.rigidbody != null){
						if (hit.rigidbody.isKinematic == true){
							HitSomething(hit);
						}
						else{
						hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
						}
					}
					
					
				}
	
			}	
			
		}
		
		
					
			}
		
		
		
		else
		{
		
			RaycastHit hit;
		
			// The raycast mode uses the fixed CastDistance instead of castdist. It looks for PC2
			// on the hit collider itself rather than its root, and ignores isPowered. Every hit
			// here ends the shot, vents included.
			if (Physics.Raycast (sphereNode.position, transform.forward , out hit, CastDistance , (int)projectileMask )){
		
	
			if (hit.collider.gameObject.GetComponent<PC2>() != null){
			    SetDirectionLine(hit.point);
			    hit.collider.gameObject.GetComponent<PC2>().GetHit(1, 0);
			}
				
			
			else if (hit.collider.transform.root.gameObject.name == "Vent Cover"){
							DestroyVent(hit.collider.transform.root.gameObject, transform.forward);
			}
			
			else if (hit.rigidbody != null){

							hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
			}
			

			
			HitSomething(hit);
			
			
			}
		}
		


		// Moves along its own forward in world space; speed is in units per second.
		transform.Translate(transform.forward * speed * Time.deltaTime, Space.World);
		
	}
	
	
	/// <summary>
	/// Presses a RootVRButton in the flight path. The 0.2 s ButtonDelay and the shotAButton flag
	/// block repeat presses, and the shot is consumed by the press.
	/// </summary>
	void ButtonFire(){
	
	        RaycastHit hit;
	
	
           // The extra 0.2 lets the ray reach slightly past this frame's travel.
           if (Physics.Raycast (sphereNode.position, transform.forward , out hit, castdist + 0.2f , UIMask)){
               if (hit.collider.gameObject.GetComponent<RootVRButton>() != null && ButtonDelay <= 0){
						ButtonDelay = 0.2f;
						hit.collider.gameObject.GetComponent<RootVRButton>().MainFunction();
						shotAButton = true;
						HitSomething(hit);
					}
				}
	}
	
	
	void GeometryCast(){
		
		// Buttons are only tested while the player is not fighting and no cooldown is running.
		if (pcscr.IsFighing == false && shotAButton == false && ButtonDelay <= 0){
			ButtonFire();
		}
		
		
		if (IgnorePlayer == false || IgnoreEnemies == false){
			RaycastHit hit;
				// The ray reaches 0.2 further than the sphere cast, so this pass usually sees a
				// surface first. Unlike the sphere-cast branches, any unmatched collider here ends
				// the shot, so plain level geometry stops it.
				if (Physics.Raycast (sphereNode.position, transform.forward , out hit, castdist+.2f , projectileMask)){
					if (!IgnorePlayer){
						
						
						
				           	// Same player-shield rule as in Update: the shot turns friendly and is
				           	// aimed by the matching hand.
				           	if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
								IgnorePlayer = true;
								
								
								if (hit.collider.gameObject.name == "ShieldR"){
									BounceShot(hit.point, "Right");
								}
								else if (hit.collider.gameObject.name == "ShieldL"){
									BounceShot(hit.point, "Left");
								}
								pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
				                
				               
				           	}
						
						
							else if (hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
						// GetHit gets 0 as its second argument here, where the sphere cast passes
						// 1.
						if (isPowered == true){
							SetDirectionLine(hit.point);
							hit.collider.transform.root.gameObject.GetComponent<PC2>().GetHit(1, 0);
						}
							isPowered = false;
							
							HitSomething(hit);
							}
							else if (hit.collider.transform.root.gameObject.name == "Vent Cover"){
							DestroyVent(hit.collider.transform.root.gameObject, transform.forward);
							}
							else if (hit.rigidbody != null){
							hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
							}
							else{
							HitSomething(hit);
							}


					
							
						
		
						
						
						
						
					}	
					
					else if (IgnorePlayer){
						
						
						// A Guard shield returns the shot to the hostile side and aims it along
						// the guard's root rotation.
						if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<Guard>() != null){
								IgnorePlayer = false;
								HostileBounceShot(hit.point, hit.collider.transform.root.transform.rotation);
								pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
				               
				           }
						
						
						else if (hit.collider.transform.root.gameObject.GetComponent<Enemy>() != null && (hit.collider.transform.root.gameObject.GetComponent<Projectile>() == null || isPlayerLaser == true)){
								Enemy scr = hit.transform.root.gameObject.GetComponent<Enemy>();
								
								if (isPowered == true){
								isPowered = false;
								
								// Head-shot rule as in Update: crit, 30 points if the enemy is
								// still alive, and double friendlyDamage.
								if (hit.collider.gameObject.tag == "Head"){
									if (scr.health > 0){
									pcscr.Crits++;
									pcscr.Score += 30;
									pcscr.SpawnScorePopup(30, hit.transform.root, true);
									}
									scr.GetHit(friendlyDamage * 2, 0, false, hit.collider, hit.point, transform.forward , 200, Enemy.DamageType.PLAYER);
								}
								else{
									scr.GetHit(friendlyDamage, 0, false, hit.collider, hit.point, transform.forward , 200, Enemy.DamageType.PLAYER);	
								}
								
			
							}
								
								HitSomething(hit);
						}
						else if (hit.collider.transform.root.gameObject.name == "Vent Cover"){
							DestroyVent(hit.collider.transform.root.gameObject, transform.forward);
						}
						else if (hit.rigidbody != null){
							hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
							HitSomething(hit);
						}
						else{
							HitSomething(hit);
						}
						
						
					}
		
				}	
				
			}
			
			
			
		else if (IgnorePlayer == false && IgnoreEnemies == false){
				
				
				
				
			RaycastHit hit;
		
			if (Physics.Raycast (sphereNode.position, transform.forward , out hit, castdist+.2f , NeutralMask)){
				if (!IgnorePlayer){
					
					
					
			           	if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
							IgnorePlayer = true;
							
							
							if (hit.collider.gameObject.name == "ShieldR"){
								BounceShot(hit.point, "Right");
							}
							else if (hit.collider.gameObject.name == "ShieldL"){
								BounceShot(hit.point, "Left");
							}
							pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
			                
			               
			           	}
					
					
						else if (hit.collider.transform.root.gameObject.GetComponent<PC2>() != null){
						if (isPowered == true){
							SetDirectionLine(hit.point);
							hit.collider.transform.root.gameObject.GetComponent<PC2>().GetHit(1, 0);
						}
						
							isPowered = false;
							
							HitSomething(hit);
							}
						else if (hit.collider.transform.root.gameObject.name == "Vent Cover"){
							DestroyVent(hit.collider.transform.root.gameObject, transform.forward);
							}
							else if (hit.rigidbody != null){
							hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
							HitSomething(hit);
							}
							else{
							HitSomething(hit);
							}
				}
	
				
				if (!IgnoreEnemies){
					
					
					
					if (hit.collider.gameObject.tag == "Shield" && hit.collider.transform.root.gameObject.GetComponent<Guard>() != null){
							IgnorePlayer = false;
							HostileBounceShot(hit.point, hit.collider.transform.root.transform.rotation);
							pcscr.MakeNoise(hit.point, true, 0.5f, pcscr.sounds[30], false);
			               
			           }
					
					
					else if (hit.collider.transform.root.gameObject.GetComponent<Enemy>() != null && (hit.collider.transform.root.gameObject.GetComponent<Projectile>() == null || isPlayerLaser == true)){
							Enemy scr = hit.transform.root.gameObject.GetComponent<Enemy>();
							
							if (isPowered == true){
							isPowered = false;
							
							if (hit.collider.gameObject.tag == "Head"){
								if (scr.health > 0){
								pcscr.Crits++;
								pcscr.Score += 30;
								pcscr.SpawnScorePopup(30, hit.transform.root, true);
								}
								scr.GetHit(friendlyDamage * 2, 0, false, hit.collider, hit.point, transform.forward , 200, Enemy.DamageType.PLAYER);
							}
							else{
								scr.GetHit(friendlyDamage, 0, false, hit.collider, hit.point, transform.forward , 200, Enemy.DamageType.PLAYER);	
							}
							
							
		
							}
								
							
							HitSomething(hit);
					}
					
					else if (hit.collider.transform.root.gameObject.name == "Vent Cover"){
						DestroyVent(hit.collider.transform.root.gameObject, transform.forward);
					}
					else if (hit.rigidbody != null){
						hit.rigidbody.AddForceAtPosition(transform.forward * force, hit.point);
						HitSomething(hit);
					}
					else{
						HitSomething(hit);
					}
					
					
				}
	
			}	
			
		}
		
		
		}
	
	/// <summary>
	/// While above zero, PauseAndPrint logs a name and pauses the editor. Update counts it down by
	/// real frame time.
	/// </summary>
	public float debugtimer = 0;
	
	void PauseAndPrint(string name){
		if (debugtimer > 0){
			print(" " + name);
			Debug.Break();
		}
	}
	
	/// <summary>
	/// Stretches the aim line from the spawn marker to the hit point. It passes the stretch ratio
	/// to the line's shader, for example 25 / 10 = 2.5 when the line is 25 long against a 10-unit
	/// rest length.
	/// </summary>
	void SetDirectionLine(Vector3 hitpoint){
		if (DirectionLine != null && ShotOrigin != null){
			DirectionLine.SetActive(true);
			
			
			LineEnd.position = ShotOrigin.transform.position;
			LineStart.position = hitpoint;
			
			lineDist = Vector3.Distance(LineStart.position , LineEnd.position);
			
			
			float comp = 1;
			
			comp = lineDist / maxLineDist;
			
			LineMat.material.SetFloat("_ucompression", comp);
			
			// Unparenting keeps the line in the scene after the projectile's root is destroyed.
			DirectionLine.transform.parent = null;
			
			// Destroying the marker makes ShotOrigin compare as null afterwards, so the line is
			// drawn at most once per shot.
			Destroy(ShotOrigin);
		}
	}

	/// <summary>
	/// Makes the shot friendly and able to hit enemies. It takes its new heading from the player's
	/// bounce transform for that hand and sets that hand's pulse values on the player.
	/// </summary>
	void BounceShot(Vector3 pos, string shieldHand){
		
            float randomNumberX = Random.Range(90,270);
            float randomNumberY = Random.Range(90,270);
           
            Vector3 test = new Vector3(randomNumberX,randomNumberY,0);

		 IgnoreEnemies = false;
         IgnorePlayer = true;
		 
		 if (shieldHand == "Right"){
		 transform.rotation = pcscr.ShieldBounceR.rotation;
		 pcscr.pulseDurR = 0.1f;
		 pcscr.pulseStrR = 2000;
		 }
		 else if (shieldHand == "Left"){
		 transform.rotation = pcscr.ShieldBounceL.rotation;
		 pcscr.pulseDurL = 0.1f;
		 pcscr.pulseStrL = 2000;
		 }
		 
		 
	}
	
	
	/// <summary>
	/// Only changes the heading; the side flags are set by the caller.
	/// </summary>
	void HostileBounceShot(Vector3 pos, Quaternion enRot){
		
            float randomNumberX = Random.Range(90,270);
            float randomNumberY = Random.Range(90,270);
           
            Vector3 test = new Vector3(randomNumberX,randomNumberY,0);

	     transform.rotation = enRot;
		 
		 
		 
	}
	
	/// <summary>
	/// Spawns the hit effect at the contact point, facing the projectile's way, and makes a noise
	/// unless this is the player laser. Colliders tagged NoHitEffects skip both but still end the
	/// shot.
	/// </summary>
	void HitSomething(RaycastHit hit){
		if (hit.collider.gameObject.tag != "NoHitEffects"){
		Vector3 hitpoint = hit.point;

		
		if (HitEffect != null){
			GameObject b = Instantiate(HitEffect, hitpoint, transform.rotation) as GameObject;
		}
		
		if (!isPlayerLaser){
			pcscr.MakeNoise(hit.point, true, 1, pcscr.sounds[13], false);
		}
		
		}
		
		// Destroys the whole hierarchy from the root, not just this component's object.
		Destroy(transform.root.gameObject);
		
	}
	
	/// <summary>
	/// Lets other code shoot the projectile down. At zero or below it spawns its effect, makes a
	/// noise only if an effect is set and it is not the player laser, and then destroys only this
	/// object.
	/// </summary>
	public void GetHit(float hitDamage){
		health -= hitDamage;
		
		if (health <= 0){
		
				if (HitEffect != null){
				GameObject b = Instantiate(HitEffect, transform.position, transform.rotation) as GameObject;
					if (!isPlayerLaser){
						pcscr.MakeNoise(transform.position, true, 1, pcscr.sounds[13], false);
					}
				}
				
				Destroy(gameObject);

		}
	}
	
	/// <summary>
	/// Swaps an intact vent for its pre-broken child and throws the pieces. Nothing happens without
	/// a child named ventCoverBroken. A child named frame is expected whenever that broken child
	/// exists.
	/// </summary>
	public void DestroyVent(GameObject vent, Vector3 dir){
			if (vent.transform.FindChild("ventCoverBroken") != null){
					GameObject vcb = vent.transform.FindChild("ventCoverBroken").gameObject;
					
					
					if (vent.transform.FindChild("vent") != null){
							// Puts the broken version exactly where the intact cover sits before
							// unparenting it, so it stays when the vent hides.
							vcb.transform.position = vent.transform.FindChild("vent").transform.position;
					}
					
					vcb.transform.parent = null;
					
					pcscr.MakeNoise(vent.transform.position, true, 0.18f, pcscr.sounds[36], false);
					
					if (vent.transform.FindChild("vent") != null){
						vent.transform.FindChild("vent").gameObject.SetActive(false);
					}
					if (vent.transform.FindChild("frame").gameObject.GetComponent<Door>() != null){
						// Removing the Door component from the frame leaves the opening as a plain
						// gap.
						Destroy(vent.transform.FindChild("frame").gameObject.GetComponent<Door>());
					}
					
					
					
					
					 Rigidbody[] childrenRigidbodies;
    				 childrenRigidbodies = vcb.GetComponentsInChildren<Rigidbody>();
     				 for(int i = 0;i<childrenRigidbodies.Length;i++){
							 
         						// Each piece gets a Destroy component set to 10 and becomes a
         						// visible, physics-driven body.
         						childrenRigidbodies[i].gameObject.AddComponent<Destroy>();
        						childrenRigidbodies[i].gameObject.GetComponent<Destroy>().timer = 10;
        						childrenRigidbodies[i].gameObject.GetComponent<Rigidbody>().isKinematic = false;
								childrenRigidbodies[i].GetComponent<Renderer>().enabled = true;
								
								
								
								 // Force per piece is (dir + up * randy) * 100 * multiplier.
								 // Example: dir (0,0,1), randy 0.2 and multiplier 1.1 give (0, 22,
								 // 110).
								 float multiplier = Random.Range(0.8f, 1.2f);
								 
								 float randy = Random.Range(-0.40f, 0.40f);
								
								
								float randx = Random.Range(-0.8f, 0.8f);
								float randy2 = Random.Range(-0.8f, 0.8f);
								float randz = Random.Range(-0.8f, 0.8f);
								
								
								Vector3 rot = new Vector3 (randx, randy2, randz);
								
								
								Vector3 vel = dir + Vector3.up * randy;
								
							    float forceAmt = 100 * multiplier;
								
								childrenRigidbodies[i].AddForce(vel * forceAmt);
								// Each torque axis gets a random spin of up to ±160 (±0.8 times
								// 200).
								childrenRigidbodies[i].AddTorque(rot * 200);
					 }
					
					
			}
	}


}
