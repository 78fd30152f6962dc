// Stand-in for the third-party Android in-app billing plugin (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo, Prime31.Utils). There is no store here: billing is reported
// supported, the products asked for are reported without purchases, and every purchase fails as
// unpaid. Only a test's own call (PayNextPurchaseForTest, OwnPurchaseForTest) makes it report one.
// Its events are raised as the plugin raises them: after the call returns, on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased }
	public string productId;
	public GooglePurchaseState purchaseState;
	public override string ToString() { return "GooglePurchase " + productId + " " + purchaseState; }
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	/// What the store reports; the stand-in has no store, so no price.
	public string price = string.Empty;
	public override string ToString() { return "GoogleSkuInfo " + productId; }
}

public static class GoogleIAB
{
	static bool bound;
	static bool paidNext;
	static readonly List<string> owned = new List<string>();

	/// For tests: whether init reports billing as supported.
	public static bool BillingSupportedForTest = true;
	/// For tests only: the next purchase succeeds.
	public static void PayNextPurchaseForTest() { paidNext = true; }
	/// For tests only: the store reports this product as bought and not yet consumed.
	public static void OwnPurchaseForTest(string sku) { owned.Add(sku); }
	/// A new run (Engine.Reset): no purchases, default settings, no listeners of an earlier scene.
	internal static void Reset() { paidNext = false; owned.Clear(); BillingSupportedForTest = true; bound = false; GoogleIABManager.RemoveAllListeners(); }

	public static void init(string publicKey)
	{
		bound = BillingSupportedForTest;
		Debug.Log("GoogleIAB: init, billing " + (bound ? "supported" : "not supported"));
		if (bound) Engine.Later(GoogleIABManager.RaiseBillingSupported);
		else Engine.Later(() => GoogleIABManager.RaiseBillingNotSupported("Billing service unavailable on device."));
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB: queryInventory " + string.Join(", ", skus));
		if (!bound) { Engine.Later(() => GoogleIABManager.RaiseQueryInventoryFailed("Billing service is not bound")); return; }
		List<GooglePurchase> purchases = owned.Where(skus.Contains).Select(Purchase).ToList();
		List<GoogleSkuInfo> infos = skus.Select(s => new GoogleSkuInfo { productId = s, title = s }).ToList();
		Engine.Later(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos));
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("GoogleIAB: purchaseProduct " + sku);
		if (bound && paidNext)
		{
			paidNext = false;
			owned.Add(sku);
			Engine.Later(() => GoogleIABManager.RaisePurchaseSucceeded(Purchase(sku)));
		}
		else Engine.Later(() => GoogleIABManager.RaisePurchaseFailed("Purchase failed: not paid"));
	}

	/// Succeeds only for a product it reported bought.
	public static void consumeProduct(string sku)
	{
		Debug.Log("GoogleIAB: consumeProduct " + sku);
		if (bound && owned.Remove(sku)) Engine.Later(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(Purchase(sku)));
		else Engine.Later(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
	}

	public static void unbindService()
	{
		bound = false;
		Debug.Log("GoogleIAB: unbindService");
	}

	static GooglePurchase Purchase(string sku) { return new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased }; }
}

public class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void RemoveAllListeners()
	{
		billingSupportedEvent = null; billingNotSupportedEvent = null; queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
		purchaseSucceededEvent = null; purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
	}
	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseBillingNotSupported(string e) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(e); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void RaiseQueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
	internal static void RaisePurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void RaisePurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void RaiseConsumePurchaseFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

namespace Prime31
{
	public static class Utils
	{
		/// Prints an object (a list's items one after another) as one line.
		public static void logObject(object obj)
		{
			if (obj is IEnumerable items && !(obj is string)) Debug.Log("[" + string.Join(", ", items.Cast<object>()) + "]");
			else Debug.Log(obj);
		}
	}
}
