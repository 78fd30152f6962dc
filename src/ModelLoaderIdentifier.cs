/*
 * Overlays the current profile's saved equipment onto a ModelLoader's loadout before it is drawn.
 * Awake copies the loader's CurrentBodyLoadout and loads the equipped-item record saved under the
 * profile's ID. It resolves each non-empty saved name to an Item_Stats in that slot's Resources
 * folder and writes the result back, and Start then calls LoadAllParts. Saved names that are empty
 * or not found keep the loader's own items. Because Awake runs before Start, the load sees the
 * saved items.
 */
using UnityEngine;

public class ModelLoaderIdentifier : MonoBehaviour {

	public ModelIdentifierItem identifier;
	public ModelLoader modelLoader;

	void Awake(){
		// A loader assigned in the inspector wins; otherwise one on this object is used.
		if( modelLoader == null ){
			modelLoader = GetComponent<ModelLoader>();
		}

		if( modelLoader != null ){
			BodyLoadout internalLoadout = modelLoader.CurrentBodyLoadout;
			EquippedInventoryData inventory = new EquippedInventoryData();
			if( Prop_SaveSystem.loadData<EquippedInventoryData>(out inventory, "EquippedInventoryItems_" + Profile.ID) ){
				Item_Stats stats;
				if( !string.IsNullOrEmpty( inventory.chest ) ){
					stats = Resources.Load ( "Inventory/StatItems/Chest/"+inventory.chest, typeof(Item_Stats) ) as Item_Stats;
					if( stats != null ){
						BodyLoadout hands = new BodyLoadout();
						internalLoadout.chest_item = stats;
						// The chest item also picks bare hands to match its sleeves: Nude gives
						// T-ShirtTight, Clothed LongSleeve, SemiNude ShortSleeve. None leaves the
						// hands null, which LoadAllParts treats as no change.
						switch( stats.theType ){
						case StatItemSlotType.Nude:
							hands.hands_item = Resources.Load( "Inventory/StatItems/Weapon/Hands_T-ShirtTight_Caucasian_Bare", typeof(Item_Stats) ) as Item_Stats;
							break;
						case StatItemSlotType.Clothed:
							hands.hands_item = Resources.Load( "Inventory/StatItems/Weapon/Hands_LongSleeve_Caucasian_Bare", typeof(Item_Stats) ) as Item_Stats;
							break;
						case StatItemSlotType.SemiNude:
							hands.hands_item = Resources.Load( "Inventory/StatItems/Weapon/Hands_ShortSleeve_Caucasian_Bare", typeof(Item_Stats) ) as Item_Stats;
							break;
						default:
							break;
						}
						internalLoadout.hands_item = hands.hands_item;
					}
				}
				if( !string.IsNullOrEmpty( inventory.shoes ) ){
					stats = Resources.Load( "Inventory/StatItems/Shoes/" + inventory.shoes, typeof(Item_Stats) ) as Item_Stats;
					if( stats != null ){
						internalLoadout.feet_item = stats;
					}
				}
				if( !string.IsNullOrEmpty( inventory.weapon ) ){
					stats = Resources.Load( "Inventory/StatItems/Weapon/" + inventory.weapon, typeof(Item_Stats) ) as Item_Stats;
					if( stats != null ){
						modelLoader.equippedWeapon = stats.Weapon;
						modelLoader.hasWeapon = ( stats.Weapon != EquippedWeapon.None );
						if( stats.Weapon == EquippedWeapon.None ){
							// when there is no weapon attached, which "hands" to use...
							BodyLoadout hands = new BodyLoadout();
							// With no weapon, the fourth '_'-separated part of the saved name
							// picks the hands variant, combined with the chest's sleeve type. A
							// name A_B_C_D with a Clothed chest loads
							// Hands_LongSleeve_Caucasian_D. The chest may be the saved one above
							// or the loader's own.
							string[] split = inventory.weapon.Split('_');
							switch( internalLoadout.chest_item.theType ){
							case StatItemSlotType.Nude:
								hands.hands_item = Resources.Load( "Inventory/StatItems/Weapon/Hands_T-ShirtTight_Caucasian_" + split[3], typeof(Item_Stats) ) as Item_Stats;
								break;
							case StatItemSlotType.Clothed:
								hands.hands_item = Resources.Load( "Inventory/StatItems/Weapon/Hands_LongSleeve_Caucasian_" + split[3], typeof(Item_Stats) ) as Item_Stats;
								break;
							case StatItemSlotType.SemiNude:
								hands.hands_item = Resources.Load( "Inventory/StatItems/Weapon/Hands_ShortSleeve_Caucasian_" + split[3], typeof(Item_Stats) ) as Item_Stats;
								break;
							default:
								break;
							}
							internalLoadout.hands_item = hands.hands_item;
						}
					}
				}
				if( !string.IsNullOrEmpty( inventory.pants ) ){
					stats = Resources.Load( "Inventory/StatItems/Pants/" + inventory.pants, typeof(Item_Stats) ) as Item_Stats;
					if( stats != null ){
						internalLoadout.legs_item = stats;
					}
				}
				if( !string.IsNullOrEmpty( inventory.leg_accessory ) ){
					stats = Resources.Load( "Inventory/StatItems/Leg_Accessory/" + inventory.leg_accessory, typeof(Item_Stats) ) as Item_Stats;
					if( stats != null ){
						internalLoadout.legs_accessory = stats;
					}
				}
				if( !string.IsNullOrEmpty( inventory.head_accessory ) ){
					stats = Resources.Load( "Inventory/StatItems/Head_Accessory/" + inventory.head_accessory, typeof(Item_Stats) ) as Item_Stats;
					if( stats != null ){
						internalLoadout.head_accessory = stats;
					}
				}
				// BodyLoadout is a struct, so the edited local copy reaches the loader only
				// through this assignment.
				modelLoader.CurrentBodyLoadout = internalLoadout;
			}
		}
	}

	void Start(){
		modelLoader.LoadAllParts();
	}

}
