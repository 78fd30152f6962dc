/*
 * Drives the game through a GameHost that loads scenes, presses named objects, waits, and writes
 * game output to a StringWriter log. Each test then checks store window texts, analytics lines in
 * that log, and the saved coin balance. Helpers either seed a save with coins and reach the gear
 * or skills screen from the main menu, or open the store directly through
 * AlertWindowManager.ShowIAP with callbacks that record closing and credited coins. Dispose runs
 * after each test and fails it if the log mentions an exception.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// Buying coins: the store window through the billing plugin stand-in.
public class StoreTests : IDisposable
{
	/// <summary>
	/// A new GUID-named temp file per call, so no test reads prefs that another test wrote.
	/// </summary>
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	readonly StringWriter log = new StringWriter();
	readonly GameHost host;
	/// <summary>
	/// Sum of the coins passed to ShowIAP's purchase callback by OpenStore.
	/// </summary>
	int purchased;
	/// <summary>
	/// Set by either of the two close callbacks, so a test can see that the store closed but not
	/// which callback closed it.
	/// </summary>
	bool done;

	public StoreTests()
	{
		host = new GameHost(log, FreshPrefs());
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
		// The key has to match the one OpenScreen saves under, or the test reads another profile's
		// balance.
		Prop_SaveSystem.loadData(out data, "StatPoints_" + Profile.ID);
		return data.coins;
	}

	/// A save with these coins, then the menu's gear or skills screen through the main screen's button.
	void OpenScreen(string screen, float coins)
	{
		Prop_SaveSystem.saveData(new DataToBeSaved { coins = coins, level = 1 }, "StatPoints_" + Profile.ID);
		PlayerPrefs.SetInt("TutorialComplete", 1);
		// With the tutorial marked done and the next menu state set to Main, the intro opens on
		// the main screen, where the screen buttons are.
		PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Main");
		OpenIntro();
		// For example, screen "Gear" presses "Main Gear Button".
		host.Press("Main " + screen + " Button");
		host.Wait(2f);
	}

	string Page() { return GameHost.Find("Pagination Text").GetComponent<Prop_InterfaceTextRotation>().Text; }

	[Fact]
	public void AnUnpaidPurchaseFromGearsCoinButtonFails()
	{
		OpenScreen("Gear", 100);
		host.Press("BuyButton");
		host.Wait(3f);
		Assert.Equal("ADD COINS", Text("IAP Window/Title"));
		Assert.Contains("Analytics: iap_Tap {menu=gear}", log.ToString());

		host.Press("IAP Window/Small Product Button");
		Assert.Equal("Processing...", Text("IAP Window/Status"));
		host.Wait(2f);
		Assert.Equal("The purchase failed to complete. Please try again.", Text("IAP Window/Status"));
		Assert.Contains("Analytics: iap_PurchaseFailed", log.ToString());
		Assert.Equal("100", Text("Currency Text"));
		Assert.Equal(100f, SavedCoins());
	}

	[Fact]
	public void DoneClosesTheStoreAndTheGearScreenTakesSwipesAgain()
	{
		OpenScreen("Gear", 0);
		host.Press("BuyButton");
		host.Wait(3f);
		// While the store is open this left swipe leaves the page on WEAPON. After Done, the same
		// swipe moves it to CHEST.
		host.Swipe(new Vector2(500, 400), new Vector2(150, 400), 0.2f);
		host.Wait(1f);
		Assert.Equal("WEAPON", Page());
		host.Press("IAP Window/Accept Button");
		host.Wait(1f);
		Assert.Null(GameObject.Find("IAP Window"));
		host.Swipe(new Vector2(500, 400), new Vector2(150, 400), 0.2f);
		host.Wait(1f);
		Assert.Equal("CHEST", Page());
	}

	[Theory]
	[InlineData("Gear", "BuyButton", "Currency Text", "Medium", "75,000", 75000f)]
	[InlineData("Skills", "Skills Coins Button", "Skills Coins", "Large", "251,000", 251000f)]
	public void APaidPurchaseIsConsumedAndItsCoinsAddedToTheScreenAndTheSave(string screen, string coinButton, string balance, string product, string shown, float saved)
	{
		OpenScreen(screen, 1000);
		host.Press(coinButton);
		host.Wait(3f);
		GoogleIAB.PayNextPurchaseForTest();
		host.Press("IAP Window/" + product + " Product Button");
		host.Wait(2f);
		// Worked from the 1000 starting coins: Medium shows "Added 74000 coins!" and Large shows
		// "Added 250000 coins!".
		Assert.Equal("Added " + (saved - 1000) + " coins!", Text("IAP Window/Status"));
		Assert.Contains("GoogleIAB: consumeProduct", log.ToString());
		Assert.Equal(shown, Text(balance));
		Assert.Equal(saved, SavedCoins());
	}

	[Fact]
	public void AShortBuysGetCoinsOpensTheStoreAndDoneAsksAgain()
	{
		// 499 coins is one short of the item picked below, which gives the "(You need 1 coins)"
		// text.
		OpenScreen("Gear", 499);
		host.Press("Next Button");
		host.Wait(1f);
		host.Key(KeyCode.DownArrow);
		host.Wait(1f);
		host.Press("Buy Button");
		host.Wait(0.5f);
		host.Press("Accept Button");
		host.Wait(3f);
		Assert.Contains("Analytics: iap_NotEnough_GetCoins", log.ToString());
		Assert.Equal("ADD COINS", Text("IAP Window/Title"));
		host.Press("IAP Window/Accept Button");
		host.Wait(1f);
		Assert.Null(GameObject.Find("IAP Window"));
		Assert.Contains("(You need 1 coins)", Text("Alert Window/Content"));
		// Nothing was bought, equipped or paid.
		EquippedInventoryData equipped;
		Assert.True(Prop_SaveSystem.loadData(out equipped, "EquippedInventoryItems_" + Profile.ID));
		Assert.Equal("Chest_Tee_White", equipped.chest);
		Assert.False(InventoryExtension.IsItemPurchased("Chest_TShirtTight_Black"));
		Assert.Equal(499f, SavedCoins());
	}

	[Fact]
	public void AnOwnedPurchaseFoundAtOpeningIsCreditedOnce()
	{
		// The owned purchase is credited once on a fresh save, giving 74000. Reopening after
		// background and foreground leaves it at 74000.
		GoogleIAB.OwnPurchaseForTest(AlertWindowManager.storeProducts[1]);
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
		// Escape is ignored while the purchase is processing. Going to the background fails the
		// purchase, and after that Escape closes the store.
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
		// With billing reported as unsupported, the store shows a CANNOT CONNECT alert in place of
		// the IAP window.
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
		// The variable is set only after the intro loads and is cleared in finally, so later tests
		// run online.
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
