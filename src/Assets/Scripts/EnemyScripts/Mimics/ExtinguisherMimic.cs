/*
 * A disguised enemy stays still until the player comes within 8 flat units and is seen moving or
 * jumping, or until it takes a hit. It then drops, turns toward the player, runs at it, and blows
 * up when close or blocked ahead. Update does detection and then the chase. StartFall and StopFall
 * set the falling flag and speed that Update reads while JumpDown plays. GetHit either explodes
 * the mimic or turns its body into a loose physics object. MakeNoise parents sound objects to the
 * mimic, and Explode detaches one flagged sound so it outlives it.
 */
using UnityEngine;

public class ExtinguisherMimic : MonoBehaviour
{
    Vector3 moveDirection = Vector3.zero;
    Vector3 moveDirection2 = Vector3.zero;
    Vector3 moveDirection3 = Vector3.zero;
    public LayerMask coverAndPlayerMask;
    public Transform CoverCheck;
    public bool isRevealed;
    private Transform Player;
    private Transform lowPlayer;
    private PC1 pcscript;
    private CharacterController controller;
    /// <summary>
    /// Starts at 20, above the 8-unit detection threshold, so nothing triggers if Player is never
    /// found.
    /// </summary>
    private float distance = 20;
    /// <summary>
    /// Countdown between line-of-sight casts; it is reset only when a cast hits something, so after
    /// a miss the cast repeats every frame.
    /// </summary>
    private float coverCheckTimer = 0.1f;
    private Enemy enscr;
    public Renderer limbsRender;
    private float speed = 5;
    private bool falling;
    /// <summary>
    /// The first footstep sounds after 0.25 s of running, later ones every 0.4 s.
    /// </summary>
    private float runningTimer = 0.25f;
    /// <summary>
    /// Seconds of running that must pass before the close-range laugh can play.
    /// </summary>
    private float TimeChasing = 3.5f;
    public float health = 50;
    public float maxHealth = 50f;
    public string EnemyName = "MIMIC";
    public float stamina = 50;
    public GameObject mimicExplosion;
    public MeshCollider bodyCol;
    public LayerMask ObstructionMask;
    public AudioClip RunSound;
    public AudioClip SpawnLaugh;
    public AudioClip OtherLaugh;
    private bool hasLaughedAgain = false;

    void Start()
    {
        Player = GameObject.Find("Player").transform;
        lowPlayer = Player.FindChild("LookNode2");
        pcscript = Player.GetComponent<PC1>();
        controller = gameObject.GetComponent<CharacterController>();
        enscr = gameObject.GetComponent<Enemy>();
    }

    void Update()
    {
        // Local axes are converted to world space every frame so movement follows the current
        // rotation; moveDirection3 is a downward push of 10 units per second.
        moveDirection = new Vector3(0, 0, 1);
        moveDirection = transform.TransformDirection(moveDirection);
        moveDirection2 = new Vector3(1, 0, 0);
        moveDirection2 = transform.TransformDirection(moveDirection2);
        moveDirection3 = new Vector3(0, -10, 0);
        moveDirection3 = transform.TransformDirection(moveDirection3);

        if (Player != null)
        {
            // Uses own x and z at the player's height, so height is ignored: mimic at (0,3,0) and
            // player at (3,0,4) gives spot (0,0,0) and distance 5.
            Vector3 TheFlatSpot = new Vector3(transform.position.x, Player.position.y, transform.position.z);
            distance = Vector3.Distance(TheFlatSpot, Player.position);
        }

        if (distance <= 8 && isRevealed == false)
        {
            coverCheckTimer -= 1 * Time.deltaTime;
            if (coverCheckTimer <= 0)
            {
                CoverCheck.LookAt(lowPlayer);
                float coverCheckRange = 15;
                RaycastHit hit;

                // A thin capsule is cast from CoverCheck toward the player's low node, range 15;
                // the first object hit decides whether cover blocks the view.
                if (Physics.CapsuleCast((CoverCheck.position + Vector3.up * 0.1f), ((CoverCheck.position) - Vector3.up * 0.1f), 0.1f, CoverCheck.forward, out hit, coverCheckRange, coverAndPlayerMask))
                {
                    // Reveal needs the hit root to be named Player, the player's speed field to
                    // equal exactly 5, and moving or jumping; a still player is not detected.
                    if (hit.transform.root.gameObject.name == "Player" && pcscript.speed == 5)
                    {
                        if (pcscript.moving || pcscript.jumping)
                        {
                            pcscript.Detections += 1;
                            isRevealed = true;
                            limbsRender.enabled = true;
                            GetComponent<Animation>().CrossFade("JumpDown", 0.1f);
                            // Speed 0 holds it in place until StartFall or the chase sets a new
                            // speed.
                            speed = 0;
                        }
                    }
                    coverCheckTimer = Random.Range(0.05f, 0.1f);
                }
            }
        }

        if (isRevealed == true)
        {
            // During JumpDown with falling set, speed 3 overrides the 1 set by StartFall.
            if (GetComponent<Animation>().IsPlaying("JumpDown") && falling == true)
            {
                speed = 3;
            }

            // The chase starts only once neither JumpDown nor Leap is playing.
            if (!GetComponent<Animation>().IsPlaying("JumpDown") && !GetComponent<Animation>().IsPlaying("Leap"))
            {
                if (TimeChasing > 0)
                {
                    TimeChasing -= 1 * Time.deltaTime;
                    if (TimeChasing < 0)
                    {
                        TimeChasing = 0;
                    }
                }
                // After 3.5 s of chasing, coming within 3 units plays one laugh whose sound object
                // is flagged to survive the explosion.
                if (distance < 3 && TimeChasing <= 0 && hasLaughedAgain == false)
                {
                    MakeNoise(transform.position, 0.6f, OtherLaugh, true);
                    hasLaughedAgain = true;
                }
                runningTimer -= 1 * Time.deltaTime;
                if (runningTimer <= 0)
                {
                    MakeNoise(transform.position, 0.4f, RunSound, false);
                    runningTimer = 0.4f;
                }

                GetComponent<Animation>().CrossFade("Run", 0.1f);
                 
                Quaternion rot = Quaternion.LookRotation(Player.position - transform.position);

                // Clearing x and z leaves only the y and w parts, a turn about the vertical axis,
                // so it faces the player without tilting; Slerp at rate 10 smooths the turn.
                rot.x = 0;
                rot.z = 0;

                transform.rotation = Quaternion.Slerp(transform.rotation, rot, 10 * Time.deltaTime);
                speed = 8;
            }
            if (GetComponent<Animation>().IsPlaying("Leap"))
            {
                speed = 8;
            }

            // While running it explodes within 2 flat units, or when a 2-unit capsule cast ahead
            // hits ObstructionMask.
            if (distance <= 2 && GetComponent<Animation>().IsPlaying("Run"))
            {
                Explode();
            }
            else if (GetComponent<Animation>().IsPlaying("Run"))
            {
                RaycastHit hit;
                if (Physics.CapsuleCast((CoverCheck.position + Vector3.up * 0.1f), ((CoverCheck.position) - Vector3.up * 0.1f), 0.1f, transform.forward, out hit, 2, ObstructionMask))
                {
                     
                    Explode();
                }
            }

            // Gravity is skipped only while JumpDown plays without falling, so the mimic hangs in
            // place until StartFall.
            if (falling == true || !GetComponent<Animation>().IsPlaying("JumpDown"))
            {
                controller.Move(moveDirection3 * Time.deltaTime);
            }
            controller.Move(moveDirection * speed * Time.deltaTime);
        }
    }

    public void GetHit(float damage, float staminaLoss, Vector3 point, Vector3 direction, float force)
    {
        // Hits after health reaches zero are ignored.
        if (health > 0)
        {
            health -= damage;
            stamina -= staminaLoss;
            if (health <= 0)
            {
                health = 0;

                // The player's current enemy is switched before this object is destroyed.
                if (enscr == pcscript.CurrentEnemy)
                {
                    pcscript.UpdateCurrentEnemy();
                }
                Explode();
            }
            // A hit reveals it from any range. When Explode ran above, Destroy is deferred to the
            // frame end, so this still executes.
            if(isRevealed == false)
            {
                isRevealed = true;
                limbsRender.enabled = true;
                GetComponent<Animation>().CrossFade("JumpDown", 0.1f);
                speed = 0;
            }

            // With stamina gone, the body mesh becomes a convex non-kinematic rigidbody on layer
            // 16. This object is reparented under it, the Enemy, controller and this script are
            // removed, and force is applied at the hit point.
            if (stamina <= 0)
            {
                limbsRender.enabled = false;
                bodyCol.convex = true;
                bodyCol.GetComponent<Rigidbody>().isKinematic = false;
                bodyCol.gameObject.layer = 16;
                bodyCol.transform.parent = null;
                gameObject.transform.parent = bodyCol.transform;
                Destroy(gameObject.GetComponent<Enemy>());
                Destroy(gameObject.GetComponent<CharacterController>());
                bodyCol.GetComponent<Rigidbody>().AddForceAtPosition(direction * force, point);
                GetComponent<Animation>().Play("Waiting");
                Destroy(gameObject.GetComponent<ExtinguisherMimic>());
            }
        }
    }

    public void Explode()
    {
        // Only the first child named UnparentSound is detached, so that laugh keeps playing after
        // Destroy.
        if (transform.FindChild("UnparentSound") != null)
        {
            transform.FindChild("UnparentSound").parent = null;
        }

        health = 0; //to account for the self- destruct
        if (enscr == pcscript.CurrentEnemy)
        {
            pcscript.UpdateCurrentEnemy();
        }

        GameObject boom = Instantiate(mimicExplosion, transform.position, transform.rotation) as GameObject;

        // Debris pieces are pushed outward with force 500 from CoverCheck within radius 4.
        Rigidbody[] theRigs = boom.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rig in theRigs)
        {
            rig.AddExplosionForce(500, CoverCheck.position, 4);
        }

        float radius = 4;
        // This is 3D distance to the low node, unlike the flat distance in Update; a player within
        // 4 units who is struck by the capsule cast takes GetHit(40, 2).
        float thedist = Vector3.Distance(transform.position, lowPlayer.position);

        if (thedist < radius)
        {
            CoverCheck.LookAt(lowPlayer);
            float coverCheckRange = 15;
            RaycastHit hit;

            if (Physics.CapsuleCast((CoverCheck.position + Vector3.up * 0.1f), ((CoverCheck.position) - Vector3.up * 0.1f), 0.1f, CoverCheck.forward, out hit, coverCheckRange, coverAndPlayerMask))
            {
                if (hit.transform.root.gameObject.name == "Player")
                {
                    pcscript.GetHit(40, 2);
                }
            }
        }
        Destroy(gameObject);
    }

    public void Laugh()
    {
        MakeNoise(transform.position, 0.6f, SpawnLaugh, false);
    }

    void MakeNoise(Vector3 spot, float vol, AudioClip theSound, bool unparent)
    {
        GameObject daSnd = Instantiate(pcscript.Sound3D, spot, transform.rotation) as GameObject;
        AudioSource daAud = daSnd.GetComponent<AudioSource>();
        daAud.clip = theSound;
        // Volume is scaled by the player's sound and master settings: 0.6 × 0.5 × 1 gives 0.3.
        daAud.volume = vol * pcscript.soundvol * pcscript.mastervol;
        daAud.Play();
        if(unparent == true)
        {
            daSnd.gameObject.name = "UnparentSound";
        }
        // Parenting ties the sound to the mimic's lifetime unless Explode detaches it first; the
        // Destroy component's timer is set to 5.
        daSnd.transform.parent = gameObject.transform;
        daSnd.GetComponent<Destroy>().timer = 5;
    }

    public void StartFall()
    {
        // Public entry points that set the falling flag and speed, which Update reads during
        // JumpDown.
        falling = true;
        speed = 1;
    }

    public void StopFall()
    {
        falling = false;
        speed = 0;
    }
}
