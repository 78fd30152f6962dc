/*
 * Builds a tappable text button from a rotated nine-slice background and rotated text on one
 * GameObject, with a BoxCollider for hits. Create makes the GameObject and stores it, then sets
 * Text, and the getters create the background, collider and text label on first access. The Text
 * setter then resizes the background and collider to fit the text. Materials and font load once
 * into static fields shared by every button. Create must assign _gameObject before anything reads
 * InterfaceBackground.
 */
using System;
using UnityEngine;

public class GUIButton : MonoBehaviour
{
	/// <summary>
	/// Static cache shared by all buttons, so only the first access loads it. Unity's bool test is
	/// false for null or destroyed objects, so a destroyed material is loaded again.
	/// </summary>
	public static Material _backgroundMaterial;
	private Material backgroundMaterial 
	{
		get
		{
			if (_backgroundMaterial)
				return _backgroundMaterial;
			
			_backgroundMaterial = Prop_MaterialManager.Instance.MaterialForKey("Inventory/InventoryMenu");
			return _backgroundMaterial;
		}
	}
	
	public static Material _fontMaterial;
	private Material fontMaterial 
	{
		get
		{
			if (_fontMaterial)
				return _fontMaterial;
			
			_fontMaterial = Prop_MaterialManager.Instance.MaterialForKey("Inventory/Futura_Condensed_ExtraBold_30_White2");
			return _fontMaterial;
		}
	}
	
	public static TextAsset _font;
	private TextAsset font
	{
		get
		{
			if (_font)
				return _font;
			
			_font = (TextAsset)Resources.Load("Inventory/Futura_Condensed_ExtraBold_30_White2", typeof(TextAsset));
			return _font;
		}
	}
			
	/// <summary>
	/// Assigned to GameObject.layer, so it holds a layer index rather than a bit mask; the default
	/// is 9.
	/// </summary>
	public int layerMask = 9;
	
	private GameObject _gameObject;
	private BoxCollider _boxCollider;
	
	private Prop_InterfaceNineSliceRotationButton _interfaceBackground;
	private Prop_InterfaceTextRotation _interfaceText;
	
	/// <summary>
	/// Built on first access. It needs _gameObject, which Create sets, and it also adds the
	/// collider, so _boxCollider stays null until this getter has run once.
	/// </summary>
	public Prop_InterfaceNineSliceRotationButton InterfaceBackground
	{
		get
		{
			if (_interfaceBackground)
				return _interfaceBackground;
			
			_gameObject.layer = layerMask;
			
			_gameObject.transform.localPosition = Vector3.zero;
			
			_interfaceBackground = _gameObject.AddComponent<Prop_InterfaceNineSliceRotationButton>();
			_interfaceBackground.AnchorPoint = AnchorPoint.MiddleMiddle;
			_interfaceBackground.VerAlignment = VerAlignment.Middle;
			_interfaceBackground.HorAlignment = HorAlignment.Middle;
			
			_interfaceBackground.IsStatic = true;
			_interfaceBackground.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
			_interfaceBackground.Type = RotationType.HorizontalRombus;
			// Matches the text's -15 rotation and rhombus type, so the label slants with its
			// background.
			_interfaceBackground.Rotation = -15f;
			_interfaceBackground.GetComponent<MeshRenderer>().material = backgroundMaterial;
											
			_interfaceBackground.TopLeftCap = new Vector2(10, 10);
			_interfaceBackground.BottomRightCap = new Vector2(10, 10);
			
			_interfaceBackground.UpdateMesh();
			
			_boxCollider = _gameObject.AddComponent<BoxCollider>();
			
			// The Text setter sizes this collider with the background mesh.
			_boxCollider.size = new Vector3(185f, 68f, 1f);
			
			return _interfaceBackground;
		}
	}
	
	public Prop_InterfaceTextRotation InterfaceText
	{
		get
		{
			if (_interfaceText)
				return _interfaceText;
			
			GameObject go = new GameObject("Button Text");
			go.layer = layerMask;
			// Parenting to InterfaceBackground builds the background first if it does not exist
			// yet.
			go.transform.parent = InterfaceBackground.transform;
						
			// Offset from the background's centre, with z -1 so the text sits off the background's
			// plane.
			go.transform.localPosition = new Vector3(-7.31f, -2.28f, -1f);
			
			_interfaceText = go.AddComponent<Prop_InterfaceTextRotation>();
			_interfaceText.FontAsset = font;
			_interfaceText.Rotation = -15f;
			_interfaceText.Type = RotationType.HorizontalRombus;
			_interfaceText.AnchorPoint = AnchorPoint.MiddleMiddle;
						
			_interfaceText.HorizontalJustification = Prop_HorizontalJustification.Center;
			_interfaceText.VerticalJustification = Prop_VerticalJustification.Center;
			
			_interfaceText.GetComponent<MeshRenderer>().material = fontMaterial;
			
			return _interfaceText;
		}
	}
	
	public string Text
	{
		get { return InterfaceText.Text; }
		set
		{
			// Stored upper-cased. A null value throws in ToUpper before any resizing happens.
			InterfaceText.Text = value.ToUpper();
			// Width is the rendered text width plus 75 of padding, and the height stays at 68. For
			// example, text 110 wide gives 185. The collider takes the same size.
			InterfaceBackground.Size = new Vector2(this.InterfaceText.renderer.bounds.size.x + 75f, 68f);
			_boxCollider.size = new Vector3(InterfaceBackground.Size.x, 68f, 1f);
		}
	}
	
	/// <summary>
	/// Text is set only after _gameObject is assigned, because setting it triggers the lazy getters
	/// that use _gameObject.
	/// </summary>
	public static GUIButton Create(string text, int layer = 9)
	{
		GameObject GO = new GameObject("Button");
		GUIButton instance = GO.AddComponent<GUIButton>();
		instance.layerMask = layer;
		instance._gameObject = GO;
		
		instance.Text = text;
		
		return instance;
	}
}
