/*
 * Shows an intro object at startup, either in the menu while level 0 has no points or in a
 * tutorial scene outside the menu and briefing. While the intro runs, every listed camera is
 * limited to the intro layers. Start saves the camera masks and OnDisable puts them back.
 */
using UnityEngine;

public class intro_first : MonoBehaviour
{
	public GameObject intro;

	public LayerMask onlyIntro;
	public LayerMask all;

	public Camera[] myMainCameras;
	LayerMask[] startLayerMaskCam;

	public Color _MyColor;

	void Start()
	{
		_MyColor = Color.white;
		_MyColor.a = 0.0f;

		startLayerMaskCam = new LayerMask[myMainCameras.Length];

		for (int i = 0; i < myMainCameras.Length; i++)
			startLayerMaskCam[i] = myMainCameras[i].cullingMask;

		// && binds tighter than ||, so this reads (menu and levelPoint[0] <= 0) or (not menu, not
		// briefing, and a tutorial scene).
		if(FindObjectOfType<WalkerCreator>().menu && GlobalPointManager.levelPoint[0] <= 0 || !FindObjectOfType<WalkerCreator>().menu && !FindObjectOfType<WalkerCreator>().briefing && FindObjectOfType<SceneSettings>().tutorScene)
		{
			for (int i = 0; i < myMainCameras.Length; i++)
				myMainCameras[i].cullingMask = (int)onlyIntro;

			intro.SetActive(true);

			GetComponent<Animation>().PlayQueued("intro");
		}
		else
			intro.SetActive(false);
	}

	void Update()
	{
		intro.GetComponent<Renderer>().material.SetColor("_TintColor", _MyColor);
	}

	/// <summary>
	/// Uses the masks saved in Start, whose indexes follow myMainCameras.
	/// </summary>
	void OnDisable()
	{
		for (int i = 0; i < myMainCameras.Length; i++)
			myMainCameras[i].cullingMask = startLayerMaskCam[i];
	}
}
