// The scene table: each scene the game loads, built in code with the fewest objects its jobs need
// (the engine's scene files are not part of the project).
using System;
using System.Collections;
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
		{ "Level_0", Fight }, { "Level_1", Fight }, { "Level_2", Fight }, { "Level_3", Fight },
		{ "Level_4", Fight }, { "Level_5", Fight }, { "Tutorial", Tutorial }, { "01_A-F_Power_Station", Fight },
		{ "Character_Inventory", CharacterInventory }, { "SaveDataTester", SaveDataTesterScene },
		{ "ModelTest", ModelTestScene },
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

	#region Intro parts
	static readonly int Hud = LayerMask.NameToLayer("HUD");
	static readonly int AlertLayer = LayerMask.NameToLayer("UI");

	/// An orthographic camera showing one layer in interface units, which are screen pixels.
	static Camera GuiCamera(string name, int layer, float depth)
	{
		Camera c = Make<Camera>(name);
		c.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -500f);
		c.orthographic = true;
		c.orthographicSize = Screen.height / 2f;
		c.cullingMask = 1 << layer;
		c.depth = depth;
		c.clearFlags = CameraClearFlags.Depth;
		return c;
	}

	/// An interface object on its parent's layer (or the given one), with the menu material on its renderer.
	static GameObject UiObject(string name, Transform parent, Vector3 position, int layer = -1, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		go.layer = layer >= 0 ? layer : parent.gameObject.layer;
		go.transform.localPosition = position;
		Renderer r = go.GetComponent<Renderer>();
		if (r != null) r.sharedMaterial = Resources.Load("Inventory/InventoryMenu", typeof(Material)) as Material;
		return go;
	}

	static Prop_InterfaceTextRotation Label(string name, Transform parent, Vector3 position, string text = "")
	{
		Prop_InterfaceTextRotation t = UiObject(name, parent, position, -1, typeof(Prop_InterfaceTextRotation)).GetComponent<Prop_InterfaceTextRotation>();
		t.font = Resources.Load("Inventory/Futura_Condensed_ExtraBold_30_White2", typeof(TextAsset)) as TextAsset;
		t.text = text;
		return t;
	}

	/// An atlas button sending method(arg) to target; it fits its collider to its frame at Start.
	static Prop_InterfaceButton Button(string name, Transform parent, Vector3 position, string frame, GameObject target, string method, string arg = null)
	{
		Prop_InterfaceButton b = UiObject(name, parent, position, -1, typeof(Prop_InterfaceButton)).GetComponent<Prop_InterfaceButton>();
		for (int i = 0; i < 4; i++) b.SetAtlasNameAtIndex(frame, i);
		b.ScriptToCall = target;
		b.MethodToRun = method;
		b.VariableToPass = arg;
		return b;
	}

	/// Puts an object and everything below it on the HUD layer; texts without a font and plain
	/// objects still get a material to fade, as in the scene.
	static void OnHud(GameObject root)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = Hud;
		foreach (Renderer r in root.GetComponentsInChildren<Renderer>(true))
			if (r.sharedMaterial == null) r.sharedMaterial = Resources.Load(r.name, typeof(Material)) as Material;
	}

	/// A button on an object of the world (a collectable, a tap circle) sending method(arg) to target.
	static void WorldButton(GameObject go, GameObject target, string method, string arg)
	{
		Prop_InterfaceButton b = go.AddComponent<Prop_InterfaceButton>();
		b.ScriptToCall = target;
		b.MethodToRun = method;
		b.VariableToPass = arg;
	}

	/// A window's nine-slice button, its label child 0. It has its collider from the start (windows
	/// switch it before the button's first Start).
	static Prop_InterfaceNineSliceRotationButton WindowButton(string name, Transform parent, Vector3 position, GameObject target, string method, string arg = null, string label = "")
	{
		GameObject go = UiObject(name, parent, position, -1, typeof(Prop_InterfaceNineSliceRotationButton));
		Prop_InterfaceNineSliceRotationButton b = go.GetComponent<Prop_InterfaceNineSliceRotationButton>();
		for (int i = 0; i < 4; i++) b.SetAtlasNameAtIndex("InventoryMenu/button_background", i);
		b.Size = new Vector2(200, 64);
		go.AddComponent<BoxCollider>().size = new Vector3(200, 64, 1);
		Label("Label", go.transform, new Vector3(0, 0, -1), label);
		b.ScriptToCall = target;
		b.MethodToRun = method;
		b.VariableToPass = arg;
		return b;
	}

	/// A window: title and content labels and its buttons (sending Success / Canceled to it) under body.
	static T Window<T>(string name, Transform parent, Vector3 position, float acceptX, float cancelX, Func<GameObject, Transform> body = null) where T : NotificationWindow
	{
		GameObject go = UiObject(name, parent, position);
		T w = go.AddComponent<T>();
		body = body ?? (g => g.transform);
		Transform under = body(go);
		w.title = Label("Title", under, new Vector3(0, 120, -1));
		w.content = Label("Content", under, new Vector3(0, 40, -1));
		if (!float.IsNaN(acceptX)) w.acceptButton = WindowButton("Accept Button", under, new Vector3(acceptX, -80, -1), go, "Success");
		if (!float.IsNaN(cancelX)) w.cancelButton = WindowButton("Cancel Button", under, new Vector3(cancelX, -80, -1), go, "Canceled");
		return w;
	}

	/// The alert system: a background card that blocks taps behind it, and the alert, notification,
	/// details, store and input windows, each active at load (their Awake hides them).
	static AlertWindowManager AlertWindows(GameObject alertCamera, int layer = -1)
	{
		Transform root = UiObject("Alerts", null, Vector3.zero, layer < 0 ? AlertLayer : layer).transform;
		AlertWindowManager m = Make<AlertWindowManager>("Alert Window Manager");
		m.alertCamera = alertCamera;
		m.backgroundInterface = UiObject("Alert Background", root, new Vector3(512, 384, 10), -1, typeof(Prop_InterfaceCard)).GetComponent<Prop_InterfaceCard>();
		m.backgroundInterface.Size = new Vector2(Screen.width, Screen.height);
		m.backgroundInterface.gameObject.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1);

		m.alertWindow = Window<AlertWindow>("Alert Window", root, new Vector3(512 - 146.5f, 384, -10), 20f, 273f);

		InGameNotificationWindow notes = Window<InGameNotificationWindow>("Notification Window", root, new Vector3(512, 384, -10), float.NaN, 0f);
		notes.cancelButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>().text = "CLOSE";
		notes.noteCard = UiObject("Note Card", notes.transform, new Vector3(0, 0, -1), -1, typeof(Prop_InterfaceCard)).GetComponent<Prop_InterfaceCard>();
		notes.noteCard.Size = new Vector2(300, 300);
		notes.coinsObject = UiObject("Coins", notes.transform, new Vector3(-60, 0, -1));
		notes.coinsText = Label("Coins Text", notes.transform, new Vector3(40, 0, -1));
		m.notifcationWindow = notes;

		// Its texts and buttons ride on the details panel, which slides in, then the level picture.
		MapDetailsWindow details = Window<MapDetailsWindow>("Map Details Window", root, new Vector3(0, 0, -10), -110f, 110f,
			g => UiObject("Details", g.transform, new Vector3(620, -400, 0)).transform);
		details.detailsGO = details.transform.Find("Details").gameObject;
		details.detailsHidePos = new Vector3(620, -400, 0);
		details.detailsShowPos = new Vector3(620, 384, 0);
		details.levelImageHidePos = new Vector3(-300, 450, -1);
		details.levelImageShowPos = new Vector3(260, 450, -1);
		details.levelImageGO = UiObject("Level Image", details.transform, details.levelImageHidePos, -1, typeof(Prop_InterfaceCard));
		details.levelImageCard = details.levelImageGO.GetComponent<Prop_InterfaceCard>();
		details.levelImageCard.Size = new Vector2(400, 300);
		details.mapDetailsLevelMat = details.levelImageCard.renderer.sharedMaterial = Resources.Load("MapDetailsLevel", typeof(Material)) as Material;
		foreach (string image in new[] { "imageLotBlue", "imageLotBrown", "imageLotRed", "imagePowerPlant", "imageSewer", "imageEgypt" })
			typeof(MapDetailsWindow).GetField(image).SetValue(details, Resources.Load("Map/" + image, typeof(Texture)));
		m.detailsWindow = details;

		m.iapWindow = Window<IAPWindow>("IAP Window", root, new Vector3(512 - 326.7f, 384, -10), 326.7f, float.NaN);
		m.iapWindow.doneButtonText = m.iapWindow.acceptButton.transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>();
		m.iapWindow.statusText = Label("Status", m.iapWindow.transform, new Vector3(326.7f, -20, -1));
		Prop_InterfaceNineSliceRotationButton[] products = new Prop_InterfaceNineSliceRotationButton[3];
		for (int i = 0; i < 3; i++)
			products[i] = WindowButton(new[] { "Small", "Medium", "Large" }[i] + " Product Button", m.iapWindow.transform, new Vector3(100 + i * 226.7f, 40, -1), m.iapWindow.gameObject, "PurchaseCoins", i.ToString());
		m.iapWindow.smallProductButton = products[0];
		m.iapWindow.mediumProductButton = products[1];
		m.iapWindow.largeProductButton = products[2];
		m.smallCoinProductText = products[0].transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>();
		m.mediumCoinProductText = products[1].transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>();
		m.largeCoinProductText = products[2].transform.GetChild(0).GetComponent<Prop_InterfaceTextRotation>();

		m.inputWindow = Window<WindowInput>("InputWindow", root, new Vector3(512, 384, -10), -130f, 130f);
		m.inputWindow.inputText = Label("Input Text", m.inputWindow.transform, new Vector3(0, 0, -1));
		return m;
	}

	/// The level map: one button a Levels row, named after its loader and sending GotoLevel with
	/// its row index, on a tall map that starts scrolled to its bottom (ScrollMapValueSetter).
	static Prop_InterfaceScrollArea MapScrollArea(Transform map, GameObject menu, out Prop_InterfaceButton[] buttons)
	{
		Prop_InterfaceScrollArea area = UiObject("Map Scroll Area", map, new Vector3(512, 384, 0), -1, typeof(Prop_InterfaceScrollArea), typeof(ScrollMapValueSetter)).GetComponent<Prop_InterfaceScrollArea>();
		area.Size = new Vector2(1024, 768);
		area.ScrollSize = new Vector2(1024, 1531);
		area.Scroller.gameObject.layer = Hud;
		ArrayList rows = MiniJSON.jsonDecode((Resources.Load("Inventory/Levels", typeof(TextAsset)) as TextAsset).text) as ArrayList;
		buttons = new Prop_InterfaceButton[rows.Count];
		for (int i = 0; i < rows.Count; i++)
			buttons[i] = Button(((Hashtable)rows[i])["loader"].ToString(), area.Scroller, new Vector3(150 + i * 120, -1450 + i * 100, -1), "InventoryMenu/map_icon_play", menu, "GotoLevel", i.ToString());
		return area;
	}

	/// The Options ("More") screen: the two panels, their tab buttons and each panel's link buttons.
	static void OptionsPanels(OptionsMenu options)
	{
		Transform t = options.transform;
		options.dortedexButton = Button("First Panel Button", t, new Vector3(300, 650, -1), "InventoryMenu/button_background", options.gameObject, "GotoDORTEDEX");
		options.thrusterButton = Button("Second Panel Button", t, new Vector3(700, 650, -1), "InventoryMenu/button_background", options.gameObject, "GotoThruster");
		options.DORTEDEXContainer = UiObject("First Panel", t, Vector3.zero);
		options.ThrusterContainer = UiObject("Second Panel", t, Vector3.zero);
		// Each link button sends the OptionsMenu method of its link.
		string[] first = { "DORTEDEXWebsite", "DORTEDEXCorp", "DORTEDEXGlobal", "DORTEDEXEmail", "DORTEDEXApp", "DORTEDEXPrivacy", "DORTEDEXTerms" };
		string[] second = { "ThrusterYoutube", "ThrusterFacebook", "ThrusterTwitter", "ThrusterWebsite" };
		for (int i = 0; i < first.Length; i++)
			Button("First Panel Link " + (i + 1), options.DORTEDEXContainer.transform, new Vector3(512, 550 - i * 70, -1), "InventoryMenu/button_background", options.gameObject, first[i]);
		for (int i = 0; i < second.Length; i++)
			Button("Second Panel Link " + (i + 1), options.ThrusterContainer.transform, new Vector3(512, 550 - i * 70, -1), "InventoryMenu/button_background", options.gameObject, second[i]);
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
		// A launch opens the menu on Main; coming back from a fight keeps the screen it asked for.
		Make<ResetMainMenu>("Reset Main Menu");
		Make<Splash>("Splash");
	}

	/// The menu: its screens (Main, Gear, Stats, Map, Options, Skills), the level map, the alert
	/// windows, the GUI and alert cameras, and the managers the interface items use.
	static void Intro()
	{
		Make<Prop_ScreenFader>("Fader");
		// Awakes first: IntroMenu and AlertWindowManager add their back-key listeners in OnEnable.
		Make<Prop_AndroidHardwareButtons>("Hardware Buttons");
		Make<Prop_AtlasManager>("Atlas Manager");
		Make<Prop_FontManager>("Font Manager");
		Make<Prop_MaterialManager>("Material Manager");
		Camera guiCamera = GuiCamera("GUI Camera", Hud, 1);
		Camera alertCamera = GuiCamera("Alert Camera", AlertLayer, 2);
		Prop_GestureManager gestures = Make<Prop_GestureManager>("Manager");
		gestures.raycastCameras.AddRange(new[] { alertCamera, guiCamera });
		gestures.layerMasks.AddRange(new LayerMask[] { 1 << AlertLayer, 1 << Hud });

		GameObject menuObject = new GameObject("IntroMenu");
		Transform gui = UiObject("GUI", null, Vector3.zero, Hud).transform;
		GameObject main = UiObject("Main", gui, Vector3.zero);
		string[] screens = { "Map", "Gear", "Stats", "Skills", "Options" };
		for (int i = 0; i < screens.Length; i++)
			Button("Main " + screens[i] + " Button", main.transform, new Vector3(200 + i * 150, 150, -1), "InventoryMenu/button_background", menuObject, "MenuSwap", screens[i]);
		GameObject map = UiObject("Map", gui, Vector3.zero);
		Button("Map Main Button", map.transform, new Vector3(80, 700, -2), "InventoryMenu/Arrows", menuObject, "MenuSwap", "Main");
		Prop_InterfaceScrollArea scrollArea = MapScrollArea(map.transform, menuObject, out Prop_InterfaceButton[] levelButtons);
		GameObject options = UiObject("Options", gui, Vector3.zero);
		Button("Options Main Button", options.transform, new Vector3(80, 700, -2), "InventoryMenu/Arrows", menuObject, "MenuSwap", "Main");
		OptionsPanels(options.AddComponent<OptionsMenu>());
		// Off at load: OptionsMenu sets its panels up in Start, on the screen's first showing.
		options.SetActive(false);

		AlertWindows(alertCamera.gameObject);

		IntroMenu menu = menuObject.AddComponent<IntroMenu>();
		menu.menuContainer = main;
		menu.mainMenuContainer = main;
		menu.mapContainer = map;
		menu.optionsContainer = options;
		menu.gearContainer = UiObject("Gear", gui, Vector3.zero);
		menu.statsContainer = UiObject("Stats", gui, Vector3.zero);
		menu.skillsContainer = UiObject("Skills", gui, Vector3.zero);
		menu.character = new GameObject("Character");
		menu.bgm = Make<AudioSource>("BGM");
		menu.mapLevelButtons = levelButtons;
		menu.mapScrollArea = scrollArea;
		menu.optionMenu = options.GetComponent<OptionsMenu>();
		GearScreens(menu);
	}

	/// Blank_Loader: loads the scene named by PlayerPrefs Next_Level, the loading icon turning meanwhile.
	static void BlankLoader()
	{
		Make<LevelLoader>("Loader");
		GuiCamera("GUI Camera", Hud, 1);
		Prop_InterfaceCard icon = UiObject("Loading Icon", null, new Vector3(960, 64, 0), Hud, typeof(Prop_InterfaceCard), typeof(LoadingIconRotater)).GetComponent<Prop_InterfaceCard>();
		icon.size = new Vector2(64, 64);
	}
	#endregion
}
