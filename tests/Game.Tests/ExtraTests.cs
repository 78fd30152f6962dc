using System;
using System.IO;
using UnityEngine;
using Xunit;

/// The opening cinematic and the older menu (Character_Inventory), and the SaveDataTester and ModelTest debug screens.
public class ExtraTests
{
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	readonly StringWriter log = new StringWriter();
	readonly GameHost host;

	public ExtraTests() { host = new GameHost(log, FreshPrefs()); }

	static GameObject Find(string name) { return GameHost.Find(name); }

	/// Runs frames until the condition holds (at most the given seconds); the seconds it took.
	float WaitFor(Func<bool> done, float seconds)
	{
		int frames = 0;
		while (!done() && frames < seconds * 40) { host.Frames(1); frames++; }
		Assert.True(done());
		return frames / 40f;
	}

	[Fact]
	public void BossWalksTheCurveThroughItsNodes()
	{
		host.Load("Character_Inventory");
		GameObject boss = Find("Boss");
		MovementPath path = boss.GetComponent<MovementPath>();
		Animator anim = boss.GetComponent<Animator>();
		host.Frames(1);
		Assert.False(boss.activeSelf);

		// The boss's shot comes 24 s in: it stands at the first node, walking.
		float t = WaitFor(() => boss.activeSelf && anim.GetBool("Walk"), 30f);
		Assert.InRange(t, 23.5f, 24.5f);
		// (It has taken its first step along the curve as the frame ended.)
		Assert.True(Vector3.Distance(boss.transform.position, Find("Node 1").transform.position) < 0.03f);

		// Halfway through the walk it is on the curve, between nodes 2 and 3, facing along it.
		host.Wait(2.5f);
		Vector3 p = boss.transform.position;
		float best = float.MaxValue, at = 0;
		for (float s = 0; s <= 1; s += 0.001f)
		{
			float d = Vector3.Distance(p, path.GetCurvePoint(s));
			if (d < best) { best = d; at = s; }
		}
		Assert.True(best < 0.01f, "off the curve by " + best);
		Assert.InRange(at, 0.4f, 0.6f);
		Vector3 ahead = (path.GetCurvePoint(at + 0.02f) - p).normalized;
		Assert.True(Vector3.Dot(boss.transform.forward, ahead) > 0.9f);
		Assert.True(anim.GetBool("Walk"));

		// After 5 s it stops at the next-to-last node (the last one only bends the end of the curve).
		host.Wait(2.6f);
		Assert.False(anim.GetBool("Walk"));
		Assert.True(Vector3.Distance(boss.transform.position, Find("Node 4").transform.position) < 0.05f);
	}

	[Fact]
	public void CinematicEndsOnTheMenuWhichSlidesIn()
	{
		host.Load("Character_Inventory");
		GameObject menu = (UnityEngine.Object.FindObjectOfType(typeof(IntroSequence)) as IntroSequence).menu;
		host.Frames(2);
		Assert.False(menu.activeSelf);
		Assert.Equal(new Vector3(-2.314646f, 1.675107f, -1.972544f), Find("Main Camera").transform.position);

		float t = WaitFor(() => menu.activeSelf, 45f);
		Assert.InRange(t, 37f, 40f);
		Assert.Null(GameObject.Find("Level"));
		Assert.Null(GameObject.Find("Baddie 1"));
		// The last shot: in the boss's face, the boss knocked out by the uppercut.
		Assert.Equal(new Vector3(0.9108655f, 1.42283f, 0.1945982f), Find("Main Camera").transform.position);
		Assert.True(((IntroSequence)UnityEngine.Object.FindObjectOfType(typeof(IntroSequence))).baddies[4].GetBool("Dead"));

		// The menu slides in once it shows: a second later the buttons' container moves in from off
		// screen over two seconds, and the backdrop with it.
		Transform container = Find("Container").transform;
		host.Wait(2f);
		Assert.InRange(container.localPosition.x, -1500f, -500f);
		host.Wait(1.5f);
		Assert.Equal(Vector3.zero, container.localPosition);
		Assert.Equal(Vector3.zero, Find("Backdrop").transform.localPosition);
	}

	/// The cinematic played through and the menu slid in.
	MainMenu OpenMenu()
	{
		host.Load("Character_Inventory");
		host.Wait(42f);
		return UnityEngine.Object.FindObjectOfType(typeof(MainMenu)) as MainMenu;
	}

	[Fact]
	public void PlayFadesOutTheMusicAndLoadsThePowerStation()
	{
		MainMenu menu = OpenMenu();
		Assert.True(host.Press("Play Button"));
		host.Frames(1);
		Prop_ScreenFader fader = UnityEngine.Object.FindObjectOfType(typeof(Prop_ScreenFader)) as Prop_ScreenFader;
		Assert.True(fader.alpha < 1f);
		Assert.True(menu.BGM.volume < 1f);
		Assert.Equal("Character_Inventory", Application.loadedLevelName);
		WaitFor(() => Application.loadedLevelName == "01_A-F_Power_Station", 3f);
	}

	[Fact]
	public void InventoryTurnsTheCharacterToItsArmsAndBackReturns()
	{
		MainMenu menu = OpenMenu();
		MenuDirectorController director = UnityEngine.Object.FindObjectOfType(typeof(MenuDirectorController)) as MenuDirectorController;
		Assert.True(host.Press("Inventory Button"));
		// Half a second later the camera turns to the arms over its ease time.
		host.Wait(1f);
		Assert.InRange(director.Target.localEulerAngles.y, 205f, 255f);
		host.Wait(2f);
		Assert.Equal(MenuMode.Inventory, menu.mode);
		Assert.Equal(director.cameraPositions[CharacterFocus.Arms], director.Target.localPosition);
		Assert.Equal(260f, director.Target.localEulerAngles.y, 2);
		Assert.False(menu.container.gameObject.activeSelf);
		Assert.True(menu.inventory.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, menu.inventory.localPosition);
		// The play button went with the container: nothing loads.
		Assert.False(host.Press("Play Button"));

		Assert.True(host.Press("Back Button"));
		host.Wait(3f);
		Assert.Equal(MenuMode.Main, menu.mode);
		Assert.Equal(director.cameraPositions[CharacterFocus.Default], director.Target.localPosition);
		Assert.Equal(200f, director.Target.localEulerAngles.y, 2);
		Assert.True(menu.container.gameObject.activeSelf);
		Assert.False(menu.inventory.gameObject.activeSelf);
	}

	[Fact]
	public void SaveDataTesterSavesThenLoads()
	{
		string prefs = FreshPrefs();
		GameHost first = new GameHost(log, prefs);
		first.Load("SaveDataTester");
		first.Frames(1);
		SaveDataTester tester = UnityEngine.Object.FindObjectOfType(typeof(SaveDataTester)) as SaveDataTester;
		// Load with nothing saved keeps what is there.
		first.Command("gui Load");
		Assert.NotEqual("Test Player", tester.saveData.TestName);
		first.Command("gui Save");
		Assert.Null(tester.saveData);
		Assert.True(PlayerPrefs.HasKey("SaveFile"));

		// A later launch reads it back from the saved store.
		GameHost second = new GameHost(log, prefs);
		second.Load("SaveDataTester");
		second.Frames(1);
		tester = UnityEngine.Object.FindObjectOfType(typeof(SaveDataTester)) as SaveDataTester;
		second.Command("gui Init");
		second.Command("gui Load");
		Assert.Equal("Test Player", tester.saveData.TestName);
		Assert.Equal(0.5f, tester.saveData.floatTest);
		Assert.DoesNotContain("no button", log.ToString());
	}

	/// The ModelTest screen loaded, its model dressed.
	ModelLoader OpenModelTest()
	{
		host.Load("ModelTest");
		host.Frames(1);
		return (UnityEngine.Object.FindObjectOfType(typeof(ModelTest)) as ModelTest).theModel;
	}

	[Fact]
	public void ModelTestSwapsATorsoWithTheHandsForItsSleeves()
	{
		ModelLoader model = OpenModelTest();
		host.Command("gui Torso");
		Assert.True(Find("Torso Camera").GetComponent<Camera>().enabled);
		host.Command("gui Long Sleeve");
		Assert.Equal("Chest_Hoodie_Grey", model.CurrentBodyLoadout.chest_item.name);
		Assert.Equal("Hands_LongSleeve_Caucasian_Bare", model.CurrentBodyLoadout.hands_item.name);
		host.Command("gui Tight");
		Assert.Equal("Chest_TShirtTight_Black", model.CurrentBodyLoadout.chest_item.name);
		Assert.Equal("Hands_T-ShirtTight_Caucasian_Bare", model.CurrentBodyLoadout.hands_item.name);
		host.Command("gui Back");
		host.Command("gui Legs");
		Assert.False(Find("Torso Camera").GetComponent<Camera>().enabled);
		Assert.True(Find("Legs Camera").GetComponent<Camera>().enabled);
		host.Command("gui Biker A");
		Assert.Equal("Pants_Biker_A", model.CurrentBodyLoadout.legs_item.name);
		Assert.Equal("Chest_TShirtTight_Black", model.CurrentBodyLoadout.chest_item.name);
		Assert.DoesNotContain("no button", log.ToString());
	}

	[Fact]
	public void ModelTestIsolatesThePartThenBackRestoresTheOutfit()
	{
		ModelLoader model = OpenModelTest();
		host.Command("gui Legs");
		host.Command("gui Biker B");
		host.Command("gui Isolate");
		BodyLoadout o = model.CurrentBodyLoadout;
		Assert.Equal("Pants_Biker_B", o.legs_item.name);
		foreach (Item_Stats part in new[] { o.head_item, o.chest_item, o.hands_item, o.feet_item, o.belt_item, o.head_accessory, o.legs_accessory })
			Assert.Equal(StatItemSlotType.None, part.theType);

		host.Command("gui Back");
		o = model.CurrentBodyLoadout;
		Assert.Equal("Pants_Biker_B", o.legs_item.name);
		Assert.Equal("Head_Caucasian_Bald", o.head_item.name);
		Assert.Equal("Chest_Tee_White", o.chest_item.name);
		Assert.Equal("Hands_ShortSleeve_Caucasian_Bare", o.hands_item.name);
		Assert.Equal("Shoes_Sneakers_White", o.feet_item.name);
		// Back at the slot choice.
		host.Frames(1);
		Assert.Contains("Torso", GUI.Labels);
		Assert.DoesNotContain("Isolate", GUI.Labels);
	}
}
