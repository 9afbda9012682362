/*
 * Keeps one persistent instance that gates a freemium app. On start it passes its app name and
 * server addresses to FreemiumTalkingScript and runs ZalsaRixCheck, which re-checks a returning
 * user or silently signs up a new one. A setup button over the VR view toggles an animated overlay
 * whose settings, buy and game-center tabs are switched by SetPanel. TriLast and CanLoadLevel
 * combine tries, trial state, payment and membership to decide whether play is blocked by the buy
 * tab. Coroutine wrappers leave the outcome of each server request in lastError.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Text;
using System;

namespace ZalsaRix
{
    public class ZalsaRix2 : MonoBehaviour
    {
        /// <summary>
        /// Free lets membership alone unlock an unpaid app; any other value requires payment, as
        /// tested in TriLast and CanLoadLevel.
        /// </summary>
        public enum PremiumFunction
        {
            Free,
            HalfPrice
        }

        public enum PanelType
        {
            GameCenter,
            Buy,
            Settings
        }

        /// <summary>
        /// TriesCount makes TriLast spend stored tries; TrialLevelPart counts as an ended trial in
        /// every access check, whatever IsTrialEnd says.
        /// </summary>
        public enum FreemiumType
        {
            TriesCount,
            TrialLevelPart,
            Trial
        }

        public string isPaid = "";
        public string isMember = "";
        public string auth_tkt = "";

        public PremiumFunction premiumFunction;
        public FreemiumType freemiumType;
        public string appName = "";
        public static ZalsaRix2 instance;
        public Texture lineTex;
        public Texture setupTex;


        GameObject currentUI;
        public GameObject settingsUI;
        public GameObject buyUI;
        public GameObject gameCenterUI;
        public Toggle settingsUIt;
        public Toggle buyUIt;
        public Toggle gameCenterUIt;
        public PanelType panelType = PanelType.Settings;




        public string serverName = "http://192.168.1.169:6545/fibrumauth/auth/";
        public string payServerName = "http://192.168.1.169:6543/receipt/";
        /// <summary>
        /// Written by the coroutine wrappers from FreemiumTalkingScript; empty means the last
        /// request reported no error.
        /// </summary>
        public string lastError = string.Empty;

        bool flagBadConnection = false;
        public GameObject backButton;

        /// <summary>
        /// Activates exactly one of the three tabs and sets the toggles to match it.
        /// </summary>
        public void SetPanel(PanelType _panelType)
        {
            panelType = _panelType;
            if (panelType == PanelType.Settings)
            {
                buyUI.SetActive(false);
                gameCenterUI.SetActive(false);
                settingsUI.SetActive(true);
				settingsUIt.isOn = true;
				buyUIt.isOn = false;
				gameCenterUIt.isOn = false;
            }
            else if (panelType == PanelType.GameCenter)
            {
                settingsUI.SetActive(false);
                gameCenterUI.SetActive(true);
                buyUI.SetActive(false);
				settingsUIt.isOn = false;
				buyUIt.isOn = false;
				gameCenterUIt.isOn = true;
            }
            else if (panelType == PanelType.Buy)
            {
                settingsUI.SetActive(false);
                gameCenterUI.SetActive(false);
                buyUI.SetActive(true);
                settingsUIt.isOn = false;
                buyUIt.isOn = true;
                gameCenterUIt.isOn = false;
            }
        }

        /// <summary>
        /// Each of these three handlers acts only while its own toggle is on, so a toggle being
        /// switched off by the change does nothing.
        /// </summary>
        public void SettingsUIButton()
        {
            if (settingsUIt.isOn)
            {
                panelType = PanelType.Settings;
                SetPanel(panelType);
            }
        }

        public void BuyUIButton()
        {
            if (buyUIt.isOn)
            {
                panelType = PanelType.Buy;
                SetPanel(panelType);
            }
        }

        public void GameCenterUIButton()
        {
            if (gameCenterUIt.isOn)
            {
                panelType = PanelType.GameCenter;
                SetPanel(panelType);
            }
        }

        /// <summary>
        /// Every re-enable goes back to the settings tab.
        /// </summary>
        void OnEnable()
        {
            SetPanel(PanelType.Settings);
        }

        public GameObject backTexture;
        public UnityEngine.UI.RawImage mainUIgo;
        public CanvasGroup alphaPanel;
        public SyranexCenterPanelScript syranexCenterPanelScript;
        public Texture[] animationPanel;

        /// <summary>
        /// A later copy destroys itself; the first one keeps instance and starts with the overlay
        /// hidden.
        /// </summary>
        void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            mainUIgo.gameObject.SetActive(false);
            instance = this;
        }



        public bool CheckIsPaid()
        {
            return FreemiumTalkingScript.CheckIsPaid();
        }

        public bool CheckIsMember()
        {
            return FreemiumTalkingScript.CheckIsMember();
        }

        public bool IsTrialEnd()
        {
            return FreemiumTalkingScript.IsTrialEnd();
        }

        /// <summary>
        /// The settings are passed before the check coroutine needs them, and the instance test
        /// keeps a duplicate from starting a second check.
        /// </summary>
        void Start()
        {
            DontDestroyOnLoad(gameObject);
            FreemiumTalkingScript.appName = appName;
            FreemiumTalkingScript.serverName = serverName;
            FreemiumTalkingScript.payServerName = payServerName;
            if (instance == this)
            {
                StartCoroutine(ZalsaRixCheck());
            }
        }

        /// <summary>
        /// Draws only while the VR camera exists and is active and the overlay is closed: a 2-pixel
        /// divider down the screen centre and a square setup button at the bottom centre, both
        /// sized from screen width. For 1920x1080 the line spans y 19.2 to 907.2, and the button is
        /// 153.6 wide at (883.2, 926.4).
        /// </summary>
        void OnGUI()
        {
            if (SyranexController.vrCamera == null)
            {
                return;
            }
            if (!SyranexController.vrCamera.gameObject.activeSelf)
            {
                return;
            }
            if (!mainUIgo.gameObject.activeSelf)
            {
                GUI.DrawTexture(new Rect((float)Screen.width / 2.0f - 1, 0.01f * (Screen.width), 2, (float)Screen.height - 0.01f * (Screen.width) - 0.09f * (Screen.width)), lineTex);
                GUIStyle bStyle = GUI.skin.GetStyle("label");
                bStyle.alignment = TextAnchor.MiddleCenter;
                if (GUI.Button(new Rect((float)Screen.width / 2.0f - 0.04f * Screen.width, (float)Screen.height - 0.08f * (Screen.width), 0.08f * (Screen.width), 0.08f * (Screen.width)), setupTex, bStyle))
                {
                    UIPanelAction();
                }
            }
        }

        void UIPanelAction()
        {
            StartCoroutine(_UIPanelAction());
        }

        GameObject tempEventSystem;

        /// <summary>
        /// Opens or closes the overlay depending on whether it is active, showing one
        /// animationPanel frame per rendered frame.
        /// </summary>
        IEnumerator _UIPanelAction()
        {
            if (!mainUIgo.gameObject.activeSelf)
            {
                // Opening: if an EventSystem exists, its pointer and touch modules are turned on
                // and any VRInputModule is turned off; if there is none, one is loaded from
                // Resources and remembered so that closing can destroy it.
                if (GameObject.FindObjectOfType<EventSystem>())
                {
                    GameObject eventSystem = GameObject.FindObjectOfType<EventSystem>().gameObject;
                    //Keyboard\mouse
                    if (eventSystem.GetComponent<VRInputModule>() == null)
                    {
                        if (eventSystem.GetComponent<StandaloneInputModule>() != null)
                        {
                            eventSystem.GetComponent<StandaloneInputModule>().enabled = true;
                        }
                        if (eventSystem.GetComponent<TouchInputModule>() != null)
                        {
                            eventSystem.GetComponent<TouchInputModule>().enabled = true;
                        }
                    }
                    else
                    {
                        if (eventSystem.GetComponent<StandaloneInputModule>() != null)
                        {
                            eventSystem.GetComponent<StandaloneInputModule>().enabled = true;
                        }
                        if (eventSystem.GetComponent<TouchInputModule>() != null)
                        {
                            eventSystem.GetComponent<TouchInputModule>().enabled = true;
                        }
                        if (eventSystem.GetComponent<VRInputModule>() != null)
                        {
                            eventSystem.GetComponent<VRInputModule>().enabled = false;
                        }
                    }
                }
                else
                {
                    tempEventSystem = Instantiate((GameObject)Resources.Load("SyranexResources/EventSystem", typeof(GameObject)));
                }
                mainUIgo.gameObject.SetActive(!mainUIgo.gameObject.activeSelf);
                // Frame k darkens the backdrop from alpha 0 to 0.75, and from frame 10 on fades
                // alphaPanel in and shrinks it from 1.3 to 1. With 31 frames, k = 10, 20 and 30
                // give t = 0, 0.5 and 1; earlier frames give a negative t, which Vector3.Lerp
                // clamps to 0, so the scale stays at 1.3.
                for (int k = 0; k < animationPanel.Length; k++)
                {
                    mainUIgo.texture = animationPanel[k];
                    mainUIgo.color = Color.Lerp(new Color(0, 0, 0, 0.0f), new Color(0, 0, 0, 0.75f), k / (animationPanel.Length - 1.0f));
                    alphaPanel.alpha = (k - 10) / (animationPanel.Length - 1.0f - 10);
                    alphaPanel.transform.localScale = Vector3.Lerp(Vector3.one * 1.3f, Vector3.one, (k - 10) / (animationPanel.Length - 1.0f - 10));
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                // Closing reverses the opening: a temporary EventSystem is destroyed, or else the
                // pointer and touch modules are turned off and the VR module is turned back on.
                if (tempEventSystem != null)
                {
                    Destroy(tempEventSystem);
                }
                else if (GameObject.FindObjectOfType<EventSystem>() != null)
                {
                    GameObject eventSystem = GameObject.FindObjectOfType<EventSystem>().gameObject;
                    if (eventSystem.GetComponent<StandaloneInputModule>() != null)
                    {
                        eventSystem.GetComponent<StandaloneInputModule>().enabled = false;
                    }
                    if (eventSystem.GetComponent<TouchInputModule>() != null)
                    {
                        eventSystem.GetComponent<TouchInputModule>().enabled = false;
                    }
                    if (eventSystem.GetComponent<VRInputModule>() != null)
                    {
                        eventSystem.GetComponent<VRInputModule>().enabled = true;
                    }
                }
                // Plays the frames in reverse and hides the overlay only after the last one, so
                // the fade-out stays visible.
                for (int k = animationPanel.Length - 1; k >= 0; k--)
                {
                    mainUIgo.texture = animationPanel[k];
                    mainUIgo.color = Color.Lerp(new Color(0, 0, 0, 0.0f), new Color(0, 0, 0, 0.75f), k / (animationPanel.Length - 1.0f));
                    alphaPanel.alpha = (k - 10) / (animationPanel.Length - 1.0f - 10);
                    alphaPanel.transform.localScale = Vector3.Lerp(Vector3.one * 1.3f, Vector3.one, (k - 10) / (animationPanel.Length - 1.0f - 10));
                    yield return new WaitForEndOfFrame();
                }
                mainUIgo.gameObject.SetActive(!mainUIgo.gameObject.activeSelf);
            }
        }

        public void CLoseUIPanel()
        {
            // Toggles the same way as the setup button, so it closes the overlay only when the
            // overlay is open.
            UIPanelAction();
        }

        void Update()
        {
            // F5 wipes every saved preference, including the keys that ZalsaRixCheck reads.
            if (Input.GetKeyDown(KeyCode.F5))
            {
                ClearLocal();
            }
        }

        public void ClearLocal()
        {
            print("Clear local");
            PlayerPrefs.DeleteAll();
        }

        public IEnumerator ZalsaRixCheck()
        {
            // A returning user needs the FibT_keyT key, a valid offline sign and the saved version
            // "2"; anything else, an older version included, goes through silent sign-up.
            bool isOldUser = PlayerPrefs.HasKey("FibT_keyT");
            string freemiumVersion = PlayerPrefs.GetString("FibT_version", "0");
            if (isOldUser && FreemiumTalkingScript.CheckOfflineSign() && freemiumVersion == "2")
            {
                yield return StartCoroutine(CheckAccountActivation());
                // Only when the activation check reports an error is the stored membership end
                // compared on the device, as whole hours since the epoch fixed below. Example: a
                // stored 1000 and a current count of 1001 clear the membership status and end and
                // re-sign the offline data.
                if (lastError != string.Empty)
                {
                    string endOfMemberhip = PlayerPrefs.GetString("FibT_memberTtl", string.Empty);
                    if (endOfMemberhip != string.Empty)
                    {
                        int endOfMembershipInt = int.Parse(endOfMemberhip);
                        DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
                        int timestamp = (int)(System.DateTime.UtcNow - epochStart).TotalHours;
                        if (timestamp > endOfMembershipInt)
                        {
                            PlayerPrefs.SetString("FibT_fgcStatus", string.Empty);
                            PlayerPrefs.SetString("FibT_memberTtl", string.Empty);
                            FreemiumTalkingScript.SetOfflineSign();
                        }
                    }
                }
            }
            else
            {
                print("First start");
                yield return StartCoroutine(SingUpSilent());
                // If sign-up left no FibT_keyT, the overlay is forced open on the game-center tab
                // with the back button hidden, showing the need-internet view.
                if (!PlayerPrefs.HasKey("FibT_keyT"))
                {
                    if (!mainUIgo.gameObject.activeSelf)
                    {
                        UIPanelAction();
                    }
                    SetPanel(PanelType.GameCenter);
                    backButton.SetActive(false);
                    syranexCenterPanelScript.ChangeType(SyranexCenterPanelScript.ShowType.needInternet);
                }
            }
        }

        /// <summary>
        /// Builds a JSON string by concatenation, with the operating system field fixed to Android,
        /// and posts it as the form field data to serverName plus deviceinfo. The coroutine ends
        /// when the request finishes, and nothing from the response is kept.
        /// </summary>
        IEnumerator SendDeviceID()
        {
            WWWForm wwwForm = new WWWForm();
            string jsonStr = "{";
            jsonStr += "\"device_id\":\"" + SystemInfo.deviceUniqueIdentifier + "\",";
            jsonStr += "\"device_model\":\"" + SystemInfo.deviceModel + "\",";
            jsonStr += "\"device_graphicMemorySize\":\"" + SystemInfo.graphicsMemorySize + "\",";
            jsonStr += "\"device_maxTextureSize\":\"" + SystemInfo.maxTextureSize + "\",";
            jsonStr += "\"device_supportsAccelerometer\":\"" + SystemInfo.supportsAccelerometer + "\",";
            jsonStr += "\"device_supportsGyroscope\":\"" + SystemInfo.supportsGyroscope + "\",";
            jsonStr += "\"device_operatingSystemInfo\":\"" + SystemInfo.operatingSystem + "\",";
            jsonStr += "\"resolution\":\"" + Screen.width + "x" + Screen.height + "\",";
            jsonStr += "\"device_operatingSystem\":\"" + "Android" + "\",";
            jsonStr += "\"application_name\":\"" + appName + "\",";
            jsonStr += "\"device_systemMemorySize\":\"" + SystemInfo.systemMemorySize + "\"}";

            wwwForm.AddField("data", jsonStr);
            WWW www = new WWW(serverName + "deviceinfo", wwwForm);
            yield return www;
        }

        /// <summary>
        /// With minusOne and TriesCount, decodes the stored try count (default TriCode(0)), lowers
        /// it by one but not below zero, stores it re-encoded and refreshes the offline sign: 3
        /// becomes 2, and 0 stays 0. With check, the rule of CanLoadLevel opens the buy tab instead
        /// of returning false.
        /// </summary>
        public void TriLast(bool check = true, bool minusOne = true)
        {
            if (minusOne)
            {
                if (freemiumType == FreemiumType.TriesCount)
                {
                    int tries = FreemiumTalkingScript.TriDecode(PlayerPrefs.GetInt("FibT_tri", FreemiumTalkingScript.TriCode(0)));
                    if (tries > 0)
                    {
                        tries--;
                    }
                    print("Tries:" + tries);
                    PlayerPrefs.SetInt("FibT_tri", FreemiumTalkingScript.TriCode(tries));
                    FreemiumTalkingScript.SetOfflineSign();
                }
            }
            if (check)
            {
                if (IsTrialEnd() || freemiumType == FreemiumType.TrialLevelPart)
                {
                    if (!CheckIsPaid())
                    {
                        if (premiumFunction != PremiumFunction.Free || !CheckIsMember())
                        {
                            BlockTrialApp();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocks when the trial has ended or the type is TrialLevelPart, the app is unpaid, and
        /// either premiumFunction is not Free or the user is not a member. Example: an unpaid
        /// member is blocked under HalfPrice but may load under Free; keep this in step with
        /// TriLast.
        /// </summary>
        public bool CanLoadLevel()
        {
            if (IsTrialEnd() || freemiumType == FreemiumType.TrialLevelPart)
            {
                if (!CheckIsPaid())
                {
                    if (premiumFunction != PremiumFunction.Free || !CheckIsMember())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Opens the overlay if it is closed and selects the buy tab at once, while the opening
        /// animation is still running.
        /// </summary>
        public void BlockTrialApp()
        {
            if (!mainUIgo.gameObject.activeSelf)
            {
                UIPanelAction();
            }
            SetPanel(PanelType.Buy);
        }

        /// <summary>
        /// Each wrapper clears lastError, yields on the matching FreemiumTalkingScript coroutine
        /// and then copies its lastError, so a caller that yields on the wrapper reads only that
        /// request's result.
        /// </summary>
        public IEnumerator SingUpSilent()
        {
            lastError = string.Empty;
            yield return StartCoroutine(FreemiumTalkingScript.SignUpSilent());
            lastError = FreemiumTalkingScript.lastError;
        }

        public IEnumerator _SendRegisterInfo(string email, string promo)
        {
            lastError = string.Empty;
            yield return StartCoroutine(FreemiumTalkingScript._SendRegisterInfo(email, promo));
            lastError = FreemiumTalkingScript.lastError;
        }

        public IEnumerator CheckAccountActivation()
        {
            lastError = string.Empty;
            yield return StartCoroutine(FreemiumTalkingScript.CheckAccountActivation());
            lastError = FreemiumTalkingScript.lastError;
        }

        public IEnumerator _Join(string promo)
        {
            lastError = string.Empty;
            yield return StartCoroutine(FreemiumTalkingScript._Join(promo));
            lastError = FreemiumTalkingScript.lastError;
        }

        public IEnumerator SendAndroidInApp(string purchaseStr)
        {
            lastError = string.Empty;
            yield return StartCoroutine(FreemiumTalkingScript.SendAndroidInApp(purchaseStr));
            lastError = FreemiumTalkingScript.lastError;
        }

        public IEnumerator SendIOSInApp(string purchaseStr)
        {
            lastError = string.Empty;
            yield return StartCoroutine(FreemiumTalkingScript.SendIOSInApp(purchaseStr));
            lastError = FreemiumTalkingScript.lastError;
        }
    }
}
