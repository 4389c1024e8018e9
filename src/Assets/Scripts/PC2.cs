/*
 * Drives a two-handed VR player rig: each frame Update reads both SteamVR controllers and runs
 * mirrored right and left paths for gun/shield toggling, shot-type selection, firing, laser
 * charging, heat and overheat timers, the heat HUD and haptic pulses. FirePistol does the work of
 * one shot: it sets haptics, adds heat, then either raycasts to push rigidbodies, damage enemies,
 * score head hits and press RootVRButtons, or spawns a projectile, and it checks SuicideCast for
 * self-hits. Timers set by FirePistol (delay, coolDelay, OverHeatDelay) are counted down in
 * Update, which uses them to gate the next shot and heat decay. The two hands share ButtonDelay,
 * shotAButton, Score and the sound helper MakeNoise, which scales clip volume by soundvol and
 * mastervol. A small playlist loop in PlaySong and a damage handler, GetHit, that swaps glass
 * overlays, round out the player state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class PC2 : MonoBehaviour
{
    /// <summary>
    /// When true, GetHit skips the whole damage branch, so health and the glass overlays stay as
    /// they are.
    /// </summary>
    public bool GodMode;

    /// <summary>
    /// Prefabs spawned by MakeNoise and the charge-start methods; the code reads an AudioSource and
    /// a Destroy component from each, so both prefabs need them.
    /// </summary>
    public GameObject Sound3D, Sound2D;

    /// <summary>
    /// Scratch reference to the latest spawned sound object, overwritten by every MakeNoise or
    /// charge-start call; only the charge starters keep a copy of it.
    /// </summary>
    GameObject newSound;

    /// <summary>
    /// Indexed here at 2, 3, 7, 8, 9 and 30, so the array must hold at least 31 entries or those
    /// calls throw.
    /// </summary>
    public AudioClip[] sounds;


    /* 
     Sounds:
     2: Shoot Blue 1
     3: Mode Select
     7: Laser Charge
     8: Shot Blue 3
     9: Shot Blue 2

    30: Deflect
    */

    public Transform aimNode;
    /// <summary>
    /// Layers the laser sight, the shot raycasts and ButtonFire can hit.
    /// </summary>
    public LayerMask GunMask;
    /// <summary>
    /// Layers for the short 10-unit ray in SuicideCast that detects a shot hitting the player's own
    /// body.
    /// </summary>
    public LayerMask SuicideMask;
    /// <summary>
    /// Prefab with a LineRenderer that BounceShot stretches from the hit point to a random far
    /// point.
    /// </summary>
    public GameObject Line;

    /// <summary>
    /// Origin and aim direction for shot rays, muzzle flashes, the charge effect and projectiles.
    /// </summary>
    public Transform MuzzleR;
    public Transform MuzzleL;
    
    /// <summary>
    /// Throwaway node BounceShot instantiates, rotates and moves only to get an end point, then
    /// destroys.
    /// </summary>
    public GameObject MoveHolder;
    /// <summary>
    /// Prefabs used by SpawnHitEffect: one optional ring plus any number of tilted off-shoot
    /// effects.
    /// </summary>
    public GameObject HitRing;
    public GameObject HitEffect;

    /// <summary>
    /// Seconds before that hand may fire again; FirePistol sets it per shot type and Update counts
    /// it down and clamps it at 0. While positive it also holds off heat decay.
    /// </summary>
    public float delayR, delayL;

    // Caching values so we can get the input through these

    public Animation GunAnimR, GunAnimL;

    public SteamVR_TrackedObject trackedObjR, trackedObjL;

    /// <summary>
    /// Each read looks the device up again through SteamVR_Controller.Input with the tracked
    /// object's current index, so nothing is cached between reads.
    /// </summary>
    public SteamVR_Controller.Device controllerR
    {
        get { return SteamVR_Controller.Input((int)trackedObjR.index); }
    }

    public SteamVR_Controller.Device controllerL
    {
        get { return SteamVR_Controller.Input((int)trackedObjL.index); }
    }

    /// <summary>
    /// Seconds of haptic feedback left; while positive Update sends one pulse per frame at the
    /// matching pulseStr strength.
    /// </summary>
    public float pulseDurR, pulseDurL;
    /// <summary>
    /// Reaching a hand within 0.3 units of this point toggles that hand between gun and shield.
    /// </summary>
    public Transform BehindTheBack;
    /// <summary>
    /// Re-arm flags: cleared when a hand enters the 0.3 zone, set again only after it leaves past
    /// 0.35, so one entry gives one toggle and the 0.3–0.35 band cannot flicker.
    /// </summary>
    bool HandRCanSwitch = true, HandLCanSwitch = true;
    public Transform HandR, HandL;
    /// <summary>
    /// True while the shield is shown and the gun hidden; it blocks firing, charging and the
    /// shot-type wheel for that hand.
    /// </summary>
    bool usingShieldR = false, usingShieldL = false;
    public GameObject ShieldR, ShieldL;
    public GameObject GunR, GunL;
    /// <summary>
    /// When true, the grip must already be held at the moment the hand enters the zone for the
    /// toggle to happen.
    /// </summary>
    public bool ShieldNeedsGrip;
    public Transform ShieldBounceR, ShieldBounceL;
    /// <summary>
    /// Raised by FirePistol on head hits against enemies that still had health.
    /// </summary>
    public int Score;
    public int Crits;
    /// <summary>
    /// Lockout in seconds shared by both hands; any button press through a shot sets it to 0.2 so
    /// one volley cannot press buttons twice in quick succession.
    /// </summary>
    public float ButtonDelay;
    /// <summary>
    /// Popup prefabs spawned by SpawnScorePopup; each must carry a ScorePopup component.
    /// </summary>
    public GameObject ScorePopup, CritPopup;

    /// <summary>
    /// Parent given to every spawned score popup.
    /// </summary>
    public GameObject DDOSCanvas;


    // this part here is the options values stuff.
    public float health = 3;
    /// <summary>
    /// MakeNoise and the charge sounds multiply their clip volume by soundvol and mastervol; with
    /// defaults, a 0.5 request plays at 0.5 × 0.7 × 1 = 0.35.
    /// </summary>
    public float musicvol = 0.6f, soundvol = 0.7f, ambientvol = 0.75f, mastervol = 1;
    float baseVol = 0.55f;
    public int mute = 1;

    /// <summary>
    /// Current shot type per hand, chosen on the touchpad wheel: left 1, up 2, right 3, down 4.
    /// Type 3 repeats while the trigger is held, type 4 charges for a second, and types 1 and 2
    /// fire once per press.
    /// </summary>
    public int shotTypeR = 1, shotTypeL = 1;

    /// <summary>
    /// Buttons read on each controller; the grip only matters when ShieldNeedsGrip is set.
    /// </summary>
    public Valve.VR.EVRButtonId GripR = Valve.VR.EVRButtonId.k_EButton_Grip;
    public Valve.VR.EVRButtonId triggerR = Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger;

    public Valve.VR.EVRButtonId GripL = Valve.VR.EVRButtonId.k_EButton_Grip;
    public Valve.VR.EVRButtonId triggerL = Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger;

    /// <summary>
    /// Haptic strength passed to TriggerHapticPulse each frame while pulseDur is positive.
    /// </summary>
    public ushort pulseStrR = 1000, pulseStrL = 1000;


    /// <summary>
    /// When false, SpawnScorePopup does nothing, though scores still change.
    /// </summary>
    public bool UsePopups = true;

    /// <summary>
    /// Parallel to SongDelays: after Songs[i] starts, SongDelays[i] seconds pass before PlaySong
    /// runs again, so both arrays must be the same length.
    /// </summary>
    public AudioClip[] Songs;

    public float[] SongDelays;

    /// <summary>
    /// Countdown to the next PlaySong call; it pauses while MusicOn is false.
    /// </summary>
    float songdelay;

    /// <summary>
    /// Set by AllowMusic; nothing else in this class reads or clears it.
    /// </summary>
    public bool MusicTime;

    public AudioSource MusicPlayer, AmbientPlayer;

    /// <summary>
    /// Grace period in seconds after load during which entering the back zone consumes the entry
    /// but toggles nothing.
    /// </summary>
    float justStarted = 3;

    /// <summary>
    /// MusicOn gates PlaySong and the song countdown; SoundOn gates every spawned sound effect.
    /// </summary>
    public bool MusicOn = true, SoundOn = true;

    /// <summary>
    /// Each sight runs from its pointer to its end transform; SetLaserEnds moves the end every
    /// frame.
    /// </summary>
    public Transform LaserEndR, LaserEndL, LaserPointerR, LaserPointerL;

    /// <summary>
    /// The max values are the sight lengths measured at Start and serve as the 1.0 reference for
    /// the laser material scale.
    /// </summary>
    private float laserDistR = 1000, laserDistL = 1000, maxLaserDistR = 1000, maxLaserDistL = 1000;

    /// <summary>
    /// Renderers whose material gets the length ratio from SetLaserMatR and SetLaserMatL.
    /// </summary>
    public Renderer LaserMatR, LaserMatL;

    /// <summary>
    /// Set when a shot presses a RootVRButton, so FirePistol skips its normal hit effect; reset at
    /// the end of every raycast shot that hit something.
    /// </summary>
    bool shotAButton = false;

    /// <summary>
    /// Muzzle flash and impact prefabs; the purple pair belongs to the projectile and type 4 paths.
    /// </summary>
    public GameObject MuzzleFlash, MuzzleFlashPurple, DDOSHitEffect, PurpleLaserHit;

    /// <summary>
    /// Damage overlays: Glass1 at exactly 2 health, Glass2 at 1 or less.
    /// </summary>
    public GameObject Glass1, Glass2;

    /// <summary>
    /// When false, shots that miss a button retry along the laser pointer through ButtonFire; when
    /// true, self-hits found by SuicideCast deal damage.
    /// </summary>
    public bool IsFighing;


    public Bloom bloomscr;

    /// <summary>
    /// Records each sight's authored length before any SetLaserEnds call, so later length ratios
    /// are taken against the scene layout.
    /// </summary>
    void Start()
    {
        maxLaserDistR = Vector3.Distance(LaserPointerR.position, LaserEndR.position);
        maxLaserDistL = Vector3.Distance(LaserPointerL.position, LaserEndL.position);
    }

    /// <summary>
    /// Heat per gun: each shot adds heat and reaching 100 starts an overheat; it decays by 30 per
    /// second once both coolDelay and delay are done, so 60 heat clears in 2 seconds.
    /// </summary>
    public float GunHeatR;
    private float GunHeatL;

    /// <summary>
    /// Seconds of overheat lockout left; while positive, trigger presses only play OverheatFire,
    /// and on expiry heat, cooling delay and fill reset to 0.
    /// </summary>
    private float OverHeatDelayR;
    private float OverHeatDelayL;

    /// <summary>
    /// Index of the song PlaySong last chose, used to avoid playing it twice in a row.
    /// </summary>
    int LastSongPlayed;

    /// <summary>
    /// Seconds after a shot before heat starts decaying; reset by every shot and counted down
    /// without clamping, which is harmless because only &lt;= 0 is tested.
    /// </summary>
    public float coolDelayR;
    private float coolDelayL;

    /// <summary>
    /// Projectile prefab spawned for shot type 3; its Projectile component receives the shot
    /// damage.
    /// </summary>
    public GameObject PlayerLaser;

    /// <summary>
    /// Trigger held state, kept from press-down and press-up edges so it persists between frames.
    /// </summary>
    bool HoldTriggerR, HoldTriggerL;

    float heatscaleR, heatscaleL;

    /// <summary>
    /// Charge progress, growing by 1 per second while charging; reaching 1 fires, so a full charge
    /// takes about one second.
    /// </summary>
    float BlastChargeR, BlastChargeL;

    /// <summary>
    /// Charge rumble level: starts at 200, rises 1400 per second and caps at 1000, then is stepped
    /// into a haptic strength.
    /// </summary>
    float ChargeRumbleR, ChargeRumbleL;

    bool isChargingR, isChargingL;

    /// <summary>
    /// Touchpad selector visuals; SetFrame picks the quadrant sprite for the chosen shot type.
    /// </summary>
    public SpriteAnimator WheelR, WheelL;

    public GameObject ChargeLaser;

    /// <summary>
    /// Charge effect instances parented to the muzzles; interrupting a charge destroys them.
    /// </summary>
    GameObject LaserR, LaserL;

    /// <summary>
    /// Charge sound objects kept so an interrupted charge can destroy them early.
    /// </summary>
    GameObject ChargeSoundR, ChargeSoundL;

    /// <summary>
    /// Heat bars: heat/100 for types 1–3, the displayed charge for type 4.
    /// </summary>
    public Image HeatFillR, HeatFillL;

    public Image OverHeatR, OverHeatL;

    /// <summary>
    /// Overheat overlay alpha: rises at 8 per second (full in 0.125 s) while overheated and falls
    /// at 2 per second (0.5 s) afterwards.
    /// </summary>
    float heatAlphaR, heatAlphaL;

    /// <summary>
    /// Backing alpha for the heat HUD: held at 1 while the HUD is needed, otherwise faded at 8 per
    /// second until the HUD is disabled.
    /// </summary>
    float backingAlphaR, backingAlphaL;

    public GameObject HeatHudR, HeatHudL;

    public Image BackingFillR, BackingFillL;

    /// <summary>
    /// Aiming sights, hidden while type 4 is selected and shown again when another type is picked.
    /// </summary>
    public GameObject LaserSightR, LaserSightL;

    /// <summary>
    /// Displayed charge: it jumps up to BlastCharge at once but falls at most 2 per second, so
    /// after a fire resets the charge the bar drains over about half a second.
    /// </summary>
    float blastfillR, blastfillL;

    public GameObject TipR, TipL;

    public Transform lowNode3;

    /// <summary>
    /// Filled by SuicideCast on a self-hit so FirePistol can put an impact there; valid only right
    /// after a true return.
    /// </summary>
    RaycastHit SuicideHit;

    /// <summary>
    /// Runs once per frame in a fixed order: shield toggles, timers and laser ends, music, overheat
    /// and heat decay, the HUD, fire delays, trigger state, charging, firing, idle animations,
    /// haptics, then the shot-type wheel. Delays are counted down before the fire checks, so a
    /// delay that ends this frame allows a shot this frame.
    /// </summary>
    void Update()
    {
        if (HandR != null)
        {
            // A hand that enters the zone is consumed even if nothing toggles. For example, at 0.2
            // units it toggles once, and it must go past 0.35 before the next entry can toggle
            // again.
            float DistFromHand = Vector3.Distance(HandR.position, BehindTheBack.position);
            if (DistFromHand <= 0.3f && HandRCanSwitch == true)
            {
                // During the grace period the entry still clears HandRCanSwitch below, so a hand
                // resting in the zone at load must leave and come back to toggle.
                if (justStarted <= 0)
                {
                    if (usingShieldR == false)
                    {
                        // If the grip is required but not held, the entry is still used up, so the
                        // player has to leave and re-enter while gripping.
                        if (ShieldNeedsGrip == false || controllerR.GetPress(GripR))
                        {
                            SwitchShieldR(true);
                        }
                    }
                    else if (usingShieldR == true)
                    {
                        if (ShieldNeedsGrip == false || controllerR.GetPress(GripR))
                        {
                            SwitchShieldR(false);
                        }
                    }


                }
                HandRCanSwitch = false;
            }
            else if (DistFromHand > 0.35f && HandRCanSwitch == false)
            {
                HandRCanSwitch = true;
            }
        }
        if (HandL != null)
        {
            // The left hand follows the same zone, hysteresis and grip rules as the right.
            float DistFromHand = Vector3.Distance(HandL.position, BehindTheBack.position);
            if (DistFromHand <= 0.3f && HandLCanSwitch == true)
            {
                if (justStarted <= 0)
                {
                    if (usingShieldL == false)
                    {
                        if (ShieldNeedsGrip == false || controllerL.GetPress(GripL))
                        {
                            SwitchShieldL(true);
                        }
                    }
                    else if (usingShieldL == true)
                    {
                        if (ShieldNeedsGrip == false || controllerL.GetPress(GripL))
                        {
                            SwitchShieldL(false);
                        }
                    }


                }
                HandLCanSwitch = false;
            }
            else if (DistFromHand > 0.35f && HandLCanSwitch == false)
            {
                HandLCanSwitch = true;
            }
        }
        if (justStarted > 0)
        {
            justStarted -= 1 * Time.deltaTime;
        }


        // These distances are recomputed again in SetLaserMatR and SetLaserMatL after SetLaserEnds
        // moves the ends.
        laserDistR = Vector3.Distance(LaserPointerR.position, LaserEndR.position);
        laserDistL = Vector3.Distance(LaserPointerL.position, LaserEndL.position);

        SetLaserEnds();


        // Clamped at 0 so ButtonDelay <= 0 tests pass as soon as the lockout ends.
        if (ButtonDelay > 0)
        {
            ButtonDelay -= 1 * Time.deltaTime;
            if (ButtonDelay < 0)
            {
                ButtonDelay = 0;
            }
        }

        if (MusicOn == true)
        {
            // The next song starts only when the countdown crosses 0. A songdelay of 0 schedules
            // nothing until PlaySong sets a new one.
            if (songdelay > 0)
            {
                songdelay -= 1 * Time.deltaTime;
                if (songdelay <= 0)
                {
                    PlaySong();
                }
            }
        }

        if(OverHeatDelayR > 0)
        {
            // While overheated, asks for a weak 300 rumble lasting the rest of the overheat;
            // StartPulseR accepts it only if no stronger pulse is still running.
            StartPulseR(OverHeatDelayR, 300);
        }

        if (OverHeatDelayL > 0)
        {
            StartPulseL(OverHeatDelayL, 300);
        }

        if(coolDelayR > 0)
        {
            coolDelayR -= 1 * Time.deltaTime;
        }


        if (coolDelayL > 0)
        {
            coolDelayL -= 1 * Time.deltaTime;
        }

        // Heat decays only after both the cool delay and the fire delay are done, so steady type 3
        // fire, which keeps resetting both, never cools between shots.
        if(GunHeatR > 0 && coolDelayR <= 0 && delayR <= 0)
        {
            GunHeatR -= 30 * Time.deltaTime;
            if(GunHeatR < 0)
            {
                GunHeatR = 0;
            }
        }


        if (GunHeatL > 0 && coolDelayL <= 0 && delayL <= 0)
        {
            GunHeatL -= 30 * Time.deltaTime;
            if (GunHeatL < 0)
            {
                GunHeatL = 0;
            }
        }

        // hacky -- :(
        if(OverHeatDelayR > 0)
        {
            // When the lockout expires this frame, heat, cooling delay and the bar reset to 0 at
            // once instead of decaying. The recovery animation and a short 1500 pulse happen only
            // if the gun is out.
            OverHeatDelayR -= 1 * Time.deltaTime;
            if(OverHeatDelayR <= 0)
            {
                GunHeatR = 0;
                coolDelayR = 0;
                HeatFillR.fillAmount = 0;
                if (usingShieldR == false)
                {
                    GunAnimR.CrossFade("StopOverheat", 0.1f);
                    pulseStrR = 1500;
                    pulseDurR = 0.1f;
                }
            }
        }

        if (OverHeatDelayL > 0)
        {
            OverHeatDelayL -= 1 * Time.deltaTime;
            if (OverHeatDelayL <= 0)
            {
                GunHeatL = 0;
                coolDelayL = 0;
                HeatFillL.fillAmount = 0;
                if (usingShieldL == false)
                {
                    GunAnimL.CrossFade("StopOverheat", 0.1f);
                    pulseStrL = 1500;
                    pulseDurL = 0.1f;
                }
            }
        }


        // The overheat overlay eases toward 1 or 0 and is clamped at both ends, then written to
        // the image each frame.
        if (OverHeatDelayL > 0)
        {
            if(heatAlphaL < 1)
            {
                heatAlphaL += 8 * Time.deltaTime;
            }
            if (heatAlphaL >= 1)
            {
                heatAlphaL = 1;
            }
            SetHeatAlpha("Left", heatAlphaL);
        }
        else if (OverHeatDelayL <= 0)
        {
            if (heatAlphaL > 0)
            {
                heatAlphaL -= 2 * Time.deltaTime;
            }
            if (heatAlphaL <= 0)
            {
                heatAlphaL = 0;
            }
            SetHeatAlpha("Left", heatAlphaL);
        }

        if (OverHeatDelayR > 0)
        {
            if (heatAlphaR < 1)
            {
                heatAlphaR += 8 * Time.deltaTime;
            }
            if (heatAlphaR >= 1)
            {
                heatAlphaR = 1;
            }
            SetHeatAlpha("Right", heatAlphaR);
        }
        else if (OverHeatDelayR <= 0)
        {
            if (heatAlphaR > 0)
            {
                heatAlphaR -= 2 * Time.deltaTime;
            }
            if (heatAlphaR <= 0)
            {
                heatAlphaR = 0;
            }
            SetHeatAlpha("Right", heatAlphaR);
        }






        // For types 1–3 the bar shows heat/100 clamped to 1; for example, 45 heat gives 0.45. It
        // is updated only while heat is positive and not overheated, so during an overheat it
        // stays full until the reset at expiry.
        if(shotTypeL != 4)
        {
            if (GunHeatL > 0 && OverHeatDelayL <= 0)
            {
                float fill = 0;
                if (GunHeatL > 100)
                {
                    fill = 1;
                }
                else if (GunHeatL <= 0)
                {
                    fill = 0;
                }
                else
                {
                    fill = (GunHeatL / 100);
                }
                HeatFillL.fillAmount = fill;
            }
            // Outside type 4 any leftover displayed charge drains at 2 per second.
            if (blastfillL > 0)
            {
                blastfillL -= 2 * Time.deltaTime;
                if (blastfillL < 0)
                {
                    blastfillL = 0;
                }
            }
        }
        else
        {
            // In type 4 the bar follows the displayed charge: it rises with BlastChargeL at once,
            // sinks toward it at 2 per second, and is clamped to 1.
            if(blastfillL < BlastChargeL)
            {
                blastfillL = BlastChargeL;
            }
            else if (blastfillL > BlastChargeL)
            {
                blastfillL -= 2 * Time.deltaTime;
                if(blastfillL < BlastChargeL)
                {
                    blastfillL = BlastChargeL;
                }
            }
            if(blastfillL > 1)
            {
                blastfillL = 1;
            }
            HeatFillL.fillAmount = blastfillL;
        }

        if (shotTypeR != 4)
        {
            if (GunHeatR > 0 && OverHeatDelayR <= 0)
            {
                float fill = 0;
                if (GunHeatR > 100)
                {
                    fill = 1;
                }
                else if (GunHeatR <= 0)
                {
                    fill = 0;
                }
                else
                {
                    fill = (GunHeatR / 100);
                }
                HeatFillR.fillAmount = fill;
            }
            if (blastfillR > 0)
            {
                blastfillR -= 2 * Time.deltaTime;
                if (blastfillR < 0)
                {
                    blastfillR = 0;
                }
            }
        }
        else
        {
            if (blastfillR < BlastChargeR)
            {
                blastfillR = BlastChargeR;
            }
            else if (blastfillR > BlastChargeR)
            {
                blastfillR -= 2 * Time.deltaTime;
                if (blastfillR < BlastChargeR)
                {
                    blastfillR = BlastChargeR;
                }
            }
            if (blastfillR > 1)
            {
                blastfillR = 1;
            }
            HeatFillR.fillAmount = blastfillR;
        }






        // The HUD stays shown at full backing while the gun is overheated, still has heat, is
        // still fading its overlay, or in type 4 still shows charge. Otherwise the backing fades
        // and the HUD is disabled once it reaches 0.
        if(OverHeatDelayL <= 0 && GunHeatL <= 0 && heatAlphaL <= 0)
        {
            if(shotTypeL != 4 || blastfillL <= 0)
            {
                if (HeatHudL.activeSelf == true)
                {
                    if(backingAlphaL > 0)
                    {
                        backingAlphaL -= 8 * Time.deltaTime;
                    }
                    SetBackingAlpha("Left", backingAlphaL);

                    if(backingAlphaL <= 0)
                    {
                        backingAlphaL = 0;
                        SetBackingAlpha("Left", backingAlphaL);
                        HeatHudL.SetActive(false);
                    }
                }
            }
            else
            {
                if(HeatHudL.activeSelf == false)
                {
                    HeatHudL.SetActive(true);
                }
                backingAlphaL = 1;
                SetBackingAlpha("Left", backingAlphaL);
            }
        }
        else
        {
            if (HeatHudL.activeSelf == false)
            {
                HeatHudL.SetActive(true);
            }
            backingAlphaL = 1;
            SetBackingAlpha("Left", backingAlphaL);
        }






        if (OverHeatDelayR <= 0 && GunHeatR <= 0 && heatAlphaR <= 0)
        {
            if(shotTypeR != 4 || blastfillR <= 0)
            {
                if (HeatHudR.activeSelf == true)
                {
                    if (backingAlphaR > 0)
                    {
                        backingAlphaR -= 8 * Time.deltaTime;
                    }
                    SetBackingAlpha("Right", backingAlphaR);
                    if (backingAlphaR <= 0)
                    {
                        backingAlphaR = 0;
                        SetBackingAlpha("Right", backingAlphaR);
                        HeatHudR.SetActive(false);
                    }
                }
            }
            else
            {
                if (HeatHudR.activeSelf == false)
                {
                    HeatHudR.SetActive(true);
                }
                backingAlphaR = 1;
                SetBackingAlpha("Right", backingAlphaR);
            }

        }
        else
        {
            if (HeatHudR.activeSelf == false)
            {
                HeatHudR.SetActive(true);
            }
            backingAlphaR = 1;
            SetBackingAlpha("Right", backingAlphaR);
        }




        // Fire delays are clamped at 0 so the <= 0 gates open exactly when they run out.
        if (delayR > 0)
        {
            delayR -= 1 * Time.deltaTime;
            if(delayR <= 0)
            {
                delayR = 0;
            }
        }
        if (delayL > 0)
        {
            delayL -= 1 * Time.deltaTime;
            if (delayL <= 0)
            {
                delayL = 0;
            }
        }



        // Held state comes only from edges, so a press or release that GetPressDown or GetPressUp
        // does not report leaves HoldTrigger unchanged.
        if (controllerR.GetPressDown(triggerR))
        {
            HoldTriggerR = true;
        }
        if (controllerR.GetPressUp(triggerR))
        {
            HoldTriggerR = false;
        }

        if (controllerL.GetPressDown(triggerL))
        {
            HoldTriggerL = true;
        }
        if (controllerL.GetPressUp(triggerL))
        {
            HoldTriggerL = false;
        }

        // A held trigger in type 4 starts a charge when the gun is not already charging, not
        // overheated, not shielded and not playing StopOverheat; releasing before full charge
        // throws the charge away.
        if(HoldTriggerL && shotTypeL == 4 && isChargingL == false && OverHeatDelayL <= 0 && usingShieldL == false && GunAnimL.IsPlaying("StopOverheat") == false)
        {
            StartLaserChargeL();
        }
        if(HoldTriggerL == false && shotTypeL == 4 && isChargingL == true)
        {
            InterruptLaserChargeL();
        }
        if (HoldTriggerR && shotTypeR == 4 && isChargingR == false && OverHeatDelayR <= 0 && usingShieldR == false && GunAnimR.IsPlaying("StopOverheat") == false)
        {
            StartLaserChargeR();
        }
        if (HoldTriggerR == false && shotTypeR == 4 && isChargingR == true)
        {
            InterruptLaserChargeR();
        }


        // Charge grows by 1 per second while rumble climbs from 200 by 1400 per second, reaching
        // its 1000 cap after about 0.57 s.
        if(isChargingL == true)
        {
            BlastChargeL += 1 * Time.deltaTime;
            if(ChargeRumbleL < 1000)
            {
                ChargeRumbleL += 1400 * Time.deltaTime;
                if(ChargeRumbleL > 1000)
                {
                    ChargeRumbleL = 1000;
                }
            }

            // The rumble is mapped to steps of 100: up to 400 gives 300, and 650 gives 600.
            ushort strChoice = 300;

            if (ChargeRumbleL > 400)
            {
                strChoice = 400;
            }
            if (ChargeRumbleL > 500)
            {
                strChoice = 500;
            }
            if (ChargeRumbleL > 600)
            {
                strChoice = 600;
            }
            if (ChargeRumbleL > 700)
            {
                strChoice = 700;
            }
            if (ChargeRumbleL > 800)
            {
                strChoice = 800;
            }
            if (ChargeRumbleL > 900)
            {
                strChoice = 900;
            }
            if (ChargeRumbleL > 1000)
            {
                strChoice = 1000;
            }

            // A 0.5 s pulse is requested every frame; StartPulseL replaces the current pulse when
            // the new one is stronger or the old one has ended.
            StartPulseL(0.5f, strChoice);


            // A full charge fires on its own without waiting for release; the type 4 shot then
            // adds 110 heat, which always starts a 1-second overheat.
            if (BlastChargeL >= 1)
            {
                isChargingL = false;
                BlastChargeL = 0;
                ChargeRumbleL = 0;
                GunAnimL.Play("FireLaser");
                FirePistol("Left");
            }
        }

        if (isChargingR == true)
        {
            BlastChargeR += 1 * Time.deltaTime;

            if (ChargeRumbleR < 1000)
            {
                ChargeRumbleR += 1400 * Time.deltaTime;
                if (ChargeRumbleR > 1000)
                {
                    ChargeRumbleR = 1000;
                }
            }


            ushort strChoice = 300;

            if (ChargeRumbleR > 400)
            {
                strChoice = 400;
            }
            if (ChargeRumbleR > 500)
            {
                strChoice = 500;
            }
            if (ChargeRumbleR > 600)
            {
                strChoice = 600;
            }
            if (ChargeRumbleR > 700)
            {
                strChoice = 700;
            }
            if (ChargeRumbleR > 800)
            {
                strChoice = 800;
            }
            if (ChargeRumbleR > 900)
            {
                strChoice = 900;
            }
            if (ChargeRumbleR > 1000)
            {
                strChoice = 1000;
            }
            StartPulseR(0.5f, strChoice);

            if (BlastChargeR >= 1)
            {
                isChargingR = false;
                BlastChargeR = 0;
                ChargeRumbleR = 0;
                GunAnimR.Play("FireLaser");
                FirePistol("Right");
            }
        }


        // Types 1–3 fire when the delay has run out: type 3 on every frame the trigger is held,
        // the others only on a new press. While overheated, a press plays OverheatFire unless the
        // overheat start or stop clip is running.
        if (shotTypeR != 4 && usingShieldR == false)
        {
            if (delayR <= 0)
            {
                if (controllerR.GetPressDown(triggerR) || (shotTypeR == 3 && HoldTriggerR == true))
                {
                    if (OverHeatDelayR <= 0)
                    {
                        if (GunAnimR.IsPlaying("StopOverheat") == false)
                        {
                            FirePistol("Right");
                        }
                    }
                    else
                    {
                        if (GunAnimR.IsPlaying("StartOverheat") == false && GunAnimR.IsPlaying("StopOverheat") == false)
                        {
                            GunAnimR.Stop();
                            GunAnimR.Play("OverheatFire");
                        }
                    }
                }
            }

        }



        if (shotTypeL != 4 && usingShieldL == false)
        {
            if (delayL <= 0)
            {
                if (controllerL.GetPressDown(triggerL) || (shotTypeL == 3 && HoldTriggerL == true))
                {
                    if (OverHeatDelayL <= 0)
                    {
                        if (GunAnimL.IsPlaying("StopOverheat") == false)
                        {
                            FirePistol("Left");
                        }
                    }
                    else
                    {
                        if (GunAnimL.IsPlaying("StartOverheat") == false && GunAnimL.IsPlaying("StopOverheat") == false )
                        {
                            GunAnimL.Stop();
                            GunAnimL.Play("OverheatFire");
                        }
                    }
                }
            }
        }


        // When no higher-priority clip is playing, the gun crossfades back to its idle pose, and
        // to the overheat idle pose while the lockout lasts.
        if (OverHeatDelayR <= 0)
        {
            if (usingShieldR == false && GunAnimR.IsPlaying("Fire") == false && GunAnimR.IsPlaying("StopOverheat") == false && GunAnimR.IsPlaying("FireLaser") == false && GunAnimR.IsPlaying("ChargeLaser") == false)
            {
                GunAnimR.CrossFade("Still", 0.2f);
            }
        }
        else
        {
            if (usingShieldR == false && GunAnimR.IsPlaying("Fire") == false && GunAnimR.IsPlaying("StartOverheat") == false && GunAnimR.IsPlaying("OverheatFire") == false && GunAnimR.IsPlaying("FireLaser") == false)
            {
                GunAnimR.CrossFade("OverheatStill", 0.2f);
            }
        }



        if (OverHeatDelayL <= 0)
        {
            if (usingShieldL == false && GunAnimL.IsPlaying("Fire") == false && GunAnimL.IsPlaying("StopOverheat") == false && GunAnimL.IsPlaying("FireLaser") == false && GunAnimL.IsPlaying("ChargeLaser") == false)
            {
                GunAnimL.CrossFade("Still", 0.2f);
            }
        }
        else
        {
            if (usingShieldL == false && GunAnimL.IsPlaying("Fire") == false && GunAnimL.IsPlaying("StartOverheat") == false && GunAnimL.IsPlaying("OverheatFire") == false && GunAnimL.IsPlaying("FireLaser") == false)
            {
                GunAnimL.CrossFade("OverheatStill", 0.2f);
            }
        }

        


        // While duration remains, one pulse is sent per frame at the stored strength and the
        // duration counts down in seconds.
        if (pulseDurR > 0)
        {
            SteamVR_Controller.Input((int)trackedObjR.index).TriggerHapticPulse(pulseStrR, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
            pulseDurR -= 1 * Time.deltaTime;
        }

        if (pulseDurL > 0)
        {
            SteamVR_Controller.Input((int)trackedObjL.index).TriggerHapticPulse(pulseStrL, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
            pulseDurL -= 1 * Time.deltaTime;
        }


        // Touchpad positions are read every frame but used only while the wheel is shown.
        Vector2 vecR = controllerR.GetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
        Vector2 vecL = controllerL.GetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);


        // The wheel is shown only while the touchpad is touched, the gun is out and no charge is
        // running; otherwise it is hidden.
        if (usingShieldR == false && isChargingR == false)
        {
            if (controllerR.GetTouch(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad))
            {
                WheelR.gameObject.SetActive(true);
            }
            else
            {
                WheelR.gameObject.SetActive(false);
            }

            // Quadrants: up when y > 0.1 and |x| < y, left when x < -0.1 and |y| < -x, right and
            // down likewise. The 0.1 dead zone and exact diagonals select nothing, keeping the
            // current type. For example, (0.05, 0.8) picks type 2. The click, sound and frame fire
            // only on a change.
            if (WheelR.gameObject.activeSelf == true)
            {
                float x = vecR.x;
                float y = vecR.y;
                if (y > 0.1f && x > -y && x < y)
                {
                    if (shotTypeR != 2)
                    {
                        WheelR.SetFrame(0, 0.5f);
                        PulseR(1500);
                        MakeNoise(MuzzleR.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeR = 2;

                    if (LaserSightR.activeSelf == false)
                    {
                        LaserSightR.SetActive(true);
                        SetLaserEnds();
                    }
                }
                else if (x < -0.1f && y > x && y < -x)
                {
                    if (shotTypeR != 1)
                    {
                        WheelR.SetFrame(0, 0);
                        PulseR(1500);
                        MakeNoise(MuzzleR.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeR = 1;

                    if (LaserSightR.activeSelf == false)
                    {
                        LaserSightR.SetActive(true);
                        SetLaserEnds();
                    }
                }
                else if (x > 0.1f && y > -x && y < x)
                {
                    if (shotTypeR != 3)
                    {
                        WheelR.SetFrame(0.5f, 0.5f);
                        PulseR(1500);
                        MakeNoise(MuzzleR.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeR = 3;

                    if (LaserSightR.activeSelf == false)
                    {
                        LaserSightR.SetActive(true);
                        SetLaserEnds();
                    }
                }
                else if (y < -0.1f && x > y && x < -y)
                {
                    // Type 4 hides the aiming sight; the other types show it again and snap its
                    // end right away.
                    if (shotTypeR != 4)
                    {
                        WheelR.SetFrame(0.5f, 0);
                        PulseR(1500);
                        MakeNoise(MuzzleR.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeR = 4;
                    LaserSightR.SetActive(false);
                }
            }
        }
        else
        {
            WheelR.gameObject.SetActive(false);
        }

        // The left wheel follows the same gating and quadrant rules as the right.
        if (usingShieldL == false && isChargingL == false)
        {
            if (controllerL.GetTouch(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad))
            {
                WheelL.gameObject.SetActive(true);
            }
            else
            {
                WheelL.gameObject.SetActive(false);
            }

            if (WheelL.gameObject.activeSelf == true)
            {
                float x = vecL.x;
                float y = vecL.y;
                if (y > 0.1f && x > -y && x < y)
                {
                    if (shotTypeL != 2)
                    {
                        WheelL.SetFrame(0, 0.5f);
                        PulseL(1500);
                        MakeNoise(MuzzleL.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeL = 2;

                    if (LaserSightL.activeSelf == false)
                    {
                        LaserSightL.SetActive(true);
                        SetLaserEnds();
                    }
                }
                else if (x < -0.1f && y > x && y < -x)
                {
                    if (shotTypeL != 1)
                    {
                        WheelL.SetFrame(0, 0);
                        PulseL(1500);
                        MakeNoise(MuzzleL.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeL = 1;

                    if (LaserSightL.activeSelf == false)
                    {
                        LaserSightL.SetActive(true);
                        SetLaserEnds();
                    }
                }
                else if (x > 0.1f && y > -x && y < x)
                {
                    if (shotTypeL != 3)
                    {
                        WheelL.SetFrame(0.5f, 0.5f);
                        PulseL(1500);
                        MakeNoise(MuzzleL.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeL = 3;

                    if (LaserSightL.activeSelf == false)
                    {
                        LaserSightL.SetActive(true);
                        SetLaserEnds();
                    }
                }
                else if (y < -0.1f && x > y && x < -y)
                {
                    if (shotTypeL != 4)
                    {
                        WheelL.SetFrame(0.5f, 0);
                        PulseL(1500);
                        MakeNoise(MuzzleL.transform.position, true, 0.5f, sounds[3], false);
                    }
                    shotTypeL = 4;
                    LaserSightL.SetActive(false);
                }
            }
        }
        else
        {
            WheelL.gameObject.SetActive(false);
        }



    }

    /// <summary>
    /// Subtracts damage unless GodMode is on, then swaps overlays: exactly 2 health shows Glass1,
    /// and 1 or less shows Glass2. From 3, damage 1 gives 2 and the first overlay, while damage 3
    /// gives 0 and the second.
    /// </summary>
    public void GetHit(float damage, int hitType)
    {
        if(GodMode == false)
        {
            health -= damage;
            if(health == 2)
            {
                Glass1.SetActive(true);
                Glass2.SetActive(false);

            }
            else if (health <= 1)
            {
                Glass1.SetActive(false);
                Glass2.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Rewrites only the alpha of the overheat overlay and keeps its RGB; any side string other
    /// than "Left" or "Right" does nothing.
    /// </summary>
    void SetHeatAlpha(string side, float num)
    {
        if (side == "Left")
        {
            OverHeatL.color = new Color(OverHeatL.color.r, OverHeatL.color.g, OverHeatL.color.b, num);
        }
        
        else if (side == "Right")
        {
            OverHeatR.color = new Color(OverHeatR.color.r, OverHeatR.color.g, OverHeatR.color.b, num);

        }
    }

    /// <summary>
    /// Same alpha-only rewrite for the HUD backing image.
    /// </summary>
    void SetBackingAlpha(string side, float num)
    {
        if(side == "Left")
        {
            BackingFillL.color = new Color(BackingFillL.color.r, BackingFillL.color.g, BackingFillL.color.b, num);
        }
        else if (side == "Right")
        {
            BackingFillR.color = new Color(BackingFillR.color.r, BackingFillR.color.g, BackingFillR.color.b, num);

        }
    }

    /// <summary>
    /// Turning the shield on hides the gun, plays a firm pulse, starts a "ShieldLoop" child's audio
    /// if one exists, and cancels any charge so its effect and sound are destroyed. Turning it off
    /// restores the gun with a shorter, weaker pulse.
    /// </summary>
    void SwitchShieldR(bool On)
    {
        if (On == true)
        {
            GunR.SetActive(false);
            ShieldR.SetActive(true);
            usingShieldR = true;
            pulseDurR = 0.15f;
            pulseStrR = 1000;

            if(ShieldR.transform.FindChild("ShieldLoop") != null)
            {
                ShieldR.transform.FindChild("ShieldLoop").GetComponent<AudioSource>().Play();
            }
            if (isChargingR == true)
            {
                InterruptLaserChargeR();
            }
        }
        else if (On == false)
        {
            GunR.SetActive(true);
            ShieldR.SetActive(false);
            usingShieldR = false;
            pulseDurR = 0.1f;
            pulseStrR = 500;
        }
    }


    /// <summary>
    /// Mirror of SwitchShieldR for the left hand, with the same pulses and charge cancel.
    /// </summary>
    void SwitchShieldL(bool On)
    {
        if (On == true)
        {
            GunL.SetActive(false);
            ShieldL.SetActive(true);
            usingShieldL = true;
            pulseDurL = 0.15f;
            pulseStrL = 1000;

            if (ShieldL.transform.FindChild("ShieldLoop") != null)
            {
                ShieldL.transform.FindChild("ShieldLoop").GetComponent<AudioSource>().Play();
            }

            if(isChargingL == true)
            {
                InterruptLaserChargeL();
            }
        }
        else if (On == false)
        {
            GunL.SetActive(true);
            ShieldL.SetActive(false);
            usingShieldL = false;
            pulseDurL = 0.1f;
            pulseStrL = 500;
        }
    }

    /// <summary>
    /// For each visible sight, casts up to 2500 units on GunMask and puts the end at the hit point.
    /// With no hit, the end goes to the pointer and is translated by forward × 2000. Either way the
    /// material scale is then refreshed.
    /// </summary>
    void SetLaserEnds()
    {
        if (LaserPointerR != null && LaserEndR != null && LaserSightR.activeSelf == true)
        {
            RaycastHit hit;
            if (Physics.Raycast(LaserPointerR.position, LaserPointerR.forward, out hit, 2500, GunMask))
            {
                LaserEndR.position = hit.point;
                SetLaserMatR();
            }
            else
            {
                LaserEndR.position = LaserPointerR.position;
                LaserEndR.Translate(LaserPointerR.forward * 2000);
                SetLaserMatR();
            }
        }
        if (LaserPointerL != null && LaserEndL != null && LaserSightL.activeSelf == true)
        {
            RaycastHit hit;
            if (Physics.Raycast(LaserPointerL.position, LaserPointerL.forward, out hit, 2500, GunMask))
            {
                LaserEndL.position = hit.point;
                SetLaserMatL();
            }
            else
            {
                LaserEndL.position = LaserPointerL.position;
                LaserEndL.Translate(LaserPointerL.forward * 2000);
                SetLaserMatL();
            }
        }
    }
    /// <summary>
    /// Scale is the current sight length over the length at Start; for example, an authored 10
    /// units hitting at 4 gives 0.4, which is written to the material's float property.
    /// </summary>
    void SetLaserMatR()
    {
        laserDistR = Vector3.Distance(LaserPointerR.position, LaserEndR.position);
        float scaler = 1;

        scaler = ((laserDistR/ maxLaserDistR));


        LaserMatR.material.SetFloat("_UCooridinateScalecorrection", scaler);
    }
    /// <summary>
    /// Left-hand counterpart of SetLaserMatR.
    /// </summary>
    void SetLaserMatL()
    {
        laserDistL = Vector3.Distance(LaserPointerL.position, LaserEndL.position);
        float scaler = 1;

        scaler = ((laserDistL / maxLaserDistL));

        LaserMatL.material.SetFloat("_UCooridinateScalecorrection", scaler);
    }

    /// <summary>
    /// Disabling the player also freezes the song countdown, because Update checks MusicOn.
    /// </summary>
    public void StopMusic()
    {
        MusicPlayer.enabled = false;
        MusicOn = false;
    }

    /// <summary>
    /// Re-enables music and starts a song at once rather than waiting for the countdown.
    /// </summary>
    public void AllowMusic()
    {
        MusicPlayer.enabled = true;
        MusicOn = true;
        PlaySong();
        MusicTime = true;
    }

    /// <summary>
    /// On the first run ever (the PlayerPrefs flag is 0) it plays the clip already on MusicPlayer,
    /// times it with SongDelays[0] and sets the flag. Later runs pick a random index below
    /// Songs.Length, rerolling up to 10 times to avoid the last song, so a one-song list replays
    /// it.
    /// </summary>
    public void PlaySong()
    {
        if (MusicOn == true)
        {
            if (PlayerPrefs.GetInt("HasPlayedBefore") == 0)
            {
                MusicPlayer.Play();
                songdelay = SongDelays[0];
                LastSongPlayed = 0;

                PlayerPrefs.SetInt("HasPlayedBefore", 1);
            }
            else
            {
                int songChosen = Random.Range(0, Songs.Length);
                for(int i = 0; songChosen == LastSongPlayed && i < 10; i++)
                {
                    songChosen = Random.Range(0, Songs.Length);
                }
                MusicPlayer.clip = Songs[songChosen];
                MusicPlayer.Play();
                songdelay = SongDelays[songChosen];
                LastSongPlayed = songChosen;
            }
        }
    }

    /// <summary>
    /// Takes the new pulse if it is stronger than the current strength or the current one has
    /// ended; for example, a running 2500 shot pulse is not replaced by the 300 overheat rumble.
    /// </summary>
    void StartPulseR(float dur, ushort str)
    {
        if(str > pulseStrR || pulseDurR <= 0)
        {
            pulseDurR = dur;
            pulseStrR = str;
        }
    }
    void StartPulseL(float dur, ushort str)
    {
        if (str > pulseStrL || pulseDurL <= 0)
        {
            pulseDurL = dur;
            pulseStrL = str;
        }
    }

    /// <summary>
    /// Sends a single one-frame pulse, used for the wheel selection click.
    /// </summary>
    void PulseR(ushort str)
    {
        SteamVR_Controller.Input((int)trackedObjR.index).TriggerHapticPulse(str, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);

    }
    void PulseL(ushort str)
    {
        SteamVR_Controller.Input((int)trackedObjL.index).TriggerHapticPulse(str, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);

    }

    /// <summary>
    /// Spawns the 3D or 2D sound prefab at spot and plays the clip at volume × soundvol ×
    /// mastervol. It extends the prefab's Destroy timer to clip length + 1 when the clip is longer,
    /// stores the raw volume in a new SoundEffectVolume, and tags the object. Nothing is spawned
    /// when SoundOn is false.
    /// </summary>
    public void MakeNoise(Vector3 spot, bool is3D, float volume, AudioClip theSound, bool isToilet)
    {
        if (SoundOn == true)
        {
            if (is3D == true)
            {
                newSound = Instantiate(Sound3D, spot, transform.rotation) as GameObject;

            }
            else if (is3D == false)
            {
                newSound = Instantiate(Sound2D, spot, transform.rotation) as GameObject;

            }
            newSound.GetComponent<AudioSource>().clip = theSound;
            newSound.GetComponent<AudioSource>().volume = (volume * soundvol * mastervol);
            newSound.GetComponent<AudioSource>().PlayOneShot(theSound);
            if (theSound.length > newSound.GetComponent<Destroy>().timer)
            {
                newSound.GetComponent<Destroy>().timer = theSound.length + 1;
            }
            newSound.AddComponent<SoundEffectVolume>();
            newSound.GetComponent<SoundEffectVolume>().vol = volume;
            newSound.gameObject.tag = "SoundEffect";
        }

    }

    /// <summary>
    /// Picks integer angles from 90 to 269 on two axes, rotates a temporary node from aimNode's
    /// rotation and moves it 20 units along its new forward. A line is then drawn from pos to that
    /// point; only the node is destroyed here.
    /// </summary>
    void BounceShot(Vector3 pos)
    {
        float upDown = Random.Range(90, 270);
        float sideToSide = Random.Range(90, 270);
        Vector3 crazy = new Vector3(upDown, sideToSide, 0);

        GameObject TempNode = Instantiate(MoveHolder, pos, aimNode.rotation) as GameObject;

        TempNode.transform.Rotate(crazy, Space.World);
        TempNode.transform.Translate(TempNode.transform.forward * 20, Space.World);


        GameObject newLine = Instantiate(Line, pos, aimNode.rotation) as GameObject;
        newLine.GetComponent<LineRenderer>().SetPosition(0, pos);
        newLine.GetComponent<LineRenderer>().SetPosition(1, TempNode.transform.position);


        Destroy(TempNode);
    }

    /// <summary>
    /// Optionally places a ring facing aimNode and nudged 0.2 units, then spawns offShoots impacts,
    /// each facing aimNode and tilted by random whole degrees from -30 to 29.
    /// </summary>
    void SpawnHitEffect(Vector3 hitPoint, Vector3 hitRot, int offShoots, bool ring)
    {

        if (ring == true)
        {
            GameObject NewRing = Instantiate(HitRing, hitPoint, Quaternion.identity) as GameObject;
            NewRing.transform.LookAt(aimNode);
            NewRing.transform.Translate(NewRing.transform.forward * 0.2f);
        }

        for (int i = 0; i < offShoots; i++)
        {
            GameObject bounce = Instantiate(HitEffect, hitPoint, Quaternion.identity) as GameObject;
            bounce.transform.LookAt(aimNode);
            int ranx = Random.Range(-30, 30);
            int rany = Random.Range(-30, 30);

            bounce.transform.Rotate(new Vector3(ranx, rany, 0));
        }
    }

    /// <summary>
    /// Types other than 4 spawn the standard impact scaled by 1–1.2, or 0.6–0.8 for type 1. Type 4
    /// spawns the purple impact scaled by 1–1.2. Both face the muzzle's rotation.
    /// </summary>
    void SpawnNewHitEffect(Vector3 pos, Transform muzzle, float shotType)
    {
        if(shotType != 4)
        {
            GameObject NewHit = Instantiate(DDOSHitEffect, pos, muzzle.rotation) as GameObject;
            float ranSize = Random.Range(1f, 1.2f);
            if(shotType == 1)
            {
                ranSize = Random.Range(0.6f, 0.8f);
            }
            NewHit.transform.localScale = new Vector3(NewHit.transform.localScale.x * ranSize, NewHit.transform.localScale.y * ranSize, NewHit.transform.localScale.z * ranSize);
        }
        else
        {
            GameObject NewHit = Instantiate(PurpleLaserHit, pos, muzzle.rotation) as GameObject;
            float ranSize = Random.Range(1f, 1.2f);
            if (shotType == 1)
            {
                ranSize = Random.Range(0.6f, 0.8f);
            }
            NewHit.transform.localScale = new Vector3(NewHit.transform.localScale.x * ranSize, NewHit.transform.localScale.y * ranSize, NewHit.transform.localScale.z * ranSize);
        }
    }

    /// <summary>
    /// Crits use the crit prefab with a "+" before the amount, and normal hits show the bare
    /// number. Every non-null text holder gets the value, and the popup is placed under DDOSCanvas.
    /// </summary>
    public void SpawnScorePopup(int amount, Transform pos, bool isCrit)
    {
        if(UsePopups == true)
        {
            if (isCrit == true)
            {
                GameObject newPopup = Instantiate(CritPopup, pos.position, pos.rotation) as GameObject;
                newPopup.name = "CritPopup";
                ScorePopup newscore = newPopup.GetComponent<ScorePopup>();
                for (int i = 0; i < newscore.ScoreHolders.Length; i++)
                {
                    if (newscore.ScoreHolders[i] != null)
                    {
                        newscore.ScoreHolders[i].text = ("+" + amount);
                    }

                }
                newPopup.transform.parent = DDOSCanvas.transform;
            }
            if (isCrit == false)
            {
                GameObject newPopup = Instantiate(ScorePopup, pos.position, pos.rotation) as GameObject;
                newPopup.name = "ScorePopup";
                ScorePopup newscore = newPopup.GetComponent<ScorePopup>();
                for (int i = 0; i < newscore.ScoreHolders.Length; i++)
                {
                    if (newscore.ScoreHolders[i] != null)
                    {
                        newscore.ScoreHolders[i].text = (string.Empty + amount);
                    }

                }
                newPopup.transform.parent = DDOSCanvas.transform;
            }
        }
    }

    /// <summary>
    /// A second chance to press a button: casts from the given laser pointer and, if a RootVRButton
    /// is hit outside the lockout, presses it, sets the 0.2 lockout, spawns an impact and sets
    /// shotAButton so FirePistol skips its own effect.
    /// </summary>
    void ButtonFire(Transform node, Transform muzzle, int shotType)
    {
        RaycastHit hit;
        if (Physics.Raycast(node.position, node.forward, out hit, 1000, GunMask))
        {
            if (hit.collider.gameObject.GetComponent<RootVRButton>() != null && ButtonDelay <= 0)
            {
                ButtonDelay = 0.2f;
                hit.collider.gameObject.GetComponent<RootVRButton>().MainFunction();
                SpawnNewHitEffect(hit.point, muzzle, shotType);
                shotAButton = true;
            }
        }
    }

    /// <summary>
    /// Starts a fresh charge with rumble at 200 and the charge clip, and parents a charge effect to
    /// the muzzle nudged 0.1 units back. It spawns a charge sound with a 5-second lifetime when
    /// sound is on, and shows the HUD at full backing.
    /// </summary>
    void StartLaserChargeL()
    {
        isChargingL = true;
        ChargeRumbleL = 200;
        BlastChargeL = 0;
        GunAnimL.Stop();
        GunAnimL.Play("ChargeLaser");
        GameObject Laser = Instantiate(ChargeLaser, MuzzleL.position, MuzzleL.rotation) as GameObject;
        Laser.transform.parent = MuzzleL;
        LaserL = Laser;
        Laser.transform.Translate(Laser.transform.forward * -0.1f, Space.World);

        if (SoundOn == true)
        {
            newSound = Instantiate(Sound3D, MuzzleL.position, transform.rotation) as GameObject;
            newSound.GetComponent<AudioSource>().clip = sounds[7];
            newSound.GetComponent<AudioSource>().volume = (1 * soundvol * mastervol);
            newSound.GetComponent<AudioSource>().PlayOneShot(sounds[7]);
            newSound.GetComponent<Destroy>().timer = 5;
            newSound.gameObject.tag = "SoundEffect";
            ChargeSoundL = newSound;
        }




        if (HeatHudL.activeSelf == false)
        {
            HeatHudL.SetActive(true);
        }
        backingAlphaL = 1;
        SetBackingAlpha("Left", backingAlphaL);
    }
    /// <summary>
    /// Right-hand mirror of StartLaserChargeL.
    /// </summary>
    void StartLaserChargeR()
    {
        isChargingR = true;
        ChargeRumbleR = 200;
        BlastChargeR = 0;
        GunAnimR.Stop();
        GunAnimR.Play("ChargeLaser");
        GameObject Laser = Instantiate(ChargeLaser, MuzzleR.position, MuzzleR.rotation) as GameObject;
        Laser.transform.parent = MuzzleR;
        LaserR = Laser;
        Laser.transform.Translate(Laser.transform.forward * -0.1f, Space.World);


        if (SoundOn == true)
        {
            newSound = Instantiate(Sound3D, MuzzleR.position, transform.rotation) as GameObject;
            newSound.GetComponent<AudioSource>().clip = sounds[7];
            newSound.GetComponent<AudioSource>().volume = (1 * soundvol * mastervol);
            newSound.GetComponent<AudioSource>().PlayOneShot(sounds[7]);
            newSound.GetComponent<Destroy>().timer = 5;
            newSound.gameObject.tag = "SoundEffect";
            ChargeSoundR = newSound;
        }


        if (HeatHudR.activeSelf == false)
        {
            HeatHudR.SetActive(true);
        }
        backingAlphaR = 1;
        SetBackingAlpha("Right", backingAlphaR);
    }

    /// <summary>
    /// Cancels a charge: clears progress and rumble, crossfades to idle, and destroys the charge
    /// effect and sound if they still exist.
    /// </summary>
    void InterruptLaserChargeL()
    {
        isChargingL = false;
        ChargeRumbleL = 0;
        BlastChargeL = 0;
        GunAnimL.CrossFade("Still", 0.3f);
        if (LaserL != null)
        {
            Destroy(LaserL);
        }
        if (ChargeSoundL != null)
        {
            Destroy(ChargeSoundL);
        }

    }

    void InterruptLaserChargeR()
    {
        isChargingR = false;
        ChargeRumbleR = 0;
        BlastChargeR = 0;
        GunAnimR.CrossFade("Still", 0.3f);
        if(LaserR != null)
        {
            Destroy(LaserR);
        }
        if (ChargeSoundR != null)
        {
            Destroy(ChargeSoundR);
        }

    }



    /// <summary>
    /// Casts 10 units from the muzzle on SuicideMask; a hit whose root carries PC2 counts as
    /// hitting the player. Damage is 1, or 3 for types 2 and 4, and is applied only while
    /// IsFighing, but the hit is stored and true returned either way.
    /// </summary>
    bool SuicideCast(Transform muzzle, int shotType)
    {
        RaycastHit hit;
        if (Physics.Raycast(muzzle.position, muzzle.forward, out hit, 10, SuicideMask))
        {
            if (hit.collider.transform.root.gameObject.GetComponent<PC2>() != null)
            {
                int suicidedmg = 1;
                if(shotType == 2 || shotType == 4)
                {
                    suicidedmg = 3;
                }

                if(IsFighing == true)
                {
                    GetHit(suicidedmg, shotType);
                }

                SuicideHit = hit;
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Fires one shot from the named side. Values start at defaults and are overwritten per shot
    /// type, then heat is applied. Types 1, 2 and 4 are hitscan, type 3 spawns a projectile, and
    /// afterwards the fire animation and the next-shot delay are set.
    /// </summary>
    void FirePistol(string side)
    {
        int shotType = 1;
        float damage = 10;
        float poise = 200;
        float headMulti = 2;
        float heatAmount = 5;
        float cooldDelay = 0.1f;
        float overHeatDelay = 3;
        Transform muzzle = MuzzleR;

        // Per-type haptics: heavier types get longer, stronger pulses, set directly so they
        // override any running pulse.
        if (side == "Left")
        {
            muzzle = MuzzleL;
            shotType = shotTypeL;

            if (shotType == 1)
            {
                pulseDurL = 0.15f;
                pulseStrL = 2500;
            }
            else if (shotType == 2)
            {
                pulseDurL = 0.3f;
                pulseStrL = 3800;
            }
            else if (shotType == 3)
            {
                pulseDurL = 0.18f;
                pulseStrL = 3000;
            }
            else if (shotType == 4)
            {
                pulseDurL = 0.3f;
                pulseStrL = 3800;
            }
        }

        else if (side == "Right")
        {
            muzzle = MuzzleR;
            shotType = shotTypeR;

            if (shotType == 1)
            {
                pulseDurR = 0.15f;
                pulseStrR = 2500;
            }
            else if (shotType == 2)
            {
                pulseDurR = 0.3f;
                pulseStrR = 3800;
            }
            else if (shotType == 3)
            {
                pulseDurR = 0.18f;
                pulseStrR = 3000;
            }
            else if (shotType == 4)
            {
                pulseDurR = 0.3f;
                pulseStrR = 3800;
            }
        }

        // Types 2 and 4 add 110 heat, so every such shot overheats: type 2 locks 0.4 s and type 4
        // locks 1 s. Types 1 and 3 add 5, so from cold the twentieth shot reaches 100 and locks
        // for 3 s.
        if (shotType == 1)
        {
            damage = 10;
            poise = 5;
            headMulti = 2;
            heatAmount = 5;
            cooldDelay = 0.2f;
        }
        else if (shotType == 2)
        {
            damage = 40;
            poise = 300;
            headMulti = 2.5f;
            heatAmount = 110;
            cooldDelay = 0.4f;
            overHeatDelay = 0.4f;
        }
        else if (shotType == 3)
        {
            damage = 10;
            poise = 100;
            headMulti = 2f;
            heatAmount = 5;
            cooldDelay = 0.25f;
        }
        else if (shotType == 4)
        {
            damage = 140;
            poise = 1000;
            headMulti = 2;
            heatAmount = 110;
            cooldDelay = 0.4f;
            overHeatDelay = 1;
        }

        // Each shot restarts the cooling delay. At 100 heat or more the overheat starts; type 4
        // skips the StartOverheat clip because FireLaser is already playing.
        if (side == "Right")
        {
            GunHeatR += heatAmount;
            coolDelayR = cooldDelay;

            if (GunHeatR >= 100)
            {
                OverHeatDelayR = overHeatDelay;
                if(shotType != 4)
                {
                    GunAnimR.Stop();
                    GunAnimR.Play("StartOverheat");
                }


                StartPulseR(OverHeatDelayR, 300);
            }
        }


        else if (side == "Left")
        {
            GunHeatL += heatAmount;
            coolDelayL = cooldDelay;

            if (GunHeatL >= 100)
            {
                OverHeatDelayL = overHeatDelay;


                if (shotType != 4)
                {
                    GunAnimL.Stop();
                    GunAnimL.Play("StartOverheat");
                }
                StartPulseL(OverHeatDelayL, 300);
            }
        }

        // Effects, sounds and damage in this branch happen only when the ray hits something within
        // 1000 units; a miss changes nothing beyond heat, haptics, animation and delay.
        if (shotType == 1 || shotType == 2 || shotType == 4)
        {
            RaycastHit hit;
            if (Physics.Raycast(muzzle.position, muzzle.forward, out hit, 1000, GunMask))
            {
                GameObject NewFlash = Instantiate(MuzzleFlash, muzzle.position, muzzle.rotation) as GameObject;
                float ranSize = Random.Range(0.8f, 1.2f);
                NewFlash.transform.localScale = new Vector3(NewFlash.transform.localScale.x * ranSize, NewFlash.transform.localScale.y * ranSize, NewFlash.transform.localScale.z * ranSize);
                NewFlash.transform.eulerAngles = new Vector3(muzzle.eulerAngles.x, muzzle.eulerAngles.y, Random.Range(1, 359));
                NewFlash.transform.parent = muzzle;

                //bounce off shield
                if (hit.collider.gameObject.tag == "Shield")
                {
                    MakeNoise(hit.point, true, 0.5f, sounds[30], false);
                }

                //sound 

                if (shotType == 1)
                {
                    //normal fire sound
                    MakeNoise(muzzle.position, false, 0.15f, sounds[2], false);

                }
                else if (shotType == 2)
                {
                    MakeNoise(muzzle.position, false, 0.3f, sounds[9], false);
                }

                // Impact force is 1200, or 4000 for the heavy types 2 and 4, applied at the hit
                // point.
                float forceStr = 1200;

                if(shotType == 2 || shotType == 4)
                {
                    forceStr = 4000;
                }

                if (hit.rigidbody != null)
                {
                    hit.rigidbody.AddForceAtPosition(muzzle.forward * forceStr, hit.point);
                }

                // Head hits count as crits and score only if the enemy still had health. Type 1
                // adds 20 and shows ScoreValue / 5 in integer division (50 shows 10); other types
                // add 100 and show the full value. Head damage is scaled, so type 2 deals 40 × 2.5
                // = 100.
                if (hit.transform.root.gameObject.GetComponent<Enemy>() != null)
                {
                    Enemy enemy = hit.transform.root.gameObject.GetComponent<Enemy>();

                    if (hit.collider.gameObject.tag == "Head")
                    {
                        if (enemy.health > 0)
                        {
                            Crits++;
                            if (shotType == 1)
                            {
                                Score += 20;
                                SpawnScorePopup(enemy.ScoreValue / 5, hit.transform.root, true);
                            }
                            else
                            {

                                Score += 100;
                                SpawnScorePopup(enemy.ScoreValue, hit.transform.root, true);
                            }
                        }
                        enemy.GetHit(damage * headMulti, 0, false, hit.collider, hit.point, muzzle.forward, poise, shotType);

                    }
                    else
                    {
                        enemy.GetHit(damage, 0, false, hit.collider, hit.point, muzzle.forward, poise, shotType);
                    }
                }

                // A direct hit on a button presses it. Otherwise, outside fights, ButtonFire
                // retries along the laser pointer ray, whose line can differ from the muzzle ray.
                if (hit.collider.gameObject.GetComponent<RootVRButton>() != null && ButtonDelay <= 0)
                {
                    ButtonDelay = 0.2f;
                    shotAButton = true;
                    hit.collider.gameObject.GetComponent<RootVRButton>().MainFunction();
                }
                else if (IsFighing == false)
                {
                    if (ButtonDelay <= 0)
                    {
                        if (side == "Right")
                        {
                            ButtonFire(LaserPointerR, muzzle, shotType);
                        }
                        else if (side == "Left")
                        {
                            ButtonFire(LaserPointerL, muzzle, shotType);
                        }
                    }
                }

                

                // The impact is skipped on "NoHitEffects" objects and when a button was pressed,
                // since ButtonFire already spawned one.
                if (hit.collider.gameObject.tag != "NoHitEffects" && shotAButton == false)
                {
                    SpawnNewHitEffect(hit.point, muzzle, shotType);
                }

                // A self-hit gets its own impact at the stored point in addition to the main one.
                if (SuicideCast(muzzle, shotType) == true)
                {
                    SpawnNewHitEffect(SuicideHit.point, muzzle, shotType);
                }

                shotAButton = false;

            }
        }
        else
        {

            // Type 3 path: plays its sound and, unless the muzzle is within 10 units of the
            // player's own body, spawns a projectile carrying the shot damage, moved 0.15 units
            // forward. A self-hit instead gets a purple impact and no projectile.
            MakeNoise(muzzle.position, false, 0.5f, sounds[8], false);
            //fire!
            if (SuicideCast(muzzle, shotType) == true)
            {
                SpawnNewHitEffect(SuicideHit.point, muzzle, 4);
            }
            else
            {

                //PlayerLaser
                GameObject newLaser = Instantiate(PlayerLaser, muzzle.position, muzzle.rotation) as GameObject;
                newLaser.GetComponent<Projectile>().damage = (damage);
                newLaser.GetComponent<Projectile>().friendlyDamage = (damage);
                newLaser.transform.Translate(newLaser.transform.forward * 0.15f, Space.World);
            }

            GameObject NewFlash = Instantiate(MuzzleFlashPurple, muzzle.position, muzzle.rotation) as GameObject;
            float ranSize = Random.Range(0.8f, 1.2f);
            NewFlash.transform.localScale = new Vector3(NewFlash.transform.localScale.x * ranSize, NewFlash.transform.localScale.y * ranSize, NewFlash.transform.localScale.z * ranSize);
            NewFlash.transform.eulerAngles = new Vector3(muzzle.eulerAngles.x, muzzle.eulerAngles.y, Random.Range(1, 359));
            NewFlash.transform.parent = muzzle;


        }



        // The fire clip plays only if this shot did not start an overheat, so StartOverheat is not
        // cut off.
        if (GunAnimR != null && side == "Right" && OverHeatDelayR <= 0)
        {
            GunAnimR.Stop();
            GunAnimR.Play("Fire");
        }
        if (GunAnimL != null && side == "Left" && OverHeatDelayL <= 0)
        {
            GunAnimL.Stop();
            GunAnimL.Play("Fire");
        }

        // Next-shot delays per type: 0.01 s for type 1, 0.1 s for type 3, and 0.4 s for types 2
        // and 4. Held type 3 fire therefore runs at about ten shots a second and overheats after
        // roughly two seconds.
        float delayToSet = 0.01f;
        if (shotType == 1)
        {
            delayToSet = 0.01f;
            if (side == "Right")
            {
                delayR = delayToSet;
            }
            else if (side == "Left")
            {
                delayL = delayToSet;
            }
        }

        if (shotType == 2)
        {
            delayToSet = 0.4f;
            if (side == "Right")
            {
                delayR = delayToSet;
            }
            else if (side == "Left")
            {
                delayL = delayToSet;
            }
        }

        if (shotType == 3)
        {
            delayToSet = 0.1f;
            if (side == "Right")
            {
                delayR = delayToSet;
            }
            else if (side == "Left")
            {
                delayL = delayToSet;
            }
        }

        if (shotType == 4)
        {
            delayToSet = 0.4f;
            if (side == "Right")
            {
                delayR = delayToSet;
            }
            else if (side == "Left")
            {
                delayL = delayToSet;
            }
        }
    }
}
