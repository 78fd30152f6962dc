using System.Collections.Generic;

/// <summary>
/// The metrics of one bitmap font: its glyphs, kerning pairs, line height and the space glyph.
/// A plain class (not serialized), so a text item that has not looked its font up holds null.
/// </summary>
public class Prop_FontData
{
	#region Declarations
	public List<Prop_AtlasCharacter> Characters = new List<Prop_AtlasCharacter>();
	public List<Prop_Kerning> Kernings = new List<Prop_Kerning>();
	public float LineHeight;

	/// <summary>
	/// The glyph for ' ' (char 32); null when the font has none.
	/// </summary>
	public Prop_AtlasCharacter Spacer;
	#endregion
}
