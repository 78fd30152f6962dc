using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static store of skill definitions read from Resources Inventory/SkillsList, plus the current
/// profile's level per skill title, kept as strings.
/// </summary>
public static class SkillExtension {
	
	public static Dictionary<string, string> skillLevels;
	public static List<SkillItemInfo> skillsItemGroups = new List<SkillItemInfo>();
	public static Dictionary<string, SkillItemInfo> skillNameList = new Dictionary<string, SkillItemInfo>();

	public static void Load() {
		ParseJSON();
	}

	private static void ParseJSON() {
		
		// Levels are reread on every load, so a profile switch picks up that profile's levels even
		// when the skill list is already built.
		ParseSkillLevels();

		// The skill list is built only once per run. A profile without saved levels still gets the
		// zero-cost starting levels that the build below fills in, and they are saved.
		if( skillsItemGroups.Count > 0 ) {
			foreach( SkillItemInfo info in skillsItemGroups ) {
				int free = System.Array.IndexOf( info.costs, 0 );
				if( free != -1 && GetSkillLevel( info.title ) == -1 ) {
					skillLevels[info.title] = free.ToString();
				}
			}
			SaveItemLevel();
			return;
		}

		TextAsset theSubclasses = Resources.Load("Inventory/SkillsList", typeof( TextAsset )) as TextAsset;
		Hashtable hash = MiniJSON.jsonDecode(theSubclasses.text) as Hashtable;
		ArrayList levels = hash["skills"] as ArrayList;
		for(int i=0; i<levels.Count; i++) {
			Hashtable skills = levels[i] as Hashtable;
			string[] keys = new string[skills.Keys.Count];
			skills.Keys.CopyTo(keys, 0 );
			// Each key in a group entry is one skill title, and its array holds one entry per
			// level.
			for(int n=0; n<keys.Length; n++) {
				SkillItemInfo skinInfo = new SkillItemInfo();
				ArrayList skinLevel = skills[keys[n]] as ArrayList;
				skinInfo.title = keys[n];
				skinInfo.description = new string[skinLevel.Count];
				skinInfo.percents = new int[skinLevel.Count];
				skinInfo.costs = new int[skinLevel.Count];
				skinInfo.image = new string[skinLevel.Count];
				
				for(int k=0; k<skinLevel.Count; k++) {
					Hashtable skill = skinLevel[k] as Hashtable;
					// A skill with no saved level starts at the first level costing 0. Later
					// zero-cost levels do not replace it, because a level is then stored.
					if(int.Parse(skill["cost"].ToString()) == 0 && GetSkillLevel(skinInfo.title) == -1) {
						skillLevels[skinInfo.title] = k.ToString();
					}
					
					skinInfo.description[k] = skill["description"].ToString();
					skinInfo.percents[k] = int.Parse(skill["percent"].ToString());
					skinInfo.costs[k] = int.Parse(skill["cost"].ToString());
					skinInfo.image[k] = skill["image"].ToString();
				}
				skillsItemGroups.Add(skinInfo);
				// Add throws if two groups use the same skill title.
				skillNameList.Add(skinInfo.title, skinInfo);
			}
		}
		// Saving here keeps the starting levels filled in above for this profile.
		SaveItemLevel();
	}

	public static void SaveItemLevel() {
		SkillsLevelData skillData = new SkillsLevelData();
		skillData.skillsLevel = MiniJSON.jsonEncode(skillLevels);
		Prop_SaveSystem.saveData(skillData, "SkillsLevel_"+Profile.ID );
	}

	private static void ParseSkillLevels() {

		skillLevels = new Dictionary<string, string>();
		
		SkillsLevelData skillsLevel = new SkillsLevelData();
		if( Prop_SaveSystem.loadData( out skillsLevel, "SkillsLevel_"+Profile.ID ) ) {
			if(string.IsNullOrEmpty(skillsLevel.skillsLevel)) return;
			Hashtable hash = MiniJSON.jsonDecode(skillsLevel.skillsLevel) as Hashtable;
			object[] keys = new object[hash.Count];
			hash.CopyTo(keys, 0);
			for(int i=0; i<keys.Length; i++) {
				DictionaryEntry key = (DictionaryEntry)keys[i];
				skillLevels.Add( key.Key.ToString(), key.Value.ToString() );
			}
		}
	}

	public static int GetSkillLevel( string index ) {

		// -1 means no level is stored for this title.
		if(skillLevels != null && skillLevels.ContainsKey( index ) ) {
			return int.Parse( skillLevels[index]);
		}
		
		return -1;
	}

	public static int GetSkillPercent( string index ) {
		SkillItemInfo skill = null;
		
		if(skillNameList.ContainsKey(index)) {
			skill = skillNameList[index];
		}

		if(skill == null) return -1;

		int level = GetSkillLevel( index );

		if(level == -1) return -1;

		return skill.percents[ level ];
	}

}

[System.Serializable]
public class SkillsLevelData {
	public string skillsLevel;
}
