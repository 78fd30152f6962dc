/*
 * Builds a flat text mesh for a GUI item from a bitmap font. Glyph, kerning and spacer data come
 * from Prop_FontManager. The text is split on spaces into words, each word is mapped to atlas
 * characters, and words are packed into lines no wider than Size.x, with as many lines stacked as
 * fit in Size.y. UpdateMesh then places one quad per glyph with justification and kerning and
 * writes the result into the MeshFilter's shared mesh. Each setter writes both the public field
 * and its serialized underscore copy, and only the Text setter rebuilds the mesh by itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof (MeshFilter))]
[AddComponentMenu("Propulsion/GUI/Text")]
public class Prop_InterfaceText : Prop_InterfaceItem
{

		[SerializeField]
		protected TextAsset _fontAsset;
		
		[SerializeField]
		protected string _text;
		
		/// <summary>
		/// FontData reads this field through FontAsset, so assigning it directly keeps the
		/// previously cached font data.
		/// </summary>
		public TextAsset font;
		public string text = string.Empty;
		public Prop_HorizontalJustification horizontalJustification;
	
		[SerializeField]
		protected Prop_HorizontalJustification _horizontalJustification;
		[SerializeField]
		protected Prop_FontData _fontData;

		
		public Prop_VerticalJustification verticalJustification = Prop_VerticalJustification.Center;
		[SerializeField]
		protected Prop_VerticalJustification _verticalJustification = Prop_VerticalJustification.Center;

		public bool multiline = true;
		[SerializeField]
		protected bool _multiline = true;
		
		public float characterSize = 1f;
		[SerializeField]
		protected float _characterSize = 1f;
		
		public float characterSpacing = 1f;
		[SerializeField]
		protected float _characterSpacing = 1f;
		
		public float lineSpacing = 1f;
		[SerializeField]
		protected float _lineSpacing = 1f;

		/// <summary>
		/// UpdateMesh sets this to the width of the widest line it laid out.
		/// </summary>
		public float maxLineWidth;
		
		/////#####=================================================================================
		/////#####                            Properties
		/////#####=================================================================================
		
		public TextAsset FontAsset {
				get { return font; }
				set {
						_fontAsset = value;
						font = value;
						// The next read of FontData looks up the new font's data.
						_fontData = null;
				}
		}

		public string Text {
				get {
						return text;
				}
				set {
						_text = value;
						text = value;
						UpdateMesh();
				}
		}

		public Prop_HorizontalJustification HorizontalJustification {
				get {
						return horizontalJustification;
				}
				set {
						_horizontalJustification = value;
						horizontalJustification = value;
				}
		}

		public Prop_VerticalJustification VerticalJustification {
				get {
						return verticalJustification;
				}
				set {
						_verticalJustification = value;
						verticalJustification = value;
				}
		}		

		public bool Multiline {
				get {
						return multiline;
				}
				set {
						_multiline = value;
						multiline = value;
				}
		}
		
		public float CharacterSize {
				get {
						return characterSize;
				}
				set {
						_characterSize = value;
						characterSize = value;
				}
		}

		public float CharacterSpacing {
				get {
						return characterSpacing;
				}
				set {
						_characterSpacing = value;
						characterSpacing = value;
				}
		}

		public float LineSpacing {
				get {
						return lineSpacing;
				}
				set {
						// Clamped to at least 0.1 so the line-height product that MapData divides
						// by and UpdateMesh steps down by stays above zero.
						_lineSpacing = Mathf.Max(value, 0.1f);
						lineSpacing = Mathf.Max(value, 0.1f);
				}
		}
		
		/// <summary>
		/// The font data is looked up once, then kept and returned on every later read until the
		/// FontAsset setter assigns a font.
		/// </summary>
		protected Prop_FontData FontData {
				get {
						if (_fontData != null)
								return _fontData;
						_fontData = Prop_FontManager.Instance.DataForFont(FontAsset);
						return _fontData;
				}
		}

		/////#####=================================================================================
		/////#####                        Methods / Everything else
		/////#####=================================================================================
		

		protected override void Start ()
		{		
				base.Start ();
				UpdateMesh ();
		} 

		string GetPropertyValue (string pair)
		{
				string[] values = pair.Split (new char[] { '=' });
				return values [1];
		}

		/// <summary>
		/// Places the block so the anchor point lands on the local origin, with y running downward
		/// from the returned point. Example: Size (200, 50) with MiddleMiddle gives (-100, 25), so
		/// the text spans x -100..100 and y 25..-25.
		/// </summary>
		Vector2 MeshOrigin ()
		{
				Vector2 origin = Vector2.zero;
		
				// Set vertical origin
				if (this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.TopRight) {
						origin.y = 0f;
				} else if (this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.MiddleRight) {
						origin.y = this.Size.y / 2f;
				} else {
						origin.y = this.Size.y;
				}
		
				// Set horizontal origin
				if (this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.BottomLeft) {
						origin.x = 0f;
				} else if (this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.BottomMiddle) {
						origin.x = -Size.x / 2f;
				} else {
						origin.x = -Size.x;
				}
		
				return origin;
		}

		/// <summary>
		/// Each glyph contributes its Advance plus kerning with the next glyph, none after the
		/// last, all scaled by spacing and size. Example: advances 10 and 12, kerning -2, spacing 1
		/// and size 0.5 give (10 - 2 + 12) × 0.5 = 10.
		/// </summary>
		float WordWidth (List<Prop_AtlasCharacter> word)
		{
				float width = 0f;
				for (int i = 0; i < word.Count; i++) {
						Prop_AtlasCharacter letter = word [i];
						Prop_AtlasCharacter nextLetter = i + 1 < word.Count ? word [i + 1] : null;
						width += letter.Advance * CharacterSpacing * CharacterSize;
						if (nextLetter != null) {
								width += Kerning (letter.id, nextLetter.id) * CharacterSpacing * CharacterSize;
						}
				}
				return width;
		}

		/// <summary>
		/// Adds one spacer advance per gap, so three words add two; the Max with zero keeps an
		/// empty line from subtracting one.
		/// </summary>
		float LineWidth (List<List<Prop_AtlasCharacter>> line)
		{
				float width = 0f;
				for (int i = 0; i < line.Count; i++) {
						width += WordWidth (line [i]);
				}
				if (FontData.Spacer != null) {
						width += FontData.Spacer.Advance * Mathf.Max ((line.Count - 1), 0) * CharacterSpacing * CharacterSize;
				}
				return width;
		}

		/// <summary>
		/// Linear search where the first pair matching the ordered ids wins; an unmatched pair
		/// gives 0.
		/// </summary>
		float Kerning (int firstID, int secondID)
		{
				float kern = 0f;
				for (int i = 0; i < FontData.Kernings.Count; i++) {
						Prop_Kerning k = FontData.Kernings [i];
						if (k.First == firstID && k.Second == secondID) {
								kern = (float)k.Amount;
								break;
						}
				}
				return kern;
		}

		/// <summary>
		/// Characters with no matching Letter in the font are dropped, so the result can be shorter
		/// than the word.
		/// </summary>
		List<Prop_AtlasCharacter> MapWord (string word)
		{
				List<Prop_AtlasCharacter> charList = new List<Prop_AtlasCharacter> ();
				for (int i = 0; i < word.Length; i++) {
						string letter = word.Substring (i, 1);

						for (int j = 0; j < FontData.Characters.Count; j++) {
								Prop_AtlasCharacter c = FontData.Characters [j];

								if (String.Compare (c.Letter, letter) == 0) {
										charList.Add (c);
										break;
								}
						}
				}
				return charList;
		}

		/// <summary>
		/// Consumes words from the front of the shared list to fill one line and leaves the rest
		/// for the next call; a Size.x of about zero removes the width limit.
		/// </summary>
		List<List<Prop_AtlasCharacter>> MapLine (List<string> words)
		{
				float containerWidth = Mathf.Approximately (Size.x, 0f) ? float.MaxValue : Size.x;
				float lineWidth = 0f;
				List<List<Prop_AtlasCharacter>> line = new List<List<Prop_AtlasCharacter>> ();

				while (words.Count > 0) {
						bool isLineBreak = false;

						// The part before the newline stays on this line and the part after goes
						// back to the list to start the next one; a word starting with a newline
						// ends the line at once.
						if (words [0].IndexOf ('\n') != -1) {
								isLineBreak = true;
								string fullWord = words [0];
								words.RemoveAt (0);
								string first = fullWord.Substring (fullWord.IndexOf ('\n') + 1);
								string second = fullWord.Substring (0, fullWord.IndexOf ('\n'));
								if (first.Length > 0) {
										words.Insert (0, first);
								}
								if (second.Length > 0) {
										words.Insert (0, second);
								} else {
										break;
								}
						}

						List<Prop_AtlasCharacter> word = MapWord (words [0]);

						float widthOfWord = WordWidth (word);

						lineWidth += widthOfWord;
		
						//if we go to far, we should return normally
						//if a single word is longer then the container, we're safe
						if (lineWidth <= containerWidth || widthOfWord >= containerWidth) {
								if (word.Count > 0) {
										line.Add (word);
										
								}
								words.RemoveAt (0);
						}

						if (FontData.Spacer != null) {
								lineWidth += FontData.Spacer.Advance * CharacterSpacing * CharacterSize;
						}
				
						if (isLineBreak || lineWidth >= containerWidth) {
								break;
						}
				
				}				
				return line;
		}

		/// <summary>
		/// Stops at the line limit and drops leftover words. The limit truncates Size.y over
		/// LineHeight × LineSpacing: 50 over 12 gives 4 lines, a Size.y of about zero gives
		/// effectively no limit, and Multiline off gives 1.
		/// </summary>
		List<List<List<Prop_AtlasCharacter>>> MapData (List<string> words)
		{

				List<List<List<Prop_AtlasCharacter>>> data = new List<List<List<Prop_AtlasCharacter>>> ();

				int currentLine = 0;
				float containerHeight = Mathf.Approximately (Size.y, 0f) ? int.MaxValue : Size.y;
				int maxLines = Multiline ? (int)(containerHeight / (FontData.LineHeight * LineSpacing)) : 1;


				while (words.Count > 0 && currentLine < maxLines) {
						List<List<Prop_AtlasCharacter>> line = MapLine (words);
						data.Add (line);
						currentLine++;
				}

				return data;
		}
		
		public virtual void UpdateMesh ()
		{
				if (FontData == null) {
						return;
				}

				if (Text == null) {
						return;
				}

				maxLineWidth = 0f;

				Vector2 origin = MeshOrigin ();
				Vector2 position = origin;

				int currentCharacterIndex = 0;
		
				int length = Text.Replace (" ", String.Empty).Replace ("\n", String.Empty).Length;
		
				Vector3[] vertices = new Vector3[4 * length];
				Vector3[] normals = new Vector3[4 * length];
				Vector2[] uvs = new Vector2[4 * length];
				int[] triangles = new int[6 * length];
		
				// MapData consumes this list and the glyph loop below empties each word list, so
				// data is laid out only once.
				List<string> wordList = new List<string> (Text.Split (new char[]{ ' ' }));


				List<List<List<Prop_AtlasCharacter>>> data = MapData (wordList);
				
				// Shifts the block down by half or all of the unused height. Example: Size.y 50
				// and two lines of 10 leave 30, so Center shifts 15 and Bottom 30.
				if (VerticalJustification == Prop_VerticalJustification.Center) {
						position.y -= (Size.y - data.Count * FontData.LineHeight * LineSpacing) / 2f;
				} else if (VerticalJustification == Prop_VerticalJustification.Bottom) {
						position.y -= Size.y - data.Count * FontData.LineHeight * LineSpacing;
				}
	
				for (int i = 0; i < data.Count; i++) {
						List<List<Prop_AtlasCharacter>> line = data [i];
						// Must be measured before the glyph loop removes the characters from each
						// word.
						float lineWidth = LineWidth (line);
						if (lineWidth > maxLineWidth) {
								maxLineWidth = lineWidth;
						}
			
						//check if the line starts with an offset and adjust accordingly
						if (HorizontalJustification == Prop_HorizontalJustification.Center) {
								position.x += (Size.x - lineWidth) / 2f;
						} else if (HorizontalJustification == Prop_HorizontalJustification.Right) {
								position.x += Size.x - lineWidth;
						} else {
								// The first glyph's offset is subtracted so its left edge starts
								// on the origin.
								if (line.Count > 0 && line [0].Count > 0) {
										position.x -= line [0] [0].Offset.x * CharacterSpacing * CharacterSize;						
								}
						}
		
						for (int j = 0; j < line.Count; j++) { 
								List<Prop_AtlasCharacter> word = line [j];
								while (word.Count > 0) {
										Prop_AtlasCharacter c = word [0];
										word.RemoveAt (0);
										// The offset x is scaled by spacing and size, but the
										// glyph's width and height only by CharacterSize.
										float left = position.x + c.Offset.x * CharacterSpacing * CharacterSize;
										float right = left + (c.Width * CharacterSize);
						
										float top = position.y - c.Offset.y * CharacterSize;
										float bottom = top - (c.Height * CharacterSize);
						
										// Corners go top-left, top-right, bottom-left,
										// bottom-right; the triangles use (0,1,2) and (2,1,3).
										vertices [currentCharacterIndex * 4] = new Vector3 (left, top, 0);
										vertices [currentCharacterIndex * 4 + 1] = new Vector3 (right, top, 0);
										vertices [currentCharacterIndex * 4 + 2] = new Vector3 (left, bottom, 0);
										vertices [currentCharacterIndex * 4 + 3] = new Vector3 (right, bottom, 0);
						
										uvs [currentCharacterIndex * 4] = new Vector2 (c.LeftUV, c.BottomUV);
										uvs [currentCharacterIndex * 4 + 1] = new Vector2 (c.RightUV, c.BottomUV);
										uvs [currentCharacterIndex * 4 + 2] = new Vector2 (c.LeftUV, c.TopUV);
										uvs [currentCharacterIndex * 4 + 3] = new Vector2 (c.RightUV, c.TopUV);
						
										triangles [currentCharacterIndex * 6] = currentCharacterIndex * 4;
										triangles [currentCharacterIndex * 6 + 1] = currentCharacterIndex * 4 + 1;
										triangles [currentCharacterIndex * 6 + 2] = currentCharacterIndex * 4 + 2;
										triangles [currentCharacterIndex * 6 + 3] = currentCharacterIndex * 4 + 2;
										triangles [currentCharacterIndex * 6 + 4] = currentCharacterIndex * 4 + 1;
										triangles [currentCharacterIndex * 6 + 5] = currentCharacterIndex * 4 + 3;
						
										currentCharacterIndex++;
						
										position.x += c.Advance * CharacterSpacing * CharacterSize;
										if (word.Count > 0) {
												position.x += Kerning (c.id, word [0].id) * CharacterSpacing * CharacterSize;
										}
								}
								if (FontData.Spacer != null) {
										position.x += FontData.Spacer.Advance * CharacterSpacing * CharacterSize;
								}
						}
						position.x = origin.x;
						position.y -= FontData.LineHeight * LineSpacing;
				}
		
				for (int i = 0; i < normals.Length; ++i) {
						normals [i] = Vector3.forward;
				}
		
				// Clearing before assignment lets arrays of a new length replace the old ones
				// without clashing with the old triangles; a mesh is created only when none is
				// attached.
				Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
				if (mesh == null) {
						mesh = new Mesh ();
						GetComponent<MeshFilter>().sharedMesh = mesh;
				} else {
						mesh.Clear ();
				}
		
				mesh.vertices = vertices;
				mesh.triangles = triangles;
				mesh.uv = uvs;
				mesh.normals = normals;
				mesh.colors = null;
		
				mesh.RecalculateBounds ();
		}		
} 
