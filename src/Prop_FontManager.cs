using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Font manager. Parses BMFont text files (TextAssets) into Prop_FontData and keeps each font's
/// data by asset name, so every text using a font shares one parse.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Font Manager")]
public class Prop_FontManager : MonoBehaviour
{
	#region Declarations
	protected static Prop_FontManager _instance = null;

	protected Dictionary<string, Prop_FontData> _fonts = new Dictionary<string, Prop_FontData>();

	/// <summary>
	/// Awake sets the instance; before that it falls back to a scene search, null with no manager.
	/// </summary>
	public static Prop_FontManager Instance {
		get {
			if (_instance == null) {
				_instance = (Prop_FontManager) FindObjectOfType(typeof(Prop_FontManager));
			}
			return _instance;
		}
	}
	#endregion

	#region Awake(); DataForFont(); Parse(); Value();
	protected virtual void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// The metrics of a BMFont text file, or null for no font.
	/// </summary>
	public Prop_FontData DataForFont(TextAsset font)
	{
		if (font == null) {
			return null;
		}
		Prop_FontData data;
		if (!_fonts.TryGetValue(font.name, out data)) {
			data = Parse(font.text);
			_fonts[font.name] = data;
		}
		return data;
	}

	/// <summary>
	/// Reads the "common" line (lineHeight, scaleW, scaleH), every "char" line and every
	/// "kerning" line; other lines are skipped.
	/// </summary>
	protected Prop_FontData Parse(string text)
	{
		Prop_FontData data = new Prop_FontData();
		float scaleW = 1, scaleH = 1;

		foreach (string raw in text.Split('\n')) {
			string line = raw.Trim();
			if (line.StartsWith("common ")) {
				data.LineHeight = Value(line, "lineHeight");
				scaleW = Value(line, "scaleW");
				scaleH = Value(line, "scaleH");
			} else if (line.StartsWith("char ")) {
				Prop_AtlasCharacter c = new Prop_AtlasCharacter();
				c.id = (int)Value(line, "id");
				c.Letter = ((char)c.id).ToString();
				c.Advance = Value(line, "xadvance");
				c.Offset = new Vector2(Value(line, "xoffset"), Value(line, "yoffset"));
				c.Width = Value(line, "width");
				c.Height = Value(line, "height");
				float x = Value(line, "x"), y = Value(line, "y");
				c.LeftUV = x / scaleW;
				c.RightUV = (x + c.Width) / scaleW;
				c.BottomUV = 1f - y / scaleH;
				c.TopUV = 1f - (y + c.Height) / scaleH;
				data.Characters.Add(c);
				if (c.id == 32) {
					data.Spacer = c;
				}
			} else if (line.StartsWith("kerning ")) {
				data.Kernings.Add(new Prop_Kerning(line));
			}
		}
		return data;
	}

	/// <summary>
	/// The number after "key=" on a line of space-separated pairs; 0 when the key is missing.
	/// </summary>
	static float Value(string line, string key)
	{
		foreach (string pair in line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
			if (pair.StartsWith(key + "=")) {
				return float.Parse(pair.Substring(key.Length + 1), CultureInfo.InvariantCulture);
			}
		}
		return 0f;
	}
	#endregion
}
