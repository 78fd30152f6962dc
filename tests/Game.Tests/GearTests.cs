using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GearTests
{
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	/// A fresh engine, and the game's static catalogues emptied as in a new process.
	static GameHost Fresh(string prefs = null)
	{
		GameHost host = new GameHost(new StringWriter(), prefs ?? FreshPrefs());
		InventoryExtension.inventoryGroups.Clear();
		InventoryExtension.inventoryPrefabReference.Clear();
		return host;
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
}
