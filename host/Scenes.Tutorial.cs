// The tutorial fight (Tutorial): the fight scene as a tutorial (Game.isTutorial), its cinematic rock,
// and the prompts object TutorialMessages (named TutorialMesseges, as Game finds it) with its panel,
// text, the tutorial collectable, the enemy's start-the-fight button and the hint arrows.
using UnityEngine;

public static partial class Scenes
{
	static void Tutorial()
	{
		Fight();
		Game game = Object.FindObjectOfType(typeof(Game)) as Game;
		game.isTutorial = true;
		HUD theHud = Object.FindObjectOfType(typeof(HUD)) as HUD;
		theHud.pauseMenu.Tutorial = true;
		Make("The_Rock_Cinematic");
		// The first fight's enemy winds its blows up slowly, so the prompts freeze them before they land.
		GameLoader loader = Resources.Load("LevelLoaders/GameLoader_Tutorial", typeof(GameLoader)) as GameLoader;
		Stats trainee = Fighter("Enemy_Thug_Tutorial", false).GetComponent<Stats>();
		trainee.punchSpeedTell = trainee.kickSpeedTell = 0.25f;
		loader.gameLoaderItems[0].Enemy = trainee.gameObject;

		GameObject tutorial = Make("TutorialMesseges", theHud.transform);
		TutorialMessages messages = tutorial.AddComponent<TutorialMessages>();
		messages.tutorialBackground = Make<Prop_InterfaceNineSliceRotationButton>("Tutorial Background", tutorial.transform);
		messages.tutorialBackground.transform.localPosition = new Vector3(0f, 200f, 1f);
		messages.tutorialBackground.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
		messages.tutorialBackground.IsStatic = true;
		messages.tutorialBackground.Size = new Vector2(700f, 100f);
		messages.tutorialText = Make<Prop_InterfaceText>("Tutorial Text", tutorial.transform);
		messages.tutorialText.transform.localPosition = new Vector3(0f, 200f, 0f);
		messages.tutorialText.font = Resources.Load("Inventory/Futura_Condensed_ExtraBold_30_White2", typeof(TextAsset)) as TextAsset;

		// The item to find: a coin collectable (as the tutorial's, nothing saved) by the first rig, the
		// coins that pay for the shirt the menu tutorial buys next.
		CollectableManager collectables = Object.FindObjectOfType(typeof(CollectableManager)) as CollectableManager;
		GameObject item = Make("Tutorial Collectable", collectables.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
		item.transform.position = new Vector3(-1.5f, 1f, 2.5f);
		item.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
		Collectable collectable = item.AddComponent<Collectable>();
		collectable.isTutorial = true;
		collectable.CollectableID = "0";
		collectable.modelMesh = item.GetComponent<MeshRenderer>();
		WorldButton(item, item, "Collect", "500");
		messages.collectableActivator = item;

		// Tapping the highlighted enemy starts the fight: a box around the first fight's enemy.
		GameObject fightActivator = Make("Fight Activator", null, typeof(BoxCollider));
		fightActivator.transform.position = game.enemy.spawnPoints[0].position + Vector3.up;
		fightActivator.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		WorldButton(fightActivator, tutorial, "OnStartFight", null);
		messages.fightActivator = fightActivator;

		// Hint arrows: four swipe arrows and the parry arrow.
		messages.PunchArrows = Make("Punch Arrows", tutorial.transform);
		Vector3[] swipes = { Vector3.left, Vector3.right, Vector3.up, Vector3.down };
		foreach (Vector3 d in swipes)
			Arrow("Punch Arrow " + d, messages.PunchArrows.transform, d * 100f, d * 250f);
		messages.ParryArrow = Arrow("Parry Arrow", tutorial.transform, new Vector3(150f, 0f, 0f), new Vector3(-150f, 0f, 0f)).gameObject;

		OnHud(tutorial);
	}

	/// A hint arrow looping from one point to another.
	static ArrowAnimations Arrow(string name, Transform parent, Vector3 from, Vector3 to)
	{
		ArrowAnimations arrow = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<ArrowAnimations>();
		arrow.positions = new[] { from, to };
		arrow.easeType = Prop_EasingEquations.EaseType.easeOutQuad;
		return arrow;
	}
}
