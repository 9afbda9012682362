/*
 * Aims and fires the player ship's three weapons (gatlings, rockets and a plasma special) along
 * the forward ray of this transform, in both a GearVR touchpad mode and a gaze-triggered mode.
 * Each frame Update picks which cursor to show, draws the laser sight, casts attack rays that lock
 * or fire at colliders on layer 8, and updates the enemy health bar. Shots run as coroutines that
 * share state flags (reloading, gatlingShooting, PlasmaShooting, isGatlingTargetLocked) to stop
 * the same weapon firing twice at once. A locked or hit target is moved to layer 16 so later rays
 * skip it, and it is put back on layer 8 when its shot ends or its mark is dropped. Ammo and scrap
 * costs come from GameController, and tutorial steps are advanced as the player switches, fires
 * and reloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Needs a LineRenderer on the same GameObject for the laser sight, plus GameController, MoveShip
/// and ParticleController present in the scene.
/// </summary>
public class AvoidShootController : MonoBehaviour {

    public Transform testTarget;
    private Transform _myTrans;
    public GameObject markPrefab;
	
	/// <summary>
	/// Layers the attack, sight and health-bar rays can hit; the code then tells targets apart by
	/// layer number (8 for a target that can be locked, 16 for one already locked, 13 for a heal
	/// trap).
	/// </summary>
	public LayerMask activeMask;
	public LayerMask screenMask;
    /// <summary>
    /// Copy of the inspector screenMask taken in Awake, so ChangeCursorOnUIOnly can restore it
    /// after setting screenMask to zero.
    /// </summary>
    private LayerMask _screenMask;
	public LayerMask UI_Mask;
    public LayerMask UI_miniGame_Mask;
    ParticleController shootEffContrl;
    public bool isCanShoot = true;
    /// <summary>
    /// Range of the attack, gatling and laser-sight rays; it is also where the sight and a gatling
    /// miss end when nothing is hit.
    /// </summary>
    public float activeDistance = 500f;
    /// <summary>
    /// Tuned in the inspector as speed relative to the ship: Start adds MoveShip.maxSpeed to it
    /// once.
    /// </summary>
    public float RocketSpeed;
    private int RocketDamage = 50;
    private int SpecialDamage = 1000;
    public float gatlingSpeed = 200f;
    /// <summary>
    /// Seconds between gatling rounds; each round fires three bullet pairs spaced by a third of
    /// this period.
    /// </summary>
    public float gatlingShootPeriod = 0.2f;
    /// <summary>
    /// Total plasma beam time: two thirds is spent extending the beam, the last third fading it
    /// out.
    /// </summary>
    public float plasmaTime = 2f;
    public GameObject aimObj1;
    public GameObject aimObj2;

    public GameObject aimUI_Obj1;
    public GameObject aimUI_Obj2;
    /// <summary>
    /// Set only by ActivateAim; every attack, gatling and health-bar path needs it true, so shots
    /// happen only while the screen cursor is shown.
    /// </summary>
    private bool isAimActive;
    public bool isCanReload;
    public LaserBuild magnet;
    /// <summary>
    /// True once PrepareToShooter runs. In shooter mode rockets cost scraps, weapons can be
    /// switched, and the heal-trap magnet is off.
    /// </summary>
    public bool isShooter;
    /// <summary>
    /// Keeps the gaze-mode gatling coroutine alive; CastAttackRayFrom sets it and GatlingShoot
    /// clears it when the ray leaves a layer-8 target.
    /// </summary>
    private bool isGatlingTargetLocked;

    public Transform[] GatlingPoints;
    public Transform[] RocketPoints;
    public Transform PlasmaPoint;

    public GunsRotation Gatlings;
    public GunsRotation Rockets;
    public GunsRotation Special;
    public GunType curGun = GunType.Rockets;
    /// <summary>
    /// Index of the rocket muzzle used next; StartShoot cycles it through RocketPoints.
    /// </summary>
    private int curNumPointRocket;
    public GameController gameControll;
    public ParticleSystem gatlingParticles;

    public GameObject EnemyEnergyBar;
    /// <summary>
    /// Enemy whose health the bar shows, with timeStamp recording the last time the ray was on it.
    /// </summary>
    private EnemyScript curEnemy;
    private float timeStamp;
    /// <summary>
    /// Static, so any script can stop all cursors from showing; when false, CheckAimFrom only turns
    /// the cursors off.
    /// </summary>
    public static bool CanShowAnyCursor;
    private LineRenderer laserSight;

    void Awake()
    {
        // The touchpad helper is created here, before Start subscribes HandleTouchHandler to its
        // event.
        OVRTouchpad.Create();
        CanShowAnyCursor = true;
        _myTrans = transform;
        gameControll = FindObjectOfType<GameController>();
        // Taken before any call to ChangeCursorOnUIOnly can zero screenMask.
        _screenMask = screenMask;
    }
    void OnEnable()
    {
    }
    void OnDisable()
    {
        Debug.Log("off touchpad");
        // Removes the handler that Start adds, so a disabled controller does not react to touches.
        OVRTouchpad.TouchHandler -= HandleTouchHandler;
    }

    private bool holdTouchPanel;
    void Start()
    {
        OVRTouchpad.TouchHandler += HandleTouchHandler;
        Debug.Log("On touchpud");
        // Adds the ship's top speed once so rockets still close on targets while the ship moves at
        // full speed.
        RocketSpeed += FindObjectOfType<MoveShip>().maxSpeed;
        shootEffContrl = ParticleController.GetInstance();
        ActivateAim(false);
        isShooter = false;
        curGun = GunType.Rockets;
        laserSight = gameObject.GetComponent<LineRenderer>();
        // The gatling muzzle flare is a copy of the ParticleController flare prefab, placed beside
        // gatlingParticles so it moves with the gun rig.
        GameObject gatlingFlareObj = Instantiate(shootEffContrl.flareShotPref, gatlingParticles.transform.position, gatlingParticles.transform.rotation) as GameObject;
        gatlingFlareObj.transform.SetParent(gatlingParticles.transform.parent);
        shotFlareGatlingParticle = gatlingFlareObj.GetComponent<ParticleSystem>();
        GameObject rocketFlareObj = Instantiate(shootEffContrl.flareRocketShotPref, Rockets.transform.position, Rockets.transform.rotation) as GameObject;
        // The rocket flare is parented to the Rockets rig; StartShoot emits it at the offset of
        // the muzzle being used.
        rocketFlareObj.transform.SetParent(Rockets.transform);
        rocketFlareObj.transform.eulerAngles = new Vector3(0f,180f,180f);
        shotFlareRocketParticle = rocketFlareObj.GetComponent<ParticleSystem>();
        // Each gun rig gets this controller's transform as its target.
        Gatlings.target = _myTrans;
        Rockets.target = _myTrans;
        Special.target = _myTrans;
        EnemyEnergyBar.SetActive(false);
        
        
        // The plasma loading sliders stay hidden until PlasmaAimLoad shows them during the spread
        // damage.
        for (int i = 0; i < plasmaLoadingObj.Length; i++)
        {
            plasmaLoadingObj[i].SetActive(false);
        }
    }

    private ParticleSystem shotFlareGatlingParticle;
    private ParticleSystem shotFlareRocketParticle;
    private GameObject mark_VR;
    private bool reloading;
    public bool PlasmaShooting;
    public GearVR_cursorCanvas gearVrCursorMenu;
    private bool onceReloadTip;
    /// <summary>
    /// Empty-ammo taps counted for the reload tip; it resets after the tip plays and whenever a
    /// gatling round is fired.
    /// </summary>
    private int tryShootingWithoutAmmo;
    private bool gatlingShooting;
    private bool switchingWeapon;
	
	/// <summary>
	/// Touchpad routing in GearVR mode: a tap fires the current weapon, a left swipe steps to the
	/// previous weapon and a right swipe to the next, up and down swipes reload gatlings, and a hold sets holdTouchPanel,
	/// which Update and the gatling loop read.
	/// </summary>
	void HandleTouchHandler(object sender, System.EventArgs args)
	{
		OVRTouchpad.TouchArgs touchArgs = (OVRTouchpad.TouchArgs)args;
		OVRTouchpad.TouchEvent touchEvent = touchArgs.TouchType;
		switch (touchEvent)
		{
		case OVRTouchpad.TouchEvent.SingleTap:
                if (GlobalPointManager.GearVR_Mode && isCanShoot)
                {
                    if (curGun == GunType.Gatlings && !gatlingShooting && !reloading)
                    {
                        // A tap with an empty holder counts as a miss; on the fifth such tap the
                        // count is above 4, so the reload tip plays and the count starts again.
                        if (gameControll.gatlingHolder <= 0)
                            tryShootingWithoutAmmo++;
                        if (tryShootingWithoutAmmo>4)
                        {
                            gameControll.PlayReloadTip_GearVR();
                            tryShootingWithoutAmmo = 0;
                        }
                        if (gameControll.gatlingHolder > 0)
                            StartCoroutine(GatlingShoot_GearVR());
                    }
                    // A rocket tap fires only at an existing GearVR mark, set earlier by
                    // CastAttackRayFrom; outside shooter mode rockets are free, so the scrap check
                    // is skipped.
                    if (curGun == GunType.Rockets && mark_VR != null)
                    {
                        if (gameControll.weapon_2_Cost <= gameControll.ScrapAmount || !isShooter)
                        {
                            gearVrCursorMenu.UpdateCursorMenu();
                            StartCoroutine(StartShoot(mark_VR.transform.parent));
                        }
                    }
                    if (curGun == GunType.Special && mark_VR != null && gameControll.weapon_3_Cost <= gameControll.ScrapAmount && !PlasmaShooting)
                    {
                        gearVrCursorMenu.UpdateCursorMenu();
                        // The target is taken from the EnemyScript above the mark, since on a boss
                        // the mark sits on a damage target, not on the root.
                        StartCoroutine(StartSpecialShoot(mark_VR.GetComponentInParent<EnemyScript>().transform));
                    }
                }
                break;

            case OVRTouchpad.TouchEvent.Left:
                if (GlobalPointManager.GearVR_Mode && isShooter)
                    StartCoroutine(SwitchWeapon_GearVR(-1));
                break;
            case OVRTouchpad.TouchEvent.Right:
                if (GlobalPointManager.GearVR_Mode && isShooter)
                    StartCoroutine(SwitchWeapon_GearVR(1));
                break;
		case OVRTouchpad.TouchEvent.Up:
                // Up and down swipes do the same thing: start a reload, which isCanReload can
                // block and the reloading flag stops from stacking.
                if (GlobalPointManager.GearVR_Mode && isShooter && curGun == GunType.Gatlings && !reloading && isCanReload )
                    StartCoroutine(ReloadGatlingHolder());
			break;    
		case OVRTouchpad.TouchEvent.Down:
                if (GlobalPointManager.GearVR_Mode && isShooter && curGun == GunType.Gatlings && !reloading && isCanReload )
                    StartCoroutine(ReloadGatlingHolder());
			break;
		case OVRTouchpad.TouchEvent.StartHold:
                holdTouchPanel = true;
			break;
		case OVRTouchpad.TouchEvent.StopHold:
                holdTouchPanel = false;
			break;
		}   
	}
    
    private IEnumerator ReloadGatlingHolder()
    {
        // In the tutorial's reload step this reload moves it on to switching to rockets and clears
        // the reload tip.
        if (CheckTutorSceneStep(TutorSceneStep.Reload))
        {
            GameController.tutorSceneCurStep = TutorSceneStep.SwitchRocket;
            gameControll.StartMoveAfterTutor();
            gameControll.PlayReloadTip_GearVR(false);
        }
            float timer = 0;
            reloading = true;
            SoundController.GetInstance().Play(SoundTypes.ReloadGutling);
            while (timer < gameControll.reloadGatlingTime)
            {
                // The holder refills in step with time. For example, with gatlingHolderMax 100 and
                // reloadGatlingTime 2 s, after 0.5 s it shows 25 rounds.
                gameControll.gatlingHolder = Mathf.FloorToInt(gameControll.gatlingHolderMax * (timer / gameControll.reloadGatlingTime));
                if (curGun == GunType.Gatlings)
                    gearVrCursorMenu.UpdateCursorMenu();
                yield return new WaitForEndOfFrame();
                timer += Time.deltaTime;
            }
            // Set to the full value after the loop, since the last pass of the loop stops just
            // short of the maximum.
            gameControll.gatlingHolder = gameControll.gatlingHolderMax;
            if (curGun == GunType.Gatlings)
                gearVrCursorMenu.UpdateCursorMenu();
            // Cleared last, so gatling fire and further reloads stay blocked until the holder is
            // full.
            reloading = false;
    }

    private IEnumerator SwitchWeapon_GearVR(int weaponNumDelta)
    {
        // Counts weapons that can be reached: index 0 always, plus one for each ready flag of
        // weapons 2 and 3.
        int maxWeaponType = 0;
        if (UIColliderController.weapon_2_Ready)
            maxWeaponType++;
        if (UIColliderController.weapon_3_Ready)
            maxWeaponType++;
        // The index wraps at both ends. With both extra weapons ready the top index is 2, so 2 + 1
        // goes to 0 and 0 - 1 goes to 2.
        int neededWeapon = (int)curGun + weaponNumDelta;
        if (neededWeapon < 0)
            neededWeapon = maxWeaponType;
        else if (neededWeapon > maxWeaponType)
            neededWeapon = 0;


        // Shooting is blocked for 1.5 s while the new gun is shown; Update hides the aim and laser
        // meanwhile unless the tutorial is running.
        isCanShoot = false;
        if (mark_VR != null)
        {
            // Any pending rocket or plasma lock is released, and its target returned to layer 8. A
            // boss's mark sits on its damage target, so the layer goes back on the boss's collider.
            mark_VR.transform.parent.GetComponentInParent<Collider>().gameObject.layer = 8;
            Destroy(mark_VR);
        }
        ActivateGun((GunType)neededWeapon); 
        yield return new WaitForSeconds(1.5f);
        isCanShoot = true;
    }
    private void Update()
    {  
        // Keyboard shortcuts: L cycles weapons and Space starts gatling fire, as a swipe and a tap
        // would.
        if (Input.GetKeyDown(KeyCode.L) && isShooter)
        {
            StartCoroutine(SwitchWeapon_GearVR(1));
        }
        if (Input.GetKeyDown(KeyCode.Space) && isShooter && !gatlingShooting && curGun == GunType.Gatlings)
        {
            StartCoroutine(GatlingShoot_GearVR());
        }

        // In the tutorial the aim cursor and laser keep updating even while shooting is blocked.
        if (isCanShoot || gameControll.moveController.settings.tutorScene)
        {
            CheckAimFrom(_myTrans.position);
            CastLaserSight(_myTrans.position);
        }
		
        if (isCanShoot)
        {
            if(GlobalPointManager.GearVR_Mode)
		    {
                switch (curGun)
                {
                    case GunType.Rockets:
                        CastAttackRayFrom(_myTrans.position);
                        break;
                    case GunType.Gatlings:
                        // GearVR gatlings fire while the touchpad is held; the coroutine keeps
                        // checking holdTouchPanel and stops on its own when the hold ends.
                        if (!gatlingShooting && holdTouchPanel)
                            StartCoroutine(GatlingShoot_GearVR());
                        break;
                    case GunType.Special:
                        CastAttackRayFrom(_myTrans.position);
                       break;
                    default:
                        break;
                }
            }
            else
            {
                // Outside GearVR three parallel rays, 0.02 units to each side of centre, widen the
                // gaze lock; the layer change on a hit keeps a target from being locked twice in
                // one frame.
                CastAttackRayFrom(_myTrans.position);
                CastAttackRayFrom(_myTrans.position + _myTrans.right * 0.02f);
                CastAttackRayFrom(_myTrans.position - _myTrans.right * 0.02f);
            }
            // Runs only while shooting is allowed, so a weapon switch or pause freezes the bar
            // where it was.
            ShowEnemyEnergy(_myTrans.position);
            
        }
        else
        if(!gameControll.moveController.settings.tutorScene)
        {
                ActivateAim(false);
                laserSight.enabled  = false;

        }
    }

    
    void CastLaserSight(Vector3 pos)
    {
        RaycastHit hit;
        Ray ray = new Ray(pos, _myTrans.forward);

        // Vertices 0 and 2 sit 3 units to each side of the ship and 2 below, so the line runs from
        // both sides to vertex 1, the aim point.
        laserSight.SetPosition(0, _myTrans.position - new Vector3(3, 2, 0));
        laserSight.SetPosition(2, _myTrans.position - new Vector3(-3, 2, 0));
        if (!MoveShip.StopAllMovement && isAimActive)
        {
            laserSight.enabled = true;
            // With a rocket lock in GearVR the sight points at the mark, not where the ray lands.
            if (curGun == GunType.Rockets && mark_VR != null)
            {
                laserSight.SetPosition(1, mark_VR.transform.position);
            }
            else
                if (Physics.Raycast(ray, out hit, activeDistance, activeMask) && hit.collider.gameObject.layer == 16)
                {
                    laserSight.SetPosition(1, hit.point);
                }
                else
                {
                    laserSight.SetPosition(1, ray.GetPoint(activeDistance));
                }
        }
        else
        {
            laserSight.enabled = false;
            // When hidden, the aim vertex is pulled below the ship as well.
            laserSight.SetPosition(1, _myTrans.position - new Vector3(0, 5, 0));
        }
    }
    
    
    void CastAttackRayFrom(Vector3 pos)
    {
        RaycastHit hit;
        Ray ray = new Ray(pos, _myTrans.forward);
        if (!MoveShip.StopAllMovement)
        {
            // In GearVR gatling mode the block is entered even on a miss, but the gatling case
            // itself still needs a collider, so it does nothing then.
            if (Physics.Raycast(ray, out hit, activeDistance, activeMask) || (curGun == GunType.Gatlings && GlobalPointManager.GearVR_Mode))
            {
                if (isAimActive)
                {
                    switch (curGun)
                    {
                        case GunType.Rockets:
                            if (hit.collider != null && hit.collider.gameObject.layer == 8)
                            {
                                if (GlobalPointManager.GearVR_Mode)
                                {
                                    // GearVR only marks the target; the shot waits for a tap.
                                    // Moving the collider to layer 16 keeps the next frames from
                                    // marking it again.
                                    MarkTarget_GearVR(hit.collider.transform);
                                    hit.collider.gameObject.layer = 16;
                                }
                                else
                                {
                                    // Gaze mode fires as soon as the target is marked; StartShoot
                                    // puts the layer back to 8 when the rocket lands.
                                    MarkTarget(hit.collider.transform);
                                    StartCoroutine(StartShoot(hit.collider.transform));
                                    hit.collider.gameObject.layer = 16;
                                }
                            }
                            break;
                        case GunType.Gatlings:
                            if (hit.collider != null && hit.collider.gameObject.layer == 8 && !isGatlingTargetLocked)
                            {
                                isGatlingTargetLocked = true;
                                // Starts one gatling loop; isGatlingTargetLocked stays true while
                                // the loop runs, so rays in the next frames do not start another.
                                StartCoroutine(GatlingShoot());
                            }
                            break;
                        case GunType.Special:
                            if (hit.collider != null && hit.collider.gameObject.layer == 8 && !PlasmaShooting)
                            {
                                Transform target_ = hit.collider.transform;
                                if (hit.collider.CompareTag("Boss"))
                                    target_ = hit.collider.transform.GetComponent<CatchUpScript>().getDamageTarget();
                                if (GlobalPointManager.GearVR_Mode && isShooter)
                                {
                                    MarkTarget_GearVR(target_);
                                    hit.collider.gameObject.layer = 16;
                                }
                                else
                                {
                                    MarkTarget(target_);
                                    StartCoroutine(StartSpecialShoot(hit.collider.transform));
                                    hit.collider.gameObject.layer = 16;
                                }
                            }
                            break;
                    }
                    // Outside shooter mode, looking at a layer-13 collider pulls it in with the
                    // magnet, switches its HealScript on and scores 100 once, since the layer
                    // change stops a repeat.
                    if (!isShooter)
                    {
                        if (hit.collider != null && hit.collider.gameObject.layer == 13)
                        {
                            magnet.Activate(hit.collider.transform);
                            hit.collider.gameObject.GetComponent<HealScript>().isActive = true;
                            hit.collider.gameObject.layer = 16;
                            ScoreManager.GetInstance().AddScore(ScoreType.Traps,100);
                        }
                    }
                }
            }
        }
    }

    private void CheckAimFrom(Vector3 pos)
    {
        RaycastHit hit;
        Ray ray = new Ray(pos, _myTrans.forward);
        // All three cursors go off first, so at most one of them is on after the checks below.
        ActivateAim(false);
        ActivateUI(false);
        ActivateMiniGameUI(false);
        if (CanShowAnyCursor)
        {
            // Order sets priority: a mini-game UI hit wins, then the screen (not during a
            // mini-game or while movement is stopped), then UI, which also shows whenever movement
            // is stopped.
            if (Physics.Raycast(ray, out hit, 1000f, UI_miniGame_Mask))
            {
                ActivateMiniGameUI(true);
            }
            else if (Physics.Raycast(ray, out hit, 1000f, screenMask) && !GameController.miniGamePlayNow && !MoveShip.StopAllMovement)
            {
                ActivateAim(true);
            }
            else if (Physics.Raycast(ray, out hit, 1000f, UI_Mask) || MoveShip.StopAllMovement)
            {
                ActivateUI(true);
            }
        }
    }
    
    
    private void ActivateAim(bool activate)
    {
        isAimActive = activate;
        // aimObj1 may be left unset, while aimObj2 is always switched.
        if (aimObj1 != null)
        {
            aimObj1.SetActive(activate);
        }
        aimObj2.SetActive(activate);
    }
    private void ActivateUI(bool activate)
    {
        aimUI_Obj1.SetActive(activate);
    }
    private void ActivateMiniGameUI(bool activate)
    {
        aimUI_Obj2.SetActive(activate);
    }
    
    
    IEnumerator StartShoot(Transform Target)
    {
        if (isShooter)
        {
            // In the tutorial's rocket step the first rocket moves it on to switching to plasma.
            if (CheckTutorSceneStep(TutorSceneStep.ShotRocket))
            {
                GameController.tutorSceneCurStep = TutorSceneStep.SwitchPlasma;
                gameControll.StartMoveAfterTutor();
                gameControll.PlayCollectTip(false);
            }
            ScoreManager.GetInstance().AddScrapsChange("Rocket");
            // In shooter mode each rocket costs weapon_2_Cost scraps; if what is left can't pay
            // for another, the ship falls back to gatlings.
            gameControll.RemoveScrapsWithEffect(gameControll.weapon_2_Cost);
            if (gameControll.weapon_2_Cost > gameControll.ScrapAmount)
            {
                ActivateGun(GunType.Gatlings);
                UIColliderController._shootUI.On_Weapon_1_UI();
            }
        }
        if (GlobalPointManager.GearVR_Mode && isShooter)
        {
            // The GearVR mark is dropped as the rocket launches, so a new lock can be made during
            // its flight.
            Destroy(mark_VR.gameObject);
            mark_VR = null;
        }
        // Gaze mode waits half a second after the lock before firing.
        if (!GlobalPointManager.GearVR_Mode)
            yield return new WaitForSeconds(.5f);
        Vector3 startPos;
        if (isShooter)
        {
            SoundController.GetInstance().Play(SoundTypes.RocketShoot_ShooterMode);
            startPos = RocketPoints[curNumPointRocket].position;
            shootEffContrl.AddParticleEffect(startPos - Rockets.transform.position, shotFlareRocketParticle, 1, 10f, 0.3f, Color.white);
            curNumPointRocket++;
            // Muzzles are used in turn: with four RocketPoints the order is 0, 1, 2, 3, 0.
            curNumPointRocket = curNumPointRocket % RocketPoints.Length;
        }
        else
        {
            startPos = _myTrans.position - new Vector3(0, 5, 0);
            SoundController.GetInstance().Play(SoundTypes.PlayerShooting);
        }
        if (Target!=null)
        {
            // Flight time is distance over speed, for example 300 units at 150 units per second
            // gives 2 s, which also sets the particle lifetime.
            float lifeTime = Vector3.Distance(startPos, Target.position) / RocketSpeed;
            GameObject rocket;
            if (isShooter)
                rocket = Instantiate(shootEffContrl.RocketPlayerShooterExample, startPos, Quaternion.identity) as GameObject;
            else
                rocket = Instantiate(shootEffContrl.RocketPlayerExample, startPos, Quaternion.identity) as GameObject;
            rocket.GetComponent<ParticleSystem>().startLifetime = lifeTime;
            rocket.GetComponent<ParticleSystem>().Emit(1);
            Vector3 targetPos = Vector3.zero;
            float timer = 0;
            while (timer < lifeTime)
            {
                if (Target != null)
                    targetPos = Target.position;
                rocket.transform.position = Vector3.Lerp(startPos, targetPos, timer / lifeTime);
                yield return new WaitForEndOfFrame();
                timer += Time.deltaTime;
            }
            Destroy(rocket, 1.5f);
            if (Target != null)
            {
                if (!GlobalPointManager.GearVR_Mode)
                    Destroy(Target.FindChild("Mark(Clone)").gameObject);
                if (Target.GetComponent<EnemyScript>() != null)
                    if (Target.GetComponent<EnemyScript>().GetDamage(RocketDamage))
                        gameControll.AddPrize(Target.GetComponent<EnemyScript>().enemyType);
                // Returned to layer 8 so the target can be locked again.
                Target.gameObject.layer = 8; 
            }
        }
	}

    IEnumerator GatlingShoot()
    {
        int i = 0;
        float lifeTime = 0.3f;
        // In the tutorial's gatling step the first burst moves it on to switching to rockets.
        if (CheckTutorSceneStep(TutorSceneStep.GatlingShot))
        {
            GameController.tutorSceneCurStep = TutorSceneStep.SwitchRocket;
            gameControll.StartMoveAfterTutor();
            gameControll.PlayCollectTip(false);
        }
        while (isGatlingTargetLocked)
        {
            Ray ray = new Ray(_myTrans.position, _myTrans.forward);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, activeDistance, activeMask) && isAimActive)
            {
                if (hit.collider != null && hit.collider.gameObject.layer == 8)
                {
                    isGatlingTargetLocked = true;
                    SoundController.GetInstance().Play(SoundTypes.GatlingShooting);
                    Gatlings.GetComponent<GunAnimatorControll>().StartShoot();
                    // Speed is chosen so bullets reach the hit point in lifeTime: a hit 60 units
                    // away at 0.3 s gives 200 units per second.
                    float gatSpeed = Vector3.Distance(_myTrans.position, hit.point) / lifeTime;
                    StartCoroutine(MultyGatling(hit.point, gatSpeed, lifeTime, hit.collider.transform));
                    // Each round does one call to GetDamage with no amount and gives the prize
                    // when that call reports a kill.
                    if (hit.collider.GetComponent<EnemyScript>() != null)
                        if (hit.collider.GetComponent<EnemyScript>().GetDamage())
                            gameControll.AddPrize(hit.collider.GetComponent<EnemyScript>().enemyType);
                    i++;
                    i %= GatlingPoints.Length;
                    yield return new WaitForSeconds(gatlingShootPeriod);
                }
                else
                {
                    // Any frame where the ray misses layer 8 or the aim is hidden ends the loop,
                    // which then stops the gun animation.
                    isGatlingTargetLocked = false;
                }
            }
            else
            {
                isGatlingTargetLocked = false;
            }
        }
        Gatlings.GetComponent<GunAnimatorControll>().StopShoot();
    }
    IEnumerator GatlingShoot_GearVR()
    {
        float lifeTime = 0.3f;

        gatlingShooting = true;
        // The GearVR tutorial goes from the gatling step to the reload step, unlike the gaze loop,
        // which goes straight to rockets.
        if (CheckTutorSceneStep(TutorSceneStep.GatlingShot))
        {
            GameController.tutorSceneCurStep = TutorSceneStep.Reload;
            gameControll.StartMoveAfterTutor();
            gameControll.PlayCollectTip(false);
        }
        // The loop runs one round per gatlingShootPeriod and stops as soon as the hold ends, the
        // holder is empty, a reload starts or the aim is hidden.
        while (holdTouchPanel && gameControll.gatlingHolder > 0 && !reloading && isAimActive)
        {
            tryShootingWithoutAmmo = 0;
            Ray ray = new Ray(_myTrans.position, _myTrans.forward);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, activeDistance, activeMask))
            {
                Debug.Log("fuuu1 " + hit.collider.gameObject.name);
                SoundController.GetInstance().Play(SoundTypes.GatlingShooting);
                Gatlings.GetComponent<GunAnimatorControll>().StartShoot();
                float gatSpeed = Vector3.Distance(_myTrans.position, hit.point) / lifeTime;
                StartCoroutine(MultyGatling(hit.point, gatSpeed, lifeTime, hit.collider.transform));
                if (hit.collider.GetComponent<EnemyScript>() != null)
                    if (hit.collider.GetComponent<EnemyScript>().GetDamage())
                        gameControll.AddPrize(hit.collider.GetComponent<EnemyScript>().enemyType);
            }
            else
            {
                Debug.Log("fuuu2");
                SoundController.GetInstance().Play(SoundTypes.GatlingShooting);
                Gatlings.GetComponent<GunAnimatorControll>().StartShoot();
                float gatSpeed = Vector3.Distance(_myTrans.position, ray.GetPoint(activeDistance)) / lifeTime;
                // A miss still fires visually at the far end of the ray, with no target to hit and
                // no damage.
                StartCoroutine(MultyGatling(ray.GetPoint(activeDistance), gatSpeed, lifeTime, null));
            }
            gameControll.gatlingHolder--;
            // On the first level outside the tutorial, the reload tip plays the first time the
            // holder runs dry, once per controller.
            if (UI_LevelMenu.CurrentSelectedLevel == 0 && !onceReloadTip && gameControll.gatlingHolder <= 0 && !gameControll.moveController.settings.tutorScene)
            {
                onceReloadTip = true;
                gameControll.PlayReloadTip_GearVR();
            }
            if (CheckTutorSceneStep(TutorSceneStep.Reload) && gameControll.gatlingHolder <= 0)
            {
                gameControll.moveController.StartReloadTutor();
            }
            gearVrCursorMenu.UpdateCursorMenu();
            yield return new WaitForSeconds(gatlingShootPeriod);
        }
        Debug.Log("fuuu3");
        Gatlings.GetComponent<GunAnimatorControll>().StopShoot();
        gatlingShooting = false; 
    }

    IEnumerator MultyGatling(Vector3 targetPoint, float speed, float lifeTime, Transform target)
    {
        Vector3 shotDir0 = Vector3.zero;
        Vector3 shotDir1 = Vector3.zero;
        // Each round sends three bullets from each of the two gatling muzzles, spread evenly over
        // one gatlingShootPeriod.
        int bulletCount = 3;
        shootEffContrl.AddParticleEffect(GatlingPoints[0].position - Gatlings.transform.position, shotFlareGatlingParticle, 1, 4, lifeTime / 2f, Color.white);
        shootEffContrl.AddParticleEffect(GatlingPoints[1].position - Gatlings.transform.position, shotFlareGatlingParticle, 1, 4, lifeTime / 2f, Color.white);
        Vector3 localTargetPoint = Vector3.zero;
        Vector3 impactPos = Vector3.zero;
        if (target != null)
        {
            // The hit point is kept as an offset from the target so later impact flashes follow a
            // moving target.
            localTargetPoint = targetPoint - target.position;
        }
        for (int i = 0; i < bulletCount; i++)
        {
            shotDir0 = targetPoint - GatlingPoints[0].position;
            shootEffContrl.AddDynamicParticleEffect((GatlingPoints[0].position - Gatlings.transform.position), gatlingParticles, 1, shotDir0.normalized * speed, lifeTime);
            shotDir1 = targetPoint - GatlingPoints[1].position;
            shootEffContrl.AddDynamicParticleEffect((GatlingPoints[1].position - Gatlings.transform.position), gatlingParticles, 1, shotDir1.normalized * speed, lifeTime);
            if (target != null)
            {
                // Impact flashes appear only when a target was given.
                impactPos = target.position + localTargetPoint;
                shootEffContrl.AddExplosionEffect(impactPos, shootEffContrl.gatlingFlareParticle, 1);
            }
            yield return new WaitForSeconds(gatlingShootPeriod / bulletCount);
        }
    }

    public GameObject[] plasmaLoadingObj;
    IEnumerator StartSpecialShoot(Transform Target)
    {
        if (CheckTutorSceneStep(TutorSceneStep.ShotPlasma))
        {
            GameController.tutorSceneCurStep = TutorSceneStep.Null;
            gameControll.StartMoveAfterTutor();
            gameControll.PlayCollectTip(false);
        }
        PlasmaShooting = true;
        Special.GetComponent<GunAnimatorControll>().StartShoot();
        Transform visualTarget = Target;
        // For a boss the beam aims at the CatchUpScript damage target, while damage, the layer and
        // the enemy list use Target.
        if (Target.GetComponent<CatchUpScript>() != null)
            visualTarget = Target.GetComponent<CatchUpScript>().getDamageTarget();
        GameObject plasmaObj = Instantiate(shootEffContrl.PlasmaPlayerPref, PlasmaPoint.position, Quaternion.identity) as GameObject;
        plasmaObj.transform.parent = PlasmaPoint;
        plasmaObj.transform.localPosition = Vector3.zero;
        plasmaObj.transform.localEulerAngles = Vector3.zero;
        LineRenderer plasmaLine = plasmaObj.GetComponent<LineRenderer>();
        Vector3 targetPos = visualTarget.position;
        if (GlobalPointManager.GearVR_Mode && isShooter)
        {
            Destroy(mark_VR.gameObject);
            mark_VR = null;
        }
        // Charge delay before the beam and sound start.
        yield return new WaitForSeconds(.8f);
        SoundController.GetInstance().Play(SoundTypes.PlayerPlasmaShoot);
        float time = 0;
        Vector3 oldPos = Vector3.zero;
        Vector3 newPos = Vector3.zero;
        plasmaObj.transform.GetChild(0).gameObject.SetActive(true);
        // With plasmaTime 2 the beam extends for about 1.33 s, then fades for about 0.67 s.
        while (time <= plasmaTime * 2 / 3f)
        {
            if (Target != null)
                targetPos = visualTarget.position;
            PlasmaPoint.LookAt(targetPos);
            newPos = plasmaObj.transform.InverseTransformPoint(targetPos);
            // The endpoint eases toward the target: t is deltaTime times 80, which is 1 or more at
            // 80 fps and below, so it then snaps straight to the target.
            plasmaLine.SetPosition(1, Vector3.Lerp(oldPos, newPos, Time.deltaTime * 80));
            yield return new WaitForEndOfFrame();
            oldPos = newPos;
            time += Time.deltaTime;
        }
        if (Target != null)
            targetPos = visualTarget.position;

        Instantiate(shootEffContrl.plasmaExplosion, targetPos, Quaternion.identity);
        time = 0;
        Color startCol = Color.white;
        Color endCol = Color.white;
        while (time <= plasmaTime / 3f)
        {
            if (Target != null)
                targetPos = visualTarget.position;
            PlasmaPoint.LookAt(targetPos);
            // The start of the beam fades three times faster than the end: with plasmaTime 2 its
            // alpha is 0 at about 0.22 s, and the end reaches 0 at about 0.67 s.
            startCol.a = Mathf.Lerp(1f, 0, time / (plasmaTime / 9f));
            endCol.a = Mathf.Lerp(1f, 0, time / (plasmaTime / 3f));
            plasmaLine.SetColors(startCol, endCol);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
        }
        Destroy(plasmaObj);

        ScoreManager.GetInstance().AddScrapsChange("Plasma");
        // Plasma is paid for only after the beam ends, by weapon_3_Cost scraps.
        gameControll.RemoveScrapsWithEffect(gameControll.weapon_3_Cost);
        if (!GlobalPointManager.GearVR_Mode && Target != null)
            Destroy(visualTarget.Find("Mark(Clone)").gameObject);
        if (Target != null)
            Target.gameObject.layer = 8;
        
        // After hitting the target, SpecialDamage spreads to every other EnemyScript in the scene,
        // one enemy every 0.15 s.
        EnemyScript[] allEnemyArray = FindObjectsOfType<EnemyScript>();
        List<EnemyScript> allEnemyList = new List<EnemyScript>(allEnemyArray);
        float delta = 0.15f;
        // The loading bar runs for delta times the enemy count, the same time the staggered hits
        // below take; 8 enemies give 1.2 s.
        StartCoroutine(PlasmaAimLoad(delta, allEnemyList.Count));
        if (Target != null)
        {
            // Taken out of the list so the main target is not damaged twice.
            allEnemyList.Remove(Target.GetComponent<EnemyScript>());
            if (Target.GetComponent<EnemyScript>().GetDamage(SpecialDamage))
                gameControll.AddPrize(Target.GetComponent<EnemyScript>().enemyType);
            yield return new WaitForSeconds(delta);

        }

        for (int i = 0; i < allEnemyList.Count; i++)
        {
            // Enemies destroyed while the hits are staggered are skipped by the null check.
            if (allEnemyList[i] != null && allEnemyList[i].GetDamage(SpecialDamage))
                gameControll.AddPrize(allEnemyList[i].enemyType);
            yield return new WaitForSeconds(delta);
        }
        // Cleared only after every hit, so no second plasma shot can start before the spread ends.
        PlasmaShooting = false;
    }
    IEnumerator PlasmaAimLoad(float delta, int count)
    {
        float timer = delta * count;
        float timeLoad = 0;
        Slider[] slider = new Slider[plasmaLoadingObj.Length];
        for (int i = 0; i < plasmaLoadingObj.Length; i++)  
        {
            plasmaLoadingObj[i].SetActive(true);
            slider[i] = plasmaLoadingObj[i].GetComponent<Slider>();
        }
        // Every slider fills from 0 to 1 over the whole duration, then all are hidden.
        while (timeLoad < timer)
        {
            for (int i = 0; i < slider.Length; i++)
            {
                slider[i].value = Mathf.Lerp(0, 1, timeLoad / timer);
            }
            yield return new WaitForEndOfFrame();
            timeLoad += Time.deltaTime;
        }
        for (int i = 0; i < plasmaLoadingObj.Length; i++)
        {
            plasmaLoadingObj[i].SetActive(false);
        }
    }
    private void MarkTarget(Transform target)
    {
        GameObject mark = Instantiate(markPrefab, target.position, Quaternion.identity) as GameObject;
        // Parented to the target so it moves with it; shot code later finds it as the child named
        // Mark(Clone).
        mark.transform.parent = target;
        mark.GetComponent<MarkScript>().Target = _myTrans;
        SoundController.GetInstance().Play(SoundTypes.EnemyLocked);
    }
    /// <summary>
    /// Only one GearVR mark exists at a time. The previous target (the collider that was locked) is
    /// returned to layer 8 before the new one is marked.
    /// </summary>
    private void MarkTarget_GearVR(Transform target)
    {
        if (mark_VR != null)
         {
             mark_VR.transform.parent.GetComponentInParent<Collider>().gameObject.layer = 8;
             Destroy(mark_VR);
         }
        {
            // This block always runs: a new mark is placed on the target and becomes the lock a
            // tap will fire at.
            mark_VR = Instantiate(markPrefab, target.position, Quaternion.identity) as GameObject;
            mark_VR.transform.parent = target;
            mark_VR.GetComponent<MarkScript>().Target = _myTrans;
            SoundController.GetInstance().Play(SoundTypes.EnemyLocked);
        }
    }
    public void PrepareToShooter()
    {
        isShooter = true;
		
		// A normal level opens with gatlings; a boss fight opens with the special and plays the
		// scripted opening shot.
		if (!FindObjectOfType<MoveShip>().settings.bossFight)
		{
			ActivateGun(GunType.Gatlings);
		}
		else
		{
			ActivateGun(GunType.Special);
			StartCoroutine(StartBossFight());
		}
        if (!gameControll.moveController.settings.tutorScene)
        {
            gameControll.PlayRepairTip();
            gameControll.PlaySwitchTip_GearVR();
        }
    }
    public void ActivateGun(GunType gun)
    {
        // Nothing happens when the gun is already selected or when the tutorial blocks it, so no
        // sounds or UI change repeat.
        if (curGun != gun && CorrectTutorShooting(gun))
        {
            // Must run before curGun changes, since HideOldGun hides the rig for the current
            // value.
            HideOldGun();
            curGun = gun;
            switch (curGun)
            {
                case GunType.Gatlings:
                    UIColliderController._shootUI.On_Weapon_1_UI();
                    if (isShooter)
                    {
                        SoundController.GetInstance().PlayUI(SoundController.GetInstance().Weapon1Activate);
                        SoundController.GetInstance().Play(VoiceType.Weapon1);
                    }
                    Gatlings.gameObject.SetActive(true);
                    Gatlings.ShowGun();
                    break;

                case GunType.Rockets:
                    // In the tutorial, switching to rockets at the switch step moves to the rocket
                    // shot step and allows shooting again.
                    if (CheckTutorSceneStep(TutorSceneStep.SwitchRocket))
                    {
                        GameController.tutorSceneCurStep = TutorSceneStep.ShotRocket;
                        gameControll.PlaySwitchRocketTipTutor(false);
                        gameControll.PlayCollectTip(true);
                        isCanShoot = true;
                    }
                    UIColliderController._shootUI.On_Weapon_2_UI();
                    if (isShooter)
                    {
                        SoundController.GetInstance().PlayUI(SoundController.GetInstance().Weapon2Activate);
                        SoundController.GetInstance().Play(VoiceType.Weapon2);
                    }
                    Rockets.gameObject.SetActive(true);
                    Rockets.ShowGun();
                    break;

                case GunType.Special:
                    // The same for plasma: the switch step moves to the plasma shot step and
                    // allows shooting.
                    if (CheckTutorSceneStep(TutorSceneStep.SwitchPlasma))
                    {
                        GameController.tutorSceneCurStep = TutorSceneStep.ShotPlasma;
                        gameControll.PlaySwitchPlasmaTipTutor(false);
                        gameControll.PlayCollectTip(true);
                        isCanShoot = true;
                    }
                    UIColliderController._shootUI.On_Weapon_3_UI();
                    if (isShooter)
                    {
                        SoundController.GetInstance().PlayUI(SoundController.GetInstance().Weapon3Activate);
                        SoundController.GetInstance().Play(VoiceType.Weapon3);
                    }
                    Special.gameObject.SetActive(true);
                    Special.ShowGun();
                    break;
            }
            if (GlobalPointManager.GearVR_Mode)
            {
                gearVrCursorMenu.UpdateCursorMenu();
            }
        }
    }
    private void ShowEnemyEnergy(Vector3 pos)
    {
        RaycastHit hit;
        Ray ray = new Ray(pos, _myTrans.forward);
        // Health shows only in shooter mode with the aim shown and the ray on a collider.
        if (Physics.Raycast(ray, out hit, 1000, activeMask) && isShooter && isAimActive)
        {
            if (hit.collider.GetComponent<EnemyScript>() != null)
            {
                curEnemy = hit.collider.GetComponent<EnemyScript>();
                timeStamp = Time.realtimeSinceStartup;
            }
            else
            {
                // A 0.09 s grace period keeps the bar on the last enemy when the ray briefly
                // leaves it, so it does not flicker.
                if (Time.realtimeSinceStartup - timeStamp > 0.09)
                {
                    curEnemy = null;
                }
            }
            if (curEnemy != null)
            {
                EnemyEnergyBar.SetActive(true);
                Slider slider = EnemyEnergyBar.GetComponent<Slider>();
                // Health is shown in tenths, rounded up: 35 of 100 hp gives 3.5, shown as 4, and
                // any remaining hp keeps at least 1 tenth.
                float hpValue = Mathf.Ceil((float)curEnemy.hp*10/ curEnemy.maxHp);
                slider.value = Mathf.Clamp(hpValue, 0, 10);
            }
            else
            {
                EnemyEnergyBar.SetActive(false);
            }
        }
        else
        {
            if (Time.realtimeSinceStartup - timeStamp > 0.09)
            {
                curEnemy = null;
                EnemyEnergyBar.SetActive(false);
            }
            else
            {
                EnemyEnergyBar.SetActive(true);
                Slider slider = EnemyEnergyBar.GetComponent<Slider>();
                float hpValue = Mathf.Ceil((float)curEnemy.hp * 10 / curEnemy.maxHp);
                slider.value = Mathf.Clamp(hpValue, 0, 10);
            }
        }
    }

    public void HideOldGun()
    {
        switch (curGun)
        {
            case GunType.Gatlings:
                Gatlings.HideGun();
                break;

            case GunType.Rockets:
                Rockets.HideGun();
                break;

            case GunType.Special:
                Special.HideGun();
                break;
        }
    }

    #region boss!)
    /// <summary>
    /// Scripted opening of a boss fight: a plasma beam at a point 20 units ahead of the
    /// GameController, then the ship starts moving and the weapon switches to gatlings.
    /// </summary>
    private IEnumerator StartBossFight()
    {
		BossFightSounds bSound = FindObjectOfType<BossFightSounds>();
        yield return new WaitForSeconds(1f);
        GameObject plasmaObj = Instantiate(shootEffContrl.PlasmaPlayerPref, PlasmaPoint.position, Quaternion.identity) as GameObject;
        plasmaObj.transform.parent = PlasmaPoint;
        plasmaObj.transform.localPosition = Vector3.zero;
        plasmaObj.transform.localEulerAngles = Vector3.zero;
        LineRenderer plasmaLine = plasmaObj.GetComponent<LineRenderer>();
        // The target point is fixed once; unlike StartSpecialShoot, this beam tracks nothing and
        // does no damage.
        Vector3 targetPos = gameControll.transform.position + new Vector3(0, 0, 20f);
        yield return new WaitForSeconds(.8f);

        SoundController.GetInstance().Play(SoundTypes.PlayerPlasmaShoot);
        float time = 0;
        Vector3 oldPos = Vector3.zero;
        Vector3 newPos = Vector3.zero;
        plasmaObj.transform.GetChild(0).gameObject.SetActive(true);
        while (time <= plasmaTime * 2 / 3f)
        {
            PlasmaPoint.LookAt(targetPos);
            newPos = plasmaObj.transform.InverseTransformPoint(targetPos);
            plasmaLine.SetPosition(1, Vector3.Lerp(oldPos, newPos, Time.deltaTime * 80));
            yield return new WaitForEndOfFrame();
            oldPos = newPos;
            time += Time.deltaTime;
        }

        Instantiate(shootEffContrl.plasmaExplosion, targetPos, Quaternion.identity);
		
		SoundController.GetInstance().PlayPhys(bSound.TrapDestroy);
        // The ship starts moving at the moment of the explosion, before the beam has faded.
        FindObjectOfType<MoveShip>().StartMove();

        time = 0;
        Color startCol = Color.white;
        Color endCol = Color.white;
        while (time <= plasmaTime/3f)
        {
            PlasmaPoint.LookAt(targetPos);
            startCol.a = Mathf.Lerp(1f, 0, time / (plasmaTime / 9f));
            endCol.a = Mathf.Lerp(1f, 0, time / (plasmaTime / 3f));
            plasmaLine.SetColors(startCol, endCol);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
        }
        Destroy(plasmaObj);

        // Ends on gatlings, with the boss's first speech line.
        ActivateGun(GunType.Gatlings);
        PlasmaShooting = false;
		bSound.PlayBossSpeach(bSound.bossSpeech[0]);
	}
    #endregion

    #region TutorSceneController
    private bool CheckTutorSceneStep(TutorSceneStep step)
    {
        // True only in the tutorial scene, and only at the step given.
        return gameControll.moveController.settings.tutorScene && GameController.tutorSceneCurStep == step;
    }
    private bool CorrectTutorShooting(GunType gun)
    {
        bool check = true;
        switch (gun)
        {
            case GunType.Gatlings:
                // Outside the tutorial every gun is allowed. During the rocket shot step gatlings
                // are blocked, and during the plasma shot step both gatlings and rockets are
                // blocked.
                if (CheckTutorSceneStep(TutorSceneStep.ShotRocket) || CheckTutorSceneStep(TutorSceneStep.ShotPlasma))
                    check = false;
                break;

            case GunType.Rockets:
                if (CheckTutorSceneStep(TutorSceneStep.ShotRocket))
                    check = true;
                if (CheckTutorSceneStep(TutorSceneStep.ShotPlasma))
                    check = false;
                break;

            case GunType.Special:
                if (CheckTutorSceneStep(TutorSceneStep.ShotPlasma))
                    check = true;
                break;
        }
        return check;
    }
    #endregion

    public void ChangeCursorOnUIOnly(bool cursorUI_On)
    {
        if(cursorUI_On)
        {
            // A zero mask makes the screen raycast in CheckAimFrom never hit, so the aim cursor
            // can't show.
            screenMask = 0;
            // The screen layers are added to UI_Mask, so looking at the screen shows the UI cursor
            // instead.
            UI_Mask += _screenMask;
        }
        else
        {
            // Restores the screen mask from the copy taken in Awake and takes the same layers back
            // out of UI_Mask.
            screenMask = _screenMask;
            UI_Mask -= _screenMask;
        }
    }
}
