/*
 * Holds the skill catalogue and the current profile's skill levels in static state. Load first
 * reads the levels saved for the profile. On the first call it then builds the catalogue from the
 * SkillsList JSON resource; later calls reuse the catalogue built earlier. Either way, each skill
 * that has no saved level gets its first zero-cost level, and the levels are saved again. Lookups
 * by title return -1 when a skill or its level is unknown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class SkillExtension {
	
	/// <summary>
	/// Maps each skill title to its level index, stored as a string. It is replaced on every Load.
	/// </summary>
	public static Dictionary<string, string> skillLevels;
	public static List<SkillItemInfo> skillsItemGroups = new List<SkillItemInfo>();
	/// <summary>
	/// Add throws if two skills share a title, so titles must be unique across all groups.
	/// </summary>
	public static Dictionary<string, SkillItemInfo> skillNameList = new Dictionary<string, SkillItemInfo>();

	public static void Load() {
		ParseJSON();
	}

	private static void ParseJSON() {
		
		ParseSkillLevels();

		// The skill list is built only once per run. A profile without saved levels still gets the
		// zero-cost starting levels that the build below fills in, and they are saved.
		if( skillsItemGroups.Count > 0 ) {
			foreach( SkillItemInfo info in skillsItemGroups ) {
				// IndexOf returns the first level whose cost is 0, or -1 if no level is free.
				int free = System.Array.IndexOf( info.costs, 0 );
				if( free != -1 && GetSkillLevel( info.title ) == -1 ) {
					skillLevels[info.title] = free.ToString();
				}
			}
			SaveItemLevel();
			return;
		}

		TextAsset skillsFile = Resources.Load("Inventory/SkillsList", typeof( TextAsset )) as TextAsset;
		Hashtable hash = MiniJSON.jsonDecode(skillsFile.text) as Hashtable;
		ArrayList groups = hash["skills"] as ArrayList;
		// Expected shape: "skills" is an array of objects. Each key of an object is a skill title,
		// mapped to an array of level entries that have cost, description, percent and image
		// fields.
		for(int i=0; i<groups.Count; i++) {
			Hashtable skills = groups[i] as Hashtable;
			string[] keys = new string[skills.Keys.Count];
			skills.Keys.CopyTo(keys, 0 );
			for(int n=0; n<keys.Length; n++) {
				SkillItemInfo skillInfo = new SkillItemInfo();
				ArrayList levelEntries = skills[keys[n]] as ArrayList;
				skillInfo.title = keys[n];
				skillInfo.description = new string[levelEntries.Count];
				skillInfo.percents = new int[levelEntries.Count];
				skillInfo.costs = new int[levelEntries.Count];
				skillInfo.image = new string[levelEntries.Count];
				
				for(int k=0; k<levelEntries.Count; k++) {
					Hashtable skill = levelEntries[k] as Hashtable;
					// Once one free level has been assigned, GetSkillLevel no longer returns -1,
					// so the first free level wins. With costs 0, 0, 50 the starting level is 0.
					if(int.Parse(skill["cost"].ToString()) == 0 && GetSkillLevel(skillInfo.title) == -1) {
						skillLevels[skillInfo.title] = k.ToString();
					}
					
					skillInfo.description[k] = skill["description"].ToString();
					skillInfo.percents[k] = int.Parse(skill["percent"].ToString());
					skillInfo.costs[k] = int.Parse(skill["cost"].ToString());
					skillInfo.image[k] = skill["image"].ToString();
				}
				skillsItemGroups.Add(skillInfo);
				skillNameList.Add(skillInfo.title, skillInfo);
			}
		}
		SaveItemLevel();
	}

	public static void SaveItemLevel() {
		SkillsLevelData skillData = new SkillsLevelData();
		skillData.skillsLevel = MiniJSON.jsonEncode(skillLevels);
		// The save key includes Profile.ID, so each profile keeps its own levels.
		Prop_SaveSystem.saveData(skillData, "SkillsLevel_"+Profile.ID );
	}

	private static void ParseSkillLevels() {

		skillLevels = new Dictionary<string, string>();
		
		SkillsLevelData skillsLevel = new SkillsLevelData();
		if( Prop_SaveSystem.loadData( out skillsLevel, "SkillsLevel_"+Profile.ID ) ) {
			// A missing or empty save leaves skillLevels empty, so every skill starts unleveled.
			if(string.IsNullOrEmpty(skillsLevel.skillsLevel)) return;
			Hashtable hash = MiniJSON.jsonDecode(skillsLevel.skillsLevel) as Hashtable;
			object[] entries = new object[hash.Count];
			hash.CopyTo(entries, 0);
			for(int i=0; i<entries.Length; i++) {
				DictionaryEntry entry = (DictionaryEntry)entries[i];
				skillLevels.Add( entry.Key.ToString(), entry.Value.ToString() );
			}
		}
	}

	public static int GetSkillLevel( string title ) {

		if(skillLevels != null && skillLevels.ContainsKey( title ) ) {
			// Stored levels are strings and are parsed back to int on every read.
			return int.Parse( skillLevels[title]);
		}
		
		return -1;
	}

	public static int GetSkillPercent( string title ) {
		SkillItemInfo skill = null;
		
		if(skillNameList.ContainsKey(title)) {
			skill = skillNameList[title];
		}

		if(skill == null) return -1;

		int level = GetSkillLevel( title );

		if(level == -1) return -1;

		// The level indexes the percents array directly; level 2 returns percents[2].
		return skill.percents[ level ];
	}

}

[System.Serializable]
public class SkillsLevelData {
	public string skillsLevel;
}
