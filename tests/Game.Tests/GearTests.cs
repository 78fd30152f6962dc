/*
 * These xUnit tests drive the game's menus through a GameHost. Each test builds a new host with
 * its own prefs file, seeds save records keyed by Profile.ID, loads the Intro scene and opens a
 * screen through its button. It then presses, taps, swipes or sends keys, and waits simulated
 * seconds so transitions can settle. Checks read label text, the static skill and inventory
 * extensions, and records reloaded from the save system. The tests cover free catalogue items,
 * skill upgrades, gear browsing, equipping and buying, stat points, and the menu tutorial chain.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GearTests
{
	/// <summary>
	/// A new GUID in the file name gives every call a path that no other host has used.
	/// </summary>
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	static GameHost Fresh()
	{
		// The log writer is thrown away here, so a test that reads the log builds its host itself.
		return new GameHost(new StringWriter(), FreshPrefs());
	}

	/// A save from earlier play: these coins (and the given skill levels), the tutorial done.
	static void Saved(float coins, string skillLevels = null)
	{
		// The skill string uses the save's own format, title to level as strings, for example
		// {"Slam Chance":"1"}; when it is null no skills record is written.
		Prop_SaveSystem.saveData(new DataToBeSaved { coins = coins, level = 1 }, "StatPoints_" + Profile.ID);
		if (skillLevels != null) Prop_SaveSystem.saveData(new SkillsLevelData { skillsLevel = skillLevels }, "SkillsLevel_" + Profile.ID);
		// Marks the menu tutorial as done; the tutorial test leaves this key unset and expects it
		// to become 1 at the map.
		PlayerPrefs.SetInt("TutorialComplete", 1);
	}

	/// The menu scene, then one of its screens through the first screen's button.
	static void Open(GameHost host, string screen)
	{
		// With "Main" as the next state, Intro opens on the main screen, whose buttons are named
		// "Main <screen> Button".
		PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Main");
		host.Load("Intro");
		host.Wait(2f);
		host.Press("Main " + screen + " Button");
		host.Wait(2f);
	}

	static DataToBeSaved Record()
	{
		DataToBeSaved d;
		// Asserting the load makes a missing record fail here, instead of handing back an empty
		// record.
		Assert.True(Prop_SaveSystem.loadData(out d, "StatPoints_" + Profile.ID));
		return d;
	}

	static SkillsItem SkillRow(string title)
	{
		// Matches titles exactly across every SkillsItem in the scene; with no match it returns
		// null and the caller's next member access throws.
		return Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(SkillsItem)) as SkillsItem[], r => r.skillInfo.title == title);
	}

	[Fact]
	public void FreeCatalogueItemsCountAsPurchasedAndTheSaveKeepsThem()
	{
		// Only the host is needed here, to give the catalogue load its fresh storage.
		Fresh();
		InventoryExtension.Load();
		Assert.True(InventoryExtension.IsItemPurchased("Chest_Tee_White"));
		Assert.True(InventoryExtension.inventoryPrefabReference["Pants_Jeans_Blue"].purchased);
		Assert.False(InventoryExtension.IsItemPurchased("Chest_Hoodie_Grey"));
		Assert.False(InventoryExtension.IsItemPurchased("Consumable_SHP"));
		// Seven groups, the same count as the gear screen's tabs.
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
		// Level 0 of Slam Time reads 5%, and the next cost carries a thousands separator.
		Assert.Equal("CURRENT LEVEL: 5%", row.Next.Text);
		Assert.Equal("More time to finish a slam.", row.Details.Text);
		Assert.Equal("2,500", row.Cost.Text);
		Assert.True(row.UpgradeButton.gameObject.activeInHierarchy);
		// Every skill starts at its free level, and that is saved.
		SkillsLevelData levels;
		Assert.True(Prop_SaveSystem.loadData(out levels, "SkillsLevel_" + Profile.ID));
		// Opening the screen alone wrote this record, with every level stored as the string "0".
		Assert.Contains("\"Slam Chance\":\"0\"", levels.skillsLevel);

		// Another profile with no saved levels, the list already built: it starts at the free levels too.
		Profile.ID = "1";
		// Profile.ID is static and later tests build their keys from it, so the finally puts "0"
		// back even when an assert throws.
		try
		{
			SkillExtension.Load();
			Assert.Equal(0, SkillExtension.GetSkillLevel("Slam Chance"));
			// Level 0 of Slam Chance is 25%; the maxed test shows level 2 at 50%.
			Assert.Equal(25, SkillExtension.GetSkillPercent("Slam Chance"));
			Assert.True(Prop_SaveSystem.loadData(out levels, "SkillsLevel_1"));
			Assert.Contains("\"Piercing\":\"0\"", levels.skillsLevel);
		}
		finally { Profile.ID = "0"; }
	}

	/// A tap on this control's collider, through the camera that sees its layer.
	static void TapOn(GameHost host, Component c)
	{
		// Takes the first camera whose culling mask holds the object's layer bit: layer 8 means
		// bit 1 << 8 = 256. With no such camera, cam is null and the next line throws.
		Camera cam = Array.Find(Camera.allCameras, k => (k.cullingMask & (1 << c.gameObject.layer)) != 0);
		// The centre of the collider's world bounds is projected to screen pixels, which is what
		// Tap takes.
		Vector3 p = cam.WorldToScreenPoint(c.GetComponent<Collider>().bounds.center);
		host.Tap(p.x, p.y);
		host.Wait(0.5f);
	}

	[Fact]
	public void UpgradeWithExactlyEnoughCoinsRaisesTheLevelAndTakesTheCoins()
	{
		GameHost host = Fresh();
		// 2,500 coins is exactly the first upgrade's cost, so 2500 - 2500 leaves 0.
		Saved(2500);
		Open(host, "Skills");
		TapOn(host, SkillRow("Critical Hit Damage").UpgradeButton);
		Assert.Equal("UPGRADE", GameObject.Find("Alert Window/Title").GetComponent<Prop_InterfaceText>().Text);
		host.Press("Accept Button");
		host.Wait(1f);

		Assert.Equal(1, SkillExtension.GetSkillLevel("Critical Hit Damage"));
		Assert.Equal("CURRENT LEVEL: 10%", SkillRow("Critical Hit Damage").Next.Text);
		// The on-screen balance drops at once; the saved coins only change after the screen
		// closes, further down.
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
		// One coin under the 2,500 cost, so the alert asks for 2500 - 2499 = 1 more.
		Saved(2499);
		Open(host, "Skills");
		TapOn(host, SkillRow("Critical Hit Damage").UpgradeButton);
		Assert.Contains("(You need 1 coins)", GameObject.Find("Alert Window/Content").GetComponent<Prop_InterfaceText>().Text);
		// On this alert, Accept is the get-coins choice, not the upgrade.
		host.Press("Accept Button");
		host.Wait(1f);
		// GET COINS goes to the coin store.
		Assert.Contains("Analytics: iap_NotEnough_GetCoins", log.ToString());
		Assert.Equal(0, SkillExtension.GetSkillLevel("Critical Hit Damage"));
		// Neither the level nor the saved coins moved.
		Assert.Equal(2499f, Record().coins);
	}

	[Fact]
	public void UpgradeToTheLastLevelShowsMaxedAndHidesTheButton()
	{
		GameHost host = Fresh();
		// Slam Chance starts at level 1, so the next step costs 7,000 and leaves 10000 - 7000 =
		// 3,000.
		Saved(10000, "{\"Slam Chance\":\"1\"}");
		Open(host, "Skills");
		SkillsItem row = SkillRow("Slam Chance");
		Assert.Equal("7,000", row.Cost.Text);
		TapOn(host, row.UpgradeButton);
		host.Press("Accept Button");
		host.Wait(1f);
		Assert.Equal(2, SkillExtension.GetSkillLevel("Slam Chance"));
		Assert.Equal("MAXED", row.Cost.Text);
		Assert.Equal("CURRENT LEVEL: 50%", row.Next.Text);
		// activeSelf checks that the button object itself was switched off, not just one of its
		// parents.
		Assert.False(row.UpgradeButton.gameObject.activeSelf);
		Assert.Equal("3,000", GameObject.Find("Skills Coins").GetComponent<Prop_InterfaceText>().Text);
	}

	#region Gear
	/// Owned items besides the free ones, as the save holds them.
	static void Owned(params string[] prefabs)
	{
		// Builds the purchased map in the save's format: Owned("A", "B") gives
		// {"A":"true","B":"true"}. The whole inventory record is replaced, so experience, maxed
		// and supplies start empty.
		string purchased = "{" + string.Join(",", Array.ConvertAll(prefabs, p => "\"" + p + "\":\"true\"")) + "}";
		Prop_SaveSystem.saveData(new InventoryExperienceSaveData { experience = "{}", purchased = purchased, maxed = "{}", supplies = "{}" }, "InventoryExperience_" + Profile.ID);
	}

	static EquippedInventoryData Equipped()
	{
		EquippedInventoryData d;
		Assert.True(Prop_SaveSystem.loadData(out d, "EquippedInventoryItems_" + Profile.ID));
		return d;
	}

	/// <summary>
	/// Throws if no object has that name or it has no Prop_InterfaceText.
	/// </summary>
	static string Text(string name) { return GameHost.Find(name).GetComponent<Prop_InterfaceText>().Text; }

	/// Moves the gear screen to this group and item with the arrow keys.
	static void Select(GameHost host, int group, int item)
	{
		// Both loops only move forward, so a target behind the current group or item is never
		// reached. The 0.8 s wait after each key lets the scroller snap before its ID is read
		// again.
		ScrollManager m = UnityEngine.Object.FindObjectOfType(typeof(ScrollManager)) as ScrollManager;
		while (m.CurrentScrollerID < group) { host.Key(KeyCode.RightArrow); host.Wait(0.8f); }
		while (m.ActiveVerticalScroller.CurrentVerticalScrollerID < item) { host.Key(KeyCode.DownArrow); host.Wait(0.8f); }
	}

	[Fact]
	public void GearOpensOnTheFirstItemWithTheSavedCoinsAndBrowsesByButtonKeyAndSwipe()
	{
		GameHost host = Fresh();
		Saved(1234);
		Open(host, "Gear");
		// Before any browsing the screen shows group 0, item 0, and the saved 1234 coins appear as
		// "1,234".
		Assert.Equal("BARE FISTS", Text("Name Text"));
		Assert.Equal("1,234", Text("Currency Text"));
		Assert.Equal(7, (UnityEngine.Object.FindObjectOfType(typeof(ScrollManager)) as ScrollManager).tabs.Length);
		// The free defaults are worn and saved.
		Assert.Equal("Chest_Tee_White", Equipped().chest);
		Assert.Equal("Hands_ShortSleeve_Caucasian_Bare", Equipped().weapon);

		// NEXT moves to the chest group. The down arrow and an upward swipe (y 300 to 600) each
		// step one item down, and a leftward swipe (x 500 to 150) moves to the next group.
		host.Press("Next Button");
		host.Wait(1f);
		Assert.Equal("WHITE TEE", Text("Name Text"));
		Assert.Equal("CHEST", Text("Pagination Text"));
		host.Key(KeyCode.DownArrow);
		host.Wait(1f);
		Assert.Equal("TIGHT SHIRT", Text("Name Text"));
		host.Swipe(new Vector2(300, 300), new Vector2(300, 600), 0.2f);
		host.Wait(1f);
		Assert.Equal("GREY HOODIE", Text("Name Text"));
		host.Swipe(new Vector2(500, 400), new Vector2(150, 400), 0.2f);
		host.Wait(1f);
		Assert.Equal("PANTS", Text("Pagination Text"));
	}

	[Fact]
	public void AfterBrowsingTheInfoPanelFollowsTheScrollersFadeAgain()
	{
		GameHost host = Fresh();
		Saved(0);
		Open(host, "Gear");
		// NEXT snaps to the group, then to its row: two fade-ins, the second while the first runs.
		host.Press("Next Button");
		host.Wait(1.5f);
		InventoryActiveElements info = GameHost.Find("ActiveBackground").GetComponent<InventoryActiveElements>();
		// After 1.5 s both fades have finished, so the panel is back at full scale.
		Assert.Equal(Vector3.one, info.transform.localScale);
		// The scroller's fade for a group out of view shrinks the panel.
		info.Fade(0f);
		// Compared to three decimal places.
		Assert.Equal(0.75f, info.transform.localScale.x, 3);
	}

	[Fact]
	public void TheMenuCharacterWearsTheSavedGear()
	{
		GameHost host = Fresh();
		Saved(0);
		// Written before the scene loads, because the menu character is dressed from this record
		// as the scene starts; that is why no screen is opened.
		Prop_SaveSystem.saveData(new EquippedInventoryData { weapon = "Weapon_Bat_Wood", chest = "Chest_Hoodie_Grey", pants = "Pants_Cargo_Green" }, "EquippedInventoryItems_" + Profile.ID);
		host.Load("Intro");
		host.Frames(2);
		ModelLoader character = GameHost.Find("Menu Character").GetComponent<ModelLoader>();
		// The variant of the item's type is the one shown, with the item's mesh; the hands follow the sleeves.
		SkinnedMeshRenderer chest = Assert.Single(character.chestSlots, r => r.gameObject.activeSelf);
		// Only the Clothed variant slot of the chest is active.
		Assert.Same(character.chestSlots[(int)StatItemSlotType.Clothed], chest);
		Assert.Equal("Chest_Hoodie_Grey", chest.sharedMesh.name);
		// The hoodie has long sleeves, so the long-sleeve hands are the ones shown.
		Assert.Equal("Hands_LongSleeve_Caucasian_Bare", Assert.Single(character.handSlots, r => r.gameObject.activeSelf).sharedMesh.name);
		Assert.Equal("Pants_Cargo_Green", Assert.Single(character.legSlots, r => r.gameObject.activeSelf).sharedMesh.name);
	}

	[Fact]
	public void EquipSavesEachCategoryIntoItsRecordFieldAndDressesTheCharacter()
	{
		GameHost host = Fresh();
		Saved(0);
		// Item 1 of each of the first six groups; these names must stay in group order to line up
		// with the field and prefab arrays below.
		Owned("Weapon_Bat_Wood", "Chest_TShirtTight_Black", "Pants_Cargo_Green", "Shoes_Boots_Brown", "Legs_Accessory_Shingaurds_Green", "Head_Accessory_Headband_Black");
		Open(host, "Gear");
		Func<EquippedInventoryData, string>[] field = { d => d.weapon, d => d.chest, d => d.pants, d => d.shoes, d => d.leg_accessory, d => d.head_accessory };
		string[] prefab = { "Weapon_Bat_Wood", "Chest_TShirtTight_Black", "Pants_Cargo_Green", "Shoes_Boots_Brown", "Legs_Accessory_Shingaurds_Green", "Head_Accessory_Headband_Black" };
		// Group 6 holds supplies, which are bought rather than equipped, so only groups 0 to 5 are
		// visited.
		for (int g = 0; g < 6; g++)
		{
			Select(host, g, 1);
			host.Press("Equip Button");
			host.Wait(0.5f);
			// Each pass reloads the record, so every equip is saved straight away.
			Assert.Equal(prefab[g], field[g](Equipped()));
		}
		// Each equip left the other categories' fields as they were.
		for (int g = 0; g < 6; g++) Assert.Equal(prefab[g], field[g](Equipped()));
		ModelLoader character = GameHost.Find("Menu Character").GetComponent<ModelLoader>();
		Assert.Equal("Chest_TShirtTight_Black", character.CurrentBodyLoadout.chest_item.name);
		Assert.Equal("Chest_TShirtTight_Black", Assert.Single(character.chestSlots, r => r.gameObject.activeSelf).sharedMesh.name);
		Assert.Equal("Weapon_Bat_Wood", character.CurrentBodyLoadout.hands_item.name);
		Assert.Equal("Shoes_Boots_Brown", character.CurrentBodyLoadout.feet_item.name);
	}

	[Fact]
	public void BuyWithExactlyEnoughCoinsAsksThenOwnsEquipsAndChargesIt()
	{
		GameHost host = Fresh();
		// 500 coins is the tight shirt's exact price, so the balance reads 0 afterwards.
		Saved(500);
		Open(host, "Gear");
		Select(host, 1, 1);
		Assert.True(GameHost.Find("Buy Button").activeInHierarchy);
		host.Press("Buy Button");
		host.Wait(0.5f);
		Assert.Equal("PURCHASE", Text("Alert Window/Title"));
		host.Press("Accept Button");
		host.Wait(1f);
		Assert.True(InventoryExtension.IsItemPurchased("Chest_TShirtTight_Black"));
		Assert.Equal("Chest_TShirtTight_Black", Equipped().chest);
		Assert.Equal("0", Text("Currency Text"));
		// Coins reach the save only when the screen closes, as on the skills screen.
		host.Press("Gear Main Button");
		host.Wait(2f);
		Assert.Equal(0f, Record().coins);
		InventoryExperienceSaveData saved;
		Prop_SaveSystem.loadData(out saved, "InventoryExperience_" + Profile.ID);
		Assert.Contains("\"Chest_TShirtTight_Black\":\"true\"", saved.purchased);
	}

	[Fact]
	public void BuyingSuppliesAddsToTheStashAndCanBeRepeated()
	{
		GameHost host = Fresh();
		// Two buys take all 300 coins, 150 each, and raise the stash count instead of marking the
		// item purchased.
		Saved(300);
		Open(host, "Gear");
		Select(host, 6, 2);
		Assert.Equal("0 IN STASH", Text("Supply Count"));
		for (int i = 0; i < 2; i++)
		{
			host.Press("Buy Button");
			host.Wait(1f);
			host.Press("Accept Button");
			host.Wait(1.5f);
		}
		Assert.Equal("2 IN STASH", Text("Supply Count"));
		Assert.Equal(2, InventoryExtension.GetSuppliesItem("Consumable_SHP"));
		Assert.False(InventoryExtension.IsItemPurchased("Consumable_SHP"));
		// Because supplies can be bought again, the Buy button stays up.
		Assert.True(GameHost.Find("Buy Button").activeInHierarchy);
		Assert.Equal("0", Text("Currency Text"));
	}
	#endregion

	#region Stats
	static void SavedLevel(int level, int points, float xp, int health = 0)
	{
		// No coins are saved; health adds saved points to the Health stat.
		Prop_SaveSystem.saveData(new DataToBeSaved { level = level, StatsPoints = points, xp = xp, StatsHealth = health }, "StatPoints_" + Profile.ID);
		PlayerPrefs.SetInt("TutorialComplete", 1);
	}

	[Fact]
	public void StatsShowsLevelXpPointsAndTheFourStatsWithItemBonuses()
	{
		GameHost host = Fresh();
		SavedLevel(2, 2, 300f, 3);
		Open(host, "Stats");
		// The level label has a leading space.
		Assert.Equal(" 2", Text("Stats Level"));
		Assert.Equal("POINTS: 2", Text("Stats Points"));
		// Level 2 runs from 274 to 554 XP.
		Assert.Equal("XP 26/280", Text("Stats XP"));
		StatsGroup health = GameHost.Find("Stats Health").GetComponent<StatsGroup>();
		Assert.Equal(130, health.StatPoints);
		// Worn free items: tee +2, jeans +2.
		Assert.Equal(4, health.ItemPoints);
		// 130 stat points plus 4 item points make 134.
		Assert.Equal(134, health.TotalPoints);
		Assert.Equal(10, GameHost.Find("Stats Slam").GetComponent<StatsGroup>().StatPoints);
	}

	[Fact]
	public void PlusRaisesAStatWhilePointsLastAndAcceptSavesThem()
	{
		GameHost host = Fresh();
		SavedLevel(2, 2, 300f);
		Open(host, "Stats");
		host.Press("Stats Attack Button");
		host.Wait(0.5f);
		Assert.Equal("POINTS: 1", Text("Stats Points"));
		Assert.Equal(11, GameHost.Find("Stats Attack").GetComponent<StatsGroup>().StatPoints);
		host.Wait(1f);
		host.Press("Stats Attack Button");
		host.Wait(0.5f);
		Assert.Equal("POINTS: 0", Text("Stats Points"));
		// No points left: the pluses are hidden and cannot be tapped.
		Assert.False(GameHost.Find("Stats Health Button").GetComponent<Collider>().enabled);
		// Picked points are not saved until Accept; after it, attack shows 10 + 2 = 12.
		Assert.Equal(0, Record().StatsAttack);
		host.Press("Stats Accept Button");
		host.Wait(1f);
		Assert.Equal(2, Record().StatsAttack);
		Assert.Equal(0, Record().StatsPoints);
		Assert.Equal(12, GameHost.Find("Stats Attack").GetComponent<StatsGroup>().StatPoints);
	}

	[Fact]
	public void CancelDropsThePickedPoints()
	{
		GameHost host = Fresh();
		SavedLevel(2, 2, 300f);
		Open(host, "Stats");
		host.Press("Stats Slam Button");
		host.Wait(0.5f);
		host.Press("Stats Cancel Button");
		host.Wait(1f);
		Assert.Equal("POINTS: 2", Text("Stats Points"));
		Assert.Equal(10, GameHost.Find("Stats Slam").GetComponent<StatsGroup>().StatPoints);
		// Cancel drops the picked point from both the screen and the save.
		Assert.Equal(0, Record().StatsSlam);
		Assert.Equal(2, Record().StatsPoints);
	}
	#endregion

	#region Menu tutorial
	[Fact]
	public void MenuTutorialLeadsFromStatsToBuyingTheShirtToTheMap()
	{
		GameHost host = Fresh();
		// Back from the tutorial fight: its key set, coins and points earned.
		Prop_SaveSystem.saveData(new DataToBeSaved { level = 1, StatsPoints = 2, coins = 600, xp = 120 }, "StatPoints_" + Profile.ID);
		PlayerPrefs.SetInt("TutorialFight", 1);
		PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Stats");
		host.Load("Intro");
		host.Wait(2f);
		IntroMenu menu = UnityEngine.Object.FindObjectOfType(typeof(IntroMenu)) as IntroMenu;
		Assert.Equal(MainMenuStates.Stats, menu.CurrentMainMenuState);
		Assert.StartsWith("Spend stat points you earn by winning", Text("Tutorial Text"));
		// The gear button stays disabled until the stat step is done.
		Assert.Equal(Prop_GuiControlState.Disabled, GameHost.Find("Stats Gear Button").GetComponent<Prop_InterfaceNineSliceRotationButton>().State);

		host.Press("Stats Health Button");
		host.Wait(1f);
		host.Press("Stats Accept Button");
		host.Wait(1f);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialStats"));
		Assert.Equal("Tap the gear button to access the gear menu", Text("Tutorial Text"));

		host.Press("Stats Gear Button");
		host.Wait(2f);
		Assert.Equal(MainMenuStates.Gear, menu.CurrentMainMenuState);
		Assert.StartsWith("Spend coins to buy new gear", Text("Tutorial Text"));
		host.Press("Next Button");
		host.Wait(1.5f);
		Assert.Equal("Swipe up to select the Tight Shirt", Text("Tutorial Text"));
		Assert.True(GameHost.Find("Gear Arrow").activeInHierarchy);
		// The same upward swipe as in browsing steps one item down, from the white tee to the
		// tight shirt.
		host.Swipe(new Vector2(300, 300), new Vector2(300, 600), 0.2f);
		host.Wait(1.5f);
		Assert.Equal("TIGHT SHIRT", Text("Name Text"));
		Assert.Equal("Tap Buy to purchase the shirt", Text("Tutorial Text"));
		host.Press("Buy Button");
		host.Wait(1f);
		host.Press("Accept Button");
		// With 600 coins the shirt is affordable. The purchase finishes the gear step and deletes
		// the TutorialFight key.
		host.Wait(1.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialGear"));
		Assert.False(PlayerPrefs.HasKey("TutorialFight"));
		Assert.Equal("Chest_TShirtTight_Black", Equipped().chest);
		Assert.Equal("Select the Map screen to choose a new area.", Text("Tutorial Text"));

		host.Press("Gear Map Button");
		host.Wait(2f);
		// Reaching the map sets the key that the Saved helper sets by hand.
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialComplete"));
		Assert.Equal(MainMenuStates.Map, menu.CurrentMainMenuState);
		Assert.Equal("Defeat foes and unlock harder areas to progress the story.", Text("Tutorial Text"));
	}
	#endregion
}
