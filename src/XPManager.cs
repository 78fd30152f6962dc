/*
 * Tracks player level, XP and coins, applies post-fight rewards and fills the PauseMenu before-
 * and after-fight summaries. Persistent state lives in PlayerPrefs records keyed by Profile.ID. A
 * DataToBeSaved record holds level, XP, coins and stat points, and an EquippedInventoryData record
 * names the equipped items, whose XP is kept in InventoryExtension.experience. SaveFightExperience
 * computes the reward, reloads the pre-fight snapshot, then updates the character and item records
 * in turn. The static LevelMinXP curve drives level-ups and progress fractions.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using System.Runtime.Serialization.Formatters.Binary;

public class XPManager : MonoBehaviour {

	public float playerLevel;
	public float playerExperience;
	public float playerCoins;
	public float playerPoints;
	public float calulatedXP;
	public float bonusXP;
	public float slamBonus;
	
	void Start() {
		InventoryExtension.Load();
		// Invoke calls by method name one second later, after InventoryExtension.Load; renaming
		// LoadStartingValues breaks this string.
		Invoke("LoadStartingValues", 1);
	}
	
	public void LoadStartingValues() {
		DataToBeSaved savedXP = new DataToBeSaved();
		bool loadSavedXp = Prop_SaveSystem.loadData<DataToBeSaved>(out savedXP, "StatPoints_" + Profile.ID);
		
		if(loadSavedXp) {
			playerExperience = savedXP.xp;
			playerCoins = savedXP.coins;
			playerLevel = savedXP.level;
			playerPoints = savedXP.StatsPoints;
			
			 PauseMenu.PreResults.level = savedXP.level;
			 PauseMenu.PreResults.coins = savedXP.coins;
			 PauseMenu.PreResults.xp = savedXP.xp;
			 
			 LoadItemXP();
			 // Resets slamBonus only when a save exists; SaveFightExperience reads slamBonus
			 // before calling here.
			 slamBonus = 0;
		}
	}
	
	public void SaveFightExperience(Player player, Enemy enemy) {
		// Example: 37.4 enemy XP rounds to 37, and a dead player (health at or below zero) gets
		// half, 18.5.
		calulatedXP = Mathf.RoundToInt(enemy.myStats.experiencePoints);
		
		if(player.myStats.HealthPercentage <= 0) {
			calulatedXP *= .5f;
		}
		
		// With HealthPercentage 0.62 and slamBonus 3 this is 9.2, rounded to 9. It is computed
		// before LoadStartingValues zeroes slamBonus.
		bonusXP = Mathf.RoundToInt(10 * player.myStats.HealthPercentage + slamBonus);
		
		LoadStartingValues();
		AddCharacterXP();
		AddItemXP();
	}
	
	void AddCharacterXP() {
		DataToBeSaved savedXP = new DataToBeSaved();
		bool loadSavedXp = Prop_SaveSystem.loadData<DataToBeSaved>(out savedXP, "StatPoints_" + Profile.ID);
		
		if(loadSavedXp) {
			// The record is removed here and then rewritten in full by saveData below.
			Prop_SaveSystem.deleteData("StatPoints_" + Profile.ID);
		}
		
		PauseMenu.FightSummary.xp = calulatedXP + bonusXP;
		
		// Coins grow by the base XP only; the bonus goes to XP alone.
		savedXP.coins += calulatedXP;
		savedXP.xp += calulatedXP+ bonusXP;
		
		// Levels can rise several times per fight, stopping at 99, and each level grants two stat
		// points. Example: level 1 with 300 XP passes LevelMaxXP(1) = 274 to reach level 2, then
		// stops because the next threshold is 554.
		while(LevelMaxXP(savedXP.level) <= savedXP.xp) {
			if(savedXP.level < 99) {
				savedXP.level++;
				PropAnalyticsManager.LogEvent("st_PlayerLevel_" + savedXP.level.ToString());
				savedXP.StatsPoints += 2;
				// Accumulates with +=; this method does not reset it.
				PauseMenu.PostResults.addedStatPoints += 2;
			}
			else {
				break;
			}
		}
		PauseMenu.FightSummary.level = savedXP.level;
		PauseMenu.PostResults.level = savedXP.level;
		PauseMenu.PostResults.coins= savedXP.coins;
		PauseMenu.PostResults.xp = savedXP.xp;
		
		Prop_SaveSystem.saveData<DataToBeSaved>(savedXP, "StatPoints_" + Profile.ID);
	}
	
	void LoadItemXP() {
		EquippedInventoryData data = new EquippedInventoryData();
		bool loadedInventory = Prop_SaveSystem.loadData<EquippedInventoryData>(out data, "EquippedInventoryItems_" + Profile.ID);
		
		if(loadedInventory) {
			ItemInfo(data.chest);	
			ItemInfo(data.pants);
			ItemInfo(data.shoes);
			ItemInfo(data.hands);
			ItemInfo(data.weapon);
		}
	}
	
	void ItemInfo(string item) {
		float xp = 0;
		if(item != null) {
			xp = InventoryExtension.GetItemExperience(item);	
		}
		
		// The slot written is chosen by the prefab's category, not by which equipped field the
		// name came from. Unknown names and categories leave PreResults untouched.
		if(item != null && InventoryExtension.inventoryPrefabReference.ContainsKey(item)) {
			switch(InventoryExtension.inventoryPrefabReference[item].category) {
				case "Chest":
					PauseMenu.PreResults.chestXP = xp;
					PauseMenu.PreResults.chestPrefab = item;
					break;	
				case "Weapon":
					PauseMenu.PreResults.weaponXP = xp;
					PauseMenu.PreResults.weaponPrefab = item;
					break;
				case "Shoes":
					PauseMenu.PreResults.shoesXP = xp;
					PauseMenu.PreResults.shoesPrefab = item;
					break;
				case "Pants":
					PauseMenu.PreResults.pantsXP = xp;
					PauseMenu.PreResults.pantsPrefab = item;
					break;
				case "Hands":
					PauseMenu.PreResults.handsXP = xp;
					PauseMenu.PreResults.handsPrefab = item;
					break;
			}
		}
	}
	
	void AddItemXP() {
		EquippedInventoryData data = new EquippedInventoryData();
		bool loadedInventory = Prop_SaveSystem.loadData<EquippedInventoryData>(out data, "EquippedInventoryItems_" + Profile.ID);
		
		if(loadedInventory) {
			// UpdateItem indexes this dictionary directly, so it must exist first.
			if(InventoryExtension.experience == null) {
				InventoryExtension.experience = new Dictionary<string, string>();
			}
			
			UpdateItem(data.chest);
			UpdateItem(data.pants);
			UpdateItem(data.weapon);
			UpdateItem(data.shoes);
		
			InventoryExtension.SaveItemExperience();
		}
	}
	
	void UpdateItem(string item) {
		if(!string.IsNullOrEmpty(item)) {
			if(InventoryExtension.experience.ContainsKey(item)) {
				// Item XP is stored as text: "120" plus 37 base XP becomes "157". Bonus XP is not
				// added to items.
				InventoryExtension.experience[item] = (float.Parse(InventoryExtension.experience[item]) + calulatedXP).ToString();
			}
			else {
				InventoryExtension.experience.Add(item, calulatedXP.ToString());	
			}
			
			float xp = float.Parse(InventoryExtension.experience[item]);
			int postStatPoints = 0;
			
			if(InventoryExtension.inventoryPrefabReference.ContainsKey(item)) {
				// The maxed entry makes the one-point reward happen only the first time an item
				// passes its maxExperience.
				if(InventoryExtension.inventoryPrefabReference[item].maxExperience < xp && !InventoryExtension.maxed.ContainsKey(item)) {
					InventoryExtension.maxed.Add(item, "true");
					AddPoints(1);
					postStatPoints++;
				}
			}

			if(InventoryExtension.inventoryPrefabReference.ContainsKey(item)) {
				switch(InventoryExtension.inventoryPrefabReference[item].category) {
					case "Chest":
						PauseMenu.PostResults.chestXP = xp;
						PauseMenu.PostResults.addedStatPoints += postStatPoints;
						break;	
					case "Weapon":
						PauseMenu.PostResults.weaponXP = xp;
						PauseMenu.PostResults.addedStatPoints += postStatPoints;
						break;
					case "Shoes":
						PauseMenu.PostResults.shoesXP = xp;
						PauseMenu.PostResults.addedStatPoints += postStatPoints;
						break;
					case "Pants":
						PauseMenu.PostResults.pantsXP = xp;
						PauseMenu.PostResults.addedStatPoints += postStatPoints;
						break;
					case "Hands":
						PauseMenu.PostResults.handsXP = xp;
						PauseMenu.PostResults.addedStatPoints += postStatPoints;
						break;
				}
			}
		}
	}
	
	void AddPoints(int points) {
		DataToBeSaved savedXP = new DataToBeSaved();
		// The result is ignored: with no record, a fresh DataToBeSaved gets the points and is
		// saved.
		Prop_SaveSystem.loadData<DataToBeSaved>(out savedXP, "StatPoints_" + Profile.ID);
		
		savedXP.StatsPoints += points;
		
		Prop_SaveSystem.saveData<DataToBeSaved>(savedXP, "StatPoints_" + Profile.ID);
	}
	
	public static float PlayerExperiencePercent() {
		DataToBeSaved savedXP = new DataToBeSaved();
		bool loadSavedXp = Prop_SaveSystem.loadData<DataToBeSaved>(out savedXP, "StatPoints_" + Profile.ID);
		if(loadSavedXp) {
			return PlayerExperiencePercent(savedXP.level, savedXP.xp);
		}
		
		return 0;
	}
	
	public static float PlayerExperiencePercent(int level, float xp) {
		float levelMinXP = LevelMinXP(level);
		float levelMaxXP = LevelMaxXP(level);
		
		// Example: level 1 with 190 XP gives (190 - 106) / (274 - 106) = 0.5.
		return (xp - levelMinXP) / (levelMaxXP - levelMinXP);
	}
	
	public static float LevelMaxXP(int level) {
		return LevelMinXP(level + 1);
	}
	
	public static float LevelMaxXPForLevel(int level) {
		// Width of a level's XP band, such as 274 - 106 = 168 for level 1.
		return LevelMaxXP(level) - LevelMinXP(level);
	}
	
	public static float LevelMinXP(int level) {
		if(level == 0) {
			return 0;
		}
		
		// Level 1 needs 106 XP, level 2 needs 274 and level 3 needs 554; level 0 starts at 0.
		return 50 + 56 * level * level;
	}
	
	public static float LevelXpForLevel(int level, float xp) {
		// XP below the level's start yields 0 rather than a negative amount.
		if(xp < LevelMinXP(level)) {
			return 0;
		}
		
		return xp - LevelMinXP(level);
	}
}
