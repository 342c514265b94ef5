// Stand-in for the Elvavel scenes: the roguelike (Elvavel) and its map editor (ElvavelEditor) on the same root objects:
// the framework with its client, child 0 the map loader with its maps (1 a cave, 2 a dungeon, 3 a stored map when the
// data folder offers one in Maps/), child 1 the map editor (inactive; the framework wakes it for the editor task), the
// UI texts with the message log, and the main camera. The prefabs are src/Resources' Tiles, Items, Actors, Actions,
// General Objects and Maps/Patches. The editor creates the map ELVAVEL_MAP names when a saved one has that name, else a
// new 12 x 10 map "NewMap". `show` adds the map, one character a cell, and the texts and log (or the editor's palette).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Elvavel;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	public static void BuildElvavel() {
		BuildElvavelScene(Framework.Task.Game);
		ShowExtra = ShowElvavel;
	}

	public static void BuildElvavelEditor() {
		BuildElvavelScene(Framework.Task.MapEditor);
		ShowExtra = ShowElvavelEditor;
	}

	static void BuildElvavelScene(Framework.Task task) {
		Root("Main Camera", go => {
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -10f);
			go.AddComponent<Camera>();
		});
		Root("ELVAVEL_UI", go => {
			ELVAVEL_UI ui = go.AddComponent<ELVAVEL_UI>();
			ui.messageBox = Child(go, "MessageLog").AddComponent<UI_MessageLog>();
			ui.messageBox.entryLimit = 6;
			ui.messageBox.log = ui.messageBox.gameObject.AddComponent<Text>();
		});

		GameObject root = new GameObject("Elvavel");
		root.SetActive(false);
		Framework framework = root.AddComponent<Framework>();
		root.AddComponent<Client>();
		framework.task = task;
		framework.autoSave = true;	// the game and its maps are saved every turn, and a new start continues them
		string editorMap = System.Environment.GetEnvironmentVariable("ELVAVEL_MAP");
		framework.mapEditorUsage = string.IsNullOrEmpty(editorMap) ? ManualMapGenerator.Usage.CreateMap : ManualMapGenerator.Usage.LoadMap;
		framework.mapName = string.IsNullOrEmpty(editorMap) ? "NewMap" : editorMap;
		framework.mapWidth = 12;
		framework.mapHeight = 10;
		framework.defaultTile = Resources.Load<GameObject>("Tiles/Floor");

		GameObject loader = Child(root, "MapLoader");
		loader.AddComponent<MapLoader>();
		CaveGenerator cave = Child(loader, "Cave").AddComponent<CaveGenerator>();
		cave.width = 30;
		cave.height = 20;
		cave.chanceForSolid = 0.45f;
		cave.stepAmount = 4;
		cave.neighboursToDie = 4;
		cave.neighboursToRevive = 4;
		cave.randomEntrancePosition = cave.randomExitPosition = true;
		cave.exitTeleport = Load<GeneralObject>("General Objects/Exit");
		cave.nextMapID = 2;
		cave.mapPatches.Add(new MapPatchOption {
			mapPatchPrefab = Load<MapPatch>("Maps/Patches/Treasure"), randomizePosition = true,
			amountToSpawn = new Vector2(1f, 1f), requiresPathToStart = true, centerOffset = new Vector2(1f, 1f) });
		MapPieces(cave, 3, 5, true);
		Elvavel.DungeonGenerator dungeon = Child(loader, "Dungeon").AddComponent<Elvavel.DungeonGenerator>();
		dungeon.width = 40;
		dungeon.height = 30;
		dungeon.roomCount = new Vector2(4f, 6f);
		dungeon.roomWidth = new Vector2(3f, 7f);
		dungeon.roomHeight = new Vector2(3f, 6f);
		dungeon.randomEntrancePosition = dungeon.randomExitPosition = true;
		dungeon.entranceTeleport = Load<GeneralObject>("General Objects/Entrance");
		MapPieces(dungeon, 3, 6, false);
		string storedMaps = System.IO.Path.Combine(Application.persistentDataPath, "Maps");
		string stored = Directory.Exists(storedMaps) ? Directory.GetFiles(storedMaps, "*.txt").OrderBy(f => f).FirstOrDefault() : null;
		if (stored != null) {
			// the dungeon's exit leads there, landing on the exit prefab's spawn position
			Child(loader, "Stored").AddComponent<MapStorer>().mapNameToLoad = System.IO.Path.GetFileNameWithoutExtension(stored);
			dungeon.exitTeleport = Load<GeneralObject>("General Objects/Exit");
			dungeon.nextMapID = 3;
			dungeon.randomExitPosition = false;
			dungeon.exitPosition = new Vector2(34f, 24f);
		}

		GameObject editor = Child(root, "MapEditor");
		editor.SetActive(false);
		editor.AddComponent<ManualMapGenerator>();
		ManualMapGeneratorGUI gui = editor.AddComponent<ManualMapGeneratorGUI>();
		ManualMapGeneratorInput input = editor.AddComponent<ManualMapGeneratorInput>();
		input.mouseSpeed = 60f;		// a key held one frame moves the camera one tile
		input.zoomSpeed = 2f;
		editor.AddComponent<EditorInput>();
		GameObject icon = Child(editor, "guiIcon");	// the palette icon the GUI copies: an Image
		icon.SetActive(false);
		icon.AddComponent<Image>();
		gui.guiIcon = icon.AddComponent<GUI_Icon>();
		gui.togglePaintBehaviour = Child(Child(editor, "PaintBehaviour"), "togglePaintBehaviour").AddComponent<Toggle>();	// its panel is what the GUI hides
		gui.savePatchButton = Child(editor, "savePatchButton").AddComponent<Button>();
		gui.savePatchButton.onClick.AddListener(gui.OnSavePatchButtonPress);

		Engine.Fill(root);
		// what the scene leaves empty: no entrance on the first map, no exit on the dungeon unless a stored map follows
		Unfill(ref cave.entranceTeleport);
		if (stored == null) {
			Unfill(ref dungeon.exitTeleport);
		}
		root.SetActive(true);
	}

	// A generator's actors (the player on the first map only) and its 3 to 5 or 6 goblins, with its tiles.
	static void MapPieces(MapGenerator generator, int minEnemies, int maxEnemies, bool player) {
		generator.enemySafeSpawn = 5;
		generator.solidTiles.Add(Load<MapObject>("Tiles/Wall"));
		generator.flatTiles.Add(Load<MapObject>("Tiles/Floor"));
		EnemyGenerator enemies = generator.GetComponent<EnemyGenerator>();
		enemies.minToSpawn = minEnemies;
		enemies.maxToSpawn = maxEnemies;
		enemies.enemyList.Add(new EnemyGenerator.Enemy { enemyObj = Resources.Load<GameObject>("Actors/Goblin"), spawnChance = 100 });
		if (player) {
			generator.GetComponent<ActorGenerator>().actors.Add(new ActorGenerator.Actor { actor = Resources.Load<GameObject>("Actors/Player") });
		}
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// A field the blank fill set that the scene leaves empty.
	static void Unfill<T>(ref T field) where T : Component {
		Object.DestroyImmediate(field.gameObject);
		field = null;
	}

	#region show

	// What a cell shows: the first actor, else the last item, else the general object, the miscellaneous tile, the
	// geometry. Unknown cells are blank; cells seen before but not lit now show floor as ':' and walls as '%'.
	static readonly Dictionary<string, char> Marks = new Dictionary<string, char> {
		{ "Player", '@' }, { "Goblin", 'g' }, { "Actor_Spell_Fireball", '*' },
		{ "HealthPotion", '!' }, { "SimpleSword", '/' }, { "Chest", '=' }, { "UselessBranch", '~' },
		{ "Entrance", '<' }, { "Exit", '>' }, { "Rug", '_' }, { "Floor", '.' }, { "Wall", '#' } };

	static char Mark(Map map, MapNode node) {
		Color seen = node.geometry.GetComponent<SpriteRenderer>().color;
		if (seen.Equals(map.unknownColor)) {
			return ' ';
		}
		Object top = node.geometry;
		if (node.actors.Count > 0) {
			top = node.actors[0];
		} else if (node.items.Count > 0) {
			top = node.items[node.items.Count - 1];
		} else if (node.generalObj != null) {
			top = node.generalObj;
		} else if (node.miscellaneous != null) {
			top = node.miscellaneous;
		}
		char mark;
		if (!Marks.TryGetValue(top.name, out mark)) {
			mark = top.name[0];
		}
		if (seen.Equals(map.ambientColor) && top == node.geometry) {
			mark = mark == '#' ? '%' : mark == '.' ? ':' : mark;
		}
		return mark;
	}

	static void ShowMap(TextWriter output, Map map) {
		for (int y = map.height - 1; y >= 0; y--) {
			output.WriteLine(string.Concat(Enumerable.Range(0, map.width).Select(x => Mark(map, map.GetNodeAt(x, y)))));
		}
		// screen pixels of a tile, for `mouse`
		Vector3 origin = Camera.main.WorldToScreenPoint(Vector3.zero), one = Camera.main.WorldToScreenPoint(new Vector3(1f, 1f, 0f));
		output.WriteLine("tile (x, y) is at pixel ({0:0.#} + {1:0.##}x, {2:0.#} + {1:0.##}y)", origin.x, one.x - origin.x, origin.y);
	}

	static void ShowElvavel(TextWriter output) {
		Map map = Framework.map;
		if (map == null) {
			return;
		}
		ELVAVEL_UI ui = ELVAVEL_UI.instance;
		output.WriteLine("Map {0}  HP {1}  MP {2}  Atk {3}", ui.mapName.text, ui.playerHP.text, ui.playerMP.text, ui.playerAtk.text);
		Actor player = Framework.MainActor;
		if (player != null) {
			Inventory bag = player.inventory;
			output.WriteLine("Player at ({0}, {1}), level {2}, experience {3}; carries [{4}]; equipped [{5}]",
				player.GetPosition().x, player.GetPosition().y, player.experienceSystem.level, player.experienceSystem.experience,
				string.Join(", ", bag.items.Select(i => i.name)),
				string.Join(", ", new[] { bag.head, bag.torso, bag.legs, bag.mainHand, bag.offHand }.Where(i => i != null).Select(i => i.name)));
		}
		ShowMap(output, map);
		output.WriteLine("Log:");
		foreach (string line in ui.messageBox.log.text.Split('\n').Where(l => l.Length > 0)) {
			output.WriteLine("  " + line);
		}
	}

	static void ShowElvavelEditor(TextWriter output) {
		ManualMapGenerator editor = ManualMapGenerator.instance;
		if (editor == null || Framework.map == null) {
			return;
		}
		ManualMapGeneratorGUI gui = editor.GUI;
		output.WriteLine("{0} ({1} x {2})  {3}  click: {4} {5}  {6}", gui.mapName.text, Framework.map.width, Framework.map.height,
			gui.textTileSetType.text, gui.onClickBehaviour,
			typeof(ManualMapGeneratorGUI).GetField("paintBehaviour", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gui),
			gui.textHoveredPosition.text);
		output.WriteLine("palette: " + string.Join("  ", gui.guiTileSetContent.GetComponentsInChildren<GUI_Icon>()
			.Select((icon, i) => i + " " + ((Object) icon.geometry ?? (Object) icon.miscellaneous ?? (Object) icon.actor
				?? (Object) icon.item ?? (Object) icon.patch ?? icon.generalObj).name)));
		if (gui.savePatchButton.gameObject.activeSelf) {
			FieldInfo[] corners = { typeof(ManualMapGeneratorGUI).GetField("patchX", BindingFlags.NonPublic | BindingFlags.Instance),
				typeof(ManualMapGeneratorGUI).GetField("patchY", BindingFlags.NonPublic | BindingFlags.Instance) };
			Vector2 xs = (Vector2) corners[0].GetValue(gui), ys = (Vector2) corners[1].GetValue(gui);
			output.WriteLine("selected x {0}..{1}, y {2}..{3}; patch name \"{4}\"", xs.x, xs.y, ys.x, ys.y, gui.patchNameField.text);
		}
		ShowMap(output, Framework.map);
	}

	#endregion
}

// Stand-in for the editor's UI under the pointer and the keyboard on its fields: a click on a palette icon, text typed
// into an input field and ended, a toggle switched, the mouse wheel (`call EditorInput.Icon 1`, `call EditorInput.Type
// patchNameField Room`, `call EditorInput.Check toggleIgnoreActors true`, `call EditorInput.Wheel 1`).
public class EditorInput : MonoBehaviour {
	public void Icon(int index) {
		GetComponent<ManualMapGeneratorGUI>().guiTileSetContent.GetComponentsInChildren<GUI_Icon>()[index].OnClick();
	}

	public void Hover(int index) {
		GetComponent<ManualMapGeneratorGUI>().guiTileSetContent.GetComponentsInChildren<GUI_Icon>()[index].OnHoverEnter();
	}

	public void Type(string field, string text) {
		InputField input = Player.FindActive(field).GetComponent<InputField>();
		input.text = text;
		input.onEndEdit.Invoke(text);
	}

	public void Check(string field, bool on) {
		Player.FindActive(field).GetComponent<Toggle>().isOn = on;
	}

	public void Wheel(float amount) {
		Input.Scroll(amount);
	}
}
