/*
 * Central controller for modal windows and Google Play coin purchases, reached through static
 * methods that use the instance stored in Start. Alerts, input, notification, details and store
 * windows each stop running animations, fill their window and attach callbacks. ShowIAP stores its
 * arguments and, when online and billing is supported, queries inventory unless products are
 * cached. The query result queues owned coin purchases. Each one is consumed in turn, crediting
 * the saved coin total, and the storefront opens with the SKU prices once the queue is empty. The
 * background card fades in and out with a separate camera, and the Android back button cancels the
 * visible window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prop_Animation;

public class AlertWindowManager : MonoBehaviour {
	public enum NotificationType
	{
		Note,
		Coins
	}
	/// <summary>
	/// Set in Start and cleared in OnDestroy; every static Show method dereferences it, so it must
	/// not be called before Start has run.
	/// </summary>
	private static AlertWindowManager _Instance;
	public bool AutoHide = true;
	public GameObject alertCamera;
	public Prop_InterfaceCard backgroundInterface;
	public IAPWindow iapWindow;
	public AlertWindow alertWindow;
	public WindowInput inputWindow;
	public InGameNotificationWindow notifcationWindow;
	public MapDetailsWindow detailsWindow;
	/// <summary>
	/// Read by the back-button handler to pick which window to cancel.
	/// </summary>
	public NotificationWindow currentVisibleWindow;
	
	/// <summary>
	/// Animator for the background fade; StopAnimations clears its completion callback, and
	/// DisableWindow sets it back to null.
	/// </summary>
	private Prop_Animator propAnimator;
	
	public Prop_InterfaceTextRotation smallCoinProductText;
	public Prop_InterfaceTextRotation mediumCoinProductText;
	public Prop_InterfaceTextRotation largeCoinProductText;
	
	static WWW www;
    /// <summary>
    /// Inventory query list; the indices 0, 1 and 2 match IAPWindow.coinsAmounts in the consumption
    /// handler.
    /// </summary>
    public static string[] storeProducts = { "rockpocolypse_iap_coin_small", "rockpocolypse_iap_coin_medium", "rockpocolypse_iap_coin_large" };
    /// <summary>
    /// Cached SKUs, set only when a query returns at least one SKU. Query failure and app pause
    /// reset it to null, which makes the next ShowIAP query again.
    /// </summary>
    private static List<GoogleSkuInfo> requestedProducts = null;
    private static List<GooglePurchase> purchaseHistory = null;
    /// <summary>
    /// Product IDs of owned coin purchases still to be consumed, handled one at a time.
    /// </summary>
    private Queue<string> consumptionQueue = new Queue<string>();
	
	public static bool isBillingSupported = false;
	/// <summary>
	/// The ShowIAP arguments are kept statically because the store window may open only later,
	/// after the asynchronous query and consumption finish.
	/// </summary>
	private static string iapTitle = string.Empty;
	private static string iapContent = string.Empty;
	private static string iapAccept = string.Empty;
	private static string iapCancel = string.Empty;
	private static Action iapSuccessAction = null;
	private static Action iapCancelAction = null;
	private static Action<int> iapPurchaseAction = null;
    #region Properties
    public static List<GoogleSkuInfo> RequestedProducts
    {
        get
        {
            return requestedProducts;
        }
    }

    public static List<GooglePurchase> PurchaseHistory
    {
        get
        {
            return purchaseHistory;
        }
    }
    #endregion
	
#region BuiltIn Methods
    void Awake()
	{
		backgroundInterface.CreateCard();
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
	}
	
	/// <summary>
	/// Each subscription here has a matching removal in OnDisable, so handlers are not added twice
	/// when the object is re-enabled.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
	
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		
		Prop_AndroidHardwareButtons.s_Instance.AddHardwareBackButtonInputDelegate(OnAndroidHardwareBackButton);
	}

	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		
		Prop_AndroidHardwareButtons.s_Instance.RemoveHardwareBackButtonInputDelegate(OnAndroidHardwareBackButton);
	}

    /// <summary>
    /// Consumption handlers are attached only while the queue drains, and ProcessConsumptionQueue
    /// detaches them when the queue is empty.
    /// </summary>
    void AddConsumptionListeners()
    {
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void RemoveConsumptionListeners()
    {
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

	/// <summary>
	/// Cancels the visible window only if its cancel label is "CANCEL" or "cancel", or if exactly
	/// one label is non-empty. Example: accept "OK" with an empty cancel label counts as
	/// single-button, so back cancels it. An IAP window in the Purchasing state is never cancelled.
	/// </summary>
	void OnAndroidHardwareBackButton(KeyCode keyCode)
	{
		if (currentVisibleWindow != null) {
			bool isSingleButton = (currentVisibleWindow.AcceptButtonString != string.Empty && currentVisibleWindow.CancelButtonString == string.Empty || currentVisibleWindow.AcceptButtonString == string.Empty && currentVisibleWindow.CancelButtonString != string.Empty);
			
			if (currentVisibleWindow is IAPWindow) {
				IAPWindow iapWindow = (IAPWindow)currentVisibleWindow;
				
				if (iapWindow.CurrentStoreState != StoreState.Purchasing) {
					if (currentVisibleWindow.CancelButtonString == "CANCEL" || currentVisibleWindow.CancelButtonString == "cancel" || isSingleButton)
						currentVisibleWindow.Canceled();
				}
			} else {
				if (currentVisibleWindow.CancelButtonString == "CANCEL" || currentVisibleWindow.CancelButtonString == "cancel" || isSingleButton)
					currentVisibleWindow.Canceled();
			}
		}
	}
	
	void billingSupportedEvent()
	{
		isBillingSupported = true;
	}
	
	void billingNotSupportedEvent(string error)
	{
		isBillingSupported = false;
	}

	/// <summary>
	/// An empty SKU list is treated as no store connection, even when the query itself succeeded.
	/// </summary>
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
		
		if (skus.Count > 0) { // Connected to store
			purchaseHistory = purchases;
			requestedProducts = skus;
			
			// Only purchases in the Purchased state for the three coin IDs are queued; any other
			// product or state is skipped.
			foreach (var purchase in purchases)
			{
				if (purchase.productId == "rockpocolypse_iap_coin_small")
				{
					if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
						consumptionQueue.Enqueue(purchase.productId);
				}
				else if (purchase.productId == "rockpocolypse_iap_coin_medium")
				{
					if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
						consumptionQueue.Enqueue(purchase.productId);
				}
				else if (purchase.productId == "rockpocolypse_iap_coin_large")
				{
					if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
						consumptionQueue.Enqueue(purchase.productId);
				}
			}
			
			if (consumptionQueue.Count > 0) {
				AddConsumptionListeners();
				ProcessConsumptionQueue();
			} else {
				CreateAndShowStoreFront();
			}
		} else { // Non-Connected to store
			// The OK button runs the stored ShowIAP success action.
			ShowAlert("STORE UNAVAILABLE", "Oops! The store is unavailable at this time. Please try again later.", "OK", string.Empty, iapSuccessAction, null);
			PropAnalyticsManager.LogEvent("iap_StoreUnavailable");
		}
	}

	void queryInventoryFailedEvent(string error)
	{
		ShowAlert("STORE UNAVAILABLE", "Oops! The store is unavailable at this time. Please try again later.", "OK", string.Empty, iapSuccessAction, null);
		PropAnalyticsManager.LogEvent("iap_StoreUnavailable");
		requestedProducts = null;
	}
	
	/// <summary>
	/// Adds the coin amount for the consumed product to the saved total. For example, the medium ID
	/// adds IAPWindow.coinsAmounts[1]. It then shows a button-less alert, logs the value, saves and
	/// moves on to the next queued product.
	/// </summary>
	void consumePurchaseSucceededEvent(GooglePurchase gPurchase)
	{
		Prime31.Utils.logObject(gPurchase);
		
		DataToBeSaved busData = new DataToBeSaved();
			
		if (Prop_SaveSystem.loadData<DataToBeSaved>(out busData, "StatPoints_" + Profile.ID)) {
		
		}
		
		if (gPurchase.productId == "rockpocolypse_iap_coin_small")
		{
			busData.coins = busData.coins + IAPWindow.coinsAmounts[0];
			ShowAlert("TRANSACTION COMPLETE", "Added " + IAPWindow.coinsAmounts[0] + " coins! Please wait while we process any remaining transactions.", string.Empty, string.Empty, null, null);
			Dictionary<string, string> hm = new Dictionary<string, string>();
			hm.Add("value", IAPWindow.coinsAmounts[0].ToString());
			PropAnalyticsManager.LogEventWithParameters("iap_Success", hm);
		}
		else if (gPurchase.productId == "rockpocolypse_iap_coin_medium")
		{
			busData.coins = busData.coins + IAPWindow.coinsAmounts[1];
			ShowAlert("TRANSACTION COMPLETE", "Added " + IAPWindow.coinsAmounts[1] + " coins! Please wait while we process any remaining transactions.", string.Empty, string.Empty, null, null);
			Dictionary<string, string> hm = new Dictionary<string, string>();
			hm.Add("value", IAPWindow.coinsAmounts[1].ToString());
			PropAnalyticsManager.LogEventWithParameters("iap_Success", hm);
		}
		else if (gPurchase.productId == "rockpocolypse_iap_coin_large")
		{
			busData.coins = busData.coins + IAPWindow.coinsAmounts[2];
			ShowAlert("TRANSACTION COMPLETE", "Added " + IAPWindow.coinsAmounts[2] + " coins! Please wait while we process any remaining transactions.", string.Empty, string.Empty, null, null);
			Dictionary<string, string> hm = new Dictionary<string, string>();
			hm.Add("value", IAPWindow.coinsAmounts[2].ToString());
			PropAnalyticsManager.LogEventWithParameters("iap_Success", hm);
		}
		
		Prop_SaveSystem.saveData<DataToBeSaved>(busData, "StatPoints_" + Profile.ID);
		
		ProcessConsumptionQueue();
	}

	/// <summary>
	/// Failure still advances the queue so draining ends and the storefront opens; the failed
	/// product is not queued again here.
	/// </summary>
	void consumePurchaseFailedEvent(string error)
	{
		ProcessConsumptionQueue();
	}

	/// <summary>
	/// Starts one consumption per call, and the next call comes from the success or failure
	/// handler, so only one consume request is in flight at a time.
	/// </summary>
	void ProcessConsumptionQueue()
	{
		if (consumptionQueue.Count > 0)
		{
			GoogleIAB.consumeProduct(consumptionQueue.Dequeue());
		}
		else
		{
			RemoveConsumptionListeners();
			CreateAndShowStoreFront();
		}
	}
	
	void OnDestroy()
	{
		_Instance = null;
	}
	
	/// <summary>
	/// Runs as a coroutine, waiting until the end of the first frame before making the background
	/// transparent and hiding it and the camera.
	/// </summary>
	IEnumerator Start()
	{
		_Instance = this;
		yield return new WaitForEndOfFrame();
		
		backgroundInterface.renderer.material.color = new Color(0f, 0f, 0f, 0f);
		backgroundInterface.AutoPosition();
		backgroundInterface.gameObject.SetActive(false);
		alertCamera.SetActive(false);
	}
#endregion
	
#region Static Methods
	/// <summary>
	/// Unlike the other Show methods, this one records the window in currentVisibleWindow.
	/// </summary>
	public static void ShowInput(string title, string content, string accept, string cancel, Action<string> successAction, Action cancelAction) {
		_Instance.currentVisibleWindow = _Instance.inputWindow;
		_Instance.StopAnimations();
		_Instance.inputWindow.ShowWindow(title, content, accept, cancel);
		_Instance.inputWindow.WindowSuccess = successAction;
		_Instance.inputWindow.WindowCanceled = cancelAction;
	}
	
	/// <summary>
	/// Checks run in order: network reachability, then billing support, then the product cache.
	/// Each failure shows an OK alert and logs an analytics event.
	/// </summary>
	public static void ShowIAP(string title, string content, string accept, string cancel, Action successAction, Action cancelAction, Action<int> purchaseAction) {	
		iapTitle = title;
		iapContent = content;
		iapAccept = accept;
		iapCancel = cancel;
		iapSuccessAction = successAction;
		iapCancelAction = cancelAction;
		iapPurchaseAction = purchaseAction;
		
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (isBillingSupported)
			{
				// A null or empty cache starts a query behind a "CONNECTING" alert; otherwise the
				// storefront opens at once with the cached prices.
				if (requestedProducts == null || (requestedProducts != null && requestedProducts.Count < 1)) {
					ShowAlert("CONNECTING", "Connecting to the store." + System.Environment.NewLine + System.Environment.NewLine + "Checking for pending transactions." + System.Environment.NewLine + "Please wait...", string.Empty, string.Empty, null, null);
					_Instance.StartCoroutine(QueryProductData());
				}
				else
					_Instance.CreateAndShowStoreFront();
			}
			else
			{
				ShowAlert("CANNOT CONNECT", "In App Billing is not supported on this device. Please make sure you have the latest version of the Google Play client installed and try again.", "OK", string.Empty, null, null);
				PropAnalyticsManager.LogEvent("iap_CantMakePurchases");
			}
		} else {
			ShowAlert("CANNOT PURCHASE", "You must have an active connection to the internet to make purchases.", "OK", string.Empty, iapSuccessAction, null);
			PropAnalyticsManager.LogEvent("iap_InternetUnavailable");
		}
	}
	
	/// <summary>
	/// WaitForSeconds uses scaled time and would never finish at timeScale 0, so the one-second
	/// delay is skipped when the game is paused.
	/// </summary>
	static IEnumerator QueryProductData () {
		if (Time.timeScale != 0)
		{
			yield return new WaitForSeconds(1f);
		}
		
		GoogleIAB.queryInventory(storeProducts);
	}
	
	/// <summary>
	/// Writes each SKU's price string into its product label, ignoring unknown IDs, then opens the
	/// window.
	/// </summary>
	void CreateAndShowStoreFront() {
		foreach (GoogleSkuInfo sku in requestedProducts)
		{
			if (sku.productId == "rockpocolypse_iap_coin_small")
			{
				smallCoinProductText.Text = sku.price;
			}
			else if (sku.productId == "rockpocolypse_iap_coin_medium")
			{
				mediumCoinProductText.Text = sku.price;
			}
			else if (sku.productId == "rockpocolypse_iap_coin_large")
			{
				largeCoinProductText.Text = sku.price;
			}
		}
		
		PresentIAPWindow();
	}
	
	static void PresentIAPWindow() {
		_Instance.StopAnimations();
		_Instance.iapWindow.ShowWindow(iapTitle, iapContent, iapAccept, iapCancel);
		_Instance.iapWindow.WindowSuccess = iapSuccessAction;
		_Instance.iapWindow.WindowCanceled = iapCancelAction;
		_Instance.iapWindow.Purchased = iapPurchaseAction;
	}
	
	/// <summary>
	/// Waits for the static www request to finish; an error shows the no-connection alert,
	/// otherwise the store window opens.
	/// </summary>
	static IEnumerator CheckConnectionIAP() {
		yield return www;
		
		if (www.error != null) {
			ShowAlert("CANNOT PURCHASE", "You must have an active connection to the internet to make purchases.", "OK", string.Empty, iapSuccessAction, null);
		} else {
			PresentIAPWindow();
		}
	}
	
	/// <summary>
	/// Callbacks are assigned after ShowWindow, so they replace those from any earlier alert.
	/// </summary>
	public static void ShowAlert(string title, string content, string accept, string cancel, Action successAction, Action cancelAction) {
		_Instance.StopAnimations();
		_Instance.alertWindow.ShowWindow(title, content, accept, cancel);
		_Instance.alertWindow.WindowSuccess = successAction;
		_Instance.alertWindow.WindowCanceled = cancelAction;
	}
	
	/// <summary>
	/// An unlisted type shows nothing but still sets the cancel callback.
	/// </summary>
	public static void ShowNotification(NotificationType notificationType, int notificationValue, Action cancelAction) {
		_Instance.StopAnimations();
		
		switch (notificationType)
		{
			case NotificationType.Note:
				_Instance.notifcationWindow.ShowNotes(notificationValue);
				break;
			case NotificationType.Coins:
				_Instance.notifcationWindow.ShowCoins(notificationValue);
				break;
		}
		
		_Instance.notifcationWindow.WindowCanceled = cancelAction;
	}
	
	/// <summary>
	/// Button labels are fixed to "FIGHT!" and "CANCEL", which means the back button can cancel
	/// this window.
	/// </summary>
	public static void ShowDetails(LevelItem levelItem, Action successAction, Action cancelAction, Action<int> noteAction) {
		_Instance.StopAnimations();
		_Instance.detailsWindow.ShowWindow(levelItem, "FIGHT!", "CANCEL");
		_Instance.detailsWindow.WindowSuccess = successAction;
		_Instance.detailsWindow.WindowCanceled = cancelAction;
		_Instance.detailsWindow.NoteClicked = noteAction;
	}
#endregion
	
#region Methods
	/// <summary>
	/// Turns on the camera and background, then fades the background to alpha 0.5 over 0.3 seconds
	/// and runs method when the fade ends.
	/// </summary>
	public void ShowWindow(Action method) {
		alertCamera.SetActive(true);
		backgroundInterface.gameObject.SetActive(true);
		propAnimator = backgroundInterface.renderer.MaterialColorTo(new Color(0f, 0f, 0f, 0.5f), 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
		propAnimator.animatorDidComplete = method;
	}
	
	/// <summary>
	/// Clearing the completion callback before stopping means an interrupted HideWindow fade will
	/// not run DisableWindow.
	/// </summary>
	public void StopAnimations() {	
		if (propAnimator != null) {
			propAnimator.animatorDidComplete = null;
			propAnimator.AnimationControl.Stop();
		}
		
		if (iapWindow != null) {
			iapWindow.StopAllAnimations();
		}
		
		if (inputWindow != null) {
			inputWindow.StopAllAnimations();
		}
		
		if (alertWindow != null) {
			alertWindow.StopAllAnimations();
		}
		
		if (notifcationWindow != null) {
			notifcationWindow.StopAllAnimations();	
		}
	}
	
	/// <summary>
	/// Fades the background to transparent over 0.3 seconds, then calls DisableWindow.
	/// </summary>
	public void HideWindow() {
		propAnimator = backgroundInterface.renderer.MaterialColorTo(new Color(0f, 0f, 0f, 0f), 0.3f, Prop_EasingEquations.EaseType.easeOutQuad, true);
		propAnimator.animatorDidComplete = DisableWindow;
	}
	
	void DisableWindow() {
		backgroundInterface.renderer.material.color = new Color(0f, 0f, 0f, 0f);
		backgroundInterface.gameObject.SetActive(false);
		alertCamera.SetActive(false);
		propAnimator = null;
	}
	
	/// <summary>
	/// Dropping the cached products on pause makes prices be queried again after resume.
	/// </summary>
	void OnApplicationPause(bool theState) {
		if (theState == true) {
			requestedProducts = null;
		}
	}
	
	void OnApplicationQuit() {
        GoogleIAB.unbindService();
	}
#endregion
}
