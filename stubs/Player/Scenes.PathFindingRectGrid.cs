// Stand-in for the grid example's scene (PathFindingRectGrid): the main camera over the example's 8 x 8 grid of walkable
// cells, one world unit each, so a cell is 120 x 120 screen pixels and cell (x, y) is centred at pixel
// (120x + 120, 120y + 540). `show` adds the grid as a map.
using System.IO;
using System.Linq;
using Gamelogic.Grids;
using Gamelogic.Grids.Examples;
using UnityEngine;

public static partial class Scenes {
	public static void BuildPathFindingRectGrid() {
		Root("Main Camera", go => {
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -10f);
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 8f;	// 16 units over the 1920 pixels of the screen's height
		});
		Root("PathFindingRectGrid", go => {
			PathFindingRectGrid example = go.AddComponent<PathFindingRectGrid>();
			example.cellPrefab = Load<WalkableCell>("Cells/WalkableCell");
			example.gridSize = new Vector2(8f, 8f);
		});
		ShowExtra = ShowPathFindingRectGrid;
	}

	// The grid as its colours show it, top row first: # wall, S start, * path, G goal, . open.
	static void ShowPathFindingRectGrid(TextWriter output) {
		PathFindingRectGrid example = Object.FindObjectOfType<PathFindingRectGrid>();
		var marks = example.pathRoot.GetComponentsInChildren<SpriteCell>()
			.ToDictionary(c => example.Map[c.transform.position], c => ".S*G"[System.Array.IndexOf(ExampleUtils.Colors, c.Color)]);
		for (int y = (int) example.gridSize.y - 1; y >= 0; y--) {
			output.WriteLine(string.Concat(Enumerable.Range(0, (int) example.gridSize.x).Select(x => {
				RectPoint p = new RectPoint(x, y);
				return marks.ContainsKey(p) ? marks[p] : ((SpriteCell) example.Grid[p]).Color.Equals(Color.black) ? '#' : '.';
			})));
		}
	}
}
