/*
 * Runs a purchase panel that unlocks the full game through an in-app purchase manager, with Google
 * receipts processed through the ZalsaRix2 object. OnEnable calls a one-time Init, which finds
 * ZalsaRix2, hooks billing events and starts billing if needed. It then polls UpdatePrice every
 * half second until the store reports a price for the right product. CheckBuyStatus sets which
 * buttons and texts are visible. Buy and Restore hide the controls behind a loading image. Each
 * receipt then goes to AndroidProcessBuying, which sends it, refreshes the panel and reloads the
 * scene once the game counts as paid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ZalsaRix {
	public class BuyPanelScript : MonoBehaviour {
		/// <summary>
		/// Makes Init run its lookup, subscriptions and billing start only once per component,
		/// however often the panel is re-enabled.
		/// </summary>
		bool initialized;
		/// <summary>
		/// Set by Init and dereferenced by nearly every method, so Init must run before any of
		/// them; OnEnable guarantees this.
		/// </summary>
		ZalsaRix2 ft;

		public GameObject registerPanel;
		public GameObject buyButton;
		public GameObject restoreButton;
		public GameObject alreadyBoughtText;
		public GameObject loadingImage;
		public GameObject prebuyText;

		/// <summary>
		/// Reset to false each time polling restarts and set to true by UpdatePrice once a price
		/// label has been written.
		/// </summary>
		bool pricesLoaded = false;

		/// <summary>
		/// Rebuilds the panel from the stored "FibT_acc" value and the ZalsaRix2 flags. Members
		/// whose premium function is Free count as owners, just like payers.
		/// </summary>
		void CheckBuyStatus(){
			loadingImage.SetActive (false);
			// Any stored value other than "OK", including the empty default when the key is
			// missing, shows the register panel.
			if (PlayerPrefs.GetString ("FibT_acc", string.Empty) != "OK") {
				registerPanel.SetActive(true);
			}else{
				registerPanel.SetActive(false);
			}
			if((ft.CheckIsPaid()) || (ft.CheckIsMember() && (ft.premiumFunction == ZalsaRix2.PremiumFunction.Free))){
					buyButton.SetActive(false);
					restoreButton.SetActive(false);
					prebuyText.SetActive(false);
					alreadyBoughtText.SetActive(true);
					ft.backButton.SetActive(true);

					// Owners never see the buy button, so there is no price left to poll for.
					CancelInvoke("UpdatePrice");
			}else{
				buyButton.SetActive(true);
				restoreButton.SetActive(true);
				alreadyBoughtText.SetActive(false);
				prebuyText.SetActive(true);

				// For freemium types other than Trial and TrialLevelPart, the text keeps whatever
				// it last showed.
				if(ft.IsTrialEnd()){
					if(ft.freemiumType == ZalsaRix2.FreemiumType.Trial){
						prebuyText.GetComponent<Text>().text = Localization.Instance.GetString("ZalsaRix", "Please, purchase to unlock the unlimited version.");
					} else if(ft.freemiumType == ZalsaRix2.FreemiumType.TrialLevelPart){
						prebuyText.GetComponent<Text>().text = Localization.Instance.GetString("ZalsaRix", "Please, buy full version to continue.");
					}
				}else{
					prebuyText.GetComponent<Text>().text = Localization.Instance.GetString("ZalsaRix", "You can unlock the unlimited version of the game right now.");
				}
			}
		}

		void OnEnable(){
			Init ();
			loadingImage.SetActive (false);

			// Cancelling first keeps a single polling schedule even though Init may have just
			// started one on the first enable.
			CancelInvoke ("UpdatePrice");
			pricesLoaded = false;
			InvokeRepeating ("UpdatePrice", 0.5f, 0.5f);
			CheckBuyStatus ();
		}

		void OnBillingConnectFinishedAction (UM_BillingConnectionResult obj)
		{
		}
		/// <summary>
		/// The restore result itself is ignored; the panel is rebuilt from ZalsaRix2's current
		/// flags.
		/// </summary>
		void OnPurchasesRestoreFinishedAction (UM_BaseResult obj)
		{
			CheckBuyStatus ();
		}

		void GetPurchases(){
			foreach(GooglePurchaseTemplate p in AndroidInAppPurchaseManager.Instance.Inventory.Purchases){
				Debug.Log(p.originalJson);
			}

		}

		void Init(){
			if (initialized)
				return;
			ft = FindObjectOfType<ZalsaRix2> ();
			// These handlers are attached only when billing was not already started, and Buy adds
			// the purchase-flow handler itself before each purchase.
			if (!UM_InAppPurchaseManager.Instance.IsInited) {
				UM_InAppPurchaseManager.OnBillingConnectFinishedAction+= OnBillingConnectFinishedAction; 
				UM_InAppPurchaseManager.OnPurchasesRestoreFinishedAction+= OnPurchasesRestoreFinishedAction;
				UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+= OnPurchaseFlowFinishedAction; 

				UM_InAppPurchaseManager.Instance.Init ();
			}

			GetPurchases ();

			CancelInvoke ("UpdatePrice");
			pricesLoaded = false;
			InvokeRepeating ("UpdatePrice", 0.5f, 0.5f);

			// Deletes the local non-consumable record of every listed product, and is repeated
			// after each receipt is processed.
			ClearTransactions ();

			initialized = true;
		}

		/// <summary>
		/// Product choice matches Buy: a member whose premium function is HalfPrice gets
		/// "full_game_sale", everyone else gets "full_game". A price of at most two characters, or
		/// a buy button with no Text child, counts as not loaded yet, and polling continues every
		/// 0.5 s.
		/// </summary>
		void UpdatePrice(){
			if (pricesLoaded) {
				CancelInvoke ("UpdatePrice");
				return;
			}
			List<UM_InAppProduct> prods = UM_InAppPurchaseManager.Instance.InAppProducts;
			if ((ft.premiumFunction == ZalsaRix2.PremiumFunction.HalfPrice) && (ft.CheckIsMember ())) {
				for (int i = 0; i < prods.Count; i++) {
					if (prods [i].id == "full_game_sale") {
						if (prods [i].LocalizedPrice.Length > 2) {
							if(buyButton.GetComponentInChildren<Text>() != null){
								buyButton.GetComponentInChildren<Text> ().text = prods [i].LocalizedPrice;
								pricesLoaded = true;
								CancelInvoke ("UpdatePrice");
								break;
							}
						}
					}
				}
			}else{
				for (int i = 0; i < prods.Count; i++) {
					if(prods[i].id == "full_game"){
						if(prods[i].LocalizedPrice.Length > 2){
							if(buyButton.GetComponentInChildren<Text>() != null){
								buyButton.GetComponentInChildren<Text>().text = prods[i].LocalizedPrice;
								pricesLoaded = true;
								CancelInvoke ("UpdatePrice");
								break;
							}
						}
					}
				}
			}
		}

		void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) {
			// The handler removes itself, so each subscription made by Buy handles only one
			// purchase result.
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction-= OnPurchaseFlowFinishedAction;
			if(result.isSuccess) {
				Debug.Log("Purchase OK: "+result.Google_PurchaseInfo.originalJson);
				// A success with an empty receipt starts no processing.
				if(!string.IsNullOrEmpty(result.Google_PurchaseInfo.originalJson)){
					Debug.Log("AndroidProcessBuying");
					StartCoroutine(AndroidProcessBuying(result.Google_PurchaseInfo.originalJson));
				}
			} else {
				Debug.Log("Purchase failed");
				// Hides the loading image and brings back the buy controls.
				CheckBuyStatus();
			}
		}

		void ClearTransactions(){
			foreach(UM_InAppProduct prod in UM_InAppPurchaseManager.Instance.InAppProducts){
				UM_InAppPurchaseManager.Instance.DeleteNonConsumablePurchaseRecord(prod);
			}
		}

		/// <summary>
		/// Sends the receipt through ZalsaRix2 and rechecks. If the game is paid, the ZalsaRix2
		/// object is destroyed before the scene reloads.
		/// </summary>
		IEnumerator AndroidProcessBuying(string purchaseStr){
			// Waits for the send coroutine to finish so that the paid check below sees its result.
			yield return StartCoroutine (ft.SendAndroidInApp (purchaseStr));
			CheckBuyStatus ();
			if (ft.CheckIsPaid ()) {
				Destroy (FindObjectOfType<ZalsaRix2> ().gameObject);
				Application.LoadLevel(Application.loadedLevel);
			}
			ClearTransactions ();
		}
		/// <summary>
		/// Sends the receipt and then checks activation up to 8 times, 4 s apart, stopping early
		/// once paid. That is up to 32 s of waiting plus request time.
		/// </summary>
		IEnumerator IOSProcessBuying(string purchaseStr){
			yield return StartCoroutine (ft.SendIOSInApp (purchaseStr));
			for (int i = 0; i < 8; i++) {
				yield return new WaitForSeconds(4);
				yield return StartCoroutine(ft.CheckAccountActivation());
				if(ft.CheckIsPaid())
					break;
			}
			if (ft.CheckIsPaid ()) {
				Application.LoadLevel(Application.loadedLevel);
			}
			CheckBuyStatus ();
			ClearTransactions ();
		}


		/// <summary>
		/// If no matching product has a price longer than two characters, no purchase starts and
		/// the panel stays in its loading state.
		/// </summary>
		public void Buy(){
			buyButton.SetActive (false);
			restoreButton.SetActive (false);
			prebuyText.SetActive (false);
			loadingImage.SetActive (true);

			List<UM_InAppProduct> prods = UM_InAppPurchaseManager.Instance.InAppProducts;
			if ((ft.premiumFunction == ZalsaRix2.PremiumFunction.HalfPrice) && (ft.CheckIsMember ())) {
				for (int i = 0; i < prods.Count; i++) {
					if (prods [i].id == "full_game_sale") {
						if (prods [i].LocalizedPrice.Length > 2) {
							UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+= OnPurchaseFlowFinishedAction; 
							UM_InAppPurchaseManager.Instance.Purchase("full_game_sale");
							break;
						}
					}
				}
			}else{
				for (int i = 0; i < prods.Count; i++) {
					if(prods[i].id == "full_game"){
						if(prods[i].LocalizedPrice.Length > 2){
							UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+= OnPurchaseFlowFinishedAction; 
							UM_InAppPurchaseManager.Instance.Purchase("full_game");
							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Starts one AndroidProcessBuying per non-empty Google receipt; several receipts run as
		/// parallel coroutines.
		/// </summary>
		public void Restore(){
			buyButton.SetActive (false);
			restoreButton.SetActive (false);
			prebuyText.SetActive (false);
			loadingImage.SetActive (true);
			foreach(GooglePurchaseTemplate p in AndroidInAppPurchaseManager.Instance.Inventory.Purchases){
				Debug.Log("Current purchase json: "+p.originalJson);
				if(!string.IsNullOrEmpty(p.originalJson)){
					Debug.Log("Starting Coroutine: AndroidProcessBuying");
					StartCoroutine(AndroidProcessBuying(p.originalJson));
				}
			}
		}
	}
}
