// The menu scene's gear, stats and skills screens: the assets they load and the objects the
// Intro scene builder puts under IntroMenu's containers.
using System.Collections;
using UnityEngine;

public static partial class Scenes
{
	/// The Intro scene's gear, stats and skills screens under IntroMenu's containers, and the assets they load.
	static void GearScreens(IntroMenu menu)
	{
		RegisterStatItems();
		SkillsScreen(menu.skillsContainer.transform, menu.gameObject);
	}

	#region Skills
	/// The skills screen: its controller with a scroll area of one row a skill (from the row prefab),
	/// the coin balance, the coin store button and the way back.
	static void SkillsScreen(Transform skills, GameObject menu)
	{
		Button("Skills Main Button", skills, new Vector3(80, 700, -2), "InventoryMenu/Arrows", menu, "MenuSwap", "Main");
		SkillsController controller = UiObject("Skills Controller", skills, Vector3.zero).AddComponent<SkillsController>();
		controller.currencyText = Label("Skills Coins", skills, new Vector3(850, 720, -1));
		Button("Skills Coins Button", skills, new Vector3(960, 720, -1), "InventoryMenu/BuyCoins_Button", controller.gameObject, "IAPPopup");
		controller.ScrollGroup = UiObject("Skills Scroll Area", skills, new Vector3(512, 384, 0), -1, typeof(ModifiedScrollArea)).GetComponent<ModifiedScrollArea>();
		controller.ScrollGroup.Rotation = 90f;
		controller.ScrollGroup.Size = new Vector2(1024, 768);
		controller.ScrollGroup.Scroller.gameObject.layer = Hud;
		// Rows one under another from the top, all on screen.
		controller.startingPosition = new Vector3(512, -120, -10);
		controller.skillItemSize = new Vector3(0, 130, 0);
		controller.skillItemContainer = SkillRow();
	}

	/// The skills row prefab: title, description, current level, next cost, icon and the upgrade
	/// button sending Upgrade to the row (its tap handler attaches at the copy's Start).
	static GameObject SkillRow()
	{
		GameObject row = Engine.NewPrefab("Skill Item");
		row.layer = Hud;
		SkillsItem item = row.AddComponent<SkillsItem>();
		item.Title = Label("Title", row.transform, new Vector3(-300, 30, -1));
		item.Details = Label("Details", row.transform, new Vector3(-300, -20, -1));
		item.Next = Label("Next", row.transform, new Vector3(100, 30, -1));
		item.Cost = Label("Cost", row.transform, new Vector3(250, 30, -1));
		item.Icon = UiObject("Icon", row.transform, new Vector3(-420, 0, -1), -1, typeof(Prop_InterfaceSprite)).GetComponent<Prop_InterfaceSprite>();
		GameObject button = UiObject("Upgrade Button", row.transform, new Vector3(380, 0, -1), -1, typeof(Prop_InterfaceNineSliceRotationButton));
		item.UpgradeButton = button.GetComponent<Prop_InterfaceNineSliceRotationButton>();
		for (int i = 0; i < 4; i++) item.UpgradeButton.SetAtlasNameAtIndex("InventoryMenu/button_background", i);
		item.UpgradeButton.Size = new Vector2(200, 64);
		button.AddComponent<BoxCollider>().size = new Vector3(200, 64, 1);
		Label("Label", button.transform, new Vector3(0, 0, -1), "UPGRADE");
		item.UpgradeButton.ScriptToCall = row;
		item.UpgradeButton.MethodToRun = "Upgrade";
		return row;
	}
	#endregion

	/// The game's static catalogues as a new process finds them (empty, read again on first use).
	public static void ClearGearCatalogues()
	{
		InventoryExtension.inventoryGroups.Clear();
		InventoryExtension.inventoryPrefabReference.Clear();
		SkillExtension.skillsItemGroups.Clear();
		SkillExtension.skillNameList.Clear();
	}

	#region Gear assets
	/// Fixed Item_Stats names the code loads besides the catalogue's: bare hands by sleeve, knee and shin pads.
	static readonly string[] fixedStatItems =
	{
		"Weapon/Hands_T-ShirtTight_Caucasian_Bare", "Weapon/Hands_ShortSleeve_Caucasian_Bare", "Weapon/Hands_LongSleeve_Caucasian_Bare",
		"Leg_Accessory/Legs_Accessory_Kneepads_Brown", "Leg_Accessory/Legs_Accessory_Kneepads_Green", "Leg_Accessory/Legs_Accessory_Kneepads_Security",
		"Leg_Accessory/Legs_Accessory_Shingaurds_Brown", "Leg_Accessory/Legs_Accessory_Shingaurds_Green", "Leg_Accessory/Legs_Accessory_Shingaurds_Security",
	};

	/// An Item_Stats prefab under Inventory/StatItems/<Category>/<prefab> for each catalogue item and
	/// each fixed name, with a blank mesh and one material named after it.
	public static void RegisterStatItems()
	{
		Hashtable list = MiniJSON.jsonDecode(((TextAsset)Resources.Load("Inventory/ProductList", typeof(TextAsset))).text) as Hashtable;
		foreach (Hashtable category in (ArrayList)list["categories"])
			foreach (DictionaryEntry group in category)
				foreach (Hashtable item in (ArrayList)group.Value)
					RegisterStatItem(group.Key + "/" + item["prefab"]);
		foreach (string path in fixedStatItems) RegisterStatItem(path);
	}

	static Item_Stats RegisterStatItem(string path)
	{
		string name = path.Substring(path.IndexOf('/') + 1);
		Item_Stats stats = Engine.NewPrefab(name).AddComponent<Item_Stats>();
		stats.theMesh = new Mesh { name = name };
		stats._materials = new[] { name };
		stats.theType = name.Contains("Hoodie") || name.Contains("LongSleeve") ? StatItemSlotType.Clothed
			: name.Contains("ShirtTight") || path.StartsWith("Leg_Accessory") || path.StartsWith("Head_Accessory") ? StatItemSlotType.Nude
			: StatItemSlotType.SemiNude;
		if (name == "Weapon_Bat_Wood") stats.Weapon = EquippedWeapon.Bat_Wood;
		Engine.RegisterAsset("Inventory/StatItems/" + path, stats.gameObject);
		return stats;
	}
	#endregion
}
