using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GearTests
{
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	static GameHost Fresh(GameHost host = null)
	{
		host = host ?? new GameHost(new StringWriter(), FreshPrefs());
		GoogleIAB.ResetForTest();
		return host;
	}

	/// A save from earlier play: these coins (and the given skill levels), the tutorial done.
	static void Saved(float coins, string skillLevels = null)
	{
		Prop_SaveSystem.saveData(new DataToBeSaved { coins = coins, level = 1 }, "StatPoints_" + Profile.ID);
		if (skillLevels != null) Prop_SaveSystem.saveData(new SkillsLevelData { skillsLevel = skillLevels }, "SkillsLevel_" + Profile.ID);
		PlayerPrefs.SetInt("TutorialComplete", 1);
	}

	/// The menu scene, then one of its screens through the first screen's button.
	static void Open(GameHost host, string screen)
	{
		PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Main");
		host.Load("Intro");
		host.Wait(2f);
		host.Press("Main " + screen + " Button");
		host.Wait(2f);
	}

	static DataToBeSaved Record()
	{
		DataToBeSaved d;
		Assert.True(Prop_SaveSystem.loadData(out d, "StatPoints_" + Profile.ID));
		return d;
	}

	static SkillsItem SkillRow(string title)
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(SkillsItem)) as SkillsItem[], r => r.skillInfo.title == title);
	}

	[Fact]
	public void FreeCatalogueItemsCountAsPurchasedAndTheSaveKeepsThem()
	{
		Fresh();
		InventoryExtension.Load();
		Assert.True(InventoryExtension.IsItemPurchased("Chest_Tee_White"));
		Assert.True(InventoryExtension.inventoryPrefabReference["Pants_Jeans_Blue"].purchased);
		Assert.False(InventoryExtension.IsItemPurchased("Chest_Hoodie_Grey"));
		Assert.False(InventoryExtension.IsItemPurchased("Consumable_SHP"));
		Assert.Equal(7, InventoryExtension.inventoryGroups.Count);
		InventoryExtension.SaveItemExperience();
		InventoryExperienceSaveData saved;
		Assert.True(Prop_SaveSystem.loadData(out saved, "InventoryExperience_" + Profile.ID));
		Assert.Contains("\"Shoes_Sneakers_White\"", saved.purchased);
		Assert.DoesNotContain("Weapon_Bat_Wood", saved.purchased);
	}

	[Fact]
	public void SkillsScreenListsEachSkillWithItsLevelDescriptionAndNextCost()
	{
		GameHost host = Fresh();
		Saved(0);
		Open(host, "Skills");
		Assert.Equal(5, (UnityEngine.Object.FindObjectsOfType(typeof(SkillsItem)) as SkillsItem[]).Length);
		SkillsItem row = SkillRow("Slam Time");
		Assert.Equal("SLAM TIME", row.Title.Text);
		Assert.Equal("CURRENT LEVEL: 0%", row.Next.Text);
		Assert.Equal("More time to finish a slam.", row.Details.Text);
		Assert.Equal("2,500", row.Cost.Text);
		Assert.True(row.UpgradeButton.gameObject.activeInHierarchy);
		// Every skill starts at its free level, and that is saved.
		SkillsLevelData levels;
		Assert.True(Prop_SaveSystem.loadData(out levels, "SkillsLevel_" + Profile.ID));
		Assert.Contains("\"Slam Chance\":\"0\"", levels.skillsLevel);
	}

	/// A tap on this control's collider, through the camera that sees its layer.
	static void TapOn(GameHost host, Component c)
	{
		Camera cam = Array.Find(Camera.allCameras, k => (k.cullingMask & (1 << c.gameObject.layer)) != 0);
		Vector3 p = cam.WorldToScreenPoint(c.GetComponent<Collider>().bounds.center);
		host.Tap(p.x, p.y);
		host.Wait(0.5f);
	}

	[Fact]
	public void UpgradeWithExactlyEnoughCoinsRaisesTheLevelAndTakesTheCoins()
	{
		GameHost host = Fresh();
		Saved(2500);
		Open(host, "Skills");
		TapOn(host, SkillRow("Critical Hit Damage").UpgradeButton);
		Assert.Equal("UPGRADE", GameObject.Find("Alert Window/Title").GetComponent<Prop_InterfaceText>().Text);
		host.Press("Accept Button");
		host.Wait(1f);

		Assert.Equal(1, SkillExtension.GetSkillLevel("Critical Hit Damage"));
		Assert.Equal("CURRENT LEVEL: 10%", SkillRow("Critical Hit Damage").Next.Text);
		Assert.Equal("0", GameObject.Find("Skills Coins").GetComponent<Prop_InterfaceText>().Text);
		SkillsLevelData levels;
		Prop_SaveSystem.loadData(out levels, "SkillsLevel_" + Profile.ID);
		Assert.Contains("\"Critical Hit Damage\":\"1\"", levels.skillsLevel);
		// The coins reach the save when the screen closes.
		host.Press("Skills Main Button");
		host.Wait(2f);
		Assert.Equal(0f, Record().coins);
	}

	[Fact]
	public void UpgradeOneCoinShortOffersCoinsAndChangesNothing()
	{
		StringWriter log = new StringWriter();
		GameHost host = new GameHost(log, FreshPrefs());
		Fresh(host);
		Saved(2499);
		Open(host, "Skills");
		TapOn(host, SkillRow("Critical Hit Damage").UpgradeButton);
		Assert.Contains("(You need 1 coins)", GameObject.Find("Alert Window/Content").GetComponent<Prop_InterfaceText>().Text);
		host.Press("Accept Button");
		host.Wait(1f);
		// GET COINS goes to the coin store.
		Assert.Contains("Analytics: iap_NotEnough_GetCoins", log.ToString());
		Assert.Equal(0, SkillExtension.GetSkillLevel("Critical Hit Damage"));
		Assert.Equal(2499f, Record().coins);
	}

	[Fact]
	public void UpgradeToTheLastLevelShowsMaxedAndHidesTheButton()
	{
		GameHost host = Fresh();
		Saved(10000, "{\"Slam Chance\":\"1\"}");
		Open(host, "Skills");
		SkillsItem row = SkillRow("Slam Chance");
		Assert.Equal("7,000", row.Cost.Text);
		TapOn(host, row.UpgradeButton);
		host.Press("Accept Button");
		host.Wait(1f);
		Assert.Equal(2, SkillExtension.GetSkillLevel("Slam Chance"));
		Assert.Equal("MAXED", row.Cost.Text);
		Assert.Equal("CURRENT LEVEL: 10%", row.Next.Text);
		Assert.False(row.UpgradeButton.gameObject.activeSelf);
		Assert.Equal("3,000", GameObject.Find("Skills Coins").GetComponent<Prop_InterfaceText>().Text);
	}
}
