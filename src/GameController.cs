/*
 * Tracks the player ship's state for one level: hit points (energyAmount) with their HUD bar and
 * cockpit-glass cracks, scrap currency, enemy spawning with per-type counters, and the vault
 * mini-game and fly-in sequence. Awake resets the static counters and flags and finds HUD widgets
 * by scene name. Start then picks tutorial or normal setup and launches UpdateSpeedAndDistance,
 * which refreshes the speed and distance readouts every 0.2 s. Damage, healing and scrap changes
 * end in UpdateHpBar or the ScrapAmount setter, so the HUD follows the numbers. Spawn coroutines
 * raise the static counters and AddPrize lowers them on a kill, which is what makes the per-type
 * limits work. Several methods are reached through Invoke or StartCoroutine by string name, so
 * renaming them breaks those calls without a compile error.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Expects MoveShip, HUDFPS, FadeScript, SWS.splineMove and Animation on the same GameObject,
/// because methods below fetch them with GetComponent and use the result without a null check
/// (HUDFPS excepted).
/// </summary>
public class GameController : MonoBehaviour {

    /// <summary>
    /// Replaced in Awake by GetComponent&lt;MoveShip&gt;(), so any Inspector value is discarded.
    /// </summary>
    public MoveShip moveController;

    /// <summary>
    /// These readouts are overwritten in Awake by GameObject.Find on fixed names, so the scene must
    /// contain objects with exactly those names or Awake throws.
    /// </summary>
    public Slider speedBar;
    public Text speedAmount;
    public Scrollbar distanceScroll;
    public Text distanceAmount;
    public Text distanceBackAmount;
    public Scrollbar distanceBackScroll;
    public Text enemyAmount;
    /// <summary>
    /// The bar that UpdateHpBar draws HP on. Start (tutorial) and ChangeEnergyBarAndUI swap it to
    /// energyBarShoot.
    /// </summary>
    public Slider energyBar;
    [SerializeField]
    public int energyAmount;
    [SerializeField]
    private int EnergyAmountMax;
    /// <summary>
    /// Adds 10% per EnergyBonus level and rounds up, e.g. base 75 at level 1 gives 82.5, which
    /// becomes 83; base 300 at level 2 gives 360.
    /// </summary>
    public int energyAmountMax { get {return Mathf.CeilToInt(EnergyAmountMax * (1+0.1f*GlobalPointManager.GetAbilityLevel(AbilityType.EnergyBonus)));} }

    public float healingTime = 3f;
    [SerializeField]
    private float timeForRestoreAcceleration;
    public GameObject tipRepair, tipCap, tipCollect, tipRotate, tipShoot, tipRepairInAvoider;
    public GameObject switchTip_GearVR, reloadTip_GearVR, repairFail;
    public GameObject switchTutor, switchPlasmaTutor;
    public Text autoPilot;
    public GameObject reinforce, reinforceTime;

    //EFFECT FOR SHIELD
    public Transform shieldEffect;
    /// <summary>
    /// Acceleration captured once in Awake. BackOldSpeed writes it back, so any other change made
    /// to accelerationFactor in the meantime is overwritten.
    /// </summary>
    private float oldAcceleration;
    public AvoidShootController shootController;
    private float prewAccelFactor;
    [SerializeField]
    private float _triggeringTime = 2f;

    /// <summary>
    /// Each SwitchGuns level trims 5% off the base time, e.g. 2 s at level 4 gives 2 × 0.8 = 1.6 s.
    /// </summary>
    public float triggeringTime{ get {return _triggeringTime * (1f - 0.05f*GlobalPointManager.GetAbilityLevel(AbilityType.SwitchGuns));} }

    //costs for improve
    public int weapon_2_Cost = 5;
    public int weapon_3_Cost = 40;

    /// <summary>
    /// Scraps spent per repair in HealForScrap and HP restored by it; ShootDownPrize is the scraps
    /// paid per kill in AddPrize.
    /// </summary>
    public int healingCost = 10;
    public int healingPower = 2;
    public int ShootDownPrize = 3;

    //should be prefabs
    public GameObject dronPrefab, bossPrefab, defenderPrefab, turtlePrefab, invisibleDronePrefab, sniperPrefab, capPrefab;
    //All the enemy types
    private static int BossCounter = 0, CaptainCounter = 0;
    public static int DroneCounter = 0, DefenderCounter = 0, TurtleCounter = 0, InvisibleCounter = 0, SniperCounter = 0, EnemyCounter = 0;

    //When the avoid mode starts we slow all droneshoot and drone spawning, so that ships won't slow down frames.
    public static bool isEnemyCanShoot, isEnemyCanFly;

    //HP BAR
    private Slider energyBarShoot;

    //Damage valus in percent for most impotant guns
    public float[] DamagePercentForBreack = new float[3] { 0.25f, 0.15f, 0.05f };
    public float minHpPercent = 0.1f;



    //CURRENCY
    [SerializeField]
    private int _ScrapAmount;
    /// <summary>
    /// The setter also refreshes the on-screen scrap count through UIColliderController._shootUI,
    /// so writing _ScrapAmount directly would leave the HUD stale; _shootUI must exist before the
    /// first assignment.
    /// </summary>
    public int ScrapAmount {
        get {
            return _ScrapAmount;
        }
        set {
            _ScrapAmount = value;
            UIColliderController._shootUI.ChangeScrapAmount();
        }
    }

    /// <summary>
    /// First-time flags per scene instance: the captain tip and the collect tip play only on the
    /// first captain or drone wave.
    /// </summary>
    private bool wasCap;
    private bool wasDrone;

    /// <summary>
    /// Runs before Start. It resets the statics so values from a previous play do not leak into
    /// this one. moveController must be fetched before oldAcceleration is read from it.
    /// </summary>
    private void Awake(){
        healTutorTaboo = false;
        reloadGatlingTime = 1.5f;
        fpsScript = GetComponent<HUDFPS>();
        needSlowSpeed = false;
        isEnemyCanShoot = true;
        isEnemyCanFly = true;
        ShipDie = false;
        FirstMineDetected = false;
        BossCounter = 0;
        EnemyCounter = 0;
        CaptainCounter = 0;
        DroneCounter = 0;
        DefenderCounter = 0;
        TurtleCounter = 0;
        SniperCounter = 0;
        InvisibleCounter = 0;

		// The Inspector energyBar is kept if no "EnergyBar" object exists.
		GameObject energyBarObj = GameObject.Find ("EnergyBar");
		if (energyBarObj != null) {
			energyBar = energyBarObj.GetComponent<Slider>();
		}

        GameObject energy_shoot_bar = GameObject.Find("EnergyBarShoot");
        if (energy_shoot_bar != null)
        {
            energyBarShoot = energy_shoot_bar.GetComponent<Slider>();
        }

        // Unlike the two bars above, these lookups are not null-checked, so a missing or renamed
        // UI object stops Awake with an exception.
        shootController = FindObjectOfType<AvoidShootController>();
        speedBar = GameObject.Find("SpeedBar").GetComponent<Slider>();
        speedAmount = GameObject.Find("SpeedAmount").GetComponent<Text>();
        distanceScroll = GameObject.Find("DistanceBar").GetComponent<Scrollbar>();
        distanceAmount = GameObject.Find("DistAmount").GetComponent<Text>();
        distanceBackScroll = GameObject.Find("AddPanel2").GetComponent<Scrollbar>();
        distanceBackAmount = GameObject.Find("DistAmount (1)").GetComponent<Text>();

        moveController = GetComponent<MoveShip>();
        oldAcceleration = moveController.accelerationFactor;
        if (shieldEffect != null)
            shieldEffect.gameObject.SetActive(false);

        // Reads mission data for the level chosen in the menu. artefactNum indexes both sprite
        // lists, so each list needs more than artefactNum entries.
        MissionInfo missionInfo = MissionsInfo.GetMissonInfo(UI_LevelMenu.CurrentSelectedLevel);

        targetName.text = missionInfo.ArtefName;
        targetIcon.sprite = artefactSprites[missionInfo.artefactNum];
        targetIcon.fillOrigin = missionInfo.artefactPart;
        targetBG.sprite = artefactBGSprites[missionInfo.artefactNum];

        // Artifact 3 makes weapon_2_Cost 1.
        if (ArtifactsController.selectedArtifact == 3)
        {
            weapon_2_Cost = 1;
        }
    }

    /// <summary>
    /// Zero-based index of the current bridge mini-game stage; StartNextLevel advances it and
    /// BreackVault passes it on plus one.
    /// </summary>
    public int miniGameLevel;
    public GameObject miniGameGO;
    public static bool miniGamePlayNow;
    public GameObject VaultRef;
    public AnimationCurve animationCurve;
    /// <summary>
    /// flyByCurve and timer drive the vault fly-in in Update; FlyToVault sets the flag and the
    /// start pose fields below.
    /// </summary>
    bool flyByCurve;
    float timer;
    public Vector3 startPos;
    public Quaternion startRot;
    public GameObject scanVault;

    /// <summary>
    /// Boss fights zero the scraps first. The tutorial branch then sets scraps, HP and locks; the
    /// normal branch gives full HP. UpdateHpBar runs last so the bar shows the chosen HP.
    /// </summary>
    void Start(){
        if(moveController.settings.bossFight)
            ScrapAmount = 0;
        
        if (moveController.settings.tutorScene)
        {
            sirenObject.SetActive(true);
            tutorSceneCurStep = TutorSceneStep.Heal;
            ScrapAmount = 1000;
            shootController.isCanShoot = false;
            shootController.isCanReload = false;
            AvoidShootController.CanShowAnyCursor = false;
            // healingPower uses the raw 300, giving 30 per repair, while energyAmount uses the
            // bonus-adjusted max: 90 at EnergyBonus level 0, or 108 at level 2 (30% of 360).
            EnergyAmountMax = 300;
            healingPower = (int)(EnergyAmountMax * 0.1f);
            energyAmount = (int)(0.3f * energyAmountMax);
            energyBar = energyBarShoot;
            UIColliderController._shootUI.ChangeScrapAmount();
            FindObjectOfType<PilotController>().ShootStatePilot();
            // Set after Awake has already read mission info for the real level. The value -1 also
            // passes every "<= 1" check in the tip methods.
            UI_LevelMenu.CurrentSelectedLevel = -1;
            // Blocks HealForScrap for the rest of the tutorial scene; only Awake clears it.
            healTutorTaboo = true;
        }
        else
        {
            sirenObject.SetActive(false);
            tutorSceneCurStep = TutorSceneStep.Null;
            energyAmount = energyAmountMax;
            // Called by name after 2 s, so the method name string must match PlayRotateTip.
            Invoke("PlayRotateTip", 2f);
        }
        UpdateHpBar();
         StartCoroutine(UpdateSpeedAndDistance());

        if (moveController.settings.bossFight)
            Object.Instantiate(Resources.Load("BossFightSounds"));
    }

    private Vector3 startContainerPos;

    /// <summary>
    /// Loops until the coroutine is stopped with its GameObject, refreshing the HUD five times a
    /// second.
    /// </summary>
    private IEnumerator UpdateSpeedAndDistance(){
        while(true){
            
            // Rounds up to whole bar steps, e.g. speed 50 of 200 with maxValue 10 gives 2.5, shown
            // as 3.
            int speedBarValue = Mathf.CeilToInt(moveController.speed / moveController.maxSpeed * speedBar.maxValue);
            speedBar.value = speedBarValue;
            // When an FPS counter is attached, the speed text shows frame rate instead of MPH.
            if (fpsScript != null)
            {
                speedAmount.text = (fpsScript.sFPS + " FPS");
            }
            else
            {
                speedAmount.text = ((int)moveController.speed).ToString() + " MPH";
            }


            // On the way back the bar shows the share of targetDistanse still ahead, e.g. target
            // 1000 at z 250 gives 0.75; going forward it shows z / target, and the miles text is
            // clamped so z 1200 reads 0.
            if (MoveShip.moveBack)
            {
                float distanceBarValue = (moveController.targetDistanse - moveController._transform.position.z) / moveController.targetDistanse;
                distanceBackScroll.value = distanceBarValue;
                distanceBackAmount.text = ((int)moveController._transform.position.z).ToString() + " MILES";
            }
            else
            {
                float distanceBarValue = moveController._transform.position.z / moveController.targetDistanse;
                distanceScroll.value = distanceBarValue;
                distanceAmount.text = ((int)Mathf.Clamp(moveController.targetDistanse - moveController._transform.position.z, 0f, moveController.targetDistanse)).ToString() + " MILES";
            }


            



            // The enemy count is only refreshed during the return flight.
            if (MoveShip.moveBack){
                enemyAmount.text = EnemyCounter.ToString();
            }
            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Edge trigger for the low-HP voice: it is set while the bar is above 2 and cleared when the
    /// voice plays.
    /// </summary>
    private bool wasHigthHP;

    /// <summary>
    /// Two parts: the bar value with a low-HP warning, then the glass tint by HP share. Both read
    /// energyAmount, so call this after every change to it.
    /// </summary>
    private void UpdateHpBar(){
        if (energyBar != null)
        {
            // Ceiling to bar steps, e.g. 15 of 100 HP on a 10-step bar gives 1.5, which becomes 2.
            // That reaches the "2 or less" branch, so the LowHP voice plays once on crossing down.
            int energyBarValue = Mathf.CeilToInt((float)energyAmount / (float)energyAmountMax * energyBar.maxValue);
            energyBar.value = energyBarValue;

            if (energyBarValue > 2f)
            {
                wasHigthHP = true;
            }
            else
            {
                if (wasHigthHP)
                {
                    wasHigthHP = false;
                    SoundController.GetInstance().Play(VoiceType.LowHP);
                }
            }
        }



        // Bands: above 0.66 is clear, above 0.33 is soft cracks, anything else (zero and negative
        // included) is hard cracks. Exactly 0.66 falls in the middle band.
        float percentHP = (float)energyAmount / (float)energyAmountMax;
        if (percentHP > 0.66f)
        {
            glassMat.SetColor("_TintColor", Color.black);

            hp06 = false;
            hp03 = false;
        }
        else if (percentHP > 0.33f)
        {
            // hp06 and hp03 make the crack sound play once per band entered. The sound is muted
            // during the Heal and GatlingShot tutorial steps.
            if (!hp06)
            {
                if (tutorSceneCurStep != TutorSceneStep.Heal && tutorSceneCurStep != TutorSceneStep.GatlingShot)
                    SoundController.GetInstance().PlayUI(SoundController.GetInstance().breackGlass1);
                hp06 = true;
            }
            hp03 = false;
            glassMat.SetColor("_TintColor", Color.gray);
            glassMat.SetTexture("_AnimTex", maskSoft);
        }
        else
        {
            if (!hp03)
            {
                if (tutorSceneCurStep != TutorSceneStep.Heal && tutorSceneCurStep != TutorSceneStep.GatlingShot)
                    SoundController.GetInstance().PlayUI(SoundController.GetInstance().breackGlass1);
                hp03 = true;
            }
            // Entering the lowest band also sets hp06, so healing back into the middle band stays
            // silent. Only rising above 0.66 clears both flags.
            hp06 = true;
            glassMat.SetColor("_TintColor", Color.gray);
            glassMat.SetTexture("_AnimTex", maskHard);
        }
    }
	
	/// <summary>
	/// Ignored once HP is at or below zero or while MoveShip.StopAllMovement is set. Each damage
	/// point costs 100 Agility score.
	/// </summary>
	public void GetDamage(int amount, Vector3 point, Vector3 normal){
        if(energyAmount > 0 && !MoveShip.StopAllMovement) {
            energyAmount -= amount;
                ScoreManager.GetInstance().AddScore(ScoreType.Agility, -100 * amount);
            if(energyAmount <= 0){
               
                // Artifact 1 revives the ship once per run at half max, rounded up, e.g. max 130
                // gives 65; without it the ship dies.
                if(ArtifactsController.selectedArtifact == 1 && !ArtifactsController.artefactUsed){
                    ArtifactsController.artefactUsed = true;
                    SoundController.GetInstance().Play(SoundTypes.Heal);
                    SoundController.GetInstance().Play(VoiceType.UseArtefact4);
                    energyAmount = Mathf.CeilToInt(energyAmountMax * 0.5f);
                    UpdateHpBar();
                }else{
                    Die();
                }
            }else{
            
                // The slowdown and shake below sit inside this check, so they only happen when
                // shieldEffect is assigned.
                if(shieldEffect != null){
                    shieldEffect.gameObject.SetActive(true);
                    shieldEffect.GetComponent<Animation>().PlayQueued("ShieldEffect", QueueMode.PlayNow);
                    shieldEffect.position = point;
                    shieldEffect.LookAt(shootController.transform.position);
                    // Cancelling first restarts the timer, so the shield stays up 1.5 s after the
                    // latest hit rather than the first.
                    CancelInvoke("OffShield");
                    Invoke("OffShield", 1.5f);
                    // Hits of 3 or more on the outbound flight slow the ship hard and shake it
                    // heavily; smaller hits and any hit on the way back give the light shake.
                    if (amount > 2f && !MoveShip.moveBack)
                    {
                        StopAndSlowMove();
                        moveController.ShakeShip(false);
                    }
                    else
                    {
                        moveController.ShakeShip(true);
                    } 
                }
            }
            UpdateHpBar();
        }
	}

    /// <summary>
    /// Does nothing at zero or below, so it cannot revive a dead ship; the result is clamped to
    /// energyAmountMax.
    /// </summary>
    public void Heal(int amount){
        if(energyAmount > 0){
            energyAmount = Mathf.Clamp(energyAmount + amount, 0, energyAmountMax);
            UpdateHpBar();
        }
    }

	/// <summary>
	/// Cuts speed to 20% and acceleration to 5%, e.g. speed 40 becomes 8. Only the acceleration is
	/// restored later. Cancelling the pending restore means back-to-back hits keep the ship slow
	/// until timeForRestoreAcceleration after the last one.
	/// </summary>
	private void StopAndSlowMove(){
		moveController.speed *=0.2f;
		moveController.accelerationFactor *= 0.05f;
		CancelInvoke ("BackOldSpeed");
		Invoke ("BackOldSpeed", timeForRestoreAcceleration);
        ProjectileController.GetInstance().StopAllTurretProjectile();
	}
	private void BackOldSpeed(){
		moveController.accelerationFactor = oldAcceleration;
	}

	private void OffShield(){
        shieldEffect.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Sets the static ShipDie flag, fades ambient sound and the screen, and reports the death
	/// position rounded down to hundreds, with a minus sign on the return flight.
	/// </summary>
	private void Die(){

        //GAMEOVER
        ShipDie = true;
        Debug.LogError("GAMEOVER");
        SoundController.GetInstance().FadeOutAmbient(MoveShip.moveBack ? 2 : 1);
        // Integer division rounds down to hundreds, e.g. z 1234.7 becomes 1234, then 12, then
        // 1200.
        Debug.Log(((int)moveController._transform.position.z / 100 * 100).ToString());
        string minus = MoveShip.moveBack ? "-" : string.Empty;
        Statictic.LogEvent(Statictic.EventNames.Death, new string[] {"position_Round:" + minus +((int)moveController._transform.position.z / 100 * 100).ToString(), "level:" + Application.loadedLevelName, "backFly:" + MoveShip.moveBack});
        GoogleAnalytics.Client.SendEventHit("GamePlay", "death", Application.loadedLevelName, MoveShip.moveBack ? -((int)moveController._transform.position.z / 100 * 100) : (int)moveController._transform.position.z / 100 * 100, false);
        StartCoroutine(GetComponent<FadeScript>().FadeIn(false));
						if (Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null) {
			// Ten slots are allocated and 0–8 are filled; slot 9 stays null when event 35 is sent.
			string[] customEvent = new string[10];
			customEvent[0] = UI_LevelMenu.CurrentSelectedLevel.ToString();
			customEvent[1] = GlobalPointManager.GetAllAbilityText ();
			customEvent[2] = ArtifactsController.selectedArtifact.ToString();
			customEvent[3] = energyAmount.ToString ();
			customEvent[4] = "fail";
			customEvent[5] = (MoveShip.moveBack ? "-" : string.Empty) + ((int)moveController._transform.position.z / 100 * 100).ToString();
			customEvent[6] = ScoreManager.GetInstance().GetScrapsUsegeText();
			customEvent[7] = ScoreManager.GetInstance().GetSumWithoutLimit().ToString();
			customEvent[8] = ScoreManager.GetInstance().GetSum().ToString();
			Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent (35, customEvent, string.Empty);
		}
	}

	/// <summary>
	/// Disables shooting for the given seconds. A repeat call restarts the countdown instead of
	/// stacking.
	/// </summary>
	internal void OffAmmo(int time)
	{
		moveController.ShakeShip(true);
		shootController.isCanShoot = false;
		CancelInvoke ("OnAmmoBack");
		Invoke ("OnAmmoBack", time);
	}

	internal void OnAmmoBack(){
		shootController.isCanShoot = true;
	}

	/// <summary>
	/// Same pattern as OffAmmo, but it takes steering away from the player until OnSpeedBack runs.
	/// </summary>
	internal void OffEngines(int time)
	{
		moveController.ShakeShip(true);
		moveController.canControll = false;
		CancelInvoke ("OnSpeedBack");
		Invoke ("OnSpeedBack", time);
	}
	
	internal void OnSpeedBack(){
		moveController.canControll = true;
	}

	/// <summary>
	/// The int overload caps live drones at 100. The string overload reads "amount_limit", e.g.
	/// "5_20"; int.Parse throws on a non-number, and a string without '_' throws when vals[1] is
	/// read.
	/// </summary>
	public void AddEnemyBot(int amount){
		StartCoroutine (AddEnemyBot_C (amount, 100));
	}
	public void AddEnemyBot(string amount){
		string[] vals = amount.Split ('_');
		StartCoroutine (AddEnemyBot_C (int.Parse (vals[0]), int.Parse (vals[1])));
	}

	/// <summary>
	/// The limit is tested before every spawn against the shared static counter, so concurrent
	/// waves share it. For example, 18 live drones, limit 20 and amount 5 spawn only 2.
	/// </summary>
	private IEnumerator AddEnemyBot_C(int amount, int limit){
        if (!wasDrone)
        {
            wasDrone = true;
            if (!moveController.settings.tutorScene)
            {
                PlayCollectTip();
            }
        }
		for (int i = 0 ; i < amount && (DroneCounter < limit) ; i++) {
			Vector2 kof = new Vector2(1f,1f);
			// The integer Random.Range excludes its maximum, so k is -1 or 0 and each axis flips
			// sign about half the time.
			int k = Random.Range(-1 , 1);
			int k2 = Random.Range(-1 , 1);
			if(k < 0)
				kof.x *= -1;
			if(k2 < 0)
				kof.y *= -1;
			EnemyCounter ++;
			DroneCounter ++;
            // Spawns 30–59 units to the side and vertically and 50–69 units ahead of this object;
            // spawns are spaced 0.3 s apart.
            Instantiate(dronPrefab, transform.position + new Vector3(Random.Range(30, 60) * kof.x, Random.Range(30, 60) * kof.y, Random.Range(50, 70)), Quaternion.identity);
            SoundController.GetInstance().Play(SoundTypes.DroneAppearance);
			yield return new WaitForSeconds(.3f);
		}
	}
	

	public void AddEnemyDefender(int amount){
		StartCoroutine (AddEnemyDefender_C (amount, 100));
	}

	public void AddEnemyDefender(string amount){
		string[] vals = amount.Split ('_');
		StartCoroutine (AddEnemyDefender_C (int.Parse (vals[0]), int.Parse (vals[1])));
	}
	
	/// <summary>
	/// Same limit rule as the drones. The vertical offset here ignores kof.y, so defenders appear
	/// level with or above this object.
	/// </summary>
	private IEnumerator AddEnemyDefender_C(int amount, int limit){
        for (int i = 0; i < amount && (DefenderCounter < limit); i++)
        {
            Debug.Log("defender here");
            Vector2 kof = new Vector2(1f, 1f);
            int k = Random.Range(-1, 1);
            int k2 = Random.Range(-1, 1);
            if (k < 0)
                kof.x *= -1;
            if (k2 < 0)
                kof.y *= -1;
            EnemyCounter++;
            DefenderCounter++;
            Instantiate(defenderPrefab, transform.position + new Vector3(Random.Range(30, 60) * kof.x, Random.Range(0, 60), Random.Range(50, 70)), Quaternion.identity);
            SoundController.GetInstance().Play(SoundTypes.DroneAppearance);
            yield return new WaitForSeconds(.3f);
        }
    }

    public void AddEnemyTurtle(int amount)
    {
        StartCoroutine(AddEnemyTurtle_C(amount, 100));
    }

    public void AddEnemyTurtle(string amount)
    {
        string[] vals = amount.Split('_');
        StartCoroutine(AddEnemyTurtle_C(int.Parse(vals[0]), int.Parse(vals[1])));
    }

    /// <summary>
    /// Same spawn pattern and limit rule as drones, counted in TurtleCounter.
    /// </summary>
    private IEnumerator AddEnemyTurtle_C(int amount, int limit)
    {
        for (int i = 0; i < amount && (TurtleCounter < limit); i++)
        {
            Debug.Log("turtle here");
            Vector2 kof = new Vector2(1f, 1f);
            int k = Random.Range(-1, 1);
            int k2 = Random.Range(-1, 1);
            if (k < 0)
                kof.x *= -1;
            if (k2 < 0)
                kof.y *= -1;
            EnemyCounter++;
            TurtleCounter++;
            Instantiate(turtlePrefab, transform.position + new Vector3(Random.Range(30, 60) * kof.x, Random.Range(30, 60) * kof.y, Random.Range(50, 70)), Quaternion.identity);
            SoundController.GetInstance().Play(SoundTypes.DroneAppearance);
            yield return new WaitForSeconds(.3f);
        }
    }

    public void AddInvisibleEnemy(int amount)
    {
        StartCoroutine(AddInvisibleEnemy_C(amount, 100));
    }

    public void AddInvisibleEnemy(string amount)
    {
        string[] vals = amount.Split('_');
        StartCoroutine(AddInvisibleEnemy_C(int.Parse(vals[0]), int.Parse(vals[1])));
    }

    /// <summary>
    /// Same as the other spawners but without the appearance sound.
    /// </summary>
    private IEnumerator AddInvisibleEnemy_C(int amount, int limit)
    {
        for (int i = 0; i < amount && (InvisibleCounter < limit); i++)
        {
            Debug.Log("invis here");
            Vector2 kof = new Vector2(1f, 1f);
            int k = Random.Range(-1, 1);
            int k2 = Random.Range(-1, 1);
            if (k < 0)
                kof.x *= -1;
            if (k2 < 0)
                kof.y *= -1;
            EnemyCounter++;
            InvisibleCounter++;
            Instantiate(invisibleDronePrefab, transform.position + new Vector3(Random.Range(30, 60) * kof.x, Random.Range(30, 60) * kof.y, Random.Range(50, 70)), Quaternion.identity);
            yield return new WaitForSeconds(.3f);
        }
    }

    public void AddEnemySniper(int amount)
    {
        StartCoroutine(AddEnemySniper_C(amount, 100));
    }

    public void AddEnemySniper(string amount)
    {
        string[] vals = amount.Split('_');
        StartCoroutine(AddEnemySniper_C(int.Parse(vals[0]), int.Parse(vals[1])));
    }

    /// <summary>
    /// Same spawn pattern and limit rule, counted in SniperCounter.
    /// </summary>
    private IEnumerator AddEnemySniper_C(int amount, int limit)
    {
        for (int i = 0; i < amount && (SniperCounter < limit); i++)
        {
            Debug.Log("sniper here");
            Vector2 kof = new Vector2(1f, 1f);
            int k = Random.Range(-1, 1);
            int k2 = Random.Range(-1, 1);
            if (k < 0)
                kof.x *= -1;
            if (k2 < 0)
                kof.y *= -1;
            EnemyCounter++;
            SniperCounter++;
            Instantiate(sniperPrefab, transform.position + new Vector3(Random.Range(30, 60) * kof.x, Random.Range(30, 60) * kof.y, Random.Range(50, 70)), Quaternion.identity);
            SoundController.GetInstance().Play(SoundTypes.DroneAppearance);
            yield return new WaitForSeconds(.3f);
        }
    }





    public void AddEnemyCaptain(bool overLimit){
		StartCoroutine(AddEnemyCaptain_C(overLimit));
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so this spawns when overLimit is set or when no captain
	/// and no boss are alive. The check runs before the 0.5 s wait and the counter rises after it,
	/// so two calls inside that window both pass.
	/// </summary>
	private IEnumerator AddEnemyCaptain_C(bool overLimit){
		if (overLimit ||CaptainCounter <= 0 && BossCounter <=0) {
			Debug.Log("wait me");
			yield return new WaitForSeconds(0.5f);

            SoundController.GetInstance().Play(VoiceType.Captain);
			SWS.splineMove curveControll = GetComponent<SWS.splineMove> ();

			GameObject capGO = Instantiate(capPrefab, transform.position + new Vector3(0, 0, 70), Quaternion.identity) as GameObject;
			capGO.GetComponent<CatchUpScript>().moveControll = moveController;
			SWS.splineMove capCurveControll = capGO.GetComponent<SWS.splineMove>();
			// The captain gets the player's path, spline speed and current waypoint, so it starts
			// moving alongside the ship.
			capCurveControll.SetPath(moveController.settings.TEST_startFromEnd ? moveController.settings.testPathBack : moveController.settings.path);
			capCurveControll.speed = curveControll.speed;
			capCurveControll.startPoint =  curveControll.currentPoint;
            capCurveControll.StartMove();

			RocketLaunch rocketScript = capGO.GetComponent<RocketLaunch>();
			// The captain's rockets aim at the ship's damage points and report back to this
			// controller.
			rocketScript.mainTargets = moveController.damagePoints;
			rocketScript.gameControll = this;

			EnemyCounter ++;
			CaptainCounter++;

            if (!wasCap)
            {
                wasCap = true;
                PlayCapTip();
            }
		}
	}

	
	public void AddEnemyBoss(bool overLimit){
		StartCoroutine(AddEnemyBoss_C(overLimit));
	}
	
	/// <summary>
	/// Allowed when overLimit is set or no boss is alive. It needs a BossFightSounds object in the
	/// scene (Start creates one in boss fights) with at least three entries in bossSpeech.
	/// </summary>
	private IEnumerator AddEnemyBoss_C(bool overLimit){
        
        if (overLimit || BossCounter <= 0)
        {
            Debug.Log("wait me");
            yield return new WaitForSeconds(0.5f);

            BossFightSounds bSound = FindObjectOfType<BossFightSounds>();

            bSound.PlayBossSpeach(bSound.bossSpeech[2]);

            SWS.splineMove curveControll = GetComponent<SWS.splineMove>();
            // Spawns the boss at a fixed offset from the trap when one is set, otherwise 70 units
            // ahead.
            Vector3 pos = moveController.settings.trap != null ? moveController.settings.trap.transform.position + new Vector3(4f ,80f ,30f) : transform.position + new Vector3(0, 0, 70);
            GameObject bossGO = Instantiate(bossPrefab, pos, Quaternion.identity) as GameObject;

            bossGO.GetComponent<CatchUpScript>().moveControll = moveController;

            SWS.splineMove bossCurveControll = bossGO.GetComponent<SWS.splineMove>();

            bossCurveControll.SetPath(moveController.settings.TEST_startFromEnd  ? moveController.settings.testPathBack : moveController.settings.path);

            // In boss fights this second SetPath replaces the one just made, so the boss always
            // takes testPathBack there.
            if (moveController.settings.bossFight)
                bossCurveControll.SetPath(moveController.settings.testPathBack);


            bossCurveControll.speed = curveControll.speed;
            bossCurveControll.startPoint = curveControll.currentPoint;
            bossCurveControll.StartMove();

            RocketLaunch rocketScript = bossGO.GetComponent<RocketLaunch>();
            rocketScript.mainTargets = moveController.damagePoints;
            rocketScript.gameControll = this;

            EnemyCounter++;
            BossCounter++;

            // Only in boss fights does the boss start its arming timer and the portal switch to
            // its destroyed model.
            if (moveController.settings.bossFight)
            {
                bossGO.GetComponent<BossArming>().StartTimerBossTimer();
                DestroyPortal();
            }
        }
	}

    internal void PLayEnemyVoiceSound(string enemyVoiceFileName)
    {
        // Loads the clip from Resources/EnemyVoices by file name.
        var speech = Resources.Load("EnemyVoices/" + enemyVoiceFileName) as AudioClip;
        SoundController.GetInstance().PlayUI(speech);
    }

    //CHANGE TO UI

    public void ChangeEnergyBarAndUI(bool win){
        if (win) {
            if (!moveController.settings.bossFight) {
               
            ScrapAmount = ScrapAmount + StartScrapsAmount();} 
            energyBar = energyBarShoot;
		} else {
            if (!moveController.settings.bossFight) {
                ScrapAmount = ScrapAmount + StartScrapsAmount();
            }
            energyBar = energyBarShoot;
		}
		
		UpdateHpBar();
	}

    /// <summary>
    /// 5 scraps per ScrapsOnStart level, e.g. level 3 gives 15.
    /// </summary>
    private static int StartScrapsAmount()
    {
        return 5 * GlobalPointManager.GetAbilityLevel(AbilityType.ScrapsOnStart);
    }

    /// <summary>
    /// Silently ignored while healTutorTaboo is set. The cost check uses &lt;=, so spending exactly
    /// the last scraps is allowed, e.g. cost 10 with 10 scraps leaves 0.
    /// </summary>
    internal void HealForScrap()
    {
        if (!healTutorTaboo )
        {
            if (healingCost <= ScrapAmount)
            {
                // In the tutorial's heal step a repair also advances the tutorial before paying.
                if (moveController.settings.tutorScene && tutorSceneCurStep == TutorSceneStep.Heal)
                    StartMoveAfterHealTutor();
                ScoreManager.GetInstance().AddScrapsChange("Healing");
                RemoveScrapsWithEffect(healingCost);
                energyAmount = Mathf.Clamp(energyAmount + healingPower, 0, energyAmountMax);
                UpdateHpBar();
                SoundController.GetInstance().PlayUI(SoundController.GetInstance().Heal_UI);
            }
            else
            {
                SoundController.GetInstance().PlayUI(SoundController.GetInstance().Heal_UI_Fail);
                PlayRepairFailAnim();
            }
        }
    }

    /// <summary>
    /// Adds score and scraps for a kill and frees a slot in that type's counter so spawners can
    /// fill it again. Rockets have no counter, and Null counts as a trap with no scraps.
    /// </summary>
    internal void AddPrize(EnemyType enemyType){

            
                switch (enemyType) {
                    case EnemyType.Null:ScoreManager.GetInstance().AddScore(ScoreType.Traps, 100); break;
                    case EnemyType.Drone:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 150); 
                        DroneCounter --;
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    case EnemyType.Captain:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 1000);
                        CaptainCounter--;
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    case EnemyType.Rocket:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 50);
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    case EnemyType.Boss:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 1500);
                        BossCounter--;
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    case EnemyType.Defender:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 200);
                        DefenderCounter--;
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    case EnemyType.Turtle:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 300);
                        TurtleCounter--;
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    case EnemyType.Invisible:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 300);
                        InvisibleCounter--;
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    case EnemyType.Sniper:
                        ScoreManager.GetInstance().AddScore(ScoreType.Enemy, 300);
                        SniperCounter--;
                        AddScrapsWithEffect(ShootDownPrize);
                        break;
                    default: break;
                }
       
            // Logged for every type, including those the switch ignores.
            ScoreManager.GetInstance().AddScrapsChange(enemyType.ToString());
    }

    /// <summary>
    /// The HUD canvas is found by name once and then cached. The popup's local transform is reset
    /// so it sits at the canvas origin at unit scale before showing the amount.
    /// </summary>
    private void AddScrapsWithEffect(int amount) {
        ScrapAmount += amount;
        if (hudCanvas2 == null)
        {
            hudCanvas2 = GameObject.Find("HUDCanvas (2)").GetComponent<RectTransform>();
        }
        RectTransform scrapsObj = Instantiate(addScrapsPrefab).GetComponent<RectTransform>();
        scrapsObj.SetParent(hudCanvas2);
        scrapsObj.localScale = new Vector3(1f, 1f, 1f);
        scrapsObj.localRotation = Quaternion.identity;
        scrapsObj.localPosition = Vector3.zero;
        SetUICorrectNumber(scrapsObj, amount);
    }

    /// <summary>
    /// Does not check the balance; HealForScrap checks before calling it.
    /// </summary>
    public void RemoveScrapsWithEffect(int cost){
        ScrapAmount -= cost;
        if (hudCanvas2 == null)
        {
            hudCanvas2 = GameObject.Find("HUDCanvas (2)").GetComponent<RectTransform>();
        }
        RectTransform scrapsObj = Instantiate(removeScrapsPrefab).GetComponent<RectTransform>();
        scrapsObj.SetParent(hudCanvas2);
        scrapsObj.localScale = new Vector3(1f, 1f, 1f);
        scrapsObj.localRotation = Quaternion.identity;
        scrapsObj.localPosition = Vector3.zero;
        SetUICorrectNumber(scrapsObj, cost);
    }

    private void SetUICorrectNumber(RectTransform ScrapsObject, int amount)
    {
        ScrapsObject.GetComponent<ScrapsAmountMaker>().SetCorrectNumber(amount);
    }

	/// <summary>
	/// "&lt;= 1" covers the first levels and the tutorial value -1.
	/// </summary>
	internal void PlayRepairTip(){
        if (UI_LevelMenu.CurrentSelectedLevel <= 1)
            tipRepair.GetComponent<Animation>().PlayQueued("TipRepair");
    }
	
	/// <summary>
	/// The tutorial variant also switches the cursor to UI-only mode while the tip is shown.
	/// </summary>
	internal void PlayRepairTip(bool show){
        shootController.ChangeCursorOnUIOnly(show);
        if (show)
            tipRepair.GetComponent<Animation>().PlayQueued("TipRepair_tutor");
        else
            tipRepair.GetComponent<Animation>().PlayQueued("TipRepair_tutor_off");
    }

	internal void PlayCapTip(){
		tipCap.GetComponent<Animation>().PlayQueued("TipCap");
	}

	internal void PlayCollectTip(){
        if (UI_LevelMenu.CurrentSelectedLevel <= 1 && !moveController.settings.tutorScene)
            tipCollect.GetComponent<Animation>().PlayQueued("TipCollect");
	}

    internal void PlayCollectTip(bool show)
    {
        if (show)
            tipCollect.GetComponent<Animation>().PlayQueued("TipCollect_tutor");
        else
           tipCollect.GetComponent<Animation>().PlayQueued("TipCollect_tutor_off");
    }

	internal void PlayRotateTip(){
        if (UI_LevelMenu.CurrentSelectedLevel <= 1)
            tipRotate.GetComponent<Animation>().PlayQueued("tip_rotae");
	}

	/// <summary>
	/// This and the avoid-mode heal tip play the same clip name on their own tip objects.
	/// </summary>
	internal void PlayShootTip(){
        if (UI_LevelMenu.CurrentSelectedLevel <= 1)
            tipShoot.GetComponent<Animation>().PlayQueued("tip_rotae");
	}

	internal void PlayHealAvoidModeTip(){
        if (UI_LevelMenu.CurrentSelectedLevel <= 1)
            tipRepairInAvoider.GetComponent<Animation>().PlayQueued("tip_rotae");
	}
	
	/// <summary>
	/// Plays only with GearVR_Mode on and level 2 selected.
	/// </summary>
	internal void PlaySwitchTip_GearVR(){
        if (GlobalPointManager.GearVR_Mode && UI_LevelMenu.CurrentSelectedLevel == 2) {
			switchTip_GearVR.GetComponent<Animation>().PlayQueued("tip_switch");
		}
	}
	
	internal void PlayReloadTip_GearVR(){
        if (GlobalPointManager.GearVR_Mode)
        {
			reloadTip_GearVR.GetComponent<Animation>().PlayQueued("tip_reload");
		}
	}

	internal void PlayReloadTip_GearVR(bool show){
        if (GlobalPointManager.GearVR_Mode)
        {
            if (show)
                reloadTip_GearVR.GetComponent<Animation>().PlayQueued("tip_reload_tutor");
            else
                reloadTip_GearVR.GetComponent<Animation>().PlayQueued("tip_reload_tutor_off");
        }
    }

    public void PlaySwitchRocketTipTutor(bool show)
    {
        shootController.ChangeCursorOnUIOnly(show);
        if (show)
        {
            switchTutor.GetComponent<Animation>().PlayQueued("tip_switch_tutor");
        }
        else
        {
           switchTutor.GetComponent<Animation>().PlayQueued("tip_switch_tutor_off");
        }
    }

    public void PlaySwitchPlasmaTipTutor(bool show)
    {
        shootController.ChangeCursorOnUIOnly(show);
        if (show)
        {
            switchPlasmaTutor.GetComponent<Animation>().PlayQueued("tip_switch_tutor");
        }
        else
        {
            switchPlasmaTutor.GetComponent<Animation>().PlayQueued("tip_switch_tutor_off");
        }
    }

	private void PlayRepairFailAnim() 
	{
		repairFail.GetComponent<Animation>().PlayQueued("RepairFail");
	}

	/// <summary>
	/// Uses the tutorial mini-game prefab in the scene named "test 0" and the normal one elsewhere.
	/// It loads from Resources/MiniGames, places it at the ship container and sends event 33 with
	/// slots 0–3.
	/// </summary>
	public void StartBridgeGame() {
        miniGamePlayNow = true;
        AvoidShootController.CanShowAnyCursor = true;
        string path = string.Empty;

        switch (Application.loadedLevelName)
        {
            case "test 0":
                path = "MiniGame_tutor_new";
                break;
            default:
                path = "MiniGame_new";
                break;
        }
		miniGameGO = Instantiate(Resources.Load("MiniGames/"+ path)) as GameObject;
        miniGameGO.transform.position = moveController.shipMoveContainer.position;
        miniGameGO.GetComponent<Animation>().PlayQueued("ShowMiniGame", QueueMode.PlayNow);

        if (Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null) {
			string[] customEvent = new string[10];
			customEvent[0] = UI_LevelMenu.CurrentSelectedLevel.ToString();
			customEvent[1] = GlobalPointManager.GetAllAbilityText ();
			customEvent[2] = ArtifactsController.selectedArtifact.ToString();
			customEvent[3] = energyAmount.ToString();

			Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent (33, customEvent, string.Empty);
		}
	}
	
	/// <summary>
	/// Clears the mini-game flag and cursor mode. A win plays MiniGame_Win on this object; a loss
	/// also hides the mini-game with its lose text. Event 34 adds the result and the current stage.
	/// </summary>
	public void EndMiniGame(bool win) {
        Debug.Log("EndMiniGame");
        miniGamePlayNow = false;
        AvoidShootController.CanShowAnyCursor = false;
        SoundController.GetInstance().FadeInAmbient();
		if (win) {
			GetComponent<Animation>().PlayQueued("MiniGame_Win", QueueMode.CompleteOthers);
            SoundController.GetInstance().PlayUI(SoundController.GetInstance().GetPrizeWinMiniGame);
        } else {
			miniGameGO.GetComponent<Animation>().PlayQueued("HideMiniGameAndLooseText", QueueMode.PlayNow);
			GetComponent<Animation>().PlayQueued("MiniGame_Loose", QueueMode.CompleteOthers);
            SoundController.GetInstance().PlayUI(SoundController.GetInstance().GetPrizeLooseMiniGame);
        }

		if (Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance != null) {
			
			string[] customEvent = new string[10];
			customEvent[0] = UI_LevelMenu.CurrentSelectedLevel.ToString();
			customEvent[1] = GlobalPointManager.GetAllAbilityText ();
			customEvent[2] = ArtifactsController.selectedArtifact.ToString();
			customEvent[3] = energyAmount.ToString();
			customEvent[4] = UI_Game_Bridge.GetInstance().miniGameResult.ToString();
			customEvent[5] = miniGameLevel.ToString();
			Assets.SyranexAPI.Scripts.SyranexAPIEvents.Instance.SendCustomEvent (34, customEvent, string.Empty);
		}
	}

    /// <summary>
    /// Time score is the timer limit times 20, e.g. 30 gives 600. Stages 0, 1 and 2 open vault
    /// stages 1–3 for 1000, 2000 and 3000 points.
    /// </summary>
    internal void WinMiniGame()
    {
        miniGameGO.GetComponent<Animation>().PlayQueued("HideMiniGame");
        ScoreManager.GetInstance().AddScore(ScoreType.PuzzleTime, UI_Game_Bridge.GetInstance().GetTimerLimit() * 20);
        switch (miniGameLevel)
        {
            case 0: OpenVaultStage("stage1"); ScoreManager.GetInstance().AddScore(ScoreType.Puzzle, 1000); break;
            case 1: OpenVaultStage("stage2"); ScoreManager.GetInstance().AddScore(ScoreType.Puzzle, 2000); break;
            case 2: OpenVaultStage("stage3"); ScoreManager.GetInstance().AddScore(ScoreType.Puzzle, 3000); break;
            default: break;
        }
        StartNextLevel();
    }

    /// <summary>
    /// Hides the finished stage's timer. With three preset parts, stages 0 and 1 advance and
    /// re-show the mini-game, while stage 2 ends it as a win.
    /// </summary>
    public void StartNextLevel(){
        BridgeMainGame.bridgeMiniGame.timerText[miniGameLevel].gameObject.SetActive(false);
        if (miniGameLevel == miniGameGO.GetComponent<BridgeMainGame>().presetParts.Length - 1)
        {
            EndMiniGame(true);
        }
        else
        {
            miniGameLevel++;
            miniGameGO.GetComponent<Animation>().PlayQueued("ShowMiniGame");
        }
    }

	/// <summary>
	/// win is an int where 1 means success. The PlayerPrefs key is set to 1 whatever the result.
	/// </summary>
	public void ContinueAfterMiniGame(int win){
        PlayerPrefs.SetInt(UI_LevelMenu.firstPartFirstLevelComplite, 1);
        miniGameGO.SetActive(false);
        miniGamePlayNow = false;
		moveController.StartWayBack(win == 1);
    }

    /// <summary>
    /// Saves the ship's current position, container offset and rotation as start pose and sets
    /// flyByCurve; Update then blends toward the vault and calls ConnectionToVault when done.
    /// </summary>
    internal void FlyToVault()
    {
        flyByCurve = true;
        startPos = moveController._transform.position;
        startContainerPos = moveController.shipMoveContainer.localPosition;
        startRot = moveController.shipModel.rotation;
        Invoke("ChangeAutoPilotText", 0.5f);
        FindObjectOfType<PilotController>().StartRelaxAnim();
        FindObjectOfType<MoveContainerScripts>().SlowHideTunnel();
    }

    void ChangeAutoPilotText()
    {
        autoPilot.text = "ON";
        SoundController.GetInstance().Play(VoiceType.AutoPilot);
    }

    /// <summary>
    /// Called from Update when the fly-in ends. It stops the ship. A boss fight closes the trap and
    /// leaves after 5 s through AvoidBossTrap; otherwise the vault scan starts with a voice line
    /// after 1 s.
    /// </summary>
    internal void ConnectionToVault()
    {
        moveController.speed = 0f;
        AvoidShootController.CanShowAnyCursor = false;

        if (moveController.settings.bossFight)
        {
            Invoke("AvoidBossTrap", 5f);
            moveController.settings.trap.GetComponent<Animation>().Play("closeTrap");
            SoundController.GetInstance().FadeInAmbient();
            SoundController.GetInstance().FadeOutAmbient(2);
        }
        else
        {
            Invoke("ScanVoice", 1f);
            scanVault.GetComponent<Animation>().PlayQueued("scan_prepare");
            FindObjectOfType<PilotController>().StartThink();
        }
        FindObjectOfType<PilotController>().StartActionPanelAnim();
    }

    /// <summary>
    /// Starts the return flight as a success and plays the boss-fight prepare-to-shoot line.
    /// </summary>
    void AvoidBossTrap()
    {
        AvoidShootController.CanShowAnyCursor = false;
        moveController.StartWayBack(true);
        SoundController.GetInstance().PlayUI(FindObjectOfType<BossFightSounds>().voicePrepareToShoot);
    }

    void ScanVoice()
    {
        SoundController.GetInstance().Play(VoiceType.VailtConnection);
    }

    void OpenVaultStage(string animName)
    {
        StartCoroutine(OpenVaultStageCor(animName));
    }

    /// <summary>
    /// Waits 3 s, then plays the named state on the vault Animator. The names must match its
    /// states; stage3 also starts the pilot's end animation.
    /// </summary>
    IEnumerator OpenVaultStageCor(string animName)
    {
        yield return new WaitForSeconds(3f);
        moveController.settings.VaultAnimController.GetComponent<Animator>().Play(animName);

        switch (animName)
        {
            case "stage1": SoundController.GetInstance().PlayUI(SoundController.GetInstance().OpenVaultStage1); break;
            case "stage2": SoundController.GetInstance().PlayUI(SoundController.GetInstance().OpenVaultStage2); break;
            case "stage3": SoundController.GetInstance().PlayUI(SoundController.GetInstance().OpenVaultStage3);
                FindObjectOfType<PilotController>().StartEndStateAnim();
                break;
            default: break;
        }


    }

    /// <summary>
    /// Speeds up the tesseract spin, then TakeTessCor pulls it toward the ship.
    /// </summary>
    void TakeTesseract()
    {
        TesseractAnim tessScript = FindObjectOfType<TesseractAnim>();
        tessScript.rotationSpeed = 180f;
        StartCoroutine(TakeTessCor(tessScript.transform));
    }

    /// <summary>
    /// Moves the object linearly to 5 units below this object over 3 s, e.g. halfway at 1.5 s, then
    /// hides it. endPos is fixed at the start, so it does not follow the ship.
    /// </summary>
    IEnumerator TakeTessCor(Transform trans)
    {
        float duration = 3f;
        float time = 0f;
        Vector3 startPos = trans.position;
        Vector3 endPos = transform.position - Vector3.up * 5f;
        GetComponentInChildren<LaserBuild>().Activate(trans);
        while (time < duration)
        {
            trans.position = Vector3.Lerp(startPos, endPos, time / duration);
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        trans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes miniGameLevel + 1, e.g. 1 while still on the first stage.
    /// </summary>
    void BreackVault()
    {
        FindObjectOfType<PilotController>().StartEndStateAnim();
        moveController.settings.VaultAnimController.GetComponent<VaultScripts>().BruteForce(miniGameLevel + 1);
    }

    public GameObject alarmObj;

    /// <summary>
    /// Started and stopped by string name so that StopCoroutine("AlarmBlink") in AlarmOff can end
    /// it.
    /// </summary>
    void AlarmOn()
    {
        StartCoroutine("AlarmBlink");
    }

    void AlarmOff()
    {
        StopCoroutine("AlarmBlink");
        alarmObj.SetActive(false);
    }

    /// <summary>
    /// Pulses the alarm's alpha between about 0 and 0.5 at 0.5 per second, so one full cycle takes
    /// about 2 s. The direction flips only after crossing a bound, so alpha can slightly overshoot.
    /// </summary>
    IEnumerator AlarmBlink()
    {
        
        Material alarmMat = alarmObj.GetComponent<Renderer>().material;
        Color startColor = alarmMat.GetColor("_TintColor");
        float startSpeed = 0.5f;
        float speed = startSpeed;
        float alpha = 0f;
        startColor.a = alpha;
        
        alarmMat.SetColor("_TintColor", startColor);
        alarmObj.SetActive(true);

        while (true)
        {
            if (alpha > 0.5f)
            {
                speed = -startSpeed;
            }
            if (alpha < 0f)
            {
                speed = startSpeed;
            }
            alpha += Time.deltaTime * speed;
            startColor.a = alpha;
            alarmMat.SetColor("_TintColor", startColor);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Swaps the intact portal for its destroyed model; if either is missing, only an error is
    /// logged.
    /// </summary>
    void DestroyPortal()
    {
        if (moveController.settings.portal != null && moveController.settings.portalDestroyed != null)
        {
            moveController.settings.portal.SetActive(false);
            moveController.settings.portalDestroyed.SetActive(true);
        }
        else
            Debug.LogError("You try to destroy portal. Try harder");
    }

    /// <summary>
    /// Stopping the previous countdown by name keeps a single timer on screen when reinforcements
    /// are announced again.
    /// </summary>
    public void StartEnemyReinforceTimer(int time) {
        reinforce.SetActive(true);
        reinforceTime.SetActive(true);
        StopCoroutine("TimerCount");
        StartCoroutine("TimerCount", time);
    }

    /// <summary>
    /// Shows each second before decrementing, e.g. 3 shows 3, 2, 1, a second each, then hides after
    /// 3 s.
    /// </summary>
    IEnumerator TimerCount(int time) {
        Text reinTx = reinforceTime.GetComponent<Text>();
        while (time > 0) {
            reinTx.text = time.ToString();
            time--;
            yield return new WaitForSeconds(1f);
        }
        reinforce.SetActive(false);
        reinforceTime.SetActive(false);
    }

    /// <summary>
    /// Drives the vault fly-in while flyByCurve is set and handles the tutorial keyboard shortcut
    /// for the heal step.
    /// </summary>
    private void Update()
    {
        if (flyByCurve)
        {
            timer += Time.deltaTime;
            // Clamping makes timer exactly 10f at the end, which the equality check below relies
            // on; it is not reset, so a second fly-in in the same scene ends on its first frame.
            timer = Mathf.Clamp(timer, 0f, 10f);
            // With c the curve value, position is startPos × (1 − c) + VaultPoint × c, so the ship
            // reaches the vault exactly when c is 1.
            moveController._transform.position = startPos * (1 - animationCurve.Evaluate(timer)) + moveController.settings.VaultPoint.position * animationCurve.Evaluate(timer);
            moveController.shipMoveContainer.localPosition = Vector3.Lerp(startContainerPos, Vector3.zero, animationCurve.Evaluate(timer));
            moveController.shipModel.rotation = Quaternion.Lerp(startRot, Quaternion.identity, animationCurve.Evaluate(timer));
            if (timer == 10f)
            {
                flyByCurve = false;
                ConnectionToVault();
            }
        }
        // The H key completes the heal tutorial step, the same as a paid repair.
        if (Input.GetKeyDown(KeyCode.H) && moveController.settings.tutorScene && tutorSceneCurStep == TutorSceneStep.Heal)
        {
            StartMoveAfterHealTutor();
        }
    }

    /// <summary>
    /// Moves the tutorial from healing to the gatling step: the siren goes off, the ship starts its
    /// way back, enemies may fly and the repair tip is hidden.
    /// </summary>
    public void StartMoveAfterHealTutor()
    {
        SoundController.GetInstance().PlayUI(SoundController.GetInstance().FirstHeal);
        sirenObject.SetActive(false);
        tutorSceneCurStep = TutorSceneStep.GatlingShot;
        moveController.StartWayBack(true);
        isEnemyCanFly = true;
        AvoidShootController.CanShowAnyCursor = true;
            PlayRepairTip(false);
    }

    /// <summary>
    /// Lifts the tutorial locks on movement, enemies and shooting; reloading stays off during the
    /// GatlingShot and Reload steps.
    /// </summary>
    public void StartMoveAfterTutor()
    {
        needSlowSpeed = false;
        isEnemyCanFly = true;
        isEnemyCanShoot = true;
        shootController.isCanShoot = true;
        if (tutorSceneCurStep != TutorSceneStep.GatlingShot && tutorSceneCurStep != TutorSceneStep.Reload) 
            shootController.isCanReload = true;
    }

    public static bool FirstMineDetected;
    public Image targetIcon;
    public Image targetBG;
    public Text targetName;
    public List<Sprite> artefactSprites;
    public List<Sprite> artefactBGSprites;
    /// <summary>
    /// Static flags: ShipDie is set by Die, and needSlowSpeed is cleared in Awake and
    /// StartMoveAfterTutor.
    /// </summary>
    public static bool ShipDie;
    public static bool needSlowSpeed;
    public GameObject addScrapsPrefab;
    public GameObject removeScrapsPrefab;
    /// <summary>
    /// Cached by AddScrapsWithEffect and RemoveScrapsWithEffect after the first lookup.
    /// </summary>
    private RectTransform hudCanvas2;
    public static bool FirstHealDetected;
    public HUDFPS fpsScript;
    public GameObject sirenObject;
    [SerializeField]
    private Material glassMat;
    [SerializeField]
    private Texture maskHard;
    [SerializeField]
    private Texture maskSoft;
    /// <summary>
    /// Band flags for UpdateHpBar: set on entering the middle (hp06) and lowest (hp03) bands,
    /// cleared above 0.66.
    /// </summary>
    private bool hp06;
    private bool hp03;
    public bool healTutorTaboo;

    /// <summary>
    /// Static, so every script reads the same tutorial step; Start sets it to Heal or Null.
    /// </summary>
    public static TutorSceneStep tutorSceneCurStep;

    public int gatlingHolder = 15;
    public int gatlingHolderMax = 15;
    /// <summary>
    /// Reset to 1.5 in Awake, so Inspector changes to it are discarded.
    /// </summary>
    public float reloadGatlingTime = 1.5f;

}
