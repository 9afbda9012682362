/*
 * On Awake, sets this object's Image sprite to gearLogo in GearVR mode, otherwise to Logo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseSpriteLogo : MonoBehaviour {

	public Sprite gearLogo;

	public Sprite Logo;

	void Awake ()
	{
		if (GlobalPointManager.GearVR_Mode)
		{
			GetComponent<Image> ().sprite = gearLogo;
		}
		else
		{
			GetComponent<Image> ().sprite = Logo;
		}
	}
}
