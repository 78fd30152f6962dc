/*
 * Runs a coin store window that buys one of three consumable coin products through Google in-app
 * billing, consumes the product, and then awards the coins. PurchaseCoins records the product
 * index and locks every button by disabling its collider. It subscribes to the billing events once
 * and starts MakePurchase, which requests the matching product. A purchase success triggers
 * consumption, and a consumption success runs AwardCoins, which reports the amount through
 * Purchased and unlocks the buttons after a pause. Billing failures, unsupported billing and
 * resuming the app mid-purchase each unlock the buttons and return the state to Default, and
 * disabling the window unsubscribes from billing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IAPWindow : NotificationWindow 
{
	/// <summary>
	/// Indexed by purchaseID, so position 0 is the small product, 1 the medium and 2 the large,
	/// matching the switch in MakePurchase; item "1" therefore awards 74000 coins.
	/// </summary>
	public static readonly int[] coinsAmounts = {22000, 74000, 250000};
	/// <summary>
	/// Invoked by AwardCoins with the number of coins just added, and skipped when nothing is
	/// subscribed.
	/// </summary>
	public Action<int> Purchased;
	
	public Prop_InterfaceTextRotation doneButtonText;
	public Prop_InterfaceTextRotation statusText;
	public Prop_InterfaceNineSliceRotationButton smallProductButton;
	public Prop_InterfaceNineSliceRotationButton mediumProductButton;
	public Prop_InterfaceNineSliceRotationButton largeProductButton;
	
	/// <summary>
	/// Stays -1 until PurchaseCoins parses an item; the consume and award handlers index
	/// coinsAmounts with it, so they rely on a purchase having been started first.
	/// </summary>
	private int purchaseID = -1;
	private StoreState currentStoreState = StoreState.Default;
	public StoreState CurrentStoreState { get{ return currentStoreState; } }
	
	private bool processingPurchase;
	
	/// <summary>
	/// Lets the static billing events be subscribed at most once and unsubscribed only when they
	/// were added.
	/// </summary>
	private bool storeListenersAdded;
	
	/// <summary>
	/// Each button is reset to its default position, shown only when its label is non-empty, and
	/// has its first child's text set to that label.
	/// </summary>
	public override void ShowWindow(string Title, string Content, string AcceptButton, string CancelButton)
    {
		CancelButtonString = CancelButton;
		AcceptButtonString = AcceptButton;
		
		alertWindowManager.StopAnimations();

		title.Text = Title;
		
		if (content != null)
			content.Text = Content;
		
		if (acceptButton != null)
		{
			acceptButton.gameObject.transform.localPosition = acceptButtonDefaultPos;
			acceptButton.gameObject.SetActive(!string.IsNullOrEmpty(AcceptButton));
			
			if (acceptButton.gameObject.activeSelf)
				acceptButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>().Text = AcceptButton;
		}
		
		if (cancelButton != null)
		{
			cancelButton.gameObject.transform.localPosition = cancelButtonDefaultPos;
			cancelButton.gameObject.SetActive(!string.IsNullOrEmpty(CancelButton));
			
			if (cancelButton.gameObject.activeSelf)
				cancelButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>().Text = CancelButton;
		}
		
		// When only one button has a label, that button is moved to x = 326.70 with its y and z
		// kept, so the lone button sits in a fixed spot.
		if (AcceptButton != string.Empty && CancelButton == string.Empty)
		{
			acceptButton.gameObject.transform.localPosition = new Vector3(326.70f,
																	  acceptButton.gameObject.transform.localPosition.y,
																		acceptButton.gameObject.transform.localPosition.z);
		}
		else if (AcceptButton == string.Empty && CancelButton != string.Empty)
		{
			cancelButton.gameObject.transform.localPosition = new Vector3(326.70f,
																	  cancelButton.gameObject.transform.localPosition.y,
																		cancelButton.gameObject.transform.localPosition.z);
		}

		ShowWindow();
	}
	
	protected override void OnDisable() 
	{
		// The GoogleIABManager events are static, so unsubscribing here stops them from calling
		// into a disabled window; the status line is also cleared for the next showing.
		if (storeListenersAdded)
			RemoveStoreListeners();
		
		statusText.Text = string.Empty;
			
		base.OnDisable();
	}
	
	private void AddStoreListeners()
	{
		// Core BillingEvents
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		
		storeListenersAdded = true;
	}
	
	private void RemoveStoreListeners()
	{
		// Core BillingEvents
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		
		storeListenersAdded = false;
	}
	
	/// <summary>
	/// Only the three known coin products are consumed, and consuming raises one of the two consume
	/// events below; any other product id is ignored here and raises neither.
	/// </summary>
	private void purchaseSucceededEvent(GooglePurchase gPurchase)
	{	
		if ( gPurchase.productId == "rockpocolypse_iap_coin_small" )
            GoogleIAB.consumeProduct( "rockpocolypse_iap_coin_small" );
		else if ( gPurchase.productId == "rockpocolypse_iap_coin_medium" )
            GoogleIAB.consumeProduct( "rockpocolypse_iap_coin_medium" );
		else if ( gPurchase.productId == "rockpocolypse_iap_coin_large" )
            GoogleIAB.consumeProduct( "rockpocolypse_iap_coin_large" );
	}
	
	/// <summary>
	/// Returns the store to idle by re-enabling every collider that PurchaseCoins disabled,
	/// resetting the done label and showing a retry message.
	/// </summary>
	private void purchaseFailedEvent(string error)
	{
		PropAnalyticsManager.LogEvent("iap_PurchaseFailed");
		
		acceptButton.collider.enabled = true;
		smallProductButton.collider.enabled = true;
		mediumProductButton.collider.enabled = true;
		largeProductButton.collider.enabled = true;
		
		doneButtonText.Text = "DONE";
		statusText.Text = "The purchase failed to complete. Please try again.";
						
		currentStoreState = StoreState.Default;
	}
	
	/// <summary>
	/// Coins are granted only after consumption succeeds, not when the purchase itself succeeds,
	/// and the coin value is logged with the success event.
	/// </summary>
	private void consumePurchaseSucceededEvent(GooglePurchase gPurchase)
	{
		StartCoroutine(AwardCoins());
		
		Dictionary<string,string> iapParams = new Dictionary<string,string>();
		iapParams.Add("value", coinsAmounts[purchaseID].ToString());
		
		PropAnalyticsManager.LogEventWithParameters("iap_Success", iapParams);
	}
	
	private void consumePurchaseFailedEvent(string error)
	{
		PropAnalyticsManager.LogEvent("iap_PurchaseFailed");
		
		acceptButton.collider.enabled = true;
		smallProductButton.collider.enabled = true;
		mediumProductButton.collider.enabled = true;
		largeProductButton.collider.enabled = true;
		
		doneButtonText.Text = "DONE";
		statusText.Text = "The purchase failed to complete. Please try again.";
						
		currentStoreState = StoreState.Default;
	}
	
	/// <summary>
	/// The item is expected to be "0", "1" or "2"; int.Parse throws on non-numeric text, and any
	/// other number throws when coinsAmounts is indexed.
	/// </summary>
	public void PurchaseCoins(string item)
	{
		// Ignores repeated taps while a purchase is still pending.
		if (currentStoreState == StoreState.Purchasing)
			return;
		
		currentStoreState = StoreState.Purchasing;
		
		purchaseID = int.Parse(item);
		
		Dictionary<string,string> iapParams = new Dictionary<string,string>();
		iapParams.Add("value", coinsAmounts[purchaseID].ToString());
		
		PropAnalyticsManager.LogEventWithParameters("iap_Value", iapParams);
		
		// With these colliders off, the store and accept buttons take no taps until a result
		// handler turns them back on.
		acceptButton.collider.enabled = false;
		smallProductButton.collider.enabled = false;
		mediumProductButton.collider.enabled = false;
		largeProductButton.collider.enabled = false;
		
		statusText.Text = "Processing...";
		
		if (!storeListenersAdded)
			AddStoreListeners();
		
		// Started by name, so StopCoroutine("MakePurchase") is able to stop it.
		StartCoroutine("MakePurchase");
	}
	
	private IEnumerator MakePurchase()
	{
		// WaitForSeconds runs on scaled time and would never finish at a timeScale of 0, so the
		// delay is skipped while the game is paused.
		if (Time.timeScale != 0.0f)
			yield return new WaitForSeconds(1.0f);
		
		// When billing is unsupported, an alert is shown and the store returns to idle with an
		// empty status line.
		if (AlertWindowManager.isBillingSupported)
		{
			switch ( purchaseID )
            {
                case 0:
                    GoogleIAB.purchaseProduct( "rockpocolypse_iap_coin_small" );
                    break;
                case 1:
                    GoogleIAB.purchaseProduct( "rockpocolypse_iap_coin_medium" );
                    break;
                case 2:
                    GoogleIAB.purchaseProduct( "rockpocolypse_iap_coin_large" );
                    break;
            }
		}
		else
		{
			// show billing not supported
			AlertWindowManager.ShowAlert("CANNOT CONNECT", "In App Billing is not supported " +
				"on this device. Please make sure you have the latest version of the Google " +
				"Play client installed and try again.", "OK", string.Empty, WindowCanceled, null);
			
			PropAnalyticsManager.LogEvent("iap_CantMakePurchases");
			
			acceptButton.collider.enabled = true;
			smallProductButton.collider.enabled = true;
			mediumProductButton.collider.enabled = true;
			largeProductButton.collider.enabled = true;
		
			doneButtonText.Text = "DONE";
			statusText.Text = string.Empty;
			
			currentStoreState = StoreState.Default;
		}
	}
	
	private IEnumerator AwardCoins()
	{
		// The message and the Purchased callback fire at once, while the buttons stay locked for
		// 1.5 seconds so the message is seen before another purchase; the wait is skipped when
		// time is paused.
		statusText.Text = "Added " + coinsAmounts[purchaseID] + " coins!";
		
		if (Purchased != null)
			Purchased(coinsAmounts[purchaseID]);
		
		if (Time.timeScale != 0.0f)
			yield return new WaitForSeconds(1.5f);
		
		acceptButton.collider.enabled = true;
		smallProductButton.collider.enabled = true;
		mediumProductButton.collider.enabled = true;
		largeProductButton.collider.enabled = true;
		
		doneButtonText.Text = "DONE";
		currentStoreState = StoreState.Default;
	}
	
	/// <summary>
	/// Unity passes false when the app resumes; a purchase still marked Purchasing at that point is
	/// logged and shown as failed, and the store is unlocked.
	/// </summary>
	void OnApplicationPause(bool theState)
	{
		if (!theState)
		{
			if (currentStoreState == StoreState.Purchasing)
			{
				PropAnalyticsManager.LogEvent("iap_PurchaseFailed");
				
				acceptButton.collider.enabled = true;
				smallProductButton.collider.enabled = true;
				mediumProductButton.collider.enabled = true;
				largeProductButton.collider.enabled = true;
				
				doneButtonText.Text = "DONE";
				statusText.Text = "The purchase failed to complete. Please try again.";
								
				currentStoreState = StoreState.Default;
			}
		}
	}
}
