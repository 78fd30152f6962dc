/*
 * Builds and animates one inventory entry: a child sprite showing the item's image, plus the
 * item's title and stat values copied from an InventoryItemInfo. Fade then moves, scales and tints
 * that sprite from a single alpha value.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour 
{
	public Prop_InterfaceSprite status;
	public Prop_InterfaceText experience;
	public Prop_InterfaceText title;
	public Prop_InterfaceSprite image;
	public Color color;
	public MeshRenderer _renderer;
	
	/// <summary>
	/// Shared by every instance and only ever incremented, so each created GameObject gets a
	/// distinct numbered name.
	/// </summary>
	public static int count = 0;
	
	public static InventoryItem Create(int layer, InventoryItemInfo info)
	{
		Material material = Prop_MaterialManager.Instance.MaterialForKey("Inventory/InventoryItems");
		GameObject go = new GameObject(count++ + " Inventory Item");
		InventoryItem item = go.AddComponent<InventoryItem>();
		Transform itemTransform = go.transform;
		
		// The go variable is reused for the child; the root is still reachable through
		// itemTransform.
		go = new GameObject("Image");
		go.transform.parent = itemTransform;
		go.layer = layer;
		go.transform.localPosition = Vector3.zero;
		item.image = go.AddComponent<Prop_InterfaceSprite>();

		item.image.SetAtlasNameAtIndex("InventoryItems/" + info.image, 0);
		item.image.AnchorPoint = AnchorPoint.BottomMiddle;
		item._renderer = item.image.GetComponent<MeshRenderer>(); 
		item._renderer.material = material;
		// The material's starting color is cached here so that Fade changes only the alpha and
		// keeps the RGB values.
		item.color = item._renderer.material.color;
		item.image.UpdateMesh();
		
		item.Title = info.description;
		item.Health = info.health;
		item.Stamina = info.stamina;
		item.Attack = info.attack;
		item.Slam = info.slam; 
		
		return item;
	}
	
	public void Fade(float alpha)
	{
		// The clamped alpha drives both position and scale. At alpha 1 the image sits at (-160, 0,
		// 78) at full scale. At alpha 0 it sits at (0, 0, 100), scaled to 0.75 because of the
		// lower clamp.
		color.a = Mathf.Clamp01(alpha);
		image.transform.localPosition = new Vector3(-160f * color.a, 0, Mathf.LerpAngle(100, 78, color.a));
		image.transform.localScale = Vector3.one * Mathf.Clamp(color.a, 0.75f, 1f);
		_renderer.material.color = color;
		// This checks the unclamped argument, so the renderer is hidden only when the alpha passed
		// in is approximately zero.
		_renderer.enabled = !Mathf.Approximately(alpha, 0);
	}
	
	public int Health;
	public int Stamina;
	public int Attack;
	public int Slam;
	
	public string Title;
}
