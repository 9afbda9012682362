/*
 * Switches among three panels so that only one of them shows at a time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalsaRix
{
    public class FreemiumUIScript : MonoBehaviour
    {
        public GameObject syranexGameCenterPanel;
        public GameObject buyPanel;
        public GameObject settingsPanel;

        /// <summary>
        /// Hides all three before activating the target, so passing one of them leaves it the only
        /// one visible; passing any other object shows it with all three hidden.
        /// </summary>
        public void ChangeMainPanel(GameObject panelToShow)
        {
            syranexGameCenterPanel.SetActive(false);
            buyPanel.SetActive(false);
            settingsPanel.SetActive(false);
            panelToShow.SetActive(true);
        }

        public void ShowSettingsPanel()
        {
            ChangeMainPanel(settingsPanel);
        }

        public void ShowBuyPanel()
        {
            ChangeMainPanel(buyPanel);
        }

        public void ShowSyranexGameCenterPanel()
        {
            ChangeMainPanel(syranexGameCenterPanel);
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
