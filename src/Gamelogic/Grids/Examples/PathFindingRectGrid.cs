/*
 * Keeps a rectangle grid of walkable cells with a start and a goal, and redraws an A* path between
 * them after every edit. A left click toggles a cell's walkability, and a right click moves the
 * start or the goal in turn. Both then call UpdatePath, which clears the old markers and spawns
 * one marker per path point.
 */
using Gamelogic.Extensions;
using System.Linq;
using UnityEngine;

namespace Gamelogic.Grids.Examples
{
	/// <summary>
	/// This scene lets the user select a start point, a goal point, and a number of walls. 
	/// Then A* is used to generate a path from the start to the goal.
	/// </summary>
	public class PathFindingRectGrid : GridBehaviour<RectPoint>
	{
		public SpriteCell pathPrefab;
		public GameObject pathRoot;

		/// <summary>
		/// Flips on each accepted right click, so start and goal are set alternately.
		/// </summary>
		private bool selectStart = true;
		
		private RectPoint start;
		private RectPoint goal;

		private IGrid<WalkableCell, RectPoint> walkableGrid;

		#region GridBehaviourImplementation
		public override void InitGrid()
		{
			//Convenience for accessing IsWalkable property in WalkableCell.
			walkableGrid = Grid.CastValues<WalkableCell, RectPoint>();
			
			foreach (var p in walkableGrid)
			{
				walkableGrid[p].IsWalkable = true;
			}

			// Defaults to the first and last points in the grid's enumeration order, with every
			// cell walkable.
			start = walkableGrid.First();
			goal = walkableGrid.Last();

			UpdatePath();
		}
		#endregion

		#region Misc Methods
		/// <summary>
		/// Serves as both the A* step cost and the heuristic; from (0,0) to (3,4) it gives 5.
		/// </summary>
		private static float EuclideanDistance(RectPoint p, RectPoint q)
		{
			int dx = p.X - q.X;
			int dy = p.Y - q.Y;

			float sum = dx*dx + dy*dy;

			return Mathf.Sqrt(sum);
		}
		#endregion

		#region Event Handling
		public void OnLeftClick(RectPoint selectedPoint)
		{
			ToggleCellWalkability (selectedPoint);
			UpdatePath();
		}
		
		public void OnRightClick(RectPoint selectedPoint)
		{
			SetStartOrGoal(selectedPoint);
			UpdatePath();
		}

		private void ToggleCellWalkability(RectPoint selectedPoint)
		{
			walkableGrid[selectedPoint].IsWalkable = !walkableGrid[selectedPoint].IsWalkable;

			var color = walkableGrid[selectedPoint].IsWalkable ? ExampleUtils.Colors[0] : Color.black;

			walkableGrid[selectedPoint].Color = color;
		}

		private void SetStartOrGoal(RectPoint selectedPoint)
		{
			// Clicking the goal while the start is due falls into the else branch and sets the
			// goal to itself, so start and goal never share a point.
			if (selectStart && selectedPoint != goal)
			{
				start = selectedPoint;
				selectStart = false;
			}
			else if (selectedPoint != start)
			{
				goal = selectedPoint;
				selectStart = true;
			}
		}

		#endregion

		private void UpdatePath()
		{
			// Outside play mode deferred Destroy is not allowed, hence the immediate variant.
			if (Application.isPlaying)
			{
				pathRoot.transform.DestroyChildren();
			}
			else
			{
				pathRoot.transform.DestroyChildrenImmediate();
			}

			var path = Algorithms.AStar(
				Grid,
				start,
				goal,
				EuclideanDistance,
				c => ((WalkableCell)c).IsWalkable,
				EuclideanDistance);

			// With no path the grid is left without markers, since the old ones were already
			// removed.
			if (path == null)
			{
				return;
			}

			foreach (var p in path)
			{
				var pathCell = (SpriteCell)Instantiate(pathPrefab);

				pathCell.transform.parent = pathRoot.transform;
				pathCell.transform.localScale = Vector3.one *0.5f;
				pathCell.transform.localPosition = Map[p];

				if (p == start)
				{
					pathCell.Color = ExampleUtils.Colors[1];
				}
				else if (p == goal)
				{
					pathCell.Color = ExampleUtils.Colors[3];
				}
				else
				{
					pathCell.Color = ExampleUtils.Colors[2];
				}
			}
		}
	}
}
