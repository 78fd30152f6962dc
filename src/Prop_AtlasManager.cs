using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Atlas manager. Finds atlas frames by "Atlas/Frame" name. Each atlas's frame table is the text
/// asset Resources/Atlases/&lt;Atlas&gt;, read the first time one of its frames is asked for:
/// a line "size W H" (texture pixels), then one line a frame, "name x y width height", in pixels
/// from the texture's top left. Lines starting with # are comments.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Atlas Manager")]
public class Prop_AtlasManager : MonoBehaviour
{
	#region Declarations
	protected static Prop_AtlasManager _instance = null;

	/// <summary>
	/// Frames of every atlas read so far, by "Atlas/Frame".
	/// </summary>
	protected Dictionary<string, Prop_AtlasItem> _items = new Dictionary<string, Prop_AtlasItem>();

	/// <summary>
	/// Atlases already read (or found missing).
	/// </summary>
	protected List<string> _atlases = new List<string>();

	/// <summary>
	/// Awake sets the instance; before that it falls back to a scene search, null with no manager.
	/// </summary>
	public static Prop_AtlasManager Instance {
		get {
			if (_instance == null) {
				_instance = (Prop_AtlasManager) FindObjectOfType(typeof(Prop_AtlasManager));
			}
			return _instance;
		}
	}
	#endregion

	#region Awake(); GetAtlasItem(); LoadAtlas();
	protected virtual void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// The frame named "Atlas/Frame", or null when the atlas or the frame is unknown.
	/// </summary>
	public Prop_AtlasItem GetAtlasItem(string name)
	{
		if (string.IsNullOrEmpty(name)) {
			return null;
		}
		int slash = name.IndexOf('/');
		if (slash > 0) {
			LoadAtlas(name.Substring(0, slash));
		}
		Prop_AtlasItem item;
		return _items.TryGetValue(name, out item) ? item : null;
	}

	protected void LoadAtlas(string atlas)
	{
		if (_atlases.Contains(atlas)) {
			return;
		}
		_atlases.Add(atlas);

		TextAsset table = Resources.Load("Atlases/" + atlas, typeof(TextAsset)) as TextAsset;
		if (table == null) {
			Debug.LogWarning("Prop_AtlasManager: no atlas " + atlas);
			return;
		}

		float textureWidth = 1, textureHeight = 1;
		foreach (string raw in table.text.Split('\n')) {
			string[] parts = raw.Trim().Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || parts[0].StartsWith("#")) {
				continue;
			}
			if (parts[0] == "size") {
				textureWidth = float.Parse(parts[1]);
				textureHeight = float.Parse(parts[2]);
				continue;
			}
			float x = float.Parse(parts[1]), y = float.Parse(parts[2]);
			Prop_AtlasItem item = new Prop_AtlasItem();
			item.Name = parts[0];
			item.Width = float.Parse(parts[3]);
			item.Height = float.Parse(parts[4]);
			item.LeftUV = x / textureWidth;
			item.RightUV = (x + item.Width) / textureWidth;
			item.TopUV = 1f - y / textureHeight;
			item.BottomUV = 1f - (y + item.Height) / textureHeight;
			_items[atlas + "/" + item.Name] = item;
		}
	}
	#endregion
}
