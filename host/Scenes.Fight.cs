// The fight scene (every level scene): the game object, the fighters, the cameras and rigs, sound,
// the HUD and its pause menu, and the assets the fight loads (level loaders, fighter models,
// impacts, the tap circle, weapons).
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// Fight locations (rigs) and viewpoints per rig.
	public const int RigCount = 3, CamerasPerRig = 4;
	/// The weapons in EquippedWeapon order, as Game.DetermineWeapon indexes them.
	static readonly string[] WeaponNames = { "Axe_Handle", "Bat_Metal", "Bat_Nail", "Bat_Wiffle", "Bat_Wood", "Four_by_Four",
		"Club_Driver", "Club_Iron", "Club_Putter", "Club_Wood", "Hammer", "Muffler", "Pipe_Bent", "Pipe_Elbow", "Pipe_Valve",
		"Shovel", "Stick_Hockey", "Stick_Kendo", "Stick_Night", "Two_by_Four", "Wrench" };
	/// The loaders the levels list and the code name, and the level each one's first enemy has.
	static readonly string[] LoaderNames = { "GameLoader_Tutorial", "GameLoader_Tutorial_Fight1", "GameLoader_Level0_Fight1",
		"GameLoader_Level1_Fight1", "GameLoader_Level2_Fight1", "GameLoader_Level3_Fight1", "GameLoader_Level4_Fight1",
		"GameLoader_Level5_Fight3" };

	static void Fight()
	{
		int ui = LayerMask.NameToLayer("Interface");
		Make("Managers", null, typeof(Prop_AtlasManager), typeof(Prop_FontManager), typeof(Prop_MaterialManager));
		Make<Prop_ScreenFader>("Fader");
		Make<XPManager>("XPManager");
		CollectableManager collectables = Make<CollectableManager>("Collectables");
		GameObject level = Make("Level");

		// The game, with its gesture manager, smash sequence and tap system.
		GameObject gameObject = Make("Game");
		Game game = gameObject.AddComponent<Game>();
		gameObject.AddComponent<Prop_GestureManager>();
		gameObject.AddComponent<SmashSequence>();
		TapComboSystem taps = gameObject.AddComponent<TapComboSystem>();
		game.level = level;
		game.layers = new LayerMask[] { 1 << 0, 1 << 0 };
		game.weapons = WeaponNames.Select(n => Engine.NewPrefab(n)).ToArray();

		// Rigs: viewpoints around each location, and the fighters' spawn points.
		game.rigs = new CameraRig[RigCount];
		Transform[] playerSpawns = new Transform[RigCount], enemySpawns = new Transform[RigCount];
		for (int r = 0; r < RigCount; r++)
		{
			Vector3 centre = new Vector3(20f * r, 0f, 0f);
			CameraRig rig = Make<CameraRig>("Rig_" + r);
			rig.cameras = new Camera[CamerasPerRig];
			for (int c = 0; c < CamerasPerRig; c++)
			{
				float a = (-90f + 45f * c) * Mathf.Deg2Rad;
				Camera cam = Make<Camera>("Rig_" + r + "_Camera_" + c, rig.transform);
				cam.cullingMask = 1 << 0;
				cam.transform.position = centre + new Vector3(4f * Mathf.Sin(a), 1.6f, -4f * Mathf.Cos(a));
				cam.transform.rotation = Quaternion.LookRotation(centre + Vector3.up * 1.5f - cam.transform.position);
				rig.cameras[c] = cam;
			}
			game.rigs[r] = rig;
			playerSpawns[r] = Make("Player_Spawn_" + r).transform;
			playerSpawns[r].position = centre + Vector3.left;
			playerSpawns[r].rotation = Quaternion.LookRotation(Vector3.right);
			enemySpawns[r] = Make("Enemy_Spawn_" + r).transform;
			enemySpawns[r].position = centre + Vector3.right;
			enemySpawns[r].rotation = Quaternion.LookRotation(Vector3.left);
		}

		// Cameras: the user's, the fly-through, and the HUD's two.
		UserCamera userCam = Make("User Camera", null, typeof(Camera), typeof(UserCamera)).GetComponent<UserCamera>();
		userCam.tag = "MainCamera";
		userCam.GetComponent<Camera>().cullingMask = game.layers[0];
		userCam.game = game;
		game.userCam = userCam;
		CinematicCamera cineCam = Make("Cinematic Camera", null, typeof(Camera), typeof(CinematicCamera)).GetComponent<CinematicCamera>();
		cineCam.GetComponent<Camera>().cullingMask = game.layers[1];
		cineCam.GetComponent<Camera>().depth = 1;
		cineCam.path = game.rigs[0].cameras.Reverse().Select(c => c.transform).ToArray();
		game.cineCam = cineCam;
		Make<FightTracker>("Fight Tracker").follower = userCam.transform;
		Camera hudCam = GuiCamera("HUD Camera", Hud, 10), uiCam = GuiCamera("Interface Camera", ui, 11);

		game.SndSys = Sound();

		// The fighters.
		Player player = Make("Player", null, typeof(Stats), typeof(Prop_SwipeGestureRecognizerWithAngle), typeof(Prop_TapGestureRecognizer), typeof(ImpactController)).AddComponent<Player>();
		Enemy enemy = Make("Enemy", null, typeof(ImpactController)).AddComponent<Enemy>();
		player.game = enemy.game = game;
		player.enemy = enemy;
		player.spawnPoints = playerSpawns;
		enemy.spawnPoints = enemySpawns;
		player.pieParticles = new ParticleEmitter[0];
		player.playerModels = new[] { Fighter("Player_Model", true) };
		player.DefaultPlayerInventoryChest = Engine.NewPrefab("Chest_Tee_White");
		player.DefaultPlayerInventoryPants = Engine.NewPrefab("Pants_Jeans_Blue");
		player.DefaultPlayerInventoryShoes = Engine.NewPrefab("Shoes_Sneakers_White");
		player.DefaultPlayerInventoryWeapon = Engine.NewPrefab("Hands_ShortSleeve_Caucasian_Bare");
		Impacts[] impacts = { ImpactPrefab("Soft_Impact"), ImpactPrefab("Hard_Impact") };
		player.GetComponent<ImpactController>().impacts = impacts;
		enemy.GetComponent<ImpactController>().impacts = impacts;
		game.player = player;
		game.enemy = enemy;
		RegisterLoaders();
		RegisterStatItems();

		// The HUD and its pause menu, on the HUD camera's layer.
		GameObject hudObject = Make("HUD", null, typeof(HUD), typeof(PauseMenu));
		hudObject.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		HUD theHud = hudObject.GetComponent<HUD>();
		PauseMenu pause = hudObject.GetComponent<PauseMenu>();
		theHud.pauseMenu = pause;
		theHud.theCams = new[] { hudCam, uiCam };
		theHud.theLayers = new LayerMask[] { 1 << Hud, 1 << ui };
		pause.HUDtop = Make("HUDtop", hudObject.transform);
		string[] bars = { "Player_Health", "Enemy_Health", "Player_Stamina", "Enemy_Stamina" };
		theHud.healthBars = bars.Select((n, i) => Bar(n, pause.HUDtop.transform, new Vector3(i % 2 == 0 ? -300f : 300f, i < 2 ? 340f : 310f, 0f))).ToArray();
		theHud.skipButton = pause.flyThourghButton = Button("Skip", hudObject.transform, new Vector3(400f, -330f, 0f), hudObject, "SkipButton");
		game.preFightButton = Button("Fight", hudObject.transform, new Vector3(0f, -280f, 0f), gameObject, "ActivateFight");
		pause.pauseButtonGameObject = Make("Pause_Button", hudObject.transform);
		pause.pauseButtonGameObject.transform.localPosition = new Vector3(460f, 330f, 0f);
		pause.pauseButton = pause.pauseButtonGameObject.AddComponent<Prop_InterfaceButton>();
		for (int i = 0; i < 4; i++) pause.pauseButton.SetAtlasNameAtIndex("InventoryMenu/Arrows", i);
		pause.pauseButton.ScriptToCall = hudObject;
		pause.pauseButton.MethodToRun = "Pause";
		pause.BlackBackground = Make("BlackBackground", hudObject.transform, typeof(MeshFilter), typeof(MeshRenderer));
		Results(pause, hudObject);
		PauseDropDown(pause, hudObject);
		Fill(pause, "game", "healthBars", "staminaBars", "level0Rock");
		// The slam's circles are placed in screen pixels: their parent sits at the screen's bottom left.
		taps.HUD = Make("Tap Circles", hudObject.transform).transform;
		taps.HUD.localPosition = new Vector3(-Screen.width / 2f, -Screen.height / 2f, 0f);
		taps.pTapCircle = TapCirclePrefab();
		OnHud(hudObject);

		// The quit question and the notes, on the interface camera's layer.
		Make<Prop_AndroidHardwareButtons>("Hardware Buttons");
		AlertWindows(uiCam.gameObject, ui);
		Collectables(collectables.transform);
	}

	#region Fight pieces
	/// The results screen: the banner, coins and XP, the character's and the worn items' progress
	/// groups, and NEXT (with its loading wait), MENU and RETRY.
	static void Results(PauseMenu pause, GameObject hudObject)
	{
		Transform results = Make("Results", hudObject.transform).transform;
		pause.resultsSuccess = results.gameObject;
		pause.resultsText = Label("Results Text", results, new Vector3(0f, 300f, -1f));
		pause.Currency = Label("Currency", results, new Vector3(-200f, 240f, -1f));
		pause.XP = Label("XP", results, new Vector3(200f, 240f, -1f));
		string[] groups = { "Character", "Weapon", "Chest", "Pants", "Shoes" };
		LevelProgressGroup[] g = groups.Select((n, i) => Fill(Make<LevelProgressGroup>(n + " Group", results))).ToArray();
		for (int i = 0; i < g.Length; i++) g[i].transform.localPosition = new Vector3(0f, 160f - 70f * i, -1f);
		pause.characterGroup = g[0]; pause.weaponGroup = g[1]; pause.chestGroup = g[2]; pause.pantsGroup = g[3]; pause.shoesGroup = g[4];
		NextButtonLoadingHandler next = Make<NextButtonLoadingHandler>("Next Holder", results);
		next.next = Button("Next", next.transform, new Vector3(300f, -300f, -1f), hudObject, "StartNextFight").gameObject;
		next.loading = Label("Loading", next.transform, new Vector3(300f, -300f, -1f), "LOADING").gameObject;
		pause.nextButton = next.gameObject;
		pause.menuButton = Button("Menu", results, new Vector3(-300f, -300f, -1f), hudObject, "GotoMainMenu").gameObject;
		pause.restartButton = Button("Retry", results, new Vector3(0f, -300f, -1f), hudObject, "ResetFight").gameObject;
		pause.progressCounter = Make<AudioSource>("Progress Counter", hudObject.transform);
	}

	/// The pause drop-down: RESUME, PIE (the backpack window) and QUIT through its button holder, and
	/// RESTART (the level again, through Blank_Loader); the pie window's five backpack slots.
	static void PauseDropDown(PauseMenu pause, GameObject hudObject)
	{
		pause.holder = Make("Pause Holder", hudObject.transform).transform;
		GameObject dropDown = pause.pauseDropDownContent = Make("Pause_DropDown", pause.holder);
		ButtonHolder holder = dropDown.AddComponent<ButtonHolder>();
		string[] names = { "Resume", "Pie", "Quit" };
		holder.btns = names.Select((n, i) => Button(n, dropDown.transform, new Vector3(0f, 150f - 100f * i, -1f), dropDown, "Button")).ToArray();
		for (int i = 0; i < names.Length; i++) holder.btns[i].VariableToPass = names[i];
		Button("Restart", dropDown.transform, new Vector3(0f, -150f, -1f), hudObject, "GotoReload");
		pause.pieWindow = Make("Pie_Window", hudObject.transform);
		pause.pieWindow.transform.localPosition = new Vector3(-300f, 0f, -1f);
		BackPack pack = pause.pieWindow.AddComponent<BackPack>();
		pack.theItems = new ConsumableItem[5];
		for (int i = 0; i < pack.theItems.Length; i++)
		{
			Prop_InterfaceButton slot = Button("Slot_" + i, pause.pieWindow.transform, new Vector3(0f, 200f - 100f * i, -1f), "InventoryMenu/button_background", pack.gameObject, "ActivateConsumable", i.ToString());
			slot.gameObject.AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
			ConsumableItem item = pack.theItems[i] = slot.gameObject.AddComponent<ConsumableItem>();
			item.text = Label("Count", slot.transform, new Vector3(30f, -30f, -1f));
			item.myName = "Consumable_FHP";
		}
	}

	/// Pre-fight collectables in front of the first rig's opening view: coins, and a note that is not
	/// collected but shown by its ID.
	static void Collectables(Transform manager)
	{
		string[][] kinds = { new[] { "Coins", "1", "500" }, new[] { "Note", "1", "1" } };
		for (int i = 0; i < kinds.Length; i++)
		{
			GameObject go = Make(kinds[i][0] + " Collectable", manager, typeof(MeshFilter), typeof(MeshRenderer));
			go.transform.position = new Vector3(-2f, 1.2f, i == 0 ? 0.8f : -0.8f);
			go.transform.localScale = Vector3.one * 0.01f;
			go.AddComponent<BoxCollider>().size = new Vector3(50f, 50f, 50f);
			Collectable c = go.AddComponent<Collectable>();
			c.modelMesh = go.GetComponent<MeshRenderer>();
			c.notificationType = (AlertWindowManager.NotificationType)Enum.Parse(typeof(AlertWindowManager.NotificationType), kinds[i][0]);
			c.CollectableID = kinds[i][1];
			c.collectable = i == 0;
			WorldButton(go, go, "Collect", kinds[i][2]);
		}
	}

	static Prop_InterfaceProgressBarWithRotation Bar(string name, Transform parent, Vector3 at)
	{
		Prop_InterfaceProgressBarWithRotation bar = Make<Prop_InterfaceProgressBarWithRotation>(name, parent);
		bar.transform.localPosition = at;
		bar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
		bar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
		bar.material = Resources.Load("Inventory/InventoryMenu", typeof(Material)) as Material;
		return bar;
	}

	/// A button sending method to target, as the inspector wires it.
	static Prop_InterfaceNineSliceRotationButton Button(string name, Transform parent, Vector3 at, GameObject target, string method)
	{
		Prop_InterfaceNineSliceRotationButton b = Make<Prop_InterfaceNineSliceRotationButton>(name, parent);
		b.transform.localPosition = at;
		b.SetAtlasNameAtIndex("InventoryMenu/BuyCoins_Button", 0);
		b.ScriptToCall = target;
		b.MethodToRun = method;
		b.HoldGestureRecognizer.enabled = true;
		return b;
	}

	/// The sound system: four sources and the clips the fight names.
	static SoundSystem Sound()
	{
		SoundSystem s = Fill(Make<SoundSystem>("Sound System"));
		Func<string, AudioClip> clip = n => new AudioClip { name = n };
		s.clips = new[] { "Walkie_Talkie_01", "Walkie_Talkie_02", "Impact_02", "BodyFall_2", "FistImpact_1", "Clip_01", "Clip_02" }.Select(clip).ToArray();
		// The first level's intro voice, which SKIP fades.
		s.intro = s.clips[0];
		s.playerTaunts = new[] { clip("Taunt_01"), clip("Taunt_02") };
		s.playerGrunts = new[] { clip("Grunt_01"), clip("Grunt_02") };
		s.whips = new[] { clip("Whip_01") };
		s.parries = new[] { clip("Parry_01") };
		s.fistImpacts = new[] { clip("Punch_01"), clip("Punch_02") };
		s.weaponImpacts = new[] { clip("Weapon_01") };
		return s;
	}

	/// A fighter model prefab: Animator, FighterState, ModelLoader (and Stats for an enemy), and the
	/// bones FighterState looks up, a Dazed_Particle under the head and a Belt1.
	static GameObject Fighter(string name, bool isPlayer, int level = 1)
	{
		GameObject model = Engine.NewPrefab(name);
		model.AddComponent<Animator>().DriveByCurve("Timing_Curve");
		FighterState state = model.AddComponent<FighterState>();
		state.isPlayer = isPlayer;
		Transform head = Bone(model.transform, "Scale/Root/Hips/Spine/Spine1/Spine2/Neck/Head", 0.2f);
		Make("Dazed_Particle", head).transform.localPosition = Vector3.up * 0.3f;
		Transform right = Bone(model.transform, "Scale/Root/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand", 0.1f);
		Bone(model.transform, "Scale/Root/Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand", 0.1f);
		Transform shin = Bone(model.transform, "Scale/Root/Hips/Right_Thigh/Right_Shin", -0.25f);
		if (!isPlayer) state.knee = shin;
		Make("Belt1", model.transform, typeof(MeshFilter), typeof(MeshRenderer));
		ModelLoader loader = model.AddComponent<ModelLoader>();
		loader.enemy = !isPlayer;
		SlotVariants(loader);
		if (isPlayer)
		{
			// Dressed from the save, as the menu character is.
			loader.head_item = RegisterStatItem("Head/Head_Caucasian_Bald");
			ModelLoaderIdentifier id = model.AddComponent<ModelLoaderIdentifier>();
			id.identifier = ModelIdentifierItem.Player;
			id.modelLoader = loader;
		}
		loader.weaponSlot = Make("Weapon_Slot", right).transform;
		loader.belt_item = Engine.NewPrefab("Belt_Black").AddComponent<Item_Stats>();
		loader.belt_item.theMesh = new Mesh();
		loader.belt_item._materials = new string[0];
		if (!isPlayer)
		{
			Stats stats = model.AddComponent<Stats>();
			stats.level = level;
			stats.experiencePoints = 40 + 20 * level;
			stats.MaxAttackTimer = 3f - 0.2f * level;
			stats.MinAttackTimer = 1.5f - 0.1f * level;
			stats.ai_PunchPercentage = 50; stats.ai_KickPercentage = 30; stats.ai_HeadbuttPercentage = 10; stats.ai_NoAttackPercentage = 10;
			stats.ai_BlockPercentage = 5 + 3 * level; stats.ai_DodgePercentage = 5 + 2 * level; stats.ai_ParryPercentage = 2 * level;
			stats.ai_NoDefensePercentage = 80 - 7 * level;
		}
		return model;
	}

	/// The chain of bones along path below root, each a step up (or down) from its parent; the last.
	static Transform Bone(Transform root, string path, float step)
	{
		Transform t = root;
		foreach (string part in path.Split('/'))
		{
			Transform next = t.Find(part);
			if (next == null)
			{
				next = Make(part, t).transform;
				next.localPosition = t == root ? Vector3.zero : Vector3.up * (part == "Scale" || part == "Root" ? 0f : part == "Hips" ? 1f : step);
			}
			t = next;
		}
		return t;
	}

	static Impacts ImpactPrefab(string name)
	{
		GameObject go = Engine.NewPrefab(name);
		Impacts impacts = go.AddComponent<Impacts>();
		impacts.parts = new[] { Make<ParticleSystem>("Sparks", go.transform) };
		return impacts;
	}

	/// The slam's tap circle: a button on a collider with a shrinking ring and a burst.
	static GameObject TapCirclePrefab()
	{
		GameObject go = Engine.NewPrefab("Tap_Circle");
		go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		TapCircle circle = go.AddComponent<TapCircle>();
		circle.firstTapper = true;
		circle.part = Make("Ring", go.transform, typeof(MeshRenderer)).transform;
		circle.particle = Make<ParticleSystem>("Burst", go.transform);
		WorldButton(go, go, "Button", null);
		go.layer = Hud;
		return go;
	}

	/// Every level's fight list: three fights at the three rigs, enemies a level stronger each time.
	static void RegisterLoaders()
	{
		string[] kinds = { "Thug", "Brawler", "Bruiser", "Enforcer", "Boss" };
		GameObject[] enemies = new GameObject[kinds.Length + 5];
		for (int l = 1; l < enemies.Length; l++)
			enemies[l] = Fighter("Enemy_" + kinds[Mathf.Min(l - 1, kinds.Length - 1)] + "_" + l, false, l);
		for (int i = 0; i < LoaderNames.Length; i++)
		{
			GameLoader loader = Engine.NewPrefab(LoaderNames[i]).AddComponent<GameLoader>();
			int first = Mathf.Max(1, i - 1);
			int fights = LoaderNames[i].Contains("Tutorial") ? 2 : RigCount;
			loader.gameLoaderItems = Enumerable.Range(0, fights).Select(f => new GameLoaderItem { Fight = f, Enemy = enemies[first + f] }).ToArray();
			Engine.RegisterAsset("LevelLoaders/" + LoaderNames[i], loader.gameObject);
		}
	}
	#endregion
}
