/*
 * Holds one equippable item's mesh, material names, slot type, knee and shin flags, stats and
 * weapon kind, used to dress a character.
 */
using UnityEngine;

public class Item_Stats : MonoBehaviour {

	public Mesh theMesh;
	public Material[] theMaterials;
	public Material[] Materials {
		get {
			// Builds a new array on each read, resolving every name in _materials, in order,
			// through the material manager.
			Material[] m = new Material[_materials.Length];
			for( int i = 0; i < _materials.Length; ++i ){
				m[i] = Prop_MaterialManager.Instance.MaterialForKey("Materials/{0}/" + _materials[i]);
			}
			return m;
		}
	}

	[SerializeField] public string[] _materials;

	public StatItemSlotType theType;
	public IncludesKnees KneesOn;
	public IncludesShins ShinsOn;
	public float health;
	public float stamina;
	public float attack;
	public float slams;
	public EquippedWeapon Weapon = EquippedWeapon.None;

	public override string ToString(){
		return string.Format("[Item_Stats["+name+"]]");
	}
}
