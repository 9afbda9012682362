/*
 * Lives across scene loads and, about once a second, sets GlobalPointManager.joystickAvaliable
 * from whether Input.GetJoystickNames returns any names.
 */
using UnityEngine;

public class JoystickChecker : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Starting at 1 makes the first check run on the very first frame.
    /// </summary>
    float timer = 1;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1)
        {
            timer -= 1;
            string[] joystickNames = Input.GetJoystickNames();
            if (joystickNames != null && joystickNames.Length > 0)
            {
                GlobalPointManager.joystickAvaliable = true;
            }
            else
            {
                GlobalPointManager.joystickAvaliable = false;
            }
        }
    }
}
