/*
 * Runs a boss enemy's AI each frame: it sleeps until woken, then patrols a route, checks whether
 * it can see the player, charges at the player, and picks a melee, slam or ranged attack by
 * distance and facing angle. Animation events added in Start call StopDamage, StopSwingmove and
 * StopMove at set points in each swing, which turn the melee hitboxes and swing movement on and
 * off. On death it fades the player's music and opens the elevator after a delay. Health goes to
 * the player's boss meter and to the UI labels through SetHealth.
 */
using UnityEngine;
using UnityEngine.UI;

public class HammerBoss : MonoBehaviour
{

public Transform Player;
PC1 pcscript;
public Transform lowPlayer;
public Transform CoverCheck;
public LayerMask coverAndPlayerMask;
public float speed = 0.5f;
public bool playerSeen;
public float PCAngle;
public float pointAngle;
public Transform Pointer;
public Transform pointPointer;
Enemy enscr;
public float health = 800;
float maxHealth = 800;
public float distance = 10;
float targetDistance = 10;
CharacterController controller;
Vector3 moveDirection = Vector3.zero;
Vector3 moveDirection2 = Vector3.zero;
Vector3 moveDirection3 = Vector3.zero;
/// <summary>
/// Countdown until the next vision capsule cast. StopDamage and Smash set it to 0 to force a check
/// on the next frame.
/// </summary>
float coverCheckTimer = 0.2f;
public bool setRoute = true;
public bool checkedSpot = true;
public Transform[] route;
public int currentPoint;
/// <summary>
/// Patrol direction along route: 1 walks toward higher indices, 2 walks back toward index 0.
/// </summary>
public int routeDir = 1;
public Transform HeadForward;
Navigate navscr;
public LayerMask EnemyMask;
/// <summary>
/// Prefab placed at the player's last known position when sight is lost. The charge heads for this
/// marker.
/// </summary>
public GameObject navTemp;
Vector3 lastPos;
Transform LastSeen;
public bool isAwakened;
public bool circularRoute;
int attackType;
bool attackAnimPlaying;
public LayerMask ColumnMask;
public LayerMask PlayerMask;
public Transform pointing;
bool isRunning;
int swingType;
public Transform slamNode;
public EnemyMelee melscr1, melscr2;
/// <summary>
/// Set false when a RunningSwing starts. Update sets it true again once the player is farther than
/// 20, or when otherRangeTimer runs out with the player farther than 8.
/// </summary>
bool fastSwingReady = true;
public Transform Hammer;
/// <summary>
/// While true, swing animations keep turning and RunningSwing keeps moving the boss forward.
/// Animation events clear it partway through the clip.
/// </summary>
bool swingMoving = true;
public GameObject VictoryElevator;
bool elevatorOpened;
float victoryTimer = 4;
float footRingTimer = 1;
public GameObject RingEffect;
public Transform StepNodeR, StepNodeL;
public GameObject StepRingEffect;
GameObject stepRingR, stepRingL;
public LayerMask GroundMask;
public AudioClip[] sounds;
public GameObject Sound3D;
bool setPlayerMusic = true;
public GameObject VictoryTrigger;
public GameObject waveAttack;
public Transform waveSpawn;
/// <summary>
/// Fade multiplier for the player's music after death. It drops 0.1 per second, so it takes about
/// 10 seconds to go from 1 to 0.
/// </summary>
float pcvol = 1;
float otherRangeTimer;
public float delayedVictoryTimer;
public Elevator elscr;
public GameObject Elv1, Elv2;
/// <summary>
/// Seconds until a RangeSwing is allowed. It starts at 15 and is reset to a whole number from 6 to
/// 11.
/// </summary>
float rangeTimer = 15;
bool startedDeathSound, hasLookedAround = true;
float WaveDelay;
public RectTransform HealthBar;
public Text HealthPer, BossName, DamageText;
float elDist = 15;
public GameObject PlayerCollider;
public Animation anim;
/// <summary>
/// Values used when the game difficulty is 1, for boss health, melee damage and wave projectile
/// damage.
/// </summary>
float EasyHealth = 1000;
float EasyDamage = 20;
float EasyRange = 15;

void Start()
{
  // Looks up the scene object named "Player". Its child "Look" is the target the vision capsule
  // cast aims at.
  Player = GameObject.Find("Player").transform;
  lowPlayer = Player.FindChild("Look");
  pcscript = Player.GetComponent<PC1>();
  controller = gameObject.GetComponent<CharacterController>();
  enscr = gameObject.GetComponent<Enemy>();
  navscr = gameObject.GetComponent<Navigate>();
  if(anim == null)
    anim = gameObject.GetComponent<Animation>();

  // On difficulty 1, health is raised to EasyHealth only if it still equals the default 800, so
  // health set higher in the inspector is kept.
  if(PlayerPrefs.GetInt("SetDifficulty") == 1)
  {
    if(PlayerPrefs.GetInt("GameDifficulty") == 1)
    {
      if(health == maxHealth)
        health = EasyHealth;
      maxHealth = EasyHealth;

      if(health > maxHealth)
        health = EasyHealth;
    }
  }

  // Adds animation events at runtime. StopDamage turns off the hitboxes near the end of Swing1,
  // Swing2, Slam and RunningSwing. StopSwingmove stops turning at 0.667 s in Swing1 and Slam.
  // StopMove stops the RunningSwing dash at 0.46 s and turns damage on.
  AnimationEvent evt = new AnimationEvent();
  evt.functionName = "StopDamage";
  evt.time = 0.920f;
  anim["Swing2"].clip.AddEvent(evt);
  AnimationEvent evt2 = new AnimationEvent();
  evt2.functionName = "StopDamage";
  evt2.time = 0.830f;
  anim["Swing1"].clip.AddEvent(evt2);
  AnimationEvent evt3 = new AnimationEvent();
  evt3.functionName = "StopSwingmove";
  evt3.time = 0.667f;
  anim["Swing1"].clip.AddEvent(evt3);
  AnimationEvent evt4 = new AnimationEvent();
  evt4.functionName = "StopDamage";
  evt4.time = 0.830f;
  anim["Slam"].clip.AddEvent(evt4);
  AnimationEvent evt5 = new AnimationEvent();
  evt5.functionName = "StopSwingmove";
  evt5.time = 0.667f;
  anim["Slam"].clip.AddEvent(evt5);
  AnimationEvent evt6 = new AnimationEvent();
  evt6.functionName = "StopDamage";
  evt6.time = 0.63f;
  anim["RunningSwing"].clip.AddEvent(evt6);
  AnimationEvent evt7 = new AnimationEvent();
  evt7.functionName = "StopMove";
  evt7.time = 0.46f;
  anim["RunningSwing"].clip.AddEvent(evt7);

  // Makes the full health bar match whatever health the boss starts with, for example 1000 on
  // easy.
  maxHealth = health;
}

void Update()
{
  // Gets the body's local forward and down axes in world space. The down vector pushes 10 units
  // per second every frame as a simple gravity.
  moveDirection = new Vector3(0, 0, 1);
  moveDirection = transform.TransformDirection(moveDirection);

  moveDirection2 = new Vector3(1, 0, 0);
  moveDirection2 = transform.TransformDirection(moveDirection2);

  moveDirection3 = new Vector3(0, -10, 0);
  moveDirection3 = transform.TransformDirection(moveDirection3);

  // Uses the player's position at the boss's own height, so the distance is measured on the ground
  // plane only.
  Vector3 playerPos = new Vector3(Player.position.x, transform.position.y, Player.position.z);
  distance = Vector3.Distance(playerPos, transform.position);
  if(route.Length > 0)
  {
    Vector3 targetPos = new Vector3 (0,0,0);
    targetPos = new Vector3 (route[currentPoint].position.x, transform.position.y, route[currentPoint].position.z);
    targetDistance = Vector3.Distance(targetPos, transform.position);
  }
  // Angle in degrees between the Pointer transform and the body. The vision, attack and column
  // checks all compare it with thresholds, and it is also copied to the Enemy component.
  PCAngle = Quaternion.Angle (Pointer.transform.rotation, transform.rotation);
  enscr.PCAngle = PCAngle;
  pointAngle = Quaternion.Angle (pointPointer.transform.rotation, transform.rotation);

  controller.Move(moveDirection3 * Time.deltaTime);

  // Runs every frame while dead, so the player's boss mode stays off after death.
  if(health <= 0)
    pcscript.BossTime = false;
  
  // Death is held back while RunningSwing plays, so the swing finishes before Die starts.
  if(health <= 0f && !anim.IsPlaying("RunningSwing")
    && !anim.IsPlaying("Die"))
  {
    anim.CrossFade("Die", 0.1f);
    pcscript.MakeNoise(transform.position, false, 0.8f, sounds[2], false);
  }  

  // Skips all AI, death timing and music fading while the game is paused with timeScale 0.
  if(Time.timeScale != 0)
  {

    if(health > 0f && isAwakened)
    {

      // bossMaxHealth is sent only on the frame before BossTime turns on. After that, only the
      // current health is updated.
      if(!pcscript.BossTime)
        pcscript.bossMaxHealth = maxHealth;

      pcscript.BossTime = true;
      pcscript.bossHealth = health;
      
      rangeTimer -= 1 * Time.deltaTime;

      // Runs once on the first awake frame: switches the player's looping music to the boss track.
      if(setPlayerMusic)
      {
        pcscript.LoopMusic.clip = pcscript.Music[1];
        pcscript.LoopMusic.Play();
        pcscript.isBossTriggered = true;
        setPlayerMusic = false;
      }

      if(!fastSwingReady)
      {
        otherRangeTimer -= 1 * Time.deltaTime;
        if(otherRangeTimer <= 0 && distance > 8)
        {
          fastSwingReady = true;
          otherRangeTimer = 5;
        }
      }

      if(distance > 20)
      {
        fastSwingReady = true;
        otherRangeTimer = 5;
      }

      // During RunningSwing the boss turns quickly toward the player (rate 20) and dashes forward
      // until StopMove clears swingMoving.
      if(anim.IsPlaying("RunningSwing"))
      {
        attackAnimPlaying = true;       
        if(swingMoving)
        {  
          Quaternion targetLook = Quaternion.LookRotation(Player.position - transform.position);
          // Zeroing x and z of the quaternion keeps only the turn around the vertical axis, so the
          // body stays upright. The same is done in every turn below.
          targetLook.x = 0;
          targetLook.z = 0;
          transform.rotation = Quaternion.Slerp (transform.rotation, targetLook, 20 * Time.deltaTime);
          controller.Move(moveDirection * speed * Time.deltaTime);
        }
      }
      else if(anim.IsPlaying("RangeSwing") || anim.IsPlaying("Slam")
           || (anim.IsPlaying("Swing1") && swingMoving))
      {
        Quaternion targetLook = Quaternion.LookRotation(Player.position - transform.position);
        targetLook.x = 0;
        targetLook.z = 0;
        if(anim.IsPlaying("RangeSwing"))
          transform.rotation = Quaternion.Slerp (transform.rotation, targetLook, 15 * Time.deltaTime);
        else
          transform.rotation = Quaternion.Slerp (transform.rotation, targetLook, 10 * Time.deltaTime);
      }

      coverCheckTimer -= 1 * Time.deltaTime;
      // Vision check. It runs only while the player isn't seen, but attack animations clear
      // playerSeen every frame, so the check also runs again during attacks.
      if(coverCheckTimer <= 0 && !playerSeen)
      {
        CoverCheck.LookAt(lowPlayer);

        // Cast length grows with distance. For example, distance 30 gives 100 and distance 200
        // gives 400, so the cast can always reach past the player.
        float coverRange = 500;
        if(distance < 40)
          coverRange = 100;
        else if(distance >= 40 && distance < 150)
          coverRange = 200;
        else if(distance >= 150 && distance < 400)
          coverRange = 400;
        else if(distance >= 400 && distance < 800)
          coverRange = 1000;
        else if(distance >= 800)
          coverRange = 1500;
        RaycastHit hit;
        if(Physics.CapsuleCast(CoverCheck.position + Vector3.up * 0.1f, CoverCheck.position - Vector3.up * 0.1f, 
                               0.1f, CoverCheck.forward, out hit, coverRange, coverAndPlayerMask))
        {
          // Only a hit whose root object is named "Player" counts as line of sight. Any other hit
          // means cover blocks the view.
          if(hit.transform.root.gameObject.name == "Player")
          {
            bool seePlayer = true;
            bool anglePart = false;
            // Peripheral band from 80 to 100 degrees. At PCAngle 90 and distance 10, angleVar is
            // 0.5 and maneuverVar is 0.5, so the sum is 1 and the player is seen. At distance 15
            // the sum is 0.75, but if the player moves or jumps at speed 5, angleVar becomes 0.75
            // and the player is seen.
            if(PCAngle < 100 && PCAngle >= 80)
            {
              float maneuverVar = 1;
              if(distance < 20)
                maneuverVar = 1 - (distance/20);
              else
                maneuverVar = 0;

              float angleVar = 1;
              if(PCAngle < 100)
                angleVar = 1 - ((PCAngle-80)/20);
              else
                maneuverVar = 0;
              
              if(pcscript.speed == 5)
              {
                if(pcscript.moving || pcscript.jumping)
                  angleVar *= 1.5f;
              }

              if(maneuverVar + angleVar >= 1)
              {
                anglePart = true;
              }
              else
                anglePart = false;
            }
            if(PCAngle < 80 || anglePart)
              seePlayer = true;
            else if(anim.IsPlaying("LookAround") && PCAngle < 100)
              seePlayer = true;
            else
            {
              // Outside the view cone, the player is noticed only within 8 units while moving or
              // jumping at speed 5.
              if(distance < 8 && pcscript.speed == 5)
              {
                if(pcscript.moving || pcscript.jumping)
                  seePlayer = true;
                else
                  seePlayer = false;
              }
              else
                seePlayer = false;
            }

            if(seePlayer)
            {
              // Seeing the player again removes any old last-seen marker and cancels the search.
              if(LastSeen != null)
                Destroy (LastSeen.gameObject);
              lastPos = Player.position;
              playerSeen = true;
              checkedSpot = true;
            }
          }
          else
          {
            // Losing sight after having seen the player leaves a marker at the last seen spot. The
            // boss then charges there, with a new route planned afterward.
            if (playerSeen)
            {
              LastSeen = (Instantiate(navTemp, lastPos, Quaternion.identity) as GameObject).transform;
              checkedSpot = false;
              setRoute = true;
            }           
            playerSeen = false;
          }
        }
        // The next check comes after a random 0.02 to 0.05 seconds.
        coverCheckTimer = Random.Range(0.02f, 0.05f);
      }

      // While chasing or searching, and facing within 45 degrees, a breakable column directly
      // ahead is smashed with Swing2.
      if(playerSeen || checkedSpot == false)
      {
        if(PCAngle < 45 && !anim.IsPlaying("RunningSwing"))
        {
          CheckForColumns();
        }
      }

      if(anim.IsPlaying("Swing1") || anim.IsPlaying("Swing2") || 
         anim.IsPlaying("Slam") || anim.IsPlaying("StartSwing") || 
         anim.IsPlaying("RangeSwing") || anim.IsPlaying("RunningSwing"))
      {
        // Clearing hasLookedAround makes the boss play LookAround once before patrolling again
        // after an attack.
        playerSeen = false;
        hasLookedAround = false;
        attackAnimPlaying = true;
        isRunning = false;
      }
      else
      {
        attackAnimPlaying = false;
      }
      

      // Heavy attacks leave a ring effect under both feet once per second.
      if(attackAnimPlaying)
      {
        footRingTimer -= 1 * Time.deltaTime;
        if(footRingTimer <= 0)
        {
          SpawnRing(true);
          SpawnRing(false);
          footRingTimer = 1;
        }
      }

      // Three modes follow: patrol while the player isn't seen and there is no spot to search,
      // charge to the last-seen marker while checkedSpot is false, and chase or attack while the
      // player is seen.
      if(playerSeen == false)
      {
        if(checkedSpot == true)
        {
          if(!attackAnimPlaying)
          {
            if(hasLookedAround)
            {
              if(!anim.IsPlaying("LookAround"))
              {
                speed = 3;
                // Asks Navigate for a fresh plan. If the plan is empty, the old route is kept, and
                // the boss starts again from waypoint 0.
                if (setRoute)
                {
                  Navigate nvscr = gameObject.GetComponent<Navigate>();
                  nvscr.SetRoute();
                  if (nvscr.planLength > 0)
                  {
                    route = nvscr.routePlan;
                  }
                  
                  currentPoint = 0;
                  setRoute = false;
                }
                else
                {
                  // Reaching a waypoint (within 1 unit) moves to the next index. With 3 points
                  // going forward it visits 0, 1, 2. At the end, a non-circular route reverses to
                  // 1 and 0, then goes forward to 1 again. A circular route jumps from 2 back to
                  // 0. Each arrival plays LookAround.
                  if (targetDistance < 1)
                  {
                    if (routeDir == 1)
                    {
                      if (currentPoint < route.Length - 1)
                      {
                        currentPoint += 1;
                      }
                      else
                      {

                        if (circularRoute || route.Length == 1)
                        {
                          currentPoint = 0;
                        }
                        else
                        {
                          routeDir = 2;
                          currentPoint -= 1;
                        }
                      }
                    }
                    else if (routeDir == 2)
                    {
                      if (currentPoint > 0)
                      {
                        currentPoint -= 1;
                      }
                      else
                      {

                        if (circularRoute || route.Length == 1)
                        {
                          currentPoint = route.Length - 1;
                        }
                        else
                        {
                          routeDir = 1;
                          currentPoint += 1;
                        }
                      }
                    }

                    anim.CrossFade("LookAround", 1);
                  }
                }
                if(!anim.IsPlaying("LookAround") && route.Length > 0)
                {
                  isRunning = false;
                  anim.CrossFade("Patrol", 0.4f);
                  pointPointer.LookAt(route[currentPoint].position);
                  pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
                
                  Quaternion targetLook = Quaternion.LookRotation(route[currentPoint].position - transform.position);
                  targetLook.x = 0;
                  targetLook.z = 0;
                  transform.rotation = Quaternion.Slerp (transform.rotation, targetLook, 3 * Time.deltaTime);
                  
                  // pointAngle compares pointPointer, aimed at the waypoint, with the body. The
                  // boss steps forward only once it faces within 10 degrees, so it turns in place
                  // first.
                  if(pointAngle < 10)
                    controller.Move(moveDirection * speed * Time.deltaTime);
                }
              }
            }
            else
            {
              anim.CrossFade("LookAround", 0.2f);
              hasLookedAround = true;
            }
          }
        }
        else if(checkedSpot == false)
        {
          if(!attackAnimPlaying)
          {
            speed = 12;
            
            if(!isRunning)
            {
              // StartCharge plays once on entering the run. Charge takes over after StartCharge
              // stops playing.
              anim.CrossFade("StartCharge", 0.1f);
              isRunning = true;
            }
            
            if(!anim.IsPlaying("StartCharge"))
            {
              anim.CrossFade("Charge", 0.1f);
            }
                     
            pointPointer.LookAt(LastSeen.position);
            pointPointer.eulerAngles = new Vector3(0, pointPointer.eulerAngles.y, 0);
            
            Quaternion targetLook = Quaternion.LookRotation(LastSeen.position - transform.position);
            targetLook.x = 0;
            targetLook.z = 0;
            transform.rotation = Quaternion.Slerp (transform.rotation, targetLook, 10 * Time.deltaTime);
            
            float lastDist = Vector3.Distance(transform.position, LastSeen.position);
            // Advances only when facing the marker and more than 2 units away. Getting within 4
            // units ends the search and requests a new patrol route.
            if(pointAngle < 10 && lastDist >= 2)
              controller.Move(moveDirection * speed * Time.deltaTime);
            
            if(lastDist <= 4)
            {
              checkedSpot = true;
              Destroy (LastSeen.gameObject);
              setRoute = true;
            }
          }
        }
      }
      else if (playerSeen)
      {
        speed = 12;       
          
        // Random.Range with ints excludes the upper bound, so above 400 health this always gives
        // 1, and at 400 or less it gives 1 or 2.
        if(attackType == 0)
        {
          int attackLimit = 2;
          if(health <= 400)
            attackLimit = 3;
          attackType = Random.Range(1, attackLimit);
        }

        // The RunningSwing dash is used only at a middle range (7 to 10) with the player within 30
        // degrees of facing.
        if(distance > 7 && distance < 10 && fastSwingReady && PCAngle < 30 && 
           !anim.IsPlaying("RunningSwing"))
        {
          fastSwingReady = false;
          anim.CrossFade("RunningSwing", 0.1f);
          attackAnimPlaying = true;
          swingMoving = true;
        }

        // At close range and facing within 10 degrees, the boss slams. Otherwise, if no attack is
        // playing, it charges toward the player.
        if(distance <= 7 && PCAngle <= 10 && !anim.IsPlaying("RunningSwing"))
        {
          anim.CrossFade("Slam", 0.1f);
          swingMoving = true;
        }
        else if(!attackAnimPlaying)
        {
          if(!isRunning)
          {
            anim.CrossFade("StartCharge", 0.1f);
            isRunning = true;
          }
          
          if(!anim.IsPlaying("StartCharge"))
          {
            anim.CrossFade("Charge", 0.1f);
          }
          
          Quaternion targetLook = Quaternion.LookRotation(Player.position - transform.position);
          targetLook.x = 0;
          targetLook.z = 0;
          transform.rotation = Quaternion.Slerp (transform.rotation, targetLook, 10 * Time.deltaTime);
          
          if(PCAngle < 10)
            controller.Move(moveDirection * speed * Time.deltaTime);

          // Ranged wave attack: only when the cooldown is done, the player is farther than 22, and
          // the boss faces within 5 degrees.
          if(rangeTimer <= 0 && distance > 22 && PCAngle <= 5)
          {
            anim.CrossFade("RangeSwing");
            rangeTimer = Random.Range(6,12);
          }
        }
      }

    }
    else if(health > 0 && !anim.IsPlaying("WakeUp"))
    {
      anim.Play("Waiting");
    }

    if(health <= 0 && !elevatorOpened)
    {
      // The elevator opens 4 seconds after death, once.
      victoryTimer -= 1 * Time.deltaTime;
      if(victoryTimer <= 0)
        OpenElevator();
    }

    if(health <= 0)
    {
      if(pcvol > 0)
        pcvol -= 0.1f * Time.deltaTime;

      if(pcvol <= 0)
      {
        pcvol = 0;
          pcscript.LoopMusic.volume = 0;
          pcscript.LoopMusic.Stop();
      }
      else
      {
        // Fades the music from the player's own music and master volume settings, multiplied by
        // pcvol.
        pcscript.LoopMusic.volume = pcscript.musicvol * pcscript.mastervol * pcvol;
      }
    }

  }
}

/// <summary>
/// Damage counts only once the boss is awake. A hit on a sleeping boss starts WakeUp instead.
/// Either way, playerSeen is set so the boss reacts to the hit.
/// </summary>
public void GetHit(float Damage)
{
  if(isAwakened)
  {
    health -= Damage;
    if(health <= 0)
    {
      // Health is clamped at 0 and the boss meter is hidden, so SetHealth below is skipped on the
      // killing hit.
      health = 0;
      pcscript.BossMeter.SetActive(false);
    }
    if(pcscript.BossMeter.activeSelf)
      SetHealth();
  }
  else
  {
    WakeUp();
  }

  playerSeen = true;

  // Removes the player blocking collider and starts Die. startedDeathSound keeps the death sound
  // from being played again here.
  if(health <= 0 && !anim.IsPlaying("RunningSwing"))
  {
    if(PlayerCollider != null)
      Destroy (PlayerCollider);
    anim.CrossFade("Die", 0.1f);
    if(startedDeathSound == false)
    {
      pcscript.MakeNoise(transform.position, false, 0.8f, sounds[2], false);
      startedDeathSound = true;
    }
  }
}

void SetHealth()
{
  // The bar's x scale is the health ratio, for example 600/800 = 0.75. The percent label shows
  // that ratio rounded, "75".
  HealthBar.localScale = new Vector3 (health / maxHealth, HealthBar.localScale.y, 
    HealthBar.localScale.z);
  float healthRatio = (health / maxHealth);
  float healthPercent = Mathf.RoundToInt(100 * healthRatio);
  HealthPer.text = "" + healthPercent;

  // The damage label uses fixed health amounts, not the ratio.
  if(health == maxHealth)
    DamageText.text = "Unharmed";
  else if(health < maxHealth && health > 1200)
    DamageText.text = "Barely Injured";
  else if(health <= 1200 && health > 700)
    DamageText.text = "Injured";
  else if(health <= 700 && health > 300)
    DamageText.text = "Badly Injured";
  else if(health <= 300 && health > 0)
    DamageText.text = "Near Death";
}

public void CheckForColumns()
{
  RaycastHit hit;
  // Sweeps a capsule of radius 1 and height 1 from Pointer up to 3 units ahead. Only a hit tagged
  // "Breakable" on ColumnMask starts Swing2.
  if(Physics.CapsuleCast(Pointer.position, 
        Pointer.position + Vector3.up, 
        1, transform.forward, 
        out hit, 3, ColumnMask))
  {
    if(hit.collider.gameObject.tag == "Breakable")
    {
      anim.CrossFade("Swing2", 0.1f);
      attackAnimPlaying = true;
    }
  }
}

public void StopDamage()
{
  melscr1.isPowered = false;
  if(melscr2 != null && melscr2.enabled)
    melscr2.isPowered = false;
  // Forces a vision check on the next frame once a swing's damage window ends.
  coverCheckTimer = 0;
}

public void StartDamage()
{
  // Also reached through StopMove. It freezes swing movement and powers the melee hitboxes, with
  // the damage lowered to EasyDamage on difficulty 1.
  swingMoving = false;

  if(pcscript.GameDifficulty == 1)
  {
    melscr1.damage = EasyDamage;
  }

  melscr1.isPowered = true;
  if(melscr2 != null && melscr2.enabled)
    melscr2.isPowered = true;
}

/// <summary>
/// Destroys the melee hitbox objects, turns on the hammer's own capsule colliders and detaches it
/// from the body.
/// </summary>
public void ReleaseHammer()
{
  if(melscr1.gameObject != null)
    Destroy (melscr1.gameObject);
  if(melscr2 != null)
    Destroy (melscr2.gameObject);

  CapsuleCollider[] hammerChildren = Hammer.GetComponentsInChildren<CapsuleCollider>();
  foreach(CapsuleCollider child in hammerChildren)
  {
    child.enabled = true;
  }
  Hammer.parent = null;
}

public void WakeUp()
{
  anim.CrossFade("WakeUp");
}

/// <summary>
/// Marks the boss awake and seen. The boss meter is shown only if the player's health window is
/// active, and the bar is filled.
/// </summary>
public void Woken()
{
  playerSeen = true;
  isAwakened = true;
  if(pcscript.healthWindow.activeSelf)
    pcscript.BossMeter.SetActive(true);
  BossName.text = "Blind Sentinel";
  SetHealth();
}

void OpenElevator()
{
  // Swaps the closed elevator object for the open one and plays its Open animation. elevatorOpened
  // stops Update from calling this again.
  Elv2.SetActive(true);
  Elv1.SetActive(false);
  Elv2.GetComponent<Animation>().Play("Open");
  elevatorOpened = true;
}

/// <summary>
/// Footstep handlers: a ring spawns only over layer-9 ground, and the sound always plays.
/// </summary>
public void StepR()
{
  if(CheckForEmpty(StepNodeR))
    SpawnRing(true);

  StepSoundR();
}

public void StepL()
{
  if(CheckForEmpty(StepNodeL))
    SpawnRing(false);

  StepSoundL();
}

bool CheckForEmpty(Transform node)
{
  RaycastHit hit;

  // Casts 1 unit straight down from the foot node. The result is true only if the ground hit is on
  // layer 9.
  if(Physics.Raycast (node.position, transform.up * -1, out hit, 1, GroundMask))
  {
    if(hit.collider.gameObject.layer == 9)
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

void MakeNoise(AudioClip Sound, Transform node, float volume)
{
  // Scales the given volume by the player's sound and master settings, for example 0.5 × 0.8 × 1 =
  // 0.4, and plays the clip from a Sound3D object at the node.
  volume *= pcscript.soundvol * pcscript.mastervol;
  GameObject noise = Instantiate(Sound3D, node.position, transform.rotation) as GameObject;
  noise.GetComponent<AudioSource>().clip = Sound;
  noise.GetComponent<AudioSource>().volume = volume;
  noise.GetComponent<AudioSource>().Play();
}

void StepSoundR()
{
  // Footsteps are quieter while patrolling (0.5) than while charging or attacking (0.8).
  if(anim.IsPlaying("Patrol"))
    MakeNoise(sounds[0], StepNodeR, 0.5f);
  else
    MakeNoise(sounds[0], StepNodeR, 0.8f);
}

void StepSoundL()
{
  if(anim.IsPlaying("Patrol"))
    MakeNoise(sounds[0], StepNodeL, 0.5f);
  else
    MakeNoise(sounds[0], StepNodeL, 0.8f);
}

void SpawnRing(bool isRight)
{
  if(isRight)
  {
    stepRingR = Instantiate (StepRingEffect, StepNodeR.position, Quaternion.identity) as GameObject;
    // Rotates the ring effect -90 degrees around x after spawning.
    stepRingR.transform.eulerAngles = new Vector3(-90, -180, 0);
  }
  else if(!isRight)
  {
    stepRingL = Instantiate (StepRingEffect, StepNodeL.position, Quaternion.identity) as GameObject;
    stepRingL.transform.eulerAngles = new Vector3(-90, -180, 0);
  }
}

public void FireWave()
{
    // Spawns the wave at waveSpawn. It is aimed at the player only when the boss faces within 20
    // degrees, then flattened so it travels level.
    GameObject projAttack = Instantiate(waveAttack, waveSpawn.position, waveSpawn.rotation) as GameObject;
    if(pcscript.GameDifficulty == 1)
    {
      projAttack.GetComponent<Projectile>().damage = EasyRange;
    }
    if(PCAngle < 20)
      projAttack.transform.LookAt(Player.position);
    projAttack.transform.eulerAngles = new Vector3(0, projAttack.transform.eulerAngles.y, 0);
}

void StopSwingmove()
{
  swingMoving = false;
}

/// <summary>
/// RunningSwing event at 0.46 s: ends the dash and opens the damage window.
/// </summary>
void StopMove()
{
  swingMoving = false;
  StartDamage();
}

public void Smash()
{
  // A normal slam damages the player with a minimum of 15. During RunningSwing it uses a minimum
  // of 25 and doesn't damage the player, so the area effect and ground break still happen.
  if(!anim.IsPlaying("RunningSwing")) //not fast swing
    Slam(100, 2.5f, 40, 15, slamNode.position, true);
  else
    Slam(100, 2.5f, 40, 25, slamNode.position, false);

  BreakGround();
  coverCheckTimer = 0;
}

void BreakGround()
{
  float radius = 4;

  Collider[] blocks = Physics.OverlapSphere(slamNode.position, radius, ColumnMask);
  int breakCount = 0;
  // Breaks at most two Breakable objects of BreakType 2 within 4 units of the slam node.
  for (int i = 0; i < blocks.Length; i++) 
  {
    if(blocks[i].GetComponent<Collider>().gameObject.GetComponent<Breakable>() != null)
    {
      Breakable newBreakable = blocks[i].GetComponent<Collider>().gameObject.GetComponent<Breakable>();

      if (newBreakable.BreakType == 2 && breakCount < 2) 
      {
        newBreakable.GetHit(50, 50, transform.forward);
        breakCount += 1;
      }
    }
  }
}

void Slam(float damage, float radius, float staggerForce, float minDamage, Vector3 slamPos, bool hitPlayer)
  {
    MakeNoise(sounds[1], slamNode, 0.5f);

      // Finds player colliders within the radius and spawns the ground ring at the slam node.
      Collider[] players = Physics.OverlapSphere(slamPos, radius, PlayerMask);
      GameObject posEffect = Instantiate (RingEffect, slamNode.position, Quaternion.identity) as GameObject;
      posEffect.transform.eulerAngles = new Vector3(-90, -180, 0);

      bool hitOne = false;

      for (int i = 0; i < players.Length; i++) 
      {
        Collider player = players[i].GetComponent<Collider>();
        if(player.transform.root.gameObject.GetComponent<PC1>() != null)
        {
          bool isDoubled = false;
          // A player can have several colliders in range. A collider is skipped if another
          // collider with the same root is closer to the boss, so each player is hit once, from
          // its nearest collider.
          for (int j = 0; j < players.Length; j++) 
          {
            if (j != i) 
            {
              Vector3 playerPoint = players[j].ClosestPointOnBounds(transform.position);
              Vector3 otherPoint = players[i].ClosestPointOnBounds(transform.position);
              
              if (players[j].transform.root.gameObject == player.transform.root.gameObject) 
              {
                float newAdjustDist = (transform.position - playerPoint).magnitude;

                float oldAdjustDist = (transform.position - otherPoint).magnitude;
                
                if (newAdjustDist < oldAdjustDist) 
                {
                  isDoubled = true;
                }          
              }
            }
          }
          
          if (isDoubled == false) 
          {
            Vector3 playerPoint = players[i].ClosestPointOnBounds(transform.position);
            float adjustedDist = (transform.position - playerPoint).magnitude;
            
            if (adjustedDist > radius) 
            {
              adjustedDist = radius;
            }
            
            // Damage falls off linearly with distance. With damage 100 and radius 2.5, a distance
            // of 1 gives 0.6, so 60. A distance of 2 gives 20. A distance of 2.4 gives 4, which is
            // raised to the minimum of 15. Damage is capped at 60 and the stagger value at 15.
            float adjustedDamage = 1 - (adjustedDist / radius);
            if (adjustedDamage > 1) 
            {
              adjustedDamage = 1;
            }

            float newDamage = damage * adjustedDamage;
            float newStagger = staggerForce * adjustedDamage;

            Transform newPointer = Instantiate(pointing, transform.position, Quaternion.identity) as Transform;
            newPointer.LookAt(playerPoint);
            
            if (newDamage > 60) 
            {
              newDamage = 60;
            }
              else if(newDamage < minDamage)
              {
                newDamage = minDamage;
              }
            else
            {
              newDamage = Mathf.Round(newDamage);
            }
            
            if (newStagger > 15) 
            {
              newStagger = 15;
            }
            if (player.transform.root.gameObject.GetComponent<PC1>() != null && hitPlayer)
            {
              player.transform.root.gameObject.GetComponent<PC1>().GetHit(Mathf.Round(newDamage), 2);
              hitOne = true;
            }
            
          }
        }
      }
    // If a normal slam hits nobody, it repeats once around the boss's own position with damage 80
    // and minimum 25. The repeat's minimum of 25 stops any further repeat.
    if(!hitOne && minDamage == 15)
    {
      Slam(80, 2.5f, 40, 25, transform.position, true);
    }
}
}
