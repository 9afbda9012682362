/*
 * Measures frame rate. Update sums each frame's rate scaled by time scale. Every frequency seconds
 * the FPS coroutine turns that sum into an average string in sFPS and starts a new window. The
 * class also swaps the main camera's culling mask between two masks, and can load the Adapter
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS : MonoBehaviour
{
    public Rect startRect;
    public bool updateColor = true;
    public bool allowDrag = true;
    public float frequency = 0.5f;
    public int nbDecimal = 1;

	private float accum;
	private int frames;
	public string sFPS = string.Empty;
	private GUIStyle style;
    public LayerMask withOutWater;public LayerMask all;
	void Start()
	{

        // Places a rect in the bottom-left corner, a ninth of the screen width wide and a tenth of
        // the screen height tall, with a 5 pixel margin.
        startRect = new Rect(5, Screen.height - Screen.height / 10 - 5, Screen.width / 9, Screen.height / 10);

        StartCoroutine(FPS());
	}

	void Update()
	{
		accum += Time.timeScale/Time.deltaTime;
		++frames;
	}

	IEnumerator FPS()
	{
		for(;;){
			// Update the FPS
			float fps = accum/frames;
			// For example, 60 frames summing to 3600 give 60, written with nbDecimal decimals
			// clamped to 0–10.
			sFPS = fps.ToString("f"+Mathf.Clamp(nbDecimal, 0, 10));

			accum = 0.0F;
			frames = 0;

			yield return new WaitForSeconds(frequency);
		}
	}

    /// <summary>
    /// Mode 1 switches to withOutWater at once. Any other mode restores all after 0.08 seconds,
    /// through GG.
    /// </summary>
    public void mask(int mode)
    {
        if (mode == 1)
            Camera.main.cullingMask = withOutWater;
        else
            Invoke("GG", 0.08f);
    }
    void GG()
    {
        Camera.main.cullingMask = all;
    }
    public void camOn()
    {
        Application.LoadLevel("Adapter");
    }
}
