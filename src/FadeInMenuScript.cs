using UnityEngine;
using System.Collections;

/// <summary>
/// The menu's fade sphere: reveals the menu from black when the scene opens and fades back to
/// black before a level loads.
/// </summary>
public class FadeInMenuScript : MonoBehaviour
{
    /// <summary>
    /// The sphere around the camera whose material alpha is faded.
    /// </summary>
    public Renderer fadeObject;
    [SerializeField]
    private float fadeTime = 1f;

    /// <summary>
    /// Starts the menu ambient, fades the sphere from black to clear, then opens the story or the
    /// menu.
    /// </summary>
    public IEnumerator FadeOut()
    {
        SoundController.GetInstance().SelectMenuAmbientClip();
        SoundController.GetInstance().FadeOutAmbient(0);
        SoundController.GetInstance().Play(SoundTypes.Teleport_out_menu);

        yield return StartCoroutine(Fade(1f, 0f));
        fadeObject.gameObject.SetActive(false);

        GetComponent<UI_LevelMenu>().OnMenu();
    }

    /// <summary>
    /// Fades the ambient out and the sphere to black, then loads the level.
    /// </summary>
    public IEnumerator FadeIn(string levelName)
    {
        SoundController.GetInstance().FadeInAmbient();
        SoundController.GetInstance().Play(SoundTypes.Teleport_in_hangar);

        fadeObject.gameObject.SetActive(true);
        yield return StartCoroutine(Fade(0f, 1f));

        Application.LoadLevel(levelName);
    }

    IEnumerator Fade(float from, float to)
    {
        Material mat = fadeObject.material;
        Color color = Color.black;
        color.a = from;
        mat.color = color;

        float timer = 0f;
        while (timer < fadeTime)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            color.a = Mathf.Lerp(from, to, timer / fadeTime);
            mat.color = color;
        }
    }
}
