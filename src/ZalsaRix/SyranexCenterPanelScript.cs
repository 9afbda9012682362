/*
 * Shows one of seven account sub-panels, chosen from the account status stored under "FibT_acc"
 * and from results reported by the ZalsaRix2 object. Awake sets the first panel from the stored
 * status. Button handlers check input locally, switch to the wait panel and run a ZalsaRix2
 * coroutine. Then ZalsaRix2.lastError, the stored status or membership picks the next panel.
 * ChangeType is the one switch point: it hides every panel and shows the requested one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace ZalsaRix {
	public class SyranexCenterPanelScript : MonoBehaviour {
		/// <summary>
		/// Each value has its own branch in ChangeType showing exactly one panel field.
		/// </summary>
		public enum ShowType{register, activate, needInternet, wait, signed, error, resend};
		ShowType showType;

		public GameObject registerPanel;
		public GameObject activatePanel;
		public GameObject needInternetPanel;
		public GameObject waitPanel;
		public GameObject errorPanel;
		public GameObject signedPanel;
		public GameObject resendEmailPanel;
		public InputField emailInput;
		public InputField passwordInput;
		public InputField memberCodeInput;
		public Text	errorText;

		ZalsaRix2 ft;
		bool initialized;

		/// <summary>
		/// Safe to call repeatedly; CheckAccStatus calls it again right after Awake does.
		/// </summary>
		void Init(){
			if (initialized)
				return;
			ft = FindObjectOfType<ZalsaRix2> ();
			initialized = true;
		}

		void CheckAccStatus(){
			Init ();

			HideAll ();
			string accStatus = PlayerPrefs.GetString ("FibT_acc", string.Empty);
			if (accStatus == "OK") {
				ChangeType (ShowType.signed);
			} else if (accStatus == "unconfirmed") {
				// "unconfirmed" gets the activation panel; any other value, including empty, falls
				// through to register.
				ChangeType (ShowType.activate);
			} else {
				ChangeType (ShowType.register);
			}
		}

		void OnEnable () {
		}

		void HideAll(){
			registerPanel.SetActive (false);
			activatePanel.SetActive (false);
			needInternetPanel.SetActive (false);
			waitPanel.SetActive (false);
			signedPanel.SetActive (false);
			errorPanel.SetActive (false);
			resendEmailPanel.SetActive (false);
		}

		/// <summary>
		/// Every branch calls HideAll first, so only the requested panel stays visible.
		/// </summary>
		public void ChangeType(ShowType newShowType){
			if (newShowType == ShowType.needInternet) {
				HideAll();
				needInternetPanel.SetActive(true);
			}
			if (newShowType == ShowType.activate) {
				HideAll();
				activatePanel.SetActive(true);
			}
			if (newShowType == ShowType.wait) {
				HideAll ();
				waitPanel.SetActive (true);
			}
			if (newShowType == ShowType.error) {
				HideAll ();
				errorPanel.SetActive (true);
			}
			if (newShowType == ShowType.register) {
				HideAll ();
				registerPanel.SetActive (true);
			}
			if (newShowType == ShowType.signed) {
				HideAll ();
				signedPanel.SetActive (true);
			}
			if (newShowType == ShowType.resend) {
				HideAll ();
				resendEmailPanel.SetActive (true);
			}
		}

		
		
		void Awake(){
			Init ();
			CheckAccStatus ();
		}

		void Start () {
			
		}
		
		public void SendRegisterInfo(){
			bool flag = true;
				string[] email = emailInput.text.Split (new char[]{'@'});
				if (email.Length != 2)
					flag = false;
				else {
						string[] dot = email[1].Split (new char[]{'.'});
						if (dot.Length < 2)
							flag = false;
				}
			if(!flag){
				errorText.text = Localization.Instance.GetString("ZalsaRix", "Check please e-mail writting, it seems to be wrong.");
				ChangeType (ShowType.error);
			} else {
				// Registration from this form sends an empty member code.
				StartCoroutine (_SendRegisterInfo(emailInput.text, string.Empty));
			}
		}
		
		IEnumerator _SendRegisterInfo(string email, string memberCode){
			ChangeType (ShowType.wait);
			// Yields one frame end so the wait panel is drawn before the request begins.
			yield return new WaitForEndOfFrame ();
			yield return StartCoroutine (ft._SendRegisterInfo (email, memberCode));
			string accStatus = PlayerPrefs.GetString ("FibT_acc", string.Empty);
			// A non-empty lastError takes priority over whatever status was stored.
			if(ft.lastError != string.Empty){
				errorText.text = ft.lastError;
				ChangeType(ShowType.error);
			} else {
				if (accStatus == "unconfirmed") {
					ChangeType (ShowType.activate);
				} else if (accStatus == "OK") {
					ChangeType (ShowType.signed);
				}else{
					errorText.text = ft.lastError;
					ChangeType (ShowType.error);
				}
			}
		}

		public void CheckActivation(){
			StartCoroutine (_CheckActivation ());
		}

		IEnumerator _CheckActivation(){
			ChangeType (ShowType.wait);
			yield return new WaitForEndOfFrame ();
			yield return StartCoroutine (ft.CheckAccountActivation ());
			string accStatus = PlayerPrefs.GetString ("FibT_acc", string.Empty);
			if(ft.lastError != string.Empty){
				errorText.text = "ERROR: "+ft.lastError;
				ChangeType(ShowType.error);
			}
			// This check always runs after the error branch above, so its panel and text replace
			// the error set there.
			if (accStatus == "OK") {
				ChangeType(ShowType.signed);
			}else if(accStatus == "unconfirmed"){
				errorText.text = Localization.Instance.GetString("ZalsaRix", "Sorry, account is unconfirmed yet. Please, follow the link, we sent you on e-mail");
				ChangeType(ShowType.error);
			}else{
				errorText.text = Localization.Instance.GetString("ZalsaRix", "Unknown error");
				ChangeType(ShowType.error);
			}
		}

		public void TryAgain(){
			CheckAccStatus ();
		}

		public void InternetRetry(){
			// Destroys ZalsaRix2 and loads scene 0 to restart the whole flow.
			Destroy (FindObjectOfType<ZalsaRix2> ().gameObject);
			Application.LoadLevel (0);
		}

		void Update () {
			
		}

		/// <summary>
		/// Only the length is checked, not the dash positions or characters.
		/// </summary>
		public void SendSyranexCode(string code){
			if (code.Length != 14) {
				errorText.text = Localization.Instance.GetString("ZalsaRix", "Invalide code. Please enter 14 symbols, like XXXX-XXXX-XXXX.");
				ChangeType(ShowType.error);
			}else{
				StartCoroutine(_SendSyranexCode(code));
			}
		}

		public IEnumerator _SendSyranexCode(string code){
			ChangeType (ShowType.wait);
			// Keeps the wait panel up for a fixed three seconds before joining.
			yield return new WaitForSeconds (3);
			yield return StartCoroutine (ft._Join (code));
			// Success is judged only by membership after the join completes.
			if (!ft.CheckIsMember ()) {
				errorText.text = Localization.Instance.GetString("ZalsaRix", "Invalid Syranex Code, please try again");
				ChangeType (ShowType.error);
			} else {
				ChangeType (ShowType.signed);
			}
		}

		public void ResendEmail(){
			ChangeType (ShowType.resend);
		}
	}
}
