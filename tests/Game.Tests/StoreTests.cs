using System;
using System.IO;
using UnityEngine;
using Xunit;

/// Buying coins: the store window through the billing plugin stand-in.
public class StoreTests : IDisposable
{
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	readonly StringWriter log = new StringWriter();
	readonly GameHost host;
	int purchased;
	bool done;

	public StoreTests()
	{
		host = new GameHost(log, FreshPrefs());
		GoogleIAB.ResetForTest();
	}

	void OpenIntro()
	{
		host.Load("Intro");
		host.Wait(2f);
		// The store's products are kept between openings until the app goes to the background.
		host.Command("background");
		host.Command("foreground");
	}

	void OpenStore()
	{
		AlertWindowManager.ShowIAP("ADD COINS", "", "DONE", "", () => done = true, () => done = true, coins => purchased += coins);
		host.Wait(3f);
	}

	static string Text(string path) { return GameObject.Find(path).GetComponent<Prop_InterfaceText>().Text; }

	static float SavedCoins()
	{
		DataToBeSaved data;
		Prop_SaveSystem.loadData(out data, "StatPoints_" + Profile.ID);
		return data.coins;
	}

	[Fact]
	public void AnUnpaidPurchaseFailsAndDoneClosesTheStore()
	{
		OpenIntro();
		OpenStore();
		Assert.NotNull(GameObject.Find("IAP Window"));
		Assert.Equal("ADD COINS", Text("IAP Window/Title"));

		host.Press("IAP Window/Small Product Button");
		Assert.Equal("Processing...", Text("IAP Window/Status"));
		host.Wait(2f);
		Assert.Equal("The purchase failed to complete. Please try again.", Text("IAP Window/Status"));
		Assert.Equal(0, purchased);
		Assert.Contains("Analytics: iap_PurchaseFailed", log.ToString());

		host.Press("IAP Window/Accept Button");
		Assert.True(done);
		host.Wait(1f);
		Assert.Null(GameObject.Find("IAP Window"));
	}

	[Theory]
	[InlineData("Small", 22000)]
	[InlineData("Medium", 74000)]
	[InlineData("Large", 250000)]
	public void APaidPurchaseIsConsumedAndItsCoinsHandedOver(string product, int coins)
	{
		OpenIntro();
		OpenStore();
		GoogleIAB.PayNextPurchaseForTest();
		host.Press("IAP Window/" + product + " Product Button");
		host.Wait(2f);
		Assert.Equal(coins, purchased);
		Assert.Equal("Added " + coins + " coins!", Text("IAP Window/Status"));
		Assert.Contains("GoogleIAB: consumeProduct", log.ToString());
		Assert.Contains("Analytics: iap_Success {value=" + coins + "}", log.ToString());
	}

	[Fact]
	public void AnOwnedPurchaseFoundAtOpeningIsCreditedOnce()
	{
		GoogleIAB.OwnPurchaseForTest("rockpocolypse_iap_coin_medium");
		OpenIntro();
		OpenStore();
		Assert.Equal(74000f, SavedCoins());
		Assert.NotNull(GameObject.Find("IAP Window"));

		host.Press("IAP Window/Accept Button");
		host.Wait(1f);
		host.Command("background");
		host.Command("foreground");
		OpenStore();
		Assert.Equal(74000f, SavedCoins());
		Assert.NotNull(GameObject.Find("IAP Window"));
	}

	[Fact]
	public void TheBackKeyLeavesTheStoreOnlyWhenNoPurchaseIsUnderWay()
	{
		OpenIntro();
		OpenStore();
		host.Press("IAP Window/Large Product Button");
		host.Command("key Escape");
		Assert.False(done);
		host.Command("background");
		host.Command("foreground");
		Assert.Equal("The purchase failed to complete. Please try again.", Text("IAP Window/Status"));
		host.Command("key Escape");
		Assert.True(done);
		host.Wait(2f);
		Assert.Null(GameObject.Find("IAP Window"));
		Assert.Equal(0, purchased);
	}

	[Fact]
	public void WithoutBillingTheStoreCannotConnect()
	{
		GoogleIAB.BillingSupportedForTest = false;
		OpenIntro();
		OpenStore();
		Assert.Equal("CANNOT CONNECT", Text("Alert Window/Title"));
		Assert.Null(GameObject.Find("IAP Window"));
	}

	[Fact]
	public void WithoutAConnectionTheStoreCannotPurchase()
	{
		OpenIntro();
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		try
		{
			OpenStore();
			Assert.Equal("CANNOT PURCHASE", Text("Alert Window/Title"));
			host.Press("Alert Window/Accept Button");
			Assert.True(done);
		}
		finally { Environment.SetEnvironmentVariable("GAME_OFFLINE", null); }
	}

	/// The game logged no exception.
	public void Dispose() { Assert.DoesNotContain("Exception", log.ToString()); }
}
