// The older menu with the opening cinematic (Character_Inventory) and the debug screens (SaveDataTester, ModelTest).
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	#region Older menu
	/// Character_Inventory: the opening cinematic (IntroSequence) on its set, then the older menu
	/// (MainMenu) on the root the cinematic shows at its end: the character, a GUI with play and
	/// inventory buttons, and the inventory view with a back button wired to MainMenu.BackButton.
	static void CharacterInventory()
	{
		Make<Prop_ScreenFader>("Fader");
		Make<Prop_AtlasManager>("Atlas Manager");
		Make<Prop_FontManager>("Font Manager");
		Make<Prop_MaterialManager>("Material Manager");
		Camera mainCam = Make<Camera>("Main Camera");
		mainCam.tag = "MainCamera";

		// The menu: its own camera with the character before it, and the GUI it taps through.
		GameObject menu = new GameObject("Menu");
		Camera menuCam = Make<Camera>("Menu Camera", menu.transform);
		menuCam.depth = 1;
		Animator hero = Make<Animator>("Hero", menuCam.transform);
		MenuDirectorController director = Make<MenuDirectorController>("Director");
		director.Target = hero.transform;
		director.easeType = Prop_EasingEquations.EaseType.easeInOutQuad;
		director.easeTime = 1f;
		director.Target.localPosition = director.cameraPositions[CharacterFocus.Default];
		director.Target.localEulerAngles = director.cameraRotation[CharacterFocus.Default];
		Camera guiCamera = GuiCamera("GUI Camera", Hud, 2);
		guiCamera.transform.parent = menu.transform;
		Prop_GestureManager gestures = Make<Prop_GestureManager>("Manager");
		gestures.raycastCameras.Add(guiCamera);
		gestures.layerMasks.Add(1 << Hud);

		GameObject mainMenu = Make("MainMenu", menu.transform);
		MainMenu m = mainMenu.AddComponent<MainMenu>();
		m.theRock = hero;
		m.BGM = Make<AudioSource>("BGM");
		Transform gui = UiObject("GUI", menu.transform, Vector3.zero, Hud).transform;
		m.backdrop = UiObject("Backdrop", gui, Vector3.zero).transform;
		m.container = UiObject("Container", gui, Vector3.zero).transform;
		m.playBtn = TapButton("Play Button", m.container, new Vector3(850, 120, -1));
		m.invBtn = TapButton("Inventory Button", m.container, new Vector3(850, 240, -1));
		m.inventory = UiObject("Inventory", gui, Vector3.zero).transform;
		Button("Back Button", m.inventory, new Vector3(80, 700, -1), "InventoryMenu/Arrows", mainMenu, "BackButton");
		m.inventory.gameObject.SetActive(false);
		// Hidden until the cinematic shows it at its end, when MainMenu wakes and slides its GUI in.
		menu.SetActive(false);

		// The cinematic's set: its hero, four henchmen and the boss walking through its nodes.
		GameObject level = new GameObject("Level");
		IntroSequence intro = Make("Intro Sequence", null, typeof(AudioSource), typeof(IntroSequence)).GetComponent<IntroSequence>();
		intro.level = level;
		intro.menu = menu;
		intro.mainCam = mainCam;
		intro.theRock = Make<Animator>("Hero Cinematic", level.transform);
		intro.baddies = new Animator[5];
		for (int i = 0; i < 4; i++) intro.baddies[i] = Make<Animator>("Baddie " + (i + 1), level.transform);
		GameObject boss = Make("Boss", level.transform, typeof(Animator), typeof(MovementPath), typeof(IntroBoss));
		intro.baddies[4] = boss.GetComponent<Animator>();
		Vector3[] nodes = { new Vector3(-2.5f, 0, 6f), new Vector3(-1.5f, 0, 3.5f), new Vector3(-0.8f, 0, 1.6f), new Vector3(-0.4f, 0, 0.6f), new Vector3(-0.2f, 0, 0.2f) };
		IntroBoss walker = boss.GetComponent<IntroBoss>();
		walker.nodes = new Transform[nodes.Length];
		for (int i = 0; i < nodes.Length; i++)
		{
			walker.nodes[i] = Make("Node " + (i + 1), level.transform).transform;
			walker.nodes[i].position = nodes[i];
		}
	}

	/// A GUI box that MainMenu's handler is given to: a tap recognizer needing a hit on its collider.
	static Prop_TapGestureRecognizer TapButton(string name, Transform parent, Vector3 position)
	{
		GameObject go = UiObject(name, parent, position, -1, typeof(Prop_TapGestureRecognizer));
		go.AddComponent<BoxCollider>().size = new Vector3(200, 80, 1);
		Prop_TapGestureRecognizer tap = go.GetComponent<Prop_TapGestureRecognizer>();
		tap.requireCollision = true;
		return tap;
	}
	#endregion

	#region Debug screens
	/// SaveDataTester: its Init, Save and Load buttons (IMGUI). Its serialized field holds an instance,
	/// as the inspector gives a serializable class.
	static void SaveDataTesterScene()
	{
		Make<SaveDataTester>("SaveDataTester").saveData = new SaveData();
	}

	/// ModelTest: the menu character's dressed ModelLoader, a camera a slot (Torso, Legs, Head), the
	/// bare hands by sleeve (Nude, SemiNude, Clothed), four items a slot in its buttons' order (the
	/// catalogue's where it has them) and a blank part of type None.
	static void ModelTestScene()
	{
		RegisterStatItems();
		foreach (string path in new[] { "Chest/Chest_Biker_Black", "Pants/Pants_Biker_A", "Pants/Pants_Biker_B",
			"Head_Accessory/Head_Accessory_Gasmask", "Head_Accessory/Head_Accessory_HardHat", "Head_Accessory/Head_Accessory_Helmet" })
			RegisterStatItem(path);
		Make<Prop_MaterialManager>("Material Manager");
		ModelTest t = Make<ModelTest>("ModelTest");
		MenuCharacter(Make("Character").transform);
		t.theModel = GameObject.Find("Menu Character").GetComponent<ModelLoader>();
		t.cams = new[] { Make<Camera>("Torso Camera"), Make<Camera>("Legs Camera"), Make<Camera>("Head Camera") };
		t.hands = new[] { "Weapon/Hands_T-ShirtTight_Caucasian_Bare", "Weapon/Hands_ShortSleeve_Caucasian_Bare", "Weapon/Hands_LongSleeve_Caucasian_Bare" }.Select(StatItem).ToArray();
		t.torsos = new[] { "Chest/Chest_Biker_Black", "Chest/Chest_Hoodie_Grey", "Chest/Chest_Tee_White", "Chest/Chest_TShirtTight_Black" }.Select(StatItem).ToArray();
		t.legs = new[] { "Pants/Pants_Cargo_Green", "Pants/Pants_Biker_A", "Pants/Pants_Biker_B", "Pants/Pants_Jeans_Blue" }.Select(StatItem).ToArray();
		t.heads = new[] { "Head_Accessory/Head_Accessory_Bandana_Red", "Head_Accessory/Head_Accessory_Gasmask", "Head_Accessory/Head_Accessory_HardHat", "Head_Accessory/Head_Accessory_Helmet" }.Select(StatItem).ToArray();
		t.blankPart = Engine.NewPrefab("Blank").AddComponent<Item_Stats>();
		t.blankPart.theType = StatItemSlotType.None;
	}
	#endregion
}
