/*
 * Gaze-selected info label for one ability; it is hidden on Awake and only shown while the ability
 * is unlocked.
 */
using UnityEngine;

public class Info_UI : ActiveObject
{
    public GameObject infoLabel;
    public GameObject selectState;
    public AbilityType abilityType;

    void Awake()
    {
        Deactivate();
    }
    public override void Activate()
    {
        // A locked ability ignores activation, and the select state only appears when infoLabel is
        // assigned.
        if (infoLabel != null && GlobalPointManager.AbilityUnlock(abilityType))
        {
            infoLabel.SetActive(true);
            if (selectState != null)
            {
                selectState.SetActive(true);
            }
        }
    }

    public override void Deactivate()
    {
        if (infoLabel != null)
        {
            infoLabel.SetActive(false);
        }

        if (selectState != null)
        {
            selectState.SetActive(false);
        }
    }
}
