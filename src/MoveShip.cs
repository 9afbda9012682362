/*
 * Flies the player's ship forward along world z, records its route as return waypoints and then
 * flies it back along a spline path. Update moves the ship's root along z each frame and steers
 * the inner container within a square of side twice radius, using gamepad axes or camera
 * direction, while tilting the model. Every 100 units it writes the container's position into
 * settings.path, so the return run retraces the outbound route in reverse. Once targetDistanse is
 * reached, StartWayBack switches to the spline mover, installs per-waypoint events and a portal
 * event that ends the level through StopBackFly. The static flags canMove, moveBack and
 * GameController.needSlowSpeed are shared with other scripts and gate the speed ramp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveShip : MonoBehaviour {
    public float speed = 5f;
    public float rotateSpeed = 5f;
    public float maxSpeed = 20f;
    public float sens = 5f;
    public float sensFactorForGamePad = 0.2f;
    /// <summary>
    /// Overwritten in Awake with settings.Distance minus one, so the inspector value has no effect.
    /// </summary>
    public float targetDistanse = 700f;
    public float accelerationFactor = 5f;
    public float radius = 3f;
    /// <summary>
    /// Fraction of radius treated as the slow-down border; 0.1 means the outer 10% of the range.
    /// </summary>
    public float slowBorder = 0.1f; //percent
    public Transform cameraContainer, shipMoveContainer, shipModel;
    /// <summary>
    /// Per-axis damping factors from Update; they stay 1 unless the container is in the border and
    /// pushing outward.
    /// </summary>
    float yCoof = 1f, xCoof = 1f;
    Vector3 newPos;
    public Vector3 project;
    Quaternion rotation;
    Vector3 lookRotationPosition;
    public Transform _transform;
    /// <summary>
    /// Static and shared with other scripts; while true, Update moves the ship forward and applies
    /// steering.
    /// </summary>
    public static bool canMove;
    public bool canControll;
    /// <summary>
    /// Next return waypoint to record; it counts down from floor(targetDistanse / 100) to 0 as the
    /// ship flies forward.
    /// </summary>
    int backWayPointIndex;
    /// <summary>
    /// Static flag set in StartWayBack; ObstacleObject reads it to choose the collision sound, and
    /// ShakeShip is skipped while it is set.
    /// </summary>
    public static bool moveBack;
    /// <summary>
    /// Assigned only in StartWayBack, so StartMove, TutorialStopEvents and the speed sync in Update
    /// need that call first.
    /// </summary>
    SWS.splineMove moveControll;
    public static bool StopAllMovement = false;

    public Transform[] damagePoints;

    GameController gameControll;
    public SceneSettings settings;
    void Awake()
    {
        settings = FindObjectOfType<SceneSettings>();
        gameControll = FindObjectOfType<GameController>();
        StopAllMovement = false;
        // With Distance 701, targetDistanse is 700 and backWayPointIndex starts at 7.
        targetDistanse = settings.Distance - 1f;
        backWayPointIndex = Mathf.FloorToInt(targetDistanse / 100f);
        moveBack = false;
        canControll = true;
        speed = maxSpeed;
        accelerationFactor = 6f;

        // Look target used for the model's tilt; z stays fixed at 6 while Update lerps only x and
        // y, so the tilt angle grows with steering input.
        lookRotationPosition = Vector3.zero;
        lookRotationPosition.z = 6f;

        _transform = transform;

        if(settings.tutorScene)
        {
            // In the tutorial the ship starts beyond targetDistanse and canMove stays false, so
            // the forward flight is skipped.
            transform.position = settings.Distance * Vector3.forward;

            // Samples ChangeMode at time 10 and then disables it, which poses the container in the
            // animation's state at that time without playing it.
            Animation anim = shipMoveContainer.GetComponent<Animation>();
            anim["ChangeMode"].time = 10f;
            anim["ChangeMode"].enabled = true;
            anim["ChangeMode"].weight = 1;
            anim.Sample();
            anim["ChangeMode"].enabled = false;
        }
    }

    void Start () {
        canMove = false;
        // canMove is cleared first so Update stays idle in the tutorial; only the normal scene
        // turns it on.
        StartCoroutine(GetComponent<FadeScript>().FadeOut());
        if (!settings.tutorScene)
        {
            canMove = true;
            SoundController.GetInstance().Play(SoundTypes.Flight);
        }
        else
        {
            shipMoveContainer.GetComponent<MoveContainerScripts>().HideTunnel();
            StartHealTutor();
        }
    }
	
	void Update () {
        #region increase speed
        // The speed ramp also runs on the way back, because moveBack forwards speed to the spline
        // mover.
        if (canMove || moveBack)
        {
            // With accelerationFactor 6 at 50 fps, speed rises by 0.12 per frame, or falls by 0.36
            // per frame while the ship is dying or needSlowSpeed is set; it is clamped to
            // 0..maxSpeed.
            if (speed <= maxSpeed)
            {
                if (GameController.ShipDie || GameController.needSlowSpeed)
                    speed = Mathf.Clamp(speed - 3f * Time.deltaTime * accelerationFactor, 0f, maxSpeed);
                else speed = Mathf.Clamp(speed + Time.deltaTime * accelerationFactor, 0f, maxSpeed);
            }

            if (moveBack)
                moveControll.ChangeSpeed(speed);
        }
        #endregion
        if (canMove)
        {
            #region set points for back way
            // Example with targetDistanse 700: at z = 0 the index is 7, so waypoint 7 takes the
            // current position and the counter drops to 6; at z = 100 waypoint 6 is written, and
            // so on down to 0.
            int pointIndex = Mathf.FloorToInt((targetDistanse - _transform.position.z) / 100f);
            if (pointIndex <= backWayPointIndex)
            {
                // Records the container's world position, including steering offset, so the return
                // path follows the outbound route in reverse.
                SetPointPosition(backWayPointIndex, shipMoveContainer.position);
                backWayPointIndex--;
            }
            #endregion

            #region move ship

            #region change point position of path
            _transform.position = new Vector3(_transform.position.x, _transform.position.y, _transform.position.z + speed * Time.deltaTime);

            // TEST_startFromEnd ends the forward flight on the first frame.
            if (_transform.position.z >= targetDistanse || settings.TEST_startFromEnd)
            {
                canMove = false;
                gameControll.FlyToVault();
            }
            #endregion
            #region calculete new position, with limits
            // Without control, project is zero, so the damping factors stay 1 and the tilt relaxes
            // back toward centre.
            if (canControll)
            {
                if (GlobalPointManager.joystickAvaliable && !GlobalPointManager.useHeadControll && GlobalPointManager.GearVR_Mode)
                {
                    project = new Vector3(Input.GetAxis("Horizontal"), GlobalPointManager.invertJoystickAxisY * Input.GetAxis("Vertical"), 0f);
                    newPos = shipMoveContainer.localPosition + project * sens * sensFactorForGamePad;
                }
                else
                {
                    // Head or camera steering: the camera's forward with its along-track part
                    // removed gives a sideways and vertical offset.
                    project = Vector3.ProjectOnPlane(cameraContainer.forward, _transform.forward);
                    newPos = shipMoveContainer.localPosition + project * sens;
                }
                project.z = 0f;
            }
            else project = Vector3.zero;

            xCoof = 1f;
            // Example with radius 3 and slowBorder 0.1: the border starts at 2.7; at x = 2.85
            // while pushing outward, xCoof = (3 - 2.85) / 0.3 + 0.1 = 0.6, and at the edge it is
            // 0.1. Moving inward keeps 1.
            if (Mathf.Abs(shipMoveContainer.localPosition.x) > radius * (1 - slowBorder))
            {
                if (project.x < 0 && shipMoveContainer.localPosition.x < 0 || project.x > 0 && shipMoveContainer.localPosition.x > 0)
                    xCoof = ((radius - Mathf.Abs(shipMoveContainer.localPosition.x)) / (radius * slowBorder)) + 0.1f;
            }

            yCoof = 1f;
            if (Mathf.Abs(shipMoveContainer.localPosition.y) > radius * (1 - slowBorder))
            {
                if (project.y < 0 && shipMoveContainer.localPosition.y < 0 || project.y > 0 && shipMoveContainer.localPosition.y > 0)
                    yCoof = ((radius - Mathf.Abs(shipMoveContainer.localPosition.y)) / (radius * slowBorder)) + 0.1f;
            }


            // The lerp factor grows with speed and frame time, and Mathf.Lerp clamps it to 1, so
            // at high speed the container snaps to newPos.
            float xPos = Mathf.Lerp(shipMoveContainer.localPosition.x, newPos.x, xCoof * Time.deltaTime * speed);
            float yPos = Mathf.Lerp(shipMoveContainer.localPosition.y, newPos.y, yCoof * Time.deltaTime * speed);

            // The clamp keeps the container inside the square of side 2 * radius even when the
            // lerp overshoots; z stays 0 because forward motion belongs to the root.
            shipMoveContainer.localPosition = new Vector3(Mathf.Clamp(xPos, -radius, radius), Mathf.Clamp(yPos, -radius, radius), 0f);
            #endregion
            #region add ship rotation
            // Tilt follows the damped input, so the model levels out as it nears the border.
            lookRotationPosition.x = Mathf.Lerp(lookRotationPosition.x, xCoof * project.x * sens, Time.deltaTime * speed);
            lookRotationPosition.y = Mathf.Lerp(lookRotationPosition.y, yCoof * project.y * sens, Time.deltaTime * speed);
            rotation.SetLookRotation(lookRotationPosition, Vector3.up);
            rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y, rotation.eulerAngles.z);

            // The gamepad gets a tenfold slower model rotation than head or camera steering.
            if (GlobalPointManager.joystickAvaliable && !GlobalPointManager.useHeadControll && GlobalPointManager.GearVR_Mode) rotateSpeed = 0.01f;
            else rotateSpeed = 0.1f;

            shipModel.rotation = Quaternion.Slerp(shipModel.rotation, rotation, Time.deltaTime * rotateSpeed * speed);
            #endregion
            #endregion
        }
    }

    private void StartMiniGame()
    {
        gameControll.StartBridgeGame();
    }

    public void StartWayBack(bool win)
    {
        // Chooses the return path: the boss fight and the tutorial use testPathBack, and otherwise
        // the waypoints recorded in Update are used.
        moveControll = GetComponent<SWS.splineMove>();
        if (!settings.bossFight && !settings.tutorScene) SoundController.GetInstance().FadeOutAmbient(2);
        if (!settings.tutorScene) SoundController.GetInstance().PlayerSourse.PlayOneShot(SoundController.GetInstance().transformation);
        
        if (settings.bossFight || settings.tutorScene)
        {
            moveControll.SetPath(settings.testPathBack);
        }
        else
        {
            if(settings.TEST_startFromEnd)
            {
                transform.position = new Vector3(0f, 0f, targetDistanse);
                moveControll.SetPath(settings.testPathBack);
            }
            else moveControll.SetPath(settings.path);
        }

        // Turns the outbound hazards off for the return run.
        settings.Mines.SetActive(false);
        settings.Turrets.SetActive(false);
        settings.Barries.SetActive(false);
        settings.HP.SetActive(false);

        //add events
        int indexEvent = Mathf.FloorToInt(targetDistanse / 100f);

        // Configured ShooterEvents are turned into UnityEvents; without them, ready-made
        // UnityEvents from eventUnits are copied by index.
        if (settings.eventList != null && settings.eventList.Count > 0)
        {
            for (int i = 0; i < settings.eventList.Count && i < indexEvent; i++)
            {
                moveControll.events[settings.eventList[i].indexPoint] = GenerateEvent(settings.eventList[i]);
            }
        }
        else
        {
            for (int i = 0; i < settings.eventUnits.Count && i < indexEvent; i++)
            {
                moveControll.events[settings.eventUnits[i].index] = settings.eventUnits[i].myEvent;
            }
        }

        moveControll.speed = maxSpeed;
        //portal event
        if (!settings.bossFight)
        {
            // The portal event on the last used waypoint ends the level through StopBackFly.
            UnityEngine.Events.UnityEvent teleport = new UnityEngine.Events.UnityEvent();
            teleport.AddListener(delegate { StopBackFly(); });
            moveControll.events[indexEvent - 1] = teleport;
        }
        else
        {
            // In the boss fight the ship nearly stands still until StartMove raises the spline
            // speed and acceleration.
            moveControll.speed = 0.01f;
            accelerationFactor = 0.0001f;
        }
            

        moveControll.StartMove();
        // Runs after the event slots are filled, so the tutorial listeners are added to whatever
        // events sit at those indices.
        if (settings.tutorScene) TutorialStopEvents();
        moveBack = true;
        // Speed restarts from 0 and is ramped up in Update, which pushes it into the spline mover
        // through ChangeSpeed.
        speed = 0f;
        gameControll.ChangeEnergyBarAndUI(win);
        //redirection to back point
        transform.position = shipMoveContainer.position;
        shipMoveContainer.localPosition = Vector3.zero;
        if (!settings.tutorScene) shipMoveContainer.GetComponent<Animation>().PlayQueued("ChangeMode");
    }

    public void StartMove()
    {
        // Only acts when the scene has a trap; it requires StartWayBack to have set moveControll.
        if (settings.trap != null)
        {
            moveControll.speed = 0.1f;
            accelerationFactor = 5f;
            settings.trap.GetComponent<Animation>().Play("destroyTrap");
            // Boss speech lines are scheduled by delay, indices 1 and 3 of bossSpeech.
            Invoke("SecondBossSpeech", 10f);
            Invoke("PortalBossSpeech", 63f);
        }
    }

    void SecondBossSpeech()
    {
        BossFightSounds bf = FindObjectOfType<BossFightSounds>();
        bf.PlayBossSpeach(bf.bossSpeech[1]);
    }
    void PortalBossSpeech()
    {
        BossFightSounds bf = FindObjectOfType<BossFightSounds>();
        bf.PlayBossSpeach(bf.bossSpeech[3]);
    }

    /// <summary>
    /// Builds one UnityEvent from a ShooterEvents entry. A limit of 0 calls the count overload;
    /// otherwise it passes "amount_limit", so amount 3 with limit 5 becomes "3_5". For the captain
    /// and the boss, limit only turns into a flag.
    /// </summary>
    private UnityEngine.Events.UnityEvent GenerateEvent(ShooterEvents shooterEvents)
    {
        UnityEngine.Events.UnityEvent newEvent = new UnityEngine.Events.UnityEvent();
        switch (shooterEvents.eventType)
        {
            case MyEventType.Drone:
                if (shooterEvents.limit == 0)
                    newEvent.AddListener(delegate { gameControll.AddEnemyBot(shooterEvents.amount); });
                else
                    newEvent.AddListener(delegate { gameControll.AddEnemyBot(shooterEvents.amount.ToString() + "_" + shooterEvents.limit.ToString()); });
                break;
            case MyEventType.Defender:
                if (shooterEvents.limit == 0)
                    newEvent.AddListener(delegate { gameControll.AddEnemyDefender(shooterEvents.amount); });
                else
                    newEvent.AddListener(delegate { gameControll.AddEnemyDefender(shooterEvents.amount.ToString() + "_" + shooterEvents.limit.ToString()); });
                break;
            case MyEventType.Turtle:
                if (shooterEvents.limit == 0)
                    newEvent.AddListener(delegate { gameControll.AddEnemyTurtle(shooterEvents.amount); });
                else
                    newEvent.AddListener(delegate { gameControll.AddEnemyTurtle(shooterEvents.amount.ToString() + "_" + shooterEvents.limit.ToString()); });
                break;
            case MyEventType.Invisible:
                if (shooterEvents.limit == 0)
                    newEvent.AddListener(delegate { gameControll.AddInvisibleEnemy(shooterEvents.amount); });
                else
                    newEvent.AddListener(delegate { gameControll.AddInvisibleEnemy(shooterEvents.amount.ToString() + "_" + shooterEvents.limit.ToString()); });
                break;
            case MyEventType.Sniper:
                if (shooterEvents.limit == 0)
                    newEvent.AddListener(delegate { gameControll.AddEnemySniper(shooterEvents.amount); });
                else
                    newEvent.AddListener(delegate { gameControll.AddEnemySniper(shooterEvents.amount.ToString() + "_" + shooterEvents.limit.ToString()); });
                break;
            case MyEventType.Capitan:
                newEvent.AddListener(delegate { gameControll.AddEnemyCaptain(shooterEvents.limit > 0); });
                break;
            case MyEventType.Boss:
                newEvent.AddListener(delegate { gameControll.AddEnemyBoss(shooterEvents.limit > 0); });
                break;
            case MyEventType.EnemyVoice:
                newEvent.AddListener(delegate { gameControll.PLayEnemyVoiceSound(shooterEvents.enemyVoiceFileName); });
                break;
        }

        return newEvent;
    }

    internal void ShakeShip(bool lite)
    {
        // Shakes are skipped on the way back; PlayNow cuts into any queued animation.
        if (!moveBack)
        {
            if(lite) shipMoveContainer.GetComponent<Animation>().PlayQueued("LiteShipShake", QueueMode.PlayNow);
            else shipMoveContainer.GetComponent<Animation>().PlayQueued("ShipShake", QueueMode.PlayNow);
        }

    }

    public void SetPointPosition(int index, Vector3 coord)
    {
        // Writes into the shared path asset that StartWayBack later hands to the spline mover.
        settings.path.waypoints[index].position = coord;
    }

    void StopBackFly()
    {
        // Also called by WinBossFight; nothing happens when the ship has died.
        if (!GameController.ShipDie)
        {
            Debug.Log("Fly back - end");
            StartCoroutine(FlySlowSlowInPOrtal());
        }
    }
    IEnumerator FlySlowSlowInPOrtal()
    {
        // After 1 s it sets needSlowSpeed so Update brakes at three times the acceleration rate;
        // after 1.5 s more, if still alive, it saves progress and scores the remaining energy at
        // 350 points per unit.
        yield return new WaitForSeconds(1f);
        GameController.needSlowSpeed = true;
        yield return new WaitForSeconds(1.5f);
        if (!GameController.ShipDie)
        {
            GlobalPointManager.RememberProgress();
            ScoreManager.GetInstance().AddScore(ScoreType.HP, gameControll.energyAmount * 350);
            StartCoroutine(GetComponent<FadeScript>().FadeIn(true));
            if (Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null)
            {
                string[] eventParams = new string[10];
                eventParams[0] = UI_LevelMenu.CurrentSelectedLevel.ToString();
                eventParams[1] = GlobalPointManager.GetAllAbilityText();
                eventParams[2] = ArtifactsController.selectedArtifact.ToString();
                eventParams[3] = gameControll.energyAmount.ToString();
                eventParams[4] = "win";
                // Distance rounded down to whole hundreds, prefixed with "-" on the way back; z =
                // 437 gives "-400". Slot 9 of the array is left unset.
                eventParams[5] = (moveBack ? "-" : string.Empty) + (((int)_transform.position.z / 100) * 100).ToString();
                eventParams[6] = ScoreManager.GetInstance().GetScrapsUsegeText();
                eventParams[7] = ScoreManager.GetInstance().GetSumWithoutLimit().ToString();
                eventParams[8] = ScoreManager.GetInstance().GetSum().ToString();
                Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent(Assets.SyranexAPI.Scripts.SyranexEventType.mission_complete, eventParams, string.Empty);
            }
        }
    }

    public void WinBossFight()
    {
        StopBackFly();
    }

    #region tutorial
    void TutorialStopEvents()
    {
        // Fixed waypoint indices 1, 5, 10 and 30 start the tutorial steps, so the return path
        // needs at least 31 event slots.
        moveControll.events[1].AddListener(delegate { StartShootTutor(); });
        moveControll.events[5].AddListener(delegate { StartReloadTutor(); });
        moveControll.events[10].AddListener(delegate { StartChangeWeaponTutor(); });
        moveControll.events[30].AddListener(delegate { StartPlasmaTutor(); });
    }

    public void StartHealTutor()
    {
        StartCoroutine(StartHealTutor_C());
    }
    IEnumerator StartHealTutor_C()
    {
        // After 5 s it shows the repair tip with a siren and a low-HP voice, and after 5 s more it
        // clears healTutorTaboo.
        yield return new WaitForSeconds(5f);
        AvoidShootController.CanShowAnyCursor = true;
        SoundController.GetInstance().PlayUI(SoundController.GetInstance().Siren);
        gameControll.PlayRepairTip(true);
        SoundController.GetInstance().PlayUI(SoundController.GetInstance().Voice_LowHP);
        yield return new WaitForSeconds(5f);
        gameControll.healTutorTaboo = false;
    }

    public void StartShootTutor()
    {
        StartCoroutine(StartShootTutor_C());
    }
    IEnumerator StartShootTutor_C()
    {
        // Slows the ship and stops enemy fire, then spawns three drones 0.3 s apart at x offsets
        // -10, 0 and 10, 40 units ahead; the counters are raised for each drone.
        GameController.needSlowSpeed = true;
        GameController.isEnemyCanShoot = false;

        for (int i = 0; i < 3; i++)
        {
            GameController.EnemyCounter++;
            GameController.DroneCounter++;
            GameObject drone = Instantiate(gameControll.dronPrefab, transform.position + new Vector3((i - 1) * 10, -5, 40), Quaternion.identity) as GameObject;
            drone.GetComponentInChildren<DroneScript>().randomDistance = 10;
            SoundController.GetInstance().Play(SoundTypes.DroneAppearance);
            yield return new WaitForSeconds(0.3f);
        }

        // Five seconds later shooting is enabled and enemies are frozen in place while the collect
        // tip shows.
        yield return new WaitForSeconds(5f);
        FindObjectOfType<PilotController>().PrepareToShoot();
        gameControll.shootController.PrepareToShooter();
        GameController.isEnemyCanFly = false;
        gameControll.PlayCollectTip(true);
        gameControll.shootController.isCanShoot = true;
    }

    public void StartReloadTutor()
    {
        // The reload step runs only in GearVR mode and only when the tutorial is on the Reload
        // step.
        if (GlobalPointManager.GearVR_Mode && GameController.tutorSceneCurStep == TutorSceneStep.Reload) StartCoroutine(StartReloadTutor_C());
    }
    IEnumerator StartReloadTutor_C()
    {
        GameController.needSlowSpeed = true;
        GameController.isEnemyCanShoot = false;
        yield return new WaitForEndOfFrame();
        gameControll.shootController.isCanReload = true;
        GameController.isEnemyCanFly = false;
        gameControll.PlayReloadTip_GearVR(true);
    }
    
    public void StartChangeWeaponTutor()
    {
        StartCoroutine(StartChangeWeaponTutor_C());
    }
    IEnumerator StartChangeWeaponTutor_C()
    {
        GameController.needSlowSpeed = true;
        GameController.isEnemyCanShoot = false;
        GameController.EnemyCounter++;
        GameController.DefenderCounter++;
        // One defender is spawned 40 units ahead; after 5 s shooting and reloading are locked
        // until the player switches to weapon 2.
        Instantiate(gameControll.defenderPrefab, transform.position + new Vector3(0f, 5f, 40), Quaternion.identity);
        SoundController.GetInstance().Play(SoundTypes.DroneAppearance);
        yield return new WaitForSeconds(5f);
        gameControll.shootController.isCanShoot = false;
        gameControll.shootController.isCanReload = false;
        GameController.isEnemyCanFly = false;
        gameControll.PlaySwitchRocketTipTutor(true);
        UIColliderController.weapon_2_access = true;
        UIColliderController._shootUI.ChangeScrapAmount();
    }

    public void StartPlasmaTutor()
    {
        StartCoroutine(StartPlasmaTutor_C());
    }
    IEnumerator StartPlasmaTutor_C()
    {
        GameController.needSlowSpeed = true;
        GameController.isEnemyCanShoot = false;
        // Same pattern as the weapon-change step, but it unlocks weapon 3.
        yield return new WaitForSeconds(5f);
        gameControll.shootController.isCanShoot = false;
        gameControll.shootController.isCanReload = false;
        GameController.isEnemyCanFly = false;
        gameControll.PlaySwitchPlasmaTipTutor(true);
        UIColliderController.weapon_3_access = true;
        UIColliderController._shootUI.ChangeScrapAmount();
    }
    #endregion
}
