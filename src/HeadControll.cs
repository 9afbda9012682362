using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current head-control flag as label text.
/// </summary>
public class HeadControll : MonoBehaviour {

	Text myText;

	// Use this for initialization
	void Start ()
    {
        myText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Rewritten every frame so the label follows changes to the flag.
        myText.text = "Head = " + GlobalPointManager.useHeadControll.ToString();
	}
}
