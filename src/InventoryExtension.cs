/*
 * Keeps the inventory catalogue and the profile's progress in static state. Load parses once:
 * ParseExperience first rebuilds four string dictionaries from the profile's save, then the
 * ProductList JSON becomes groups of InventoryItemInfo, each also indexed by prefab name. Progress
 * values are stored as strings and parsed on read. SaveItemExperience encodes all four
 * dictionaries back to JSON under a per-profile key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class InventoryExtension
{
    /// <summary>
    /// Groups in parse order; a non-empty list is what stops Load from parsing again.
    /// </summary>
    public static List<InventoryGroupInfo> inventoryGroups = new List<InventoryGroupInfo>();
    /// <summary>
    /// Item info by prefab name; prefab names must be unique across all groups, because Add throws
    /// on a duplicate.
    /// </summary>
    public static Dictionary<string, InventoryItemInfo> inventoryPrefabReference = new Dictionary<string, InventoryItemInfo>();
    /// <summary>
    /// Per-prefab progress stored as strings: experience is read as a float, purchased as a bool
    /// and supplies as an int.
    /// </summary>
    public static Dictionary<string, string> experience = new Dictionary<string, string>();
    public static Dictionary<string, string> purchased = new Dictionary<string, string>();
    public static Dictionary<string, string> maxed = new Dictionary<string, string>();
    public static Dictionary<string, string> supplies = new Dictionary<string, string>();
    
    public static void Load()
    {
        ParseInventory();
    }

    /// <summary>
    /// Once any group exists this returns at once, so later Load calls do not reread saved
    /// progress.
    /// </summary>
    private static void ParseInventory()
    {
        if (inventoryGroups.Count > 0)
            return;

        // Saved progress is read before the items so that GetItemExperience and IsItemPurchased
        // can see it.
        ParseExperience();
        TextAsset inventoryFile = (TextAsset)Resources.Load("Inventory/ProductList", typeof(TextAsset));
        Hashtable inventory = MiniJSON.jsonDecode(inventoryFile.text) as Hashtable;
        // Expects categories to be an array of objects, where each key of each object becomes its
        // own group; the keys come from a Hashtable, so with several keys in one object the group
        // order need not match the file.
        ArrayList categories = inventory["categories"] as ArrayList;
        for (int i = 0; i < categories.Count; i++)
        {
            Hashtable categoriesItems = categories[i] as Hashtable;
            string[] groupEntry = new string[categoriesItems.Keys.Count];
            categoriesItems.Keys.CopyTo(groupEntry, 0);
            for (int j = 0; j < groupEntry.Length; j++)
            {
                InventoryGroupInfo group = new InventoryGroupInfo();
                group.name = groupEntry[j];
                ArrayList groupItem = categoriesItems[group.name] as ArrayList;
                List<InventoryItemInfo> items = new List<InventoryItemInfo>();
                for(int k = 0; k < groupItem.Count; k++)
                {
                    InventoryItemInfo info = new InventoryItemInfo();
                    Hashtable itemInfo = groupItem[k] as Hashtable;
                    info.category = group.name;
                    info.prefab = itemInfo["prefab"].ToString();
                    info.experience = GetItemExperience(info.prefab);
                    // int.Parse throws on a non-integer, and a missing key throws when ToString is
                    // called on it, so every item needs prefab, XP, description, health, stamina,
                    // attack, slam, image and price.
                    info.maxExperience = int.Parse(itemInfo["XP"].ToString());
                    info.purchased = IsItemPurchased(info.prefab);
                    info.description = itemInfo["description"].ToString();
                    info.health = int.Parse(itemInfo["health"].ToString());
                    info.stamina = int.Parse(itemInfo["stamina"].ToString());
                    info.attack = int.Parse(itemInfo["attack"].ToString());
                    info.slam = int.Parse(itemInfo["slam"].ToString());
                    info.image = itemInfo["image"].ToString();
                    info.price = int.Parse(itemInfo["price"].ToString());
                    // Free items are forced to purchased and stored as the string True, which
                    // IsItemPurchased parses back.
                    if (info.price == 0)
                    {
                        if (!purchased.ContainsKey(info.prefab))
                        {
                            purchased.Add(info.prefab, true.ToString());
                        }
                        else
                            purchased[info.prefab] = true.ToString();
                        info.purchased = true;
                    }
                    items.Add(info);
                    inventoryPrefabReference.Add(info.prefab, info);
                }
                group.items = items.ToArray();
                inventoryGroups.Add(group);
            }
        }
    }

    /// <summary>
    /// Encodes all four dictionaries as JSON strings and saves them under the profile's key;
    /// changes persist only once this runs, as SetSuppliesItem does.
    /// </summary>
    public static void SaveItemExperience()
    {
        InventoryExperienceSaveData saveData = new InventoryExperienceSaveData();
        saveData.experience = MiniJSON.jsonEncode(experience);
        saveData.purchased = MiniJSON.jsonEncode(purchased);
        saveData.maxed = MiniJSON.jsonEncode(maxed);
        saveData.supplies = MiniJSON.jsonEncode(supplies);
        Prop_SaveSystem.saveData<InventoryExperienceSaveData>(saveData, "InventoryExperience_" + Profile.ID);
    }

    /// <summary>
    /// Starts from four empty dictionaries. Loading stops if the saved experience string is empty,
    /// and stops again if purchased is empty, which leaves the dictionaries after that point empty.
    /// </summary>
    private static void ParseExperience()
    {
        experience = new Dictionary<string, string>();
        purchased = new Dictionary<string, string>();
        maxed = new Dictionary<string, string>();
        supplies = new Dictionary<string, string>();

        InventoryExperienceSaveData experienceSaveData = new InventoryExperienceSaveData();
        if (Prop_SaveSystem.loadData<InventoryExperienceSaveData>(out experienceSaveData, "InventoryExperience_" + Profile.ID))
        {
            if (string.IsNullOrEmpty(experienceSaveData.experience))
            {
                return;
            }
            Hashtable savedExperience = MiniJSON.jsonDecode(experienceSaveData.experience) as Hashtable;
            // Hashtable.CopyTo fills the array with DictionaryEntry pairs; both keys and values
            // are stored in their string form.
            object[] entries = new object[savedExperience.Count];
            savedExperience.CopyTo(entries, 0);
            for (int i = 0; i < entries.Length; i++)
            {
                DictionaryEntry entry = (DictionaryEntry)entries[i];
                experience.Add(entry.Key.ToString(), entry.Value.ToString());
            }

            if (string.IsNullOrEmpty(experienceSaveData.purchased))
            {
                return;
            }
            savedExperience = MiniJSON.jsonDecode(experienceSaveData.purchased) as Hashtable;
            if (savedExperience != null && savedExperience.Count > 0)
            {
                entries = new object[savedExperience.Count];
                savedExperience.CopyTo(entries, 0);
                for (int i = 0; i < entries.Length; i++)
                {
                    DictionaryEntry entry = (DictionaryEntry)entries[i];
                    if (purchased == null)
                        purchased = new Dictionary<string, string>();

                    purchased.Add(entry.Key.ToString(), entry.Value.ToString());
                }
            }

            savedExperience = MiniJSON.jsonDecode(experienceSaveData.maxed) as Hashtable;
            if (savedExperience != null && savedExperience.Count > 0)
            {
                entries = new object[savedExperience.Count];
                savedExperience.CopyTo(entries, 0);
                for (int i = 0; i < entries.Length; i++)
                {
                    DictionaryEntry entry = (DictionaryEntry)entries[i];
                    if (maxed == null)
                        maxed = new Dictionary<string, string>();

                    maxed.Add(entry.Key.ToString(), entry.Value.ToString());
                }
            }

            savedExperience = MiniJSON.jsonDecode(experienceSaveData.supplies) as Hashtable;
            if (savedExperience != null && savedExperience.Count > 0)
            {
                entries = new object[savedExperience.Count];
                savedExperience.CopyTo(entries, 0);
                for (int i = 0; i < entries.Length; i++)
                {
                    DictionaryEntry entry = (DictionaryEntry)entries[i];
                    if (supplies == null)
                        supplies = new Dictionary<string, string>();

                    supplies.Add(entry.Key.ToString(), entry.Value.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 for an unknown key.
    /// </summary>
    public static int GetSuppliesItem(string index)
    {
        if (supplies.ContainsKey(index))
        {
            return int.Parse(supplies[index]);
        }
        return 0;
    }

    /// <summary>
    /// count is added to the stored amount rather than replacing it: stored 3 with count 2 gives 5,
    /// and a negative count subtracts. The change is saved at once.
    /// </summary>
    public static void SetSuppliesItem(string index, int count)
    {
        if (supplies.ContainsKey(index))
        {
            supplies[index] = (int.Parse(supplies[index]) + count).ToString();
        }
        else
        {
            supplies.Add(index, count.ToString());
        }
        SaveItemExperience();
    }

    /// <summary>
    /// Returns 0 when there is no entry; otherwise the stored string is read with float.Parse.
    /// </summary>
    public static float GetItemExperience(string index)
    {
        if (experience != null && experience.ContainsKey(index))
        {
            return float.Parse(experience[index]);
        }
        return 0f;
    }

    /// <summary>
    /// Stored values must parse as bool (True or False, in any case); a missing key counts as not
    /// purchased.
    /// </summary>
    public static bool IsItemPurchased(string index)
    {
        if (purchased != null && purchased.ContainsKey(index))
        {
            return bool.Parse(purchased[index]);
        }
        return false;
    }

    /// <summary>
    /// Builds a text form such as {a =&gt; 1, b =&gt; 2, }, with a separator left before the
    /// closing brace; an empty dictionary gives {}.
    /// </summary>
    private static string DictToString(Dictionary<string, string> dict)
    {
        string result = "{";
        foreach (KeyValuePair<string, string> entry in dict)
        {
            result += entry.Key + " => " + entry.Value + ", ";
        }
        return result + "}";
    }
}
