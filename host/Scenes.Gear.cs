// The menu scene's gear, stats and skills screens: the assets they load and the objects the
// Intro scene builder puts under IntroMenu's containers.
using System;
using System.Collections;
using System.Linq;
using Prop_Animation;
using UnityEngine;

public static partial class Scenes
{
	/// The Intro scene's gear, stats and skills screens under IntroMenu's containers, and the assets they load.
	static void GearScreens(IntroMenu menu)
	{
		RegisterStatItems();
		MenuCharacter(menu.character.transform);
		InventoryController gear = GearScreen(menu.gearContainer.transform, menu.gameObject);
		StatsController stats = StatsScreen(menu.statsContainer.transform, menu.gameObject);
		SkillsScreen(menu.skillsContainer.transform, menu.gameObject);
		MenuTutorial(menu.menuContainer.transform.parent, gear, stats);
	}

	#region Character, gear, stats, tutorial
	/// The dressed menu character: a player ModelLoader wearing the free items, tagged Inventory.
	static void MenuCharacter(Transform character)
	{
		ModelLoader loader = Make<ModelLoader>("Menu Character", character);
		loader.enemy = false;
		SlotVariants(loader);
		loader.head_item = RegisterStatItem("Head/Head_Caucasian_Bald");
		loader.chest_item = StatItem("Chest/Chest_Tee_White");
		loader.hands_item = StatItem("Weapon/Hands_ShortSleeve_Caucasian_Bare");
		loader.legs_item = StatItem("Pants/Pants_Jeans_Blue");
		loader.feet_item = StatItem("Shoes/Shoes_Sneakers_White");
		ModelLoaderIdentifier id = loader.gameObject.AddComponent<ModelLoaderIdentifier>();
		id.identifier = ModelIdentifierItem.Inventory;
		id.modelLoader = loader;
	}
	/// The variants a model prefab holds a slot, plain objects with their renderer in ModelLoader's
	/// type order: "<Slot> Nude", "<Slot> SemiNude", "<Slot> Clothed".
	static void SlotVariants(ModelLoader loader)
	{
		Func<string, Type[], Component[]> slot = (name, types) => new[] { "Nude", "SemiNude", "Clothed" }
			.Select(t => Make(name + " " + t, loader.transform, types).GetComponent(types[0])).ToArray();
		Func<string, SkinnedMeshRenderer[]> skinned = name => slot(name, new[] { typeof(SkinnedMeshRenderer) }).Cast<SkinnedMeshRenderer>().ToArray();
		loader.headSlots = skinned("Head"); loader.chestSlots = skinned("Chest"); loader.handSlots = skinned("Hands");
		loader.legSlots = skinned("Legs"); loader.feetSlots = skinned("Feet"); loader.legAccessorySlots = skinned("Leg Accessory");
		loader.headAccessorySlots = slot("Head Accessory", new[] { typeof(MeshFilter), typeof(MeshRenderer) }).Cast<MeshFilter>().ToArray();
	}
	static Item_Stats StatItem(string path) { return Resources.Load("Inventory/StatItems/" + path, typeof(Item_Stats)) as Item_Stats; }

	/// A screen's bar of Map, Gear, Stats, Skills and More buttons (named "<screen> <target> Button").
	static Prop_InterfaceNineSliceRotationButton[] MenuBar(string screen, Transform parent, GameObject menu)
	{
		string[] targets = { "Map", "Gear", "Stats", "Skills", "Options" };
		Prop_InterfaceNineSliceRotationButton[] bar = new Prop_InterfaceNineSliceRotationButton[targets.Length];
		for (int i = 0; i < targets.Length; i++)
			bar[i] = WindowButton(screen + " " + targets[i] + " Button", parent, new Vector3(120 + i * 200, 40, -5), menu, "MenuSwap", targets[i], targets[i].ToUpper());
		return bar;
	}

	/// The gear screen: its controller builds everything else itself at Awake.
	static InventoryController GearScreen(Transform gear, GameObject menu)
	{
		Button("Gear Main Button", gear, new Vector3(980, 130, -5), "InventoryMenu/Arrows", menu, "MenuSwap", "Main");
		Prop_InterfaceNineSliceRotationButton[] bar = MenuBar("Gear", gear, menu);
		InventoryController c = UiObject("Inventory Controller", gear, new Vector3(0, 768, 0)).AddComponent<InventoryController>();
		c.MapButton = bar[0]; c.GearButton = bar[1]; c.StatsButton = bar[2]; c.SkillsButton = bar[3]; c.MoreButton = bar[4];
		return c;
	}

	/// The stats screen: level, XP bar and points, a row a stat with its + button, and the
	/// ACCEPT / CANCEL group that slides in while points are picked.
	static StatsController StatsScreen(Transform stats, GameObject menu)
	{
		Button("Stats Main Button", stats, new Vector3(80, 700, -2), "InventoryMenu/Arrows", menu, "MenuSwap", "Main");
		Prop_InterfaceNineSliceRotationButton[] bar = MenuBar("Stats", stats, menu);
		GameObject controller = UiObject("Stats Controller", stats, Vector3.zero);
		string[] names = { "Health", "Stamina", "Attack", "Slam" };
		StatsGroup[] views = new StatsGroup[4];
		for (int i = 0; i < 4; i++)
		{
			Transform row = UiObject("Stats " + names[i], stats, new Vector3(600, 600 - i * 100, -1)).transform;
			StatsGroup v = views[i] = row.gameObject.AddComponent<StatsGroup>();
			v.labelBar = UiObject("Bar", row, new Vector3(-200, 0, 0), -1, typeof(Prop_InterfaceNineSliceSprite)).GetComponent<Prop_InterfaceNineSliceSprite>();
			v.labelBar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 0);
			v.labelBar.Size = new Vector2(300, 32);
			v.totalPoints = Label(names[i] + " Total", row, new Vector3(-80, 0, -1));
			v.statPoints = Label(names[i] + " Stat Points", row, new Vector3(40, 0, -1));
			v.itemPoints = Label(names[i] + " Item Points", row, new Vector3(140, 0, -1));
			v.addPointsButton = WindowButton("Stats " + names[i] + " Button", row, new Vector3(300, 0, -1), controller, "StatIncrease", names[i].ToLower(), "+");
			v.addPointsButton.Size = new Vector2(64, 64);
			v.addPointsButton.GetComponent<BoxCollider>().size = new Vector3(64, 64, 1);
		}
		StatsController c = controller.AddComponent<StatsController>();
		c.healthView = views[0]; c.staminaView = views[1]; c.attackView = views[2]; c.slamView = views[3];
		c.MapButton = bar[0]; c.GearButton = bar[1]; c.StatsButton = bar[2]; c.SkillsButton = bar[3]; c.MoreButton = bar[4];
		c.levelGroup = UiObject("Level Group", stats, new Vector3(200, 500, -1));
		c.Points = Label("Stats Points", stats, new Vector3(200, 650, -1));
		c.Level = Label("Stats Level", c.levelGroup.transform, new Vector3(0, 100, -1));
		c.experienceText = Label("Stats XP", c.levelGroup.transform, new Vector3(0, 0, -1));
		c.Experience = UiObject("Experience", c.levelGroup.transform, new Vector3(0, -40, -1), -1, typeof(Prop_InterfaceNineSliceProgressBar)).GetComponent<Prop_InterfaceNineSliceProgressBar>();
		c.Experience.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 0);
		c.Experience.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 1);
		c.Experience.Size = new Vector2(256, 32);
		c.editGroup = UiObject("Edit Group", stats, new Vector3(200, 300, -1));
		WindowButton("Stats Accept Button", c.editGroup.transform, new Vector3(0, 50, -1), controller, "StatAccept", null, "ACCEPT");
		WindowButton("Stats Cancel Button", c.editGroup.transform, new Vector3(0, -50, -1), controller, "StatCancel", null, "CANCEL");
		return c;
	}

	/// The first-run menu tutorial: its text box, and blinkers on the stat pluses, ACCEPT, the stats
	/// screen's Gear button and the gear screen's Map button; the arrow shown for the swipe step.
	static void MenuTutorial(Transform gui, InventoryController gear, StatsController stats)
	{
		GameObject go = UiObject("Menu Tutorial", gui, new Vector3(512, 250, 100));
		MenuTutorialMessages t = go.AddComponent<MenuTutorialMessages>();
		t.tutorialBackground = UiObject("Tutorial Background", go.transform, Vector3.zero, -1, typeof(Prop_InterfaceNineSliceRotationButton)).GetComponent<Prop_InterfaceNineSliceRotationButton>();
		t.tutorialBackground.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
		t.tutorialBackground.IsStatic = true;
		t.tutorialBackground.Size = new Vector2(700, 100);
		t.tutorialText = Label("Tutorial Text", go.transform, new Vector3(0, 0, -1));
		t.statPluses = new[] { stats.healthView, stats.staminaView, stats.attackView, stats.slamView }.Select(v => v.addPointsButton.gameObject.AddComponent<Blinker>()).ToArray();
		t.statsAccept = stats.editGroup.transform.Find("Stats Accept Button").gameObject.AddComponent<Blinker>();
		t.gearButton = stats.GearButton.gameObject.AddComponent<Blinker>();
		t.mapButton = gear.MapButton.gameObject.AddComponent<Blinker>();
		t.GearArrow = UiObject("Gear Arrow", go.transform, new Vector3(0, -300, -1), -1, typeof(Prop_InterfaceSprite));
		t.GearArrow.GetComponent<Prop_InterfaceSprite>().SetAtlasNameAtIndex("InventoryMenu/Arrows", 0);
	}
	#endregion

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
