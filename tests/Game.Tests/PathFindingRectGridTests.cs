using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using Gamelogic.Grids.Examples;
using UnityEngine;
using Xunit;

// The grid example as its scene builds it: right clicks set start and goal, left clicks toggle walls, and the path
// (the markers under pathRoot) goes round the walls, or is gone when they close every way.
public class PathFindingRectGridTests
{
	// Cell (x, y) of the scene's grid is centred at screen pixel (120x + 120, 120y + 540).
	static void Click(int button, int x, int y)
	{
		Input.Click(button, 120 * x + 120, 120 * y + 540);
		Engine.Frame();
		Engine.Frame();
	}

	static List<RectPoint> Path(PathFindingRectGrid example)
	{
		return example.pathRoot.GetComponentsInChildren<SpriteCell>().Select(c => example.Map[c.transform.position]).ToList();
	}

	[Fact]
	public void PathGoesRoundAWallAndThereIsNoneWhenWallsCloseEveryWay()
	{
		Engine.Reset();
		Scenes.Build("PathFindingRectGrid");
		Engine.Frame();
		PathFindingRectGrid example = Object.FindObjectOfType<PathFindingRectGrid>();
		Click(1, 0, 3);	// start
		Click(1, 7, 3);	// goal
		Assert.Equal(Enumerable.Range(0, 8).Select(x => new RectPoint(x, 3)), Path(example));

		Click(0, 3, 3);	// a wall in the straight line
		List<RectPoint> path = Path(example);
		Assert.Equal(new RectPoint(0, 3), path.First());
		Assert.Equal(new RectPoint(7, 3), path.Last());
		Assert.DoesNotContain(new RectPoint(3, 3), path);
		Assert.Equal(10, path.Count);
		Assert.All(path.Zip(path.Skip(1)), step => Assert.Equal(1, step.First.DistanceFrom(step.Second)));

		for (int y = 0; y < 8; y++)
		{
			if (y != 3)
			{
				Click(0, 3, y);	// the rest of column 3
			}
		}
		Assert.Empty(Path(example));
		Assert.Empty(Engine.Errors);
	}
}
