using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The framework's visual controls, built as a scene would: the managers the controls find, then
/// the control, then frames.
public class InterfaceVisualTests
{
	public InterfaceVisualTests()
	{
		new GameHost(new StringWriter(), Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<Prop_AtlasManager>();
		managers.AddComponent<Prop_FontManager>();
		managers.AddComponent<Prop_MaterialManager>();
	}

	static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	static Mesh MeshOf(Component c) { return c.GetComponent<MeshFilter>().sharedMesh; }

	[Fact]
	public void SpriteIsItsAtlasFrameQuad()
	{
		Prop_InterfaceSprite sprite = Make<Prop_InterfaceSprite>("Coin");
		sprite.SetAtlasNameAtIndex("InventoryMenu/Coin_Brahma_50", 0);
		Engine.Step();

		Assert.Equal(new Vector2(50, 50), sprite.Size);
		Mesh mesh = MeshOf(sprite);
		// MiddleMiddle: centred, top left first.
		Assert.Equal(new[] { new Vector3(-25, 25, 0), new Vector3(25, 25, 0), new Vector3(-25, -25, 0), new Vector3(25, -25, 0) }, mesh.vertices);
		Assert.Equal(new Vector2(256 / 1024f, 1f), mesh.uv[0]);
		Assert.Equal(new Vector2(306 / 1024f, 1f - 50 / 1024f), mesh.uv[3]);

		sprite.AnchorPoint = AnchorPoint.BottomLeft;
		sprite.SetAtlasNameAtIndex("InventoryMenu/BuyCoins_Button", 1);
		sprite.Index = 1;
		Assert.Equal(new Vector2(128, 64), sprite.Size);
		Assert.Equal(new Vector3(0, 64, 0), MeshOf(sprite).vertices[0]);

		// An unknown frame empties the quad.
		sprite.SetAtlasNameAtIndex("InventoryMenu/no_such_frame", 0);
		sprite.Index = 0;
		Assert.Equal(Vector2.zero, sprite.Size);
		Assert.Equal(0, MeshOf(sprite).vertexCount);
	}

	[Fact]
	public void TextIsLaidOutInGlyphQuadsWrappedJustifiedAndKerned()
	{
		Prop_InterfaceText text = Make<Prop_InterfaceText>("Label");
		text.FontAsset = (TextAsset)Resources.Load("Inventory/Futura_Condensed_ExtraBold_30_White2", typeof(TextAsset));
		text.AnchorPoint = AnchorPoint.TopLeft;
		text.Size = new Vector2(40, 0);
		text.VerticalJustification = Prop_VerticalJustification.Top;
		text.HorizontalJustification = Prop_HorizontalJustification.Right;
		// Glyphs 15 wide and 30 high, space 7, A-V kerned by -2: "AV" is 28 wide, two do not fit
		// in 40, so the second wraps; each line is pushed right by 40 - 28.
		text.Text = "AV AV";

		Vector3[] v = MeshOf(text).vertices;
		Assert.Equal(16, v.Length);
		Assert.Equal(new Vector3(12, 0, 0), v[0]);
		Assert.Equal(new Vector3(27, -30, 0), v[3]);
		Assert.Equal(new Vector3(25, 0, 0), v[4]);
		Assert.Equal(new Vector3(12, -30, 0), v[8]);
		Assert.Equal(new Vector3(25, -30, 0), v[12]);
		Assert.Equal(28f, text.maxLineWidth);
		// 'A' (65) is the 34th glyph: column 1, row 2 of the 16-wide grid in a 256 texture.
		Assert.Equal(new Vector2(15 / 256f, 1f - 60 / 256f), MeshOf(text).uv[0]);
	}

	[Fact]
	public void TextKernsAtItsCharacterSizeAndTakesANewFont()
	{
		Prop_InterfaceText text = Make<Prop_InterfaceText>("Label");
		text.FontAsset = (TextAsset)Resources.Load("Inventory/Futura_Condensed_ExtraBold_30_White2", typeof(TextAsset));
		text.AnchorPoint = AnchorPoint.TopLeft;
		text.VerticalJustification = Prop_VerticalJustification.Top;
		// At size 2 "AV" measures (15 + 15 - 2) * 2 = 56, so V starts at 30 - 4.
		text.CharacterSize = 2f;
		text.Text = "AV";
		Assert.Equal(56f, text.maxLineWidth);
		Assert.Equal(new Vector3(26, 0, 0), MeshOf(text).vertices[4]);

		// The 60 px font: glyphs 30 wide and 60 high, A-V kerned by -4.
		text.FontAsset = (TextAsset)Resources.Load("Inventory/Futura_Condense_ExtraBold_60", typeof(TextAsset));
		text.CharacterSize = 1f;
		text.Text = "AV";
		Assert.Equal(new Vector3(26, -60, 0), MeshOf(text).vertices[6]);
	}

	[Fact]
	public void NumberLaysOutItsDigitsInARow()
	{
		Prop_InterfaceNumber number = Make<Prop_InterfaceNumber>("Score");
		// Frame i stands for digit i: widths 64, 48, 50.
		number.AtlasNames = new List<string> { "InventoryMenu/Arrows", "InventoryMenu/checkmark", "InventoryMenu/Coin_Brahma_50" };
		number.AnchorPoint = AnchorPoint.TopLeft;
		number.Number = 120;

		Transform container = number.transform.Find("Container");
		Assert.Equal(3, container.childCount);
		Assert.Equal(new[] { 24f, 73f, 130f }, new[] { 0, 1, 2 }.Select(i => container.GetChild(i).localPosition.x));
		Assert.Equal(new Vector2(48, 48), container.GetChild(0).GetComponent<Prop_InterfaceSprite>().Size);
		Assert.Equal(162f, number.Size.x);

		number.Number = 2;
		Assert.True(container.GetChild(0).renderer.enabled);
		Assert.False(container.GetChild(1).renderer.enabled);
		Assert.Equal(50f, number.Size.x);
	}

	[Fact]
	public void NineSliceHasSixteenVerticesOnItsCaps()
	{
		Prop_InterfaceNineSliceSprite slice = Make<Prop_InterfaceNineSliceSprite>("Panel");
		slice.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
		slice.AnchorPoint = AnchorPoint.TopLeft;
		slice.Size = new Vector2(100, 60);
		slice.TopLeftCap = new Vector2(10, 10);
		slice.BottomRightCap = new Vector2(10, 10);
		slice.Type = RotationType.None;
		slice.UpdateMesh();

		Mesh mesh = MeshOf(slice);
		Vector3[] v = mesh.vertices;
		Assert.Equal(16, v.Length);
		Assert.Equal(54, mesh.triangles.Length);
		Assert.Equal(new[] { 0f, 10f, 90f, 100f }, new[] { v[0].x, v[1].x, v[2].x, v[3].x });
		Assert.Equal(new[] { 0f, -10f, -50f, -60f }, new[] { v[0].y, v[4].y, v[8].y, v[12].y });
		// The 10 px cap of the 128 px frame at x 320 of 1024.
		Assert.Equal(330 / 1024f, mesh.uv[1].x, 5);
		Assert.Equal(438 / 1024f, mesh.uv[2].x, 5);

		// A vertical trapezoid: the top rows tilt up by 30 degrees, the bottom rows down, so the
		// right edge is longer than the left.
		slice.Type = RotationType.VerticalTrapizoid;
		slice.Rotation = 30f;
		slice.UpdateMesh();
		v = MeshOf(slice).vertices;
		Assert.Equal(50f, v[3].y, 3);
		Assert.Equal(-51.962f, v[12].y, 2);
		Assert.Equal(-101.962f, v[15].y, 2);
	}

	[Fact]
	public void ProgressBarClipsItsFillToTheValue()
	{
		Prop_InterfaceProgressBar bar = Make<Prop_InterfaceProgressBar>("XP");
		bar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
		bar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
		Engine.Step();
		List<float> seen = new List<float>();
		bar.valueChanged = b => { seen.Add(b.SliderValue); return null; };

		// Start shows the default half: the 256-wide fill keeps its left edge and is cut at the
		// middle, its texture cropped with it.
		Mesh fill = bar.transform.Find("Container/MinimumTrack").GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = fill.vertices;
		Assert.Equal(new[] { -128f, 0f, -128f, 0f }, new[] { v[0].x, v[1].x, v[2].x, v[3].x });
		Assert.Equal(128 / 1024f, fill.uv[3].x, 5);

		bar.SliderValue = 0.25f;
		bar.SliderValue = 2f;
		Assert.Equal(new List<float> { 0.25f, 1f }, seen);
		// A redisplay clips a fresh fill to the value (a quarter: x -64).
		bar.SliderValue = 0.25f;
		bar.UpdateDisplay();
		fill = bar.transform.Find("Container/MinimumTrack").GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(-64f, fill.vertices[3].x);
		Assert.Equal(64 / 1024f, fill.uv[1].x, 5);
		// Later values cut the same full fill, so it refills to the end.
		bar.SliderValue = 1f;
		Assert.Equal(128f, fill.vertices[3].x);
		Assert.Equal(256 / 1024f, fill.uv[1].x, 5);

		// A value set before Start is shown by a display of the built bar.
		Prop_InterfaceProgressBar early = Make<Prop_InterfaceProgressBar>("Stamina");
		early.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
		early.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
		early.SliderValue = 0.25f;
		Engine.Step();
		early.UpdateDisplay();
		Assert.Equal(-64f, MeshOf(early.transform.Find("Container/MinimumTrack")).vertices[3].x);
	}

	[Fact]
	public void RotatedProgressBarTiltsItsFillAsItsTrack()
	{
		Prop_InterfaceProgressBarWithRotation bar = Make<Prop_InterfaceProgressBarWithRotation>("Health");
		bar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_fg", 0);
		bar.SetAtlasNameAtIndex("InventoryMenu/experience_bar_bg", 1);
		bar.Type = RotationType.Simple;
		bar.Rotation = 90f;
		bar.UpdateDisplay();
		bar.SliderValue = 1f;

		// Full, the fill is the 256 x 32 track turned upright like the track behind it.
		Vector3[] fill = MeshOf(bar.transform.Find("Container/MinimumTrack")).vertices;
		Vector3[] track = MeshOf(bar.transform.Find("Container/MaximumTrack")).vertices;
		Assert.Equal(-16f, fill[0].x, 3);
		Assert.Equal(-128f, fill[0].y, 3);
		Assert.Equal(track, fill);
	}

	[Fact]
	public void TileAreaRequestsOnlyTheVisibleTiles()
	{
		Prop_InterfaceTileArea area = Make<Prop_InterfaceTileArea>("Grid");
		area.transform.position = new Vector3(0, 100, 0);
		area.TileSize = new Vector2(50, 50);
		area.ClipRect = new Rect(10, 10, 80, 80);
		area.Mode = Prop_InterfaceTileArea.PopulateMode.SpecifyColumnCount;
		List<int> requested = new List<int>();
		area.requestTileCount = a => 12;
		area.requestColumnCount = a => 3;
		area.requestTile = (a, index, column, row) => { requested.Add(index); return Make<Prop_InterfaceTile>("Tile" + index); };

		area.ReloadTileArea();

		// A 3 x 4 grid of 50 px tiles hanging down from y 100: rows 0-1 and columns 0-1 meet the clip.
		Assert.Equal(new List<int> { 0, 1, 3, 4 }, requested);
		Transform tile4 = area.transform.Find("Tile4");
		Assert.Equal(new Vector3(50, -50, 0), tile4.localPosition);
		Assert.Equal(1, tile4.GetComponent<Prop_InterfaceTile>().Row);
	}

	[Fact]
	public void TileAreaUpdateKeepsTheTilesThatStillShow()
	{
		List<int> requested = new List<int>();
		Prop_InterfaceTileArea Grid(Vector3 position, float scale, float tile, Rect clip)
		{
			Prop_InterfaceTileArea area = Make<Prop_InterfaceTileArea>("Grid");
			area.transform.position = position;
			area.transform.localScale = new Vector3(scale, scale, 1);
			area.TileSize = new Vector2(tile, tile);
			area.ClipRect = clip;
			area.requestTileCount = a => 12;
			area.requestColumnCount = a => 3;
			area.requestTile = (a, index, column, row) => { requested.Add(index); return Make<Prop_InterfaceTile>("Tile" + index); };
			area.ReloadTileArea();
			area.UpdateTiles();
			return area;
		}

		// Row 0 (y 100 down to 50) pokes out above the clip (y 10-90): it stays, and nothing is asked again.
		Grid(new Vector3(0, 100, 0), 1, 50, new Rect(10, 10, 80, 80));
		Assert.Equal(new List<int> { 0, 1, 3, 4 }, requested);

		// Scaled twice, 10 px tiles are 20 px: the first three rows (y 150 down to 90) meet the clip (y 100-200).
		requested.Clear();
		Grid(new Vector3(50, 150, 0), 2, 10, new Rect(0, 100, 200, 100));
		Assert.Equal(Enumerable.Range(0, 9).ToList(), requested);
	}

	[Fact]
	public void RouletteNeverPicksAZeroWeight()
	{
		// The framework's weighted pick: weights 0, 1, 1 give index 1 or 2, about as often each.
		int[] picks = new int[3];
		for (int i = 0; i < 400; i++) picks[PropRoulette.Spin(new[] { 0, 1, 1 })]++;
		Assert.Equal(0, picks[0]);
		Assert.InRange(picks[1], 150, 250);
	}

	[Fact]
	public void GradientShadesTheMeshAndFollowsRebuilds()
	{
		Prop_InterfaceNineSliceSprite slice = Make<Prop_InterfaceNineSliceSprite>("Panel");
		slice.SetAtlasNameAtIndex("InventoryMenu/button_background", 0);
		slice.Size = new Vector2(100, 60);
		slice.TopLeftCap = new Vector2(0, 15);
		slice.BottomRightCap = new Vector2(0, 15);
		slice.UpdateMesh();
		VertexGradient gradient = slice.gameObject.AddComponent<VertexGradient>();
		gradient.topColor = Color.white;
		gradient.bottomColor = Color.black;
		Engine.Step();

		Color[] c = MeshOf(slice).colors;
		Assert.Equal(Color.white, c[0]);
		Assert.Equal(0.75f, c[4].r, 4);
		Assert.Equal(Color.black, c[12]);

		slice.UpdateMesh();
		Engine.Step();
		Assert.Equal(Color.black, MeshOf(slice).colors[15]);
	}

	[Fact]
	public void MaterialLoaderTakesTheManagersCachedMaterials()
	{
		Prop_MaterialLoaderMulti loader = Make<MeshRenderer>("Body").gameObject.AddComponent<Prop_MaterialLoaderMulti>();
		loader.MaterialNames = new[] { "Materials/{0}/Chest_X", "Materials/{0}/Skin" };
		Engine.Step();

		Material[] materials = loader.renderer.sharedMaterials;
		Assert.Equal(new[] { "Chest_X", "Skin" }, materials.Select(m => m.name));
		Assert.Same(Prop_MaterialManager.Instance.MaterialForKey("Materials/{0}/Skin"), materials[1]);
	}
}
