// The menu scene's gear, stats and skills screens: the assets they load and the objects the
// Intro scene builder puts under IntroMenu's containers.
using System.Collections;
using UnityEngine;

public static partial class Scenes
{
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
			: name.Contains("T-ShirtTight") || path.StartsWith("Leg_Accessory") || path.StartsWith("Head_Accessory") ? StatItemSlotType.Nude
			: StatItemSlotType.SemiNude;
		if (name == "Weapon_Bat_Wood") stats.Weapon = EquippedWeapon.Bat_Wood;
		Engine.RegisterAsset("Inventory/StatItems/" + path, stats.gameObject);
		return stats;
	}
	#endregion
}
