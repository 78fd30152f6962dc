// The start: does the engine player's part. Builds scenes from the scene table, steps frames of 1/40 s,
// turns commands into input and prints what the game logs.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GameHost
{
	public const string FirstScene = "Boot";
	readonly TextWriter output;
	bool quit;

	public GameHost(TextWriter output = null, string prefsFile = null)
	{
		this.output = output ?? Console.Out;
		Engine.Out = this.output;
		Engine.Reset(prefsFile);
		Scenes.ClearGearCatalogues();
		Engine.SceneBuilder = Scenes.Build;
		Engine.SceneNames = Scenes.Names;
		// As a new process: no menu screen swap under way (buttons ignore taps while IntroMenu.Loading).
		IntroMenu.Loading = false;
	}

	/// Builds the first scene, as the player does at launch.
	public void Start() { Load(FirstScene); }

	/// Loads a scene at once and runs what its loading wires (the boot scene starts its loader).
	public void Load(string scene)
	{
		Engine.LoadScene(scene);
		Scenes.AfterLoad(scene);
	}

	public void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Step();
	}
	public void Wait(float seconds) { Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime))); }

	#region Input
	/// Presses the mouse at a point for one frame and releases it the next.
	public void Tap(float x, float y)
	{
		Input.SetMouse(new Vector3(x, y, 0f), true);
		Frames(1);
		Input.SetMouse(new Vector3(x, y, 0f), false);
		Frames(1);
	}
	/// Drags from one point to another over the given time, then releases.
	public void Swipe(Vector2 from, Vector2 to, float seconds)
	{
		int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime));
		Input.SetMouse(from, true);
		Frames(1);
		for (int i = 1; i <= steps; i++)
		{
			Input.SetMouse(Vector2.Lerp(from, to, (float)i / steps), true);
			Frames(1);
		}
		Input.SetMouse(to, false);
		Frames(1);
	}
	public void Hold(float x, float y, float seconds)
	{
		Input.SetMouse(new Vector3(x, y, 0f), true);
		Wait(seconds);
		Input.SetMouse(new Vector3(x, y, 0f), false);
		Frames(1);
	}
	public void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}
	/// Fingers 0, 1, ... touch down at their start points, move to their end points over the given time
	/// and lift (Began, Moved each frame, Ended): the two-finger gestures (pinch, rotation).
	public void Touches(Vector2[] from, Vector2[] to, float seconds)
	{
		int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime));
		Vector2[] last = (Vector2[])from.Clone();
		for (int i = 0; i <= steps + 1; i++)
		{
			Touch[] touches = new Touch[from.Length];
			for (int f = 0; f < from.Length; f++)
			{
				Vector2 p = Vector2.Lerp(from[f], to[f], Mathf.Min(i, steps) / (float)steps);
				touches[f] = new Touch { fingerId = f, position = p, deltaPosition = p - last[f], deltaTime = i == 0 ? 0f : Engine.FrameTime,
					phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved };
				last[f] = p;
			}
			Input.SetTouches(touches);
			Frames(1);
		}
	}
	/// Clicks the IMGUI button with this label in the next frame.
	public void Gui(string label)
	{
		GUI.Click(label);
		Frames(1);
		if (!GUI.Labels.Contains(label)) output.WriteLine("gui: no button '" + label + "'");
	}
	/// Taps at the screen point of the named object's collider, through the camera that sees its layer.
	public bool Press(string name)
	{
		// Of several objects of that name (the slam's circles), one that can be tapped.
		GameObject go = Scenes.AllObjects().FirstOrDefault(g => g.name == name && g.GetComponent<Collider>() != null && g.GetComponent<Collider>().enabled) ?? GameObject.Find(name);
		Collider c = go == null ? null : go.GetComponent<Collider>() ?? go.GetComponentInChildren<Collider>();
		if (c == null) { output.WriteLine("press: no active object '" + name + "' with a collider"); return false; }
		Camera cam = Camera.allCameras.Reverse().FirstOrDefault(k => (k.cullingMask & (1 << c.gameObject.layer)) != 0);
		if (cam == null) { output.WriteLine("press: no camera sees layer " + c.gameObject.layer); return false; }
		Vector3 p = cam.WorldToScreenPoint(c.bounds.center);
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(p), out hit, Mathf.Infinity, cam.cullingMask) && hit.collider != c)
			output.WriteLine("press: " + hit.collider.name + " is hit first at (" + p.x.ToString("0") + ", " + p.y.ToString("0") + ")");
		Tap(p.x, p.y);
		return true;
	}
	#endregion

	/// An object by name or path ("Parent/Child"): an active one first, else any in the scene.
	public static GameObject Find(string name)
	{
		return GameObject.Find(name) ?? Engine.SceneObjects().FirstOrDefault(g => g.name == name || PathOf(g.transform).EndsWith("/" + name));
	}
	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// Runs one command line; false when the session should end.
	public bool Command(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return true;
		Func<int, float> f = i => float.Parse(a[i], CultureInfo.InvariantCulture);
		try
		{
			switch (a[0])
			{
				case "wait": Wait(f(1)); break;
				case "frames": Frames(int.Parse(a[1])); break;
				case "tap": Tap(f(1), f(2)); break;
				case "swipe": Swipe(new Vector2(f(1), f(2)), new Vector2(f(3), f(4)), a.Length > 5 ? f(5) : 0.2f); break;
				case "hold": Hold(f(1), f(2), f(3)); break;
				case "press": Press(Rest(line, 1)); break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
				case "alert": EtceteraAndroidManager.ClickAlertButton(Rest(line, 1)); Frames(1); break;
				case "gui": Gui(Rest(line, 1)); break;
				case "send": Send(a[1], a[2], a.Length > 3 ? Rest(line, 3) : null); break;
				case "show": Show(Rest(line, 1)); break;
				case "prefs": foreach (var kv in PlayerPrefs.All) output.WriteLine(kv.Key + " = " + Saved(kv.Value)); break;
				case "scene": if (a.Length > 1) Load(Rest(line, 1)); output.WriteLine("scene " + Application.loadedLevelName); break;
				case "background": Engine.SendToAll("OnApplicationPause", true); Frames(1); break;
				case "foreground": Engine.SendToAll("OnApplicationPause", false); Frames(1); break;
				case "quit": Quit(); return false;
				default: output.WriteLine("unknown command: " + a[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			output.WriteLine("bad command: " + line.Trim());
		}
		return !Engine.quitRequested;
	}
	static string Rest(string line, int words)
	{
		string s = line.Trim();
		for (int i = 0; i < words; i++) s = s.Substring(s.IndexOf(' ') + 1).TrimStart();
		return s;
	}

	/// What a scene-wired button does: SendMessage to the named object.
	public void Send(string name, string method, string arg)
	{
		GameObject go = Find(name);
		if (go == null) { output.WriteLine("send: no object '" + name + "'"); return; }
		if (arg == null) go.SendMessage(method);
		else go.SendMessage(method, arg);
		Frames(1);
	}

	/// The object's components and their public fields, like an inspector.
	public void Show(string name)
	{
		GameObject go = Find(name);
		if (go == null) { output.WriteLine("show: no object '" + name + "'"); return; }
		output.WriteLine(go.name + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position);
		foreach (Component c in go.GetComponents<Component>())
		{
			output.WriteLine("  " + c.GetType().Name);
			if (c.GetType().Assembly == typeof(Engine).Assembly)
			{
				// A renderer's or mesh filter's named mesh (a model's part), as the inspector shows it.
				if (c.GetType().GetProperty("sharedMesh")?.GetValue(c) is Mesh mesh && mesh.name != "") output.WriteLine("    sharedMesh = " + mesh.name);
				continue;
			}
			foreach (FieldInfo fi in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				output.WriteLine("    " + fi.Name + " = " + Describe(fi.GetValue(c)));
		}
	}
	/// A saved record (Base64 of a BinaryFormatter stream, as Prop_SaveSystem writes it) as its set
	/// fields; any other value as it is.
	static string Saved(object value)
	{
		string s = value as string;
		if (s == null || !s.StartsWith("AAEAAAD/////")) return Convert.ToString(value, CultureInfo.InvariantCulture);
#pragma warning disable SYSLIB0011
		object o = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(s)));
#pragma warning restore SYSLIB0011
		return o.GetType().Name + " {" + string.Join(", ", o.GetType().GetFields().Where(f => f.GetValue(o) != null).Select(f => f.Name + "=" + Describe(f.GetValue(o)))) + "}";
	}
	static string Describe(object v)
	{
		if (v == null || (v is UnityEngine.Object o && !o)) return "null";
		if (v is UnityEngine.Object uo) return uo.name;
		if (v is string s) return "\"" + s + "\"";
		if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Take(20).Select(Describe)) + "]";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	/// The player quits: OnApplicationQuit, and PlayerPrefs written.
	public void Quit()
	{
		if (quit) return;
		quit = true;
		Engine.SendToAll("OnApplicationQuit");
		PlayerPrefs.Save();
	}
}
