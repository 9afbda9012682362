/*
 * Drives the game-center panel: each time it is enabled it shows the main screen and offers code
 * entry only to non-members, as ZalsaRix2 reports them. A typed code is passed on to
 * SyranexCenterPanelScript.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalsaRix
{
    public class GameCenterPanelScript : MonoBehaviour
    {
        public enum ShowType
        {
            mainScreen
        }

        ZalsaRix2 ft;
        SyranexCenterPanelScript fcps;

        public GameObject mainScreen;
		public GameObject mainScreenEnterCode;

        public GameObject enterSyranexCodePanel;
        public InputField syranexCodeInput;

        bool initialized = false;

        /// <summary>
        /// Called from both OnEnable and Start because OnEnable runs first; the flag limits the
        /// lookups to one run.
        /// </summary>
        void Init()
        {
            if (initialized)
            {
                return;
            }
            ft = FindObjectOfType<ZalsaRix2>();
            fcps = FindObjectOfType<SyranexCenterPanelScript>();
            initialized = true;
        }

        void HideAll()
        {
            mainScreen.SetActive(false);
        }

        public void ChangePanel(ShowType _showType)
        {
            if (_showType == ShowType.mainScreen)
            {
                HideAll();
                mainScreen.SetActive(true);
				enterSyranexCodePanel.SetActive (false);
				// Members get no enter-code button, and non-members get it back each time the main
				// screen is shown.
				if (ft.CheckIsMember ()) {
					mainScreenEnterCode.SetActive (false);
				}
				else {
					mainScreenEnterCode.SetActive (true);
				}
            }
        }

		public void ShowEnterCodePanel(){
			mainScreenEnterCode.SetActive (false);
			enterSyranexCodePanel.SetActive (true);
			// Cleared so the text from a previous attempt does not reappear.
			syranexCodeInput.text = string.Empty;
		}

        public void SendSyranexCode()
        {
            fcps.SendSyranexCode(syranexCodeInput.text);
        }

        void OnEnable()
        {
            Init();
            ChangePanel(ShowType.mainScreen);
        }

        void Start()
        {
            Init();
        }

        void Update()
        {
        }
    }
}
