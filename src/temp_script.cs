/*
 * Drives UI Images as a spectrum visualizer. Each frame it samples 64 bands, gives each image a
 * band spaced addition apart, and sets its fill. A fill jumps up to a louder value but falls by
 * decreaseValue per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class temp_script : MonoBehaviour {

	public float sizeScaler = 1f;
	public float decreaseValue = 0.02f;
	private int addition;
    public Image[] image;
    public float[] fillAmount;
	private int counter;

	private float[] spectrum = new float[64];

	void Awake ()
	{
		// Integer division: for example, 8 images read bands 0, 8, 16 and so on up to 56.
		addition = spectrum.Length/image.Length;
		fillAmount = new float[image.Length];
		counter = 0;
	}

	void Update ()
	{
		UpdateBars();
	}

	void UpdateBars ()
	{
		int j = 0;
	    AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);
		for (int i = 0; i < image.Length; i++)
		{
			// Weights each band by j squared, so band 0 always reads zero. For j=8 the raw value
			// is multiplied by 32 times sizeScaler before clamping to 0–1.
			float aSpectrum = Mathf.Clamp01(spectrum[j]*sizeScaler*(j * j)*0.5f);
			if (fillAmount[i] > aSpectrum)
			{
				fillAmount[i] -= decreaseValue;
			}
			else
			{
				fillAmount[i] = aSpectrum;
			}
			image[i].fillAmount = fillAmount[i];
			j += addition;
		}
	}
}
