/// <summary>
/// Plain inventory data: a named group holds an array of items, each with stats, experience, price
/// and equip and purchase flags.
/// </summary>
public struct InventoryGroupInfo
{
	public string name;
	public InventoryItemInfo [] items;
}

public struct InventoryItemInfo
{
	public string category;
	public string description;
	public string prefab;
	public float experience;
	public int maxExperience;
	public int health;
	public int stamina;
	public int attack;
	public int slam;
	public string image;
	public bool equiped;
	public bool purchased;
	public float price;
}
