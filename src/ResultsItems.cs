/*
 * Results of one fight: level, coins and XP, a prefab name and XP for each of five gear slots, and
 * stat points added.
 */
using UnityEngine;

public struct ResultsItems
{
	public int level;
	
	public float coins;
	public float xp;
	
	public string weaponPrefab;
	public float weaponXP;
	
	public string shoesPrefab;
	public float shoesXP;
	
	public string pantsPrefab;
	public float pantsXP;
	
	public string handsPrefab;
	public float handsXP;
	
	public string chestPrefab;
	public float chestXP;
	
	public int addedStatPoints;
}
