/*
 * Dresses a rigged character from a BodyLoadout of Item_Stats. Each body slot owns an array of
 * renderer variants indexed by slot type (Nude 0, SemiNude 1, Clothed 2). Loading a part puts the
 * item's mesh and materials on the matching variant and hides the others. CurrentBodyLoadout
 * caches the inspector items the first time it is read, and ModelLoaderIdentifier can replace it
 * before LoadAllParts runs. After the parts, LoadAllParts places the belt, applies player knee and
 * shin pads, and spawns or removes the weapon prefab that Game picks, mirroring this in the
 * Has_Weapon animator value.
 */
using UnityEngine;

/// <summary>
/// ToString lists only the six main slots, not the four accessories.
/// </summary>
public struct BodyLoadout {
	public Item_Stats head_item;
	public Item_Stats chest_item;
	public Item_Stats hands_item;
	public Item_Stats belt_item;
	public Item_Stats legs_item;
	public Item_Stats feet_item;
	public Item_Stats head_accessory;
	public Item_Stats head_accessory2;
	public Item_Stats legs_accessory;
	public Item_Stats legs_accessory2;

	public override string ToString(){
		return string.Format("[BodyLoadout] head_item:{0}, chest_item:{1}, hands_item:{2}, belt_item:{3}, legs_item:{4}, feet_item:{5}",
		                     head_item,chest_item,hands_item,belt_item,legs_item,feet_item);
	}
}

public class ModelLoader : MonoBehaviour {

	/// <summary>
	/// When true, Start loads the parts itself; when false, CheckLegs adds knee and shin pads from
	/// the legs item.
	/// </summary>
	public bool enemy = true;

	public SkinnedMeshRenderer[] headSlots;
	public SkinnedMeshRenderer[] chestSlots;
	public SkinnedMeshRenderer[] handSlots;
	public SkinnedMeshRenderer[] legSlots;
	public SkinnedMeshRenderer[] feetSlots;
	public MeshFilter[] headAccessorySlots;
	public SkinnedMeshRenderer[] legAccessorySlots;
	public MeshFilter[] headAccessorySlots2;
	public SkinnedMeshRenderer[] legAccessorySlots2;
	public bool hasWeapon;
	public EquippedWeapon equippedWeapon;
	public Transform weaponSlot;
	public bool cinematicPlayer;

	public Item_Stats head_item;
	public Item_Stats chest_item;
	public Item_Stats hands_item;
	public Item_Stats belt_item;
	public Item_Stats legs_item;
	public Item_Stats feet_item;
	public Item_Stats head_accessory;
	public Item_Stats legs_accessory;
	public Item_Stats head_accessory2;
	public Item_Stats legs_accessory2;

	private Game game;
	private FighterState fighter;
	private GameObject currentWeapon;
	private GameObject beltObj;
	private Transform hips;
	private BodyLoadout _currentBodyLoadout;

	public BodyLoadout CurrentBodyLoadout {
		get {
			// A non-null cached head item counts as already filled; otherwise the inspector fields
			// are copied in, so while head_item stays null this recopies on every read.
			if( _currentBodyLoadout.head_item ){
				return _currentBodyLoadout;
			}
			_currentBodyLoadout.head_item = head_item;
			_currentBodyLoadout.chest_item = chest_item;
			_currentBodyLoadout.hands_item = hands_item;
			_currentBodyLoadout.belt_item = belt_item;
			_currentBodyLoadout.legs_item = legs_item;
			_currentBodyLoadout.feet_item = feet_item;
			_currentBodyLoadout.head_accessory = head_accessory;
			_currentBodyLoadout.legs_accessory = legs_accessory;
			_currentBodyLoadout.head_accessory2 = head_accessory2;
			_currentBodyLoadout.legs_accessory2 = legs_accessory2;
			return _currentBodyLoadout;
		}
		set {
			_currentBodyLoadout = value;
		}
	}

	void Awake(){
		game = FindObjectOfType( typeof(Game) ) as Game;
		fighter = GetComponent<FighterState>();
		hips = transform.Find ("Scale/Root/Hips");

		// Only with a Game present, the second accessory arrays reuse spare entries of the first.
		// With four head slots the second array holds entries 2 and 3; with three, entry 2 and a
		// null; with two or fewer, only nulls. The leg array always gets one entry, filled only
		// when there are at least three leg slots. Every head accessory is also moved to its
		// parent's origin.
		if( game != null ){
			if( headAccessorySlots.Length < 2 ){
				headAccessorySlots2 = new MeshFilter[ headAccessorySlots.Length ];
			} else {
				headAccessorySlots2 = new MeshFilter[ 2 ];
			}
			legAccessorySlots2 = new SkinnedMeshRenderer[ 1 ];
			if( headAccessorySlots.Length > 2 ){
				headAccessorySlots2[0] = headAccessorySlots[2];
			}
			if( headAccessorySlots.Length > 3 ){
				headAccessorySlots2[1] = headAccessorySlots[3];
			}
			if( legAccessorySlots.Length > 2 ){
				legAccessorySlots2[0] = legAccessorySlots[2];
			}
			foreach( MeshFilter mesh in headAccessorySlots ){
				mesh.transform.localPosition = Vector3.zero;
			}
		}
	}

	void Start(){
		InventoryExtension.Load();
		// Players are loaded by whoever calls LoadAllParts, such as ModelLoaderIdentifier in its
		// Start.
		if( enemy ){
			LoadAllParts();
		}
	}

	public void LoadAllParts (){
		LoadAllParts( CurrentBodyLoadout );
	}

	/// <summary>
	/// Null entries leave their slots as they were, so a partial loadout only changes the slots it
	/// names. CheckLegs runs after the leg accessories, so for players any non-null pads replace
	/// the loadout's own leg accessories.
	/// </summary>
	public void LoadAllParts( BodyLoadout loadout ){
		UpdateElement( headSlots, loadout.head_item ); // final selection based on the type...
		UpdateElement( chestSlots, loadout.chest_item );
		UpdateElement( handSlots, loadout.hands_item );
		UpdateElement( legSlots, loadout.legs_item );
		UpdateElement( feetSlots, loadout.feet_item );
		UpdateAccessory( headAccessorySlots, loadout.head_accessory );
		UpdateElement( legAccessorySlots, loadout.legs_accessory );
		UpdateAccessory( headAccessorySlots2, loadout.head_accessory2 );
		UpdateElement( legAccessorySlots2, loadout.legs_accessory2 );
		DoBelt( loadout.belt_item );
		CheckLegs( loadout.legs_item );

		// With no Game or in the tutorial the weapon step is skipped, leaving any current weapon
		// in place.
		if( game != null && !game.isTutorial ){
			if( hasWeapon ){
				// The earlier weapon is destroyed first so repeated loads do not stack copies; the
				// new one is parented to weaponSlot so it follows that bone.
				if( currentWeapon ){
					Destroy( currentWeapon );
				}
				currentWeapon = Instantiate( game.DetermineWeapon(equippedWeapon), weaponSlot.position, weaponSlot.rotation ) as GameObject;
				currentWeapon.transform.parent = weaponSlot;
				if( !cinematicPlayer ){
					fighter.SetAnimInt( "Has_Weapon", 1 );
				}
			} else if( !hasWeapon ){
				if( currentWeapon != null ){
					Destroy( currentWeapon );
				}
				currentWeapon = null;
				if( fighter != null && !cinematicPlayer ){
					fighter.SetAnimInt( "Has_Weapon", 0 );
				}
			}
		}
	}

	/// <summary>
	/// Returns the spawned weapon's name, which Unity gives a "(Clone)" suffix on Instantiate, or a
	/// fixed bare-hands asset name when none is spawned.
	/// </summary>
	public string GetCurrentWeapon(){
		if( currentWeapon != null ){
			return currentWeapon.name;
		}
		return "Hands_ShortSleeve_Caucasian_Bare";
	}

	/// <summary>
	/// None gives 3, the no-variant marker checked by both update methods; a value outside the four
	/// cases falls through to 0, the Nude variant.
	/// </summary>
	private int CheckType( StatItemSlotType item ){
		int type = 0;
		switch( item ){
		case StatItemSlotType.Nude:
			type = 0;
			break;
		case StatItemSlotType.SemiNude:
			type = 1;
			break;
		case StatItemSlotType.Clothed:
			type = 2;
			break;
		case StatItemSlotType.None:
			type = 3;
			break;
		}
		return type;
	}

	/// <summary>
	/// A null item leaves the slot as it was. Otherwise the mesh and materials go onto the variant
	/// matching the item's type, and only that variant stays visible.
	/// </summary>
	private void UpdateElement( SkinnedMeshRenderer[] renderers, Item_Stats item ){
		if( item == null ){ return; }
		int type = CheckType( item.theType );
		// A Clothed item gives type 2, so the array needs at least three variants; type 3 skips
		// the assignment, and the loop below then hides every variant.
		if( type != 3 ){
			if( InventoryExtension.inventoryPrefabReference.ContainsKey( item.name ) ){
			}
			renderers[type].sharedMesh = item.theMesh;
			renderers[type].materials = item.Materials;
		}

		// Hiding all variants first means switching from Clothed to Nude leaves no stale variant
		// showing.
		for( int i = 0; i < renderers.Length; ++i ){
			renderers[i].gameObject.SetActive(false);
		}
		if( type != 3 ){
			renderers[type].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same variant selection as UpdateElement, but for unskinned meshes, with materials set
	/// through each filter's renderer; a None item hides every variant.
	/// </summary>
	private void UpdateAccessory( MeshFilter[] renderers, Item_Stats item ){
		if( item == null ){ return; }
		int type = CheckType( item.theType );
		if( type != 3 ){
			if( InventoryExtension.inventoryPrefabReference.ContainsKey( item.name ) ){
			}
			renderers[type].sharedMesh = item.theMesh;
			renderers[type].renderer.materials = item.Materials;
		}

		for( int i = 0; i < renderers.Length; ++i ){
			renderers[i].gameObject.SetActive(false);
		}
		if( type != 3 ){
			renderers[type].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Needs a direct child named "Belt1" and a non-null belt item. The belt is moved under the
	/// hips so it follows the skeleton, so a later load reuses the belt found first. Its scale and
	/// offset are in the hips' local space.
	/// </summary>
	private void DoBelt( Item_Stats beltItem ){
		if( game != null ){
			if( beltObj == null ){
				beltObj = transform.FindChild("Belt1").gameObject;
			}
			beltObj.GetComponent<MeshFilter>().sharedMesh = beltItem.theMesh;
				
			beltObj.renderer.sharedMaterials = beltItem.Materials;

			beltObj.transform.parent = hips;
			beltObj.transform.localScale = Vector3.one * 101.0f;
			beltObj.transform.localPosition = new Vector3( -0.1259807f, 8.148573f, 1.614606f );
		}
	}

	/// <summary>
	/// Only for players, the legs item's knee and shin flags pick pad assets from Resources for the
	/// first and second leg accessory slots. A None flag yields null, which UpdateElement treats as
	/// leave-as-is, so pads shown earlier stay visible. Needs a non-null legs item.
	/// </summary>
	private void CheckLegs( Item_Stats item ){
		if( !enemy ){
			BodyLoadout loadout = new BodyLoadout();
			switch( item.KneesOn ){
			case IncludesKnees.None:
				loadout.legs_accessory = null;
				break;
			case IncludesKnees.Knees_Brown:
				loadout.legs_accessory = Resources.Load ("Inventory/StatItems/Leg_Accessory/Legs_Accessory_Kneepads_Brown", typeof(Item_Stats)) as Item_Stats;
				break;
			case IncludesKnees.Knees_Green:
				loadout.legs_accessory = Resources.Load ("Inventory/StatItems/Leg_Accessory/Legs_Accessory_Kneepads_Green", typeof(Item_Stats)) as Item_Stats;
				break;
			case IncludesKnees.Knees_Security:
				  loadout.legs_accessory = Resources.Load ("Inventory/StatItems/Leg_Accessory/Legs_Accessory_Kneepads_Security", typeof(Item_Stats)) as Item_Stats;
				break;
			default:
				break;
			}

			switch( item.ShinsOn ){
			case IncludesShins.None:
				loadout.legs_accessory2 = null;
				break;
			case IncludesShins.Shins_Brown:
				loadout.legs_accessory2 = Resources.Load ("Inventory/StatItems/Leg_Accessory/Legs_Accessory_Shingaurds_Brown", typeof(Item_Stats)) as Item_Stats;
				break;
			case IncludesShins.Shins_Green:
				loadout.legs_accessory2 = Resources.Load ("Inventory/StatItems/Leg_Accessory/Legs_Accessory_Shingaurds_Green", typeof(Item_Stats)) as Item_Stats;
				break;
			case IncludesShins.Shins_Security:
				 loadout.legs_accessory2 = Resources.Load ("Inventory/StatItems/Leg_Accessory/Legs_Accessory_Shingaurds_Security", typeof(Item_Stats)) as Item_Stats;
				break;
			default:
				break;
			}
			UpdateElement( legAccessorySlots, loadout.legs_accessory );
			UpdateElement( legAccessorySlots2, loadout.legs_accessory2 );
		}
	}

}
