/*
 * Toggle for inverting the joystick Y axis, stored under "InvertAxisY" as 1 for normal and -1 for
 * inverted and copied into GlobalPointManager.invertJoystickAxisY.
 */
using UnityEngine;

public class Setting_InvertAxisY : ActiveObject
{
    public GameObject selectState;

    void Awake()
    {
        // A missing key reads as 1, so the default is not inverted; any stored value other than 1
        // applies inversion.
        if (PlayerPrefs.GetInt("InvertAxisY", 1) == 1)
        {
            Deactivate();
        }
        else
        {
            ActivateIndeed();
        }
    }

     /// <summary>
     /// Flips the setting: 1 becomes -1, and any other value returns to 1.
     /// </summary>
     public override void Activate()
    {
        if (selectState != null && GlobalPointManager.invertJoystickAxisY == 1)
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
        // Without selectState nothing is saved and the global value stays as it was.
        if (selectState != null)
        {
            selectState.SetActive(true);
            PlayerPrefs.SetInt("InvertAxisY", -1);
            PlayerPrefs.Save();
            GlobalPointManager.invertJoystickAxisY = -1;
        }
    }

    public override void Deactivate()
    {
        if (selectState != null)
        {
            Debug.LogError("try dis");
            selectState.SetActive(false);
            PlayerPrefs.SetInt("InvertAxisY", 1);
            PlayerPrefs.Save();
            GlobalPointManager.invertJoystickAxisY = 1;
        }
    }
}
