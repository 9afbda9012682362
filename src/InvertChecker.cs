using UnityEngine;
using UnityEngine.UI;

public class InvertChecker : MonoBehaviour
{

    Text myText;

    // Use this for initialization
    void Start()
    {
        myText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame so the label tracks the Y-axis inversion flag.
        myText.text = "Invert = " + GlobalPointManager.invertJoystickAxisY.ToString();
    }
}
