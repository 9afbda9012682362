/*
 * Shows the resend button five seconds after the panel is enabled. Pressing it deletes every
 * PlayerPrefs entry and sends SyranexCenterPanelScript back to its register view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalsaRix
{
    public class ResendEmailScript : MonoBehaviour
    {
        ZalsaRix2 ft;
        public GameObject resendButton;

        void Awake()
        {
            ft = FindObjectOfType<ZalsaRix2>();
        }

        void OnEnable()
        {
            // Hidden first so that each enable restarts the five-second wait.
            resendButton.SetActive(false);
            Invoke("ResendVisible", 5.0f);
        }

        void ResendVisible()
        {
            resendButton.SetActive(true);
        }

        public void ResendButton()
        {
            PlayerPrefs.DeleteAll();
            SyranexCenterPanelScript fcps = FindObjectOfType<SyranexCenterPanelScript>();
            fcps.ChangeType(SyranexCenterPanelScript.ShowType.register);
        }
        
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
