/*
 * At Start, activates exactly one of two menu objects: gearMenu in GearVR mode, defaultMenu
 * otherwise.
 */
using UnityEngine;


public class ControllerMenu : MonoBehaviour {

	public GameObject gearMenu;

	public GameObject defaultMenu;

	void Start ()
	{
		if (GlobalPointManager.GearVR_Mode)
		{
			gearMenu.SetActive (true);

			defaultMenu.SetActive (false);
		}

		else 
		{
			gearMenu.SetActive (false);
			
			defaultMenu.SetActive (true);
		}

	}
}
