/*
 * Drives gaze selection: each frame a ray along this transform's forward direction picks a tagged
 * collider. Holding the gaze fills that target's slider until it triggers a level load, a
 * scrap-paid repair or a weapon switch. Update picks the target, AddTimerLoad and AddTimer grow
 * the shared timer, and OffProgressBar clears the timer along with the selection. In GearVR mode a
 * touchpad tap, caught by HandleTouchHandler, is also needed to confirm loads and weapon switches.
 * ChangeScrapAmount refreshes scrap counts, weapon locks and affordability, and the On_Weapon_N_UI
 * methods move the highlight frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class UIColliderController : MonoBehaviour
{
    #region Enums

    public enum SeletedType
    {
        Null,
        HP_bar,
        Weapon_1,
        Weapon_2,
        Weapon_3
    }

    #endregion

    #region Fields

    private Transform _myTrans;
    public LayerMask mask;
    public SeletedType selectedObj;
    public Slider Hp_slider;
    public Slider weapon_1_slider;
    public Slider weapon_2_slider;
    public Slider weapon_3_slider;
    public Text repearingText;
    private AvoidShootController shootController;
    private GameController gameController = null;
    /// <summary>
    /// Seconds of gaze on the current target; all targets share it and only OffProgressBar resets
    /// it.
    /// </summary>
    private float timer = 0;
    /// <summary>
    /// Highlight frame of the current weapon slot; the On_Weapon_N_UI methods hide it before
    /// swapping it.
    /// </summary>
    private GameObject activeFrame;
    private GameObject hp_Frame;
    /// <summary>
    /// Static handle to the most recently awakened controller.
    /// </summary>
    public static UIColliderController _shootUI;
    public Image weapon_2_icon;
    public Image weapon_3_icon;
    public Text weapon_2_amount_text;
    public Text weapon_3_amount_text;
    public GameObject weapon_2_open;
    public GameObject weapon_2_lock;
    public GameObject weapon_3_open;
    public GameObject weapon_3_lock;
    public Text ScrapAmountText;
    /// <summary>
    /// Set by ChangeScrapAmount; Update only fills weapon slots 2 and 3 while these are true.
    /// </summary>
    public static bool weapon_2_Ready;
    public static bool weapon_3_Ready;
    private LevelInfo selectedlevel;
    /// <summary>
    /// Set by LoadLevel and never set back in this class, so one instance starts at most one load.
    /// </summary>
    private bool levelLoading;
    /// <summary>
    /// Cleared in Awake; while true they open weapon slots before the level requirement is met.
    /// </summary>
    public static bool weapon_2_access = false;
    public static bool weapon_3_access = false;
    private PilotController pilotContrl;
    /// <summary>
    /// Added to each frame's level gaze time; it is 5 in GearVR mode, so the level slider fills
    /// almost at once and then waits for a tap.
    /// </summary>
    private float additionalTimer = 0f;
    /// <summary>
    /// Set by a touchpad tap in GearVR mode and cleared at the end of Update, so a tap counts for
    /// one Update pass.
    /// </summary>
    private bool wasClick;

    #endregion

    #region Freemium

    private static Dictionary<string, int> freemiumCounters;
    #endregion

    void OnEnable()
    {
        // Unsubscribed in OnDisable, so an object that is re-enabled subscribes again.
        OVRTouchpad.TouchHandler += HandleTouchHandler;
    }

    void Awake()
    {
        Debug.Log("On touchpud");

        _shootUI = this;
        gameController = FindObjectOfType<GameController>();
        shootController = FindObjectOfType<AvoidShootController>();
        _myTrans = transform;

        // Weapon 1's frame sits under its slider's parent and is the starting highlight.
        activeFrame = weapon_1_slider.transform.parent.FindChild("frame").gameObject;
        activeFrame.SetActive(true);

        // The repair frame starts hidden along with the repair text.
        hp_Frame = Hp_slider.transform.parent.FindChild("frameEn").gameObject;
        RepearingUI(false);

        pilotContrl = FindObjectOfType<PilotController>();

        // The access flags are static, so each new controller clears whatever was granted before
        // it woke.
        weapon_2_access = false;
        weapon_3_access = false;
    }

    private void HandleTouchHandler(object sender, EventArgs args)
    {
        // Only single taps count, and only in GearVR mode.
        OVRTouchpad.TouchArgs touchArgs = (OVRTouchpad.TouchArgs)args;
        switch (touchArgs.TouchType)
        {
              case OVRTouchpad.TouchEvent.SingleTap:
                if (GlobalPointManager.GearVR_Mode)
                {
                    wasClick = true;
                }
                break;
            default:
                break;
              }
    }

    void Update()
    {
        if (GlobalPointManager.GearVR_Mode)
        {
            // Reapplied every frame because the end of Update sets it back to 0 after a tap.
            additionalTimer = 5f;
        }

        RaycastHit hit;
        Ray ray = new Ray(_myTrans.position, _myTrans.forward);
        // Only colliders in mask within 1000 units count; when nothing is hit, the selection and
        // timer stay as they are.
        if (Physics.Raycast(ray, out hit, 1000, mask))
        {
            switch (hit.collider.tag)
            {
                case "Level":
                    // The first frame on a level tile only selects it; later frames add time, and
                    // a locked tile never fills.
                    if (selectedlevel != null)
                    {
                        if (!selectedlevel.locked)
                        {
                            AddTimerLoad(Time.deltaTime + additionalTimer);
                        }
                    }
                    else
                    {
                        selectedlevel = hit.collider.GetComponent<LevelInfo>();
                    }
                    break;
                case "HP_bar":
                    if (selectedObj == SeletedType.HP_bar)
                    {
                        // Repair only fills while energy is below its maximum; with full energy
                        // the slider stays where it is.
                        if (gameController.energyAmount < gameController.energyAmountMax)
                        {
                            AddTimer(Time.deltaTime);
                        }
                    }
                    else
                        selectedObj = SeletedType.HP_bar;
                    break;
                case "Weapon 1":
                    if (selectedObj == SeletedType.Weapon_1)
                    {
                        // Time only builds while a different gun is active, so after the switch
                        // the slider stays full.
                        if (shootController.curGun != GunType.Gatlings)
                            AddTimer(Time.deltaTime);
                    }
                    else
                        selectedObj = SeletedType.Weapon_1;
                    break;
                case "Weapon 2":
                    // Slots 2 and 3 only fill once ChangeScrapAmount has marked them affordable;
                    // until then they are just reselected each frame.
                    if (selectedObj == SeletedType.Weapon_2 && weapon_2_Ready)
                    {
                        if (shootController.curGun != GunType.Rockets)
                            AddTimer(Time.deltaTime);
                    }
                    else
                        selectedObj = SeletedType.Weapon_2;
                    break;
                case "Weapon 3":
                    if (selectedObj == SeletedType.Weapon_3 && weapon_3_Ready)
                    {
                        if (shootController.curGun != GunType.Special)
                            AddTimer(Time.deltaTime);
                    }
                    else
                        selectedObj = SeletedType.Weapon_3;
                    break;
                case "UI_Panel":
                    // Looking at the panel background cancels any progress.
                    OffProgressBar();
                    break;
                default:
                    break;
            }
        }

        if (wasClick)
        {
            // Clearing here limits a tap to this pass and drops the GearVR speed-up until the next
            // frame sets it again.
            additionalTimer = 0;
            wasClick = false;
        }
    }

    private void OffProgressBar()
    {
        // Clearing the timer first makes the next target start from zero.
        timer = 0;
        switch (selectedObj)
        {
            case SeletedType.HP_bar:
                Hp_slider.value = Hp_slider.minValue;
                RepearingUI(false);
                break;
            case SeletedType.Weapon_1:
                weapon_1_slider.value = weapon_1_slider.minValue;
                break;
            case SeletedType.Weapon_2:
                weapon_2_slider.value = weapon_2_slider.minValue;
                break;
            case SeletedType.Weapon_3:
                weapon_3_slider.value = weapon_3_slider.minValue;
                break;
        }

        selectedObj = SeletedType.Null;

        // Weapon and repair progress is cleared even when no level tile is selected.
        if (selectedlevel == null)
            return;

        if (selectedlevel.slider != null)
        {
            selectedlevel.slider.value = selectedlevel.slider.minValue;
        }
        selectedlevel = null;
    }

    private void RepearingUI(bool enable)
    {
        // hp_Frame and repearingText show together while a repair fills.
        hp_Frame.SetActive(enable);
        repearingText.enabled = enable;
    
     }
    
    void AddTimerLoad(float time)
    {
        // A level tile without a slider can never load, and nothing fills once a load has started.
        if (!levelLoading && selectedlevel.slider != null)
        {
            timer += time;
            // Fill fraction against triggeringTime: 1.5 s of gaze with a triggeringTime of 3 gives
            // 0.5.
            float value = Mathf.Clamp01(timer / gameController.triggeringTime);
            if (selectedlevel != null)
            {
                selectedlevel.slider.value = value;
                if (value == 1)
                {
                    // Outside GearVR a full slider loads at once; in GearVR it stays full until a
                    // tap lands in the same pass.
                    if (!GlobalPointManager.GearVR_Mode || (GlobalPointManager.GearVR_Mode && value == 1 && wasClick))
                    {
                        LoadLevel();
                        // Resetting after LoadLevel clears the tile's slider and the selection.
                        OffProgressBar();
                    }
                }
            }
        }
     }

    private void AddTimer(float time)
    {
        // While movement is stopped, gaze time does not build.
        if (!MoveShip.StopAllMovement)
        {
            timer += time;

            float value = Mathf.Clamp01(timer / gameController.triggeringTime);

            switch (selectedObj)
            {
                case SeletedType.HP_bar:
                    // Repair measures against healingTime instead of triggeringTime, so its fill
                    // rate can differ from the weapon slots.
                    value = Mathf.Clamp01(timer / gameController.healingTime);
                    Hp_slider.value = value;
                    RepearingUI(true);
                    if (value == 1)
                    {
                        // HealForScrap runs once per full fill, then the reset starts the next
                        // fill from zero.
                        gameController.HealForScrap();
                        OffProgressBar();
                        Debug.Log("WAS HEAL . Timer - " + timer);
                    }
                    break;
                case SeletedType.Weapon_1:
                    weapon_1_slider.value = value;
                    // Same confirmation rule as level loading: in GearVR the slider must be full
                    // on the pass that has a tap.
                    if (!GlobalPointManager.GearVR_Mode || (GlobalPointManager.GearVR_Mode && value == 1 && wasClick))
                    {
                        if (value == 1)
                            shootController.ActivateGun(GunType.Gatlings);
                    }
                    break;
                case SeletedType.Weapon_2:
                    weapon_2_slider.value = value;
                    if (!GlobalPointManager.GearVR_Mode || (GlobalPointManager.GearVR_Mode && value == 1 && wasClick))
                    {
                        if (value == 1)
                            shootController.ActivateGun(GunType.Rockets);
                    }
                    break;
                case SeletedType.Weapon_3:
                    weapon_3_slider.value = value;
                    if (!GlobalPointManager.GearVR_Mode || (GlobalPointManager.GearVR_Mode && value == 1 && wasClick))
                    {
                        if (value == 1)
                            shootController.ActivateGun(GunType.Special);
                    }
                    break;
            }
        }
    }

    public void On_Weapon_3_UI()
    {
        activeFrame.SetActive(false);
        // Slots 2 and 3 keep their frame one level higher than slot 1, under the slider's
        // grandparent.
        activeFrame = weapon_3_slider.transform.parent.parent.FindChild("frame").gameObject;
        activeFrame.SetActive(true);
        OffProgressBar();
    }

    public void On_Weapon_2_UI()
    {
        activeFrame.SetActive(false);
        activeFrame = weapon_2_slider.transform.parent.parent.FindChild("frame").gameObject;
        activeFrame.SetActive(true);
        OffProgressBar();
    }

    public void On_Weapon_1_UI()
    {
        Debug.Log("FInd Me");
        activeFrame.SetActive(false);
        activeFrame = weapon_1_slider.transform.parent.FindChild("frame").gameObject;
        activeFrame.SetActive(true);
        // Each switch cancels any progress, so the new slot starts empty.
        OffProgressBar();
    }

    public void ChangeScrapAmount()
    {
        ScrapAmountText.text = gameController.ScrapAmount.ToString();

        // GearVR shows each weapon's cost; otherwise it shows how many uses the scrap covers, so
        // 250 scrap with a cost of 100 shows 2.
        if (GlobalPointManager.GearVR_Mode)
        {
            weapon_2_amount_text.text = gameController.weapon_2_Cost.ToString();
            weapon_3_amount_text.text = gameController.weapon_3_Cost.ToString();
        }
        else
        {
            weapon_2_amount_text.text = (Mathf.FloorToInt((float)gameController.ScrapAmount/(float)gameController.weapon_2_Cost)).ToString();  
            weapon_3_amount_text.text = (Mathf.FloorToInt((float)gameController.ScrapAmount /(float) gameController.weapon_3_Cost)).ToString();  
        }

        // A slot stays locked until level progress reaches its opening level, unless its static
        // access flag grants it early.
        if (GlobalPointManager.maxAvaliableLevel < GlobalPointManager.OpenWeapon2Level && !weapon_2_access)
        {
            weapon_2_Ready = false;
            weapon_2_lock.SetActive(true);
            weapon_2_open.SetActive(false);
            weapon_2_amount_text.enabled = false;
        }
        else
        {
            weapon_2_lock.SetActive(false);
            weapon_2_open.SetActive(true);
            weapon_2_amount_text.enabled = true;

            // Affordable slots show at full opacity and unaffordable ones at a quarter alpha.
            if (gameController.weapon_2_Cost <= gameController.ScrapAmount)
            {
                weapon_2_Ready = true;
                weapon_2_icon.color = new Color(1, 1, 1, 1);
            }
            else
            {
                weapon_2_Ready = false;
                weapon_2_icon.color = new Color(1, 1, 1, 0.25f);

                // Outside GearVR, running out of scrap while rockets are active falls back to
                // gatlings and moves the highlight to slot 1.
                if (shootController.curGun == GunType.Rockets && !GlobalPointManager.GearVR_Mode)
                {
                    shootController.ActivateGun(GunType.Gatlings);
                    On_Weapon_1_UI();    
                }

            }
        }

        if (GlobalPointManager.maxAvaliableLevel < GlobalPointManager.OpenWeapon3Level && !weapon_3_access)
        {
            weapon_3_Ready = false;
            weapon_3_lock.SetActive(true);
            weapon_3_open.SetActive(false);
            weapon_3_amount_text.enabled = false;
        }
        else
        {
            weapon_3_lock.SetActive(false);
            weapon_3_open.SetActive(true);
            weapon_3_amount_text.enabled = true;

            if (gameController.weapon_3_Cost <= gameController.ScrapAmount)
            {
                weapon_3_Ready = true;
                weapon_3_icon.color = new Color(1, 1, 1, 1);
            }
            else
            {
                weapon_3_Ready = false;
                weapon_3_icon.color = new Color(1, 1, 1, 0.25f);

                // The same fallback applies to the special gun.
                if (shootController.curGun == GunType.Special && !GlobalPointManager.GearVR_Mode)
                {
                    shootController.ActivateGun(GunType.Gatlings);
                    On_Weapon_1_UI();    
                }

            }
        }
    }

    void LoadLevel()
    {
        // Starts a fade to a scene and hides the score panel first.
        levelLoading = true;
        FindObjectOfType<ScoreResults>().scoreUI_root.SetActive(false);

        // Negative levelNum values pass the active scene's name to FadeIn instead of
        // sceneLoadName.
        if (selectedlevel.levelNum < 0)
        {
            StartCoroutine(FindObjectOfType<FadeScript>().FadeIn(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));
        }
        else
        {
            StartCoroutine(FindObjectOfType<FadeScript>().FadeIn(selectedlevel.sceneLoadName));
        }

    }

    private void OnDisable()
    {
        Debug.Log("off touchpad");
        // Pairs with the subscription in OnEnable.
        OVRTouchpad.TouchHandler -= HandleTouchHandler;
    }
}
