/*
 * Toggle for head control that stores its choice under the "HeadControll" PlayerPrefs key as 0 or
 * 1 and mirrors it in GlobalPointManager.useHeadControll.
 */
using UnityEngine;

public class Setting_HeadControll : ActiveObject
{

    public GameObject selectState;

    void Awake()
    {
        // A missing key counts as off, and applying the state rewrites and saves the key.
        if (PlayerPrefs.GetInt("HeadControll", 0) == 0)
        {
            Deactivate();
        }
        else
        {
            ActivateIndeed();
        }
    }
	
	/// <summary>
	/// Flips the current setting: on turns it off, and off turns it on.
	/// </summary>
	public override void Activate()
    {
        if (selectState != null && !GlobalPointManager.useHeadControll)
        {
            ActivateIndeed();
        }
        else
        {
            Deactivate();
        }
    }

    private void ActivateIndeed()
    {
        // With no selectState nothing is stored and the global flag is left unchanged.
        if (selectState != null)
        {
            selectState.SetActive(true);
            PlayerPrefs.SetInt("HeadControll", 1);
            PlayerPrefs.Save();
            GlobalPointManager.useHeadControll = true;
        }
    }

    public override void Deactivate()
    {
        if (selectState != null)
        {
            selectState.SetActive(false);
            PlayerPrefs.SetInt("HeadControll", 0);
            PlayerPrefs.Save();
            GlobalPointManager.useHeadControll = false;
        }
    }
}
