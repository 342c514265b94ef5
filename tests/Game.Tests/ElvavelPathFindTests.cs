using System.Collections.Generic;
using Elvavel;
using UnityEngine;
using Xunit;

// Path finding through PathFindSystem (and so its BinaryHeaps) on a 5x5 map of floor tiles.
public class ElvavelPathFindTests
{
	// Builds the map as a loaded map is built: a geometry tile registered on every node.
	static void MakeMap(List<Vector2> walls)
	{
		Engine.Reset();
		Map map = new GameObject("Map").AddComponent<Map>();
		map.width = 5;
		map.height = 5;
		map.Initialize();
		for (int x = 0; x < 5; x++)
			for (int y = 0; y < 5; y++)
			{
				MapObject tile = new GameObject("Tile").AddComponent<MapObject>();
				tile.objectType = MapObject.ObjectType.Geometry;
				tile.isSolid = walls.Contains(new Vector2(x, y));
				map.RegisterMapObject(tile, x, y);
			}
		Framework.SetAsCurrentMap(map);
		PathFindSystem.Init();
	}

	static List<Vector2> Wall(int height)
	{
		List<Vector2> wall = new List<Vector2>();
		for (int y = 0; y < height; y++) wall.Add(new Vector2(2, y));
		return wall;
	}

	[Fact]
	public void PathGoesRoundAWall()
	{
		MakeMap(Wall(4));	// column x = 2 is open only at the top, y = 4

		Path path = PathFindSystem.FindPath(new Vector2(0, 0), new Vector2(4, 0));

		Assert.False(path.isPartial);
		Assert.True(path.isGoalWalkable);
		Assert.Equal(12, path.GetDistance());	// up 4, across 4, down 4
		Vector2 at = new Vector2(0, 0);
		while (path.GetDistance() > 0)
		{
			Vector2 next = path.GetNextPoint();
			Assert.Equal(1, Utilities.ManhattanDistance(at, next));
			Assert.True(Framework.map.IsNodeWalkable((int)next.x, (int)next.y));
			at = next;
		}
		Assert.Equal(new Vector2(4, 0), at);

		// A second search on the same map reuses the heaps and gives the same length.
		Assert.Equal(12, PathFindSystem.FindPath(new Vector2(0, 0), new Vector2(4, 0)).GetDistance());
	}

	[Fact]
	public void PathTakesTheShorterGap()
	{
		List<Vector2> wall = Wall(4);
		wall.Remove(new Vector2(2, 0));	// gaps at y = 0 and y = 4

		MakeMap(wall);

		Path path = PathFindSystem.FindPath(new Vector2(0, 1), new Vector2(4, 1));

		Assert.Equal(6, path.GetDistance());	// down 1, across 4, up 1; the top gap takes 10
	}

	[Fact]
	public void NoPathThroughAClosedWall()
	{
		MakeMap(Wall(5));

		Path path = PathFindSystem.FindPath(new Vector2(0, 0), new Vector2(4, 0));

		Assert.True(path.isPartial);
		Assert.Equal(new Vector2(1, 0), path.goalPoint);	// the visited tile nearest the goal
		while (path.GetDistance() > 0)
			Assert.True(path.GetNextPoint().x < 2);
	}
}
