// The scene table: each scene the game loads, built in code with the fewest objects its jobs need
// (the engine's scene files are not part of the project).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ "Boot", Boot },
		{ "Splash", Splash },
		{ "Intro", Intro },
		{ "Blank_Loader", BlankLoader },
		{ "Level_0", Level }, { "Level_1", Level }, { "Level_2", Level }, { "Level_3", Level },
		{ "Level_4", Level }, { "Level_5", Level }, { "Tutorial", Level }, { "01_A-F_Power_Station", Level },
	};
	public static string[] Names { get { return table.Keys.ToArray(); } }

	public static bool Build(string name)
	{
		Action build;
		if (!table.TryGetValue(name, out build)) return false;
		build();
		return true;
	}

	/// What a scene wires to run once it is loaded.
	public static void AfterLoad(string name)
	{
		if (name == "Boot") GameObject.Find("OBBLoader").SendMessage("StartProcess");
	}

	public static IEnumerable<GameObject> AllObjects()
	{
		return (UnityEngine.Object.FindObjectsOfType(typeof(Transform)) as Transform[]).Select(t => t.gameObject);
	}

	#region Helpers
	/// A new object, optionally under a parent, with the given components.
	public static GameObject Make(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}
	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent, typeof(T)).GetComponent<T>();
	}
	/// Gives each unset object field of the component a new child of the field's type, named after the field.
	public static T Fill<T>(T c, params string[] skip) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (skip.Contains(f.Name) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
			object v = f.GetValue(c);
			if (v is UnityEngine.Object o && o) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(c, Make(f.Name, c.transform));
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
				f.SetValue(c, f.FieldType == typeof(Transform) ? Make(f.Name, c.transform).transform : Make(f.Name, c.transform, f.FieldType).GetComponent(f.FieldType));
		}
		return c;
	}
	#endregion

	#region Scenes
	/// The boot scene: the expansion-file loader, which its scene starts.
	static void Boot()
	{
		Make<OBBLoader>("OBBLoader");
	}

	static void Splash()
	{
		Make<Prop_ScreenFader>("Fader");
		Make<Splash>("Splash");
	}

	static void Intro()
	{
		Make<Prop_ScreenFader>("Fader");
	}

	/// Blank_Loader: loads the scene named by PlayerPrefs Next_Level.
	static void BlankLoader()
	{
		Make<LevelLoader>("Loader");
	}

	static void Level()
	{
	}
	#endregion
}
