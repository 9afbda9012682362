using UnityEngine;
using DG.Tweening;
using SWS;

/// <summary>
/// Starts the splineMove instance paused and resumes it when the UP arrow key is pressed.
/// While paused, an information text is shown on the gui.
/// </summary>
public class CameraInputDemo : MonoBehaviour
{
    SWS.splineMove myMove;                          // cached reference to the splineMove component                        

    public string infoText = "Welcome to this customized input example";


    void Start()
    {
        myMove = GetComponent<splineMove>();
        // The tween is created and then paused at once. Update and OnGUI rely on it existing in a
        // paused state.
        myMove.StartMove();
        myMove.Pause(0);
    }

    // here the input is checked and the movement resumed
    void Update()
    {
        // only react while a tween exists and is paused
        if (myMove.tween == null || myMove.tween.IsPlaying()) { return; }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            
            myMove.Resume();
        }
    }

    void OnGUI()
    {
        // check if the splineMove is not paused
        if (myMove.tween != null && myMove.tween.IsPlaying()) { return; }

        // The box is anchored to the right edge at half the screen height. On a 1920x1080 screen
        // it covers x 1770 to 1920 and y 540 to 640.
        GUI.Box(new Rect(Screen.width - 150, Screen.height / 2, 150, 100), string.Empty);

        Rect labelRect = new Rect(Screen.width - 130, Screen.height / 2 + 10, 110, 90);
        GUI.Label(labelRect, infoText);
    }

    /// <summary>
    /// Assign some information that should be displayed on the gui.
    /// </summary>
    /// <param name="text">The text to display.</param>
    public void ShowInformation(string text)
    {
        // The new text appears on the next OnGUI pass, and only while the movement is paused.
        infoText = text;
    }
}
