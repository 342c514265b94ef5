using System;
using System.IO;
using System.Linq;
using Elvavel;
using UnityEngine;
using Xunit;

// The map editor as the player starts it, worked through its GUI's handlers after `mouse` has placed the
// pointer, its palette icons and fields (EditorInput), the camera keys and wheel.
public class ElvavelEditorTests : SceneTest
{
	public ElvavelEditorTests() : base("elvavel-editor-", offline: false, quiet: false) { }

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("ELVAVEL_MAP", null);
		base.Dispose();
	}

	static void Start(string savedMap = null)
	{
		Environment.SetEnvironmentVariable("ELVAVEL_MAP", savedMap);
		Assert.True(Player.Start("ElvavelEditor"));
		Run("wait 0.1");
	}

	static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		foreach (string command in commands)
			Player.Execute(command, output);
		Assert.DoesNotContain("error", output.ToString());
		return output.ToString();
	}

	// The pointer on a tile (at its screen point under the editor's camera), then a GUI handler, as the world's
	// event trigger calls it.
	static void At(int x, int y, string handler)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse 0 {0} {1}", p.x, p.y), "call ManualMapGeneratorGUI." + handler);
	}

	static string Tile(int x, int y) { return Framework.map.GetNodeAt(x, y).geometry.name; }

	static string[] Palette()
	{
		return ManualMapGenerator.instance.GUI.guiTileSetContent.GetComponentsInChildren<GUI_Icon>()
			.Select(i => ((UnityEngine.Object)i.geometry ?? (UnityEngine.Object)i.miscellaneous ?? (UnityEngine.Object)i.actor
				?? (UnityEngine.Object)i.item ?? (UnityEngine.Object)i.patch ?? i.generalObj).name).ToArray();
	}

	[Fact]
	public void ANewMapOfTheDefaultTileThePalettesFromThePrefabsAndTheCameraOnKeysAndWheel()
	{
		Start();

		Assert.Equal("NewMap", Framework.map.name);
		Assert.Equal(12, Framework.map.width);
		Assert.Equal(10, Framework.map.height);
		Assert.All(Enumerable.Range(0, 120), i => Assert.Equal("Floor", Tile(i % 12, i / 12)));
		Assert.Equal(new[] { "Floor", "Wall" }, Palette());
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToMiscellaneous");
		Assert.Equal(new[] { "Rug" }, Palette());
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToActor");
		Assert.Equal(new[] { "Actor_Spell_Fireball", "Goblin", "Player" }, Palette());
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToItem");
		Assert.Equal(new[] { "Chest", "HealthPotion", "SimpleSword", "UselessBranch" }, Palette());
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToPatch");
		Assert.Equal(new[] { "Treasure" }, Palette());
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToTeleport");
		Assert.Equal(new[] { "Entrance", "Exit" }, Palette());

		Assert.Equal(new Vector3(6f, 5f, -10f), Camera.main.transform.position);	// over the map's middle
		Run("key D", "key W", "key W");	// a tile a frame
		Assert.True(Vector3.Distance(new Vector3(7f, 7f, -10f), Camera.main.transform.position) < 1e-4f);
		Run("call EditorInput.Wheel -1");
		Assert.Equal(-12f, Camera.main.transform.position.z, 4);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TilesArePaintedByClickAndDragSelectedDeletedAndFloodFilled()
	{
		Start();
		Run("call EditorInput.Icon 1");	// Wall

		At(3, 0, "OnWorldClick");
		for (int y = 1; y < 10; y++)
			At(3, y, "OnWorldDragDown");	// a wall across the map at x = 3
		Assert.All(Enumerable.Range(0, 10), y => Assert.Equal("Wall", Tile(3, y)));

		Run("call ManualMapGeneratorGUI.OnSelectBehaviourClick");
		At(3, 4, "OnWorldClick");
		Assert.Equal("Wall", ManualMapGenerator.instance.GUI.guiTileDescription.tileName.text);
		Assert.Equal("(3,4)", ManualMapGenerator.instance.GUI.guiTileDescription.tilePosition.text);

		Run("call ManualMapGeneratorGUI.OnDeleteBehaviourClick");
		At(3, 9, "OnWorldClick");	// back to the default tile: a gap at the top
		Assert.Equal("Floor", Tile(3, 9));

		Run("call ManualMapGeneratorGUI.OnPaintBehaviourClick", "call ManualMapGeneratorGUI.OnFillPaintClick");
		At(3, 9, "OnWorldClick");	// fills the gap and all the floor it reaches, on both sides
		Assert.All(Enumerable.Range(0, 120), i => Assert.Equal("Wall", Tile(i % 12, i / 12)));

		// after the palette is made again (no icon chosen), a drag deletes as the click does
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToTile", "call ManualMapGeneratorGUI.OnDeleteBehaviourClick");
		At(0, 0, "OnWorldClick");
		for (int x = 1; x < 4; x++)
			At(x, 0, "OnWorldDragDown");
		Assert.All(Enumerable.Range(0, 4), x => Assert.Equal("Floor", Tile(x, 0)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASelectedRectangleSavedAsAPatchJoinsThePaletteAndIsPlaced()
	{
		Start();
		Run("call EditorInput.Icon 1");
		At(1, 1, "OnWorldClick");	// a wall in the middle of a 3 x 3 floor
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToItem", "call EditorInput.Icon 2");
		At(2, 2, "OnWorldClick");	// and a sword in its corner

		Run("call ManualMapGeneratorGUI.OnSelectBehaviourClick");
		At(0, 0, "OnWorldClick");
		At(2, 2, "OnWorldDragEnd");
		Run("call EditorInput.Type patchNameField Pillar", "click savePatchButton");

		Assert.True(File.Exists(System.IO.Path.Combine(dataDir, "Assets/Elvavel/Resources/Maps/Patches/Pillar.prefab.json")));
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToPatch");
		Assert.Equal(new[] { "Treasure", "Pillar" }, Palette());
		Run("call EditorInput.Icon 1");
		At(7, 5, "OnWorldClick");
		Assert.Equal("Wall", Tile(8, 6));
		Assert.Equal("SimpleSword", Framework.map.GetItemAt(9, 7).name);
		Assert.Equal("Floor", Tile(7, 5));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AMapSavedUnderANameLoadsAgainWithWhatWasPainted()
	{
		Start();
		Run("call EditorInput.Icon 1");
		At(4, 4, "OnWorldClick");
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToActor", "call EditorInput.Icon 1");
		At(6, 2, "OnWorldClick");
		Run("call ManualMapGeneratorGUI.OnIconSetChangeToTeleport", "call EditorInput.Icon 1");
		At(11, 9, "OnWorldClick");
		Run("call EditorInput.Type mapNameField Keep", "call ManualMapGeneratorGUI.OnSaveButtonPress");
		Assert.True(File.Exists(System.IO.Path.Combine(dataDir, "Assets/Elvavel/Resources/Maps/Saved/Keep.txt")));

		Start("Keep");

		Assert.Equal("Keep", Framework.map.name);
		Assert.Equal("Wall", Tile(4, 4));
		Assert.Equal("Floor", Tile(5, 4));
		Assert.Equal("Goblin", Framework.map.GetActorAt(6, 2).name);
		Assert.Equal("Exit", Framework.map.GetNodeAt(11, 9).generalObj.name);
		Assert.Empty(Engine.Errors);
	}
}
