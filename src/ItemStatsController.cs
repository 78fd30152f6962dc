using UnityEngine;

//updates the body loadout in a struct
public class ItemStatsController : MonoBehaviour {
    
    //only used for testing purposes in the editor
    public Item_Stats head_item;
    public Item_Stats chest_item;
    public Item_Stats hands_item;
    public Item_Stats belt_item;
    public Item_Stats legs_item;
    public Item_Stats feet_item;
    
    public BodyLoadout _loadout;
    /// <summary>
    /// A rebuild happens on every read while the head slot is empty.
    /// </summary>
    public BodyLoadout Loadout
    {
        get
        {
            //prevents it from being null, used for testing purposes
            if(_loadout.head_item == null){
                DoPlayer();
            }
            return _loadout;
        }        
    }
    
    void Awake(){
        DoPlayer();
    }

    //rebuilds the loadout from the current items
    void DoPlayer(){
        
        // A fresh loadout is built from the six fields each time, so it always mirrors them.
        _loadout = new BodyLoadout();
        
        _loadout.head_item = head_item;
        _loadout.chest_item = chest_item;
        _loadout.hands_item = hands_item;
        _loadout.belt_item = belt_item;
        _loadout.legs_item = legs_item;
        _loadout.feet_item = feet_item;
    }
    
    //update an item
    public void UpdatePart(BodyPart part, Item_Stats stats){
        
        //if the prefab value reference list contains the value of that particular item, for recovery purposes
        if(InventoryExtension.inventoryPrefabReference.ContainsKey(stats.name)){
            stats.health = InventoryExtension.inventoryPrefabReference[stats.name].health;
            stats.stamina = InventoryExtension.inventoryPrefabReference[stats.name].stamina;
            stats.attack = InventoryExtension.inventoryPrefabReference[stats.name].attack;
            stats.slams = InventoryExtension.inventoryPrefabReference[stats.name].slam;
        }
        
        // Weapon goes to hands, Pants to legs and Shoes to feet. Any other part stores nothing,
        // but the loadout is still rebuilt.
        switch (part){
            default:
                break;
            case BodyPart.Head:
                head_item = stats;
                break;
            case BodyPart.Chest:
                chest_item = stats;
                break;
            case BodyPart.Weapon:
                hands_item = stats;
                break;
            case BodyPart.Belt:
                belt_item = stats;
                break;
            case BodyPart.Pants:
                legs_item = stats;
                break;
            case BodyPart.Shoes:
                feet_item = stats;
                break;
        }
        DoPlayer();
    }
}
