/*
 * Treats the Text's content at Start as the lookup key and replaces it with its translation. The
 * stored key lets LocalizeProcess run again after a language switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeUItext : MonoBehaviour
{
    public Localization.LocalizationBase localizationName;

    string initText;

    public void LocalizeProcess()
    {
        Localization loc = FindObjectOfType<Localization>();
        Text uiText = gameObject.GetComponent<Text>();
        uiText.text = loc.GetString(localizationName.ToString(), initText);
    }

    void Start()
    {
        initText = gameObject.GetComponent<Text>().text;
        LocalizeProcess();
    }
}
