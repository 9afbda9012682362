// Stand-in for the headset SDK: the headset's screen fade (no display here; the fade level is kept).
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the headset view; alpha is the black overlay, 1 covering, 0 clear.
/// </summary>
public class OVRScreenFade : MonoBehaviour
{
    public float fadeTime = 2f;
    public float alpha;

    /// <summary>
    /// Fades the black overlay out over fadeTime; with fromBlack the view first turns black.
    /// </summary>
    public IEnumerator FadeOut(bool fromBlack)
    {
        if (fromBlack)
        {
            alpha = 1f;
        }
        float start = alpha;
        float elapsed = 0f;
        while (elapsed < fadeTime)
        {
            yield return new WaitForEndOfFrame();
            elapsed += Time.deltaTime;
            alpha = Mathf.Lerp(start, 0f, elapsed / fadeTime);
        }
        alpha = 0f;
    }
}
