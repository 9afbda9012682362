/*
 * Shows one ability's panel from GlobalPointManager data: locked abilities show their unlock
 * level, and unlocked ones show the current level and a grade button. Start runs InitAbility(true)
 * and then TrySetActiveText. InitAbility can be called again later to refresh the panel, and its
 * flag chooses whether the shared free-point text is rewritten too.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityInfo : MonoBehaviour 
{
    #region Fields

    public AbilityType abilityType;
    public Slider slider;
    public GameObject select;
    public Slider slider_Count;
    public Text abilityNameText;
    public GameObject lockInfo;
    public GameObject openInfo;
    public Text lockText;
    public GameObject labelCollider;
    /// <summary>
    /// Cached by InitAbility; InitAbilityState copies it into slider_Count.
    /// </summary>
    private int abilityLevel;
    public Text freePointText;

    public GameObject anim;
    public GameObject gradeButton;
    /// <summary>
    /// Chooses the grade button rule: true for a raise button, false for a lower button.
    /// </summary>
    public bool plus = true;


    #endregion

    void Start()
    {
        InitAbility(true);
        
        TrySetActiveText();
    }

    /// <summary>
    /// The level is re-read before the state is rebuilt, so the slider matches the stored value;
    /// pass false to leave freePointText untouched.
    /// </summary>
    public void InitAbility(bool changeFreePoint)
    {
            abilityLevel = GlobalPointManager.GetAbilityLevel(abilityType);

            InitAbilityState();

            if(changeFreePoint)
                ChangeFreePoint();
    }

    private void InitAbilityState()
    {
        // The selection marker is hidden on every refresh, whether the ability is locked or not.
        if (select != null)
        {
            select.SetActive(false);
        }

        if (GlobalPointManager.AbilityUnlock(abilityType))
        {

            if (openInfo != null)
            {
                openInfo.SetActive(true);
            }

            if (slider_Count != null)
            {
                slider_Count.value = abilityLevel;
            }

            if (lockText != null)
            {
                lockInfo.SetActive(false);
            }

            if(gradeButton != null)
            {
                // A raise button needs at least one free point and a level under 10, so at level
                // 10 or with 0 free points it hides.
                if (plus)
                {
                    if (GlobalPointManager.freePoints > 0 && GlobalPointManager.GetAbilityLevel(abilityType) < 10)
                    {
                        gradeButton.SetActive(true);
                    }
                    else
                    {
                        gradeButton.SetActive(false);
                    }
                }
                else
                {
                    // A lower button only shows while the level is above 0.
                    if (GlobalPointManager.GetAbilityLevel(abilityType) > 0)
                    {
                        gradeButton.SetActive(true);
                    }
                    else
                    {
                        gradeButton.SetActive(false);
                    }
                }
            }

        }
        else
        {
            if (openInfo != null)
            {
                openInfo.SetActive(false);
            }

            if (lockInfo != null)
            {
                lockInfo.SetActive(true);
                if (lockText != null)
                {
                    // The text uses the value GetAbilityUnlockLevel returns as is; a return of 3
                    // reads "UNLOCKED IN LEVEL 3".
                    lockText.text = "UNLOCKED IN LEVEL " + GlobalPointManager.GetAbilityUnlockLevel(abilityType);
                }
            }
        }

        
    }

    private void ChangeFreePoint()
    {
        if (freePointText != null)
        {
            freePointText.text = GlobalPointManager.freePoints.ToString();
        }
    }

    /// <summary>
    /// Only turns the name on; a locked ability leaves it as it is, and nothing here turns it off.
    /// </summary>
    internal void TrySetActiveText()
    {
        if (abilityNameText != null && GlobalPointManager.AbilityUnlock(abilityType))
        {
            abilityNameText.enabled = true;
        }
    }
}
