using UnityEngine;

/// <summary>
/// One glyph of a bitmap font, from a BMFont "char" line. Sizes and offsets are in font pixels;
/// Offset.y runs down from the top of the line. The v edges are named as the font tool counts
/// rows, from the texture's top: BottomUV is the v of the glyph's top edge in the engine's
/// upward UV space, TopUV that of its bottom edge (Prop_InterfaceText gives a glyph's top
/// vertices BottomUV).
/// </summary>
public class Prop_AtlasCharacter
{
	#region Declarations
	public int id;
	public string Letter;
	public float Advance;
	public Vector2 Offset;
	public float Width;
	public float Height;
	public float LeftUV;
	public float RightUV;
	public float TopUV;
	public float BottomUV;
	#endregion
}
