/*
 * Picks a tip variant by whether Unity reports any joystick names: entry 1 of tipIcons and
 * tipTexts when one is found, entry 0 otherwise, so both arrays need at least two entries. The
 * tipObj objects are shown only in the joystick case. With NeedMoreUpdate set, the check repeats
 * every second after a one-second delay; otherwise it runs once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoystickCheckerForTips : MonoBehaviour {
	public bool NeedMoreUpdate;
	public Image        tipIcon;
	public Text         tipText;

	public Sprite[]		tipIcons;
	public string[]		tipTexts;
	public GameObject[]	tipObj;
	void Awake () {
		if (NeedMoreUpdate) {
			InvokeRepeating("JoystickCheck",1,1);
		} else {
			JoystickCheck();
		}
	}
	public void JoystickCheck() {
		if (Input.GetJoystickNames() != null && Input.GetJoystickNames().Length>0) {
			if (tipIcon != null) {
                tipIcon.sprite = tipIcons[1];
			}
            // Turns literal backslash-n sequences in the stored text into real line breaks.
            tipText.text = tipTexts[1].Replace("\\n", "\n");
			if (tipObj.Length>0) {
				for (int i = 0; i < tipObj.Length; i++) {
					tipObj[i].SetActive(true);
				}
			}
		} else {
			if (tipIcon != null) {
				tipIcon.sprite = tipIcons[0];
			}
            tipText.text = tipTexts[0].Replace("\\n", "\n");
			if (tipObj.Length>0) {
				for (int i = 0; i < tipObj.Length; i++) {
					tipObj[i].SetActive(false);
				}
			}
		}
	}
}
