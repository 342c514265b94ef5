// Stand-in for Gamelogic Grids (Gamelogic.Grids.IGrid, RectGrid, GridExtensions, Algorithms): grids of cells over points, and A* over them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gamelogic.Grids
{
	/// <summary>A set of points (enumerated in order) that a map can be aligned to.</summary>
	public interface IGridSpace<TPoint> : IEnumerable<TPoint>
	{
		bool Contains(TPoint point);
	}

	public interface IGrid<TPoint> : IGridSpace<TPoint>
	{
		object this[TPoint point] { get; set; }
		/// <summary>The grid's points next to this one (for path finding).</summary>
		IEnumerable<TPoint> GetNeighbors(TPoint point);
	}

	public interface IGrid<TCell, TPoint> : IGrid<TPoint>
	{
		new TCell this[TPoint point] { get; set; }
	}

	public abstract class AbstractUniformGrid<TCell, TPoint> : IGrid<TCell, TPoint>
	{
		private readonly TCell[] cells;

		protected AbstractUniformGrid(int width, int height)
		{
			Width = width;
			Height = height;
			cells = new TCell[width * height];
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>The storage index of a point, -1 off the grid.</summary>
		protected abstract int IndexOf(TPoint point);
		protected abstract TPoint PointAt(int index);
		public abstract IEnumerable<TPoint> GetNeighbors(TPoint point);

		public bool Contains(TPoint point) { return IndexOf(point) >= 0; }

		public TCell this[TPoint point]
		{
			get { return cells[IndexOf(point)]; }
			set { cells[IndexOf(point)] = value; }
		}

		object IGrid<TPoint>.this[TPoint point]
		{
			get { return this[point]; }
			set { this[point] = (TCell)value; }
		}

		public IEnumerator<TPoint> GetEnumerator()
		{
			for (int i = 0; i < cells.Length; i++)
			{
				yield return PointAt(i);
			}
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>A width x height rectangle of points (0, 0) to (width - 1, height - 1), row by row.</summary>
	public class RectGrid<TCell> : AbstractUniformGrid<TCell, RectPoint>
	{
		private RectGrid(int width, int height) : base(width, height) { }

		public static RectGrid<TCell> Rectangle(int width, int height) { return new RectGrid<TCell>(width, height); }

		protected override int IndexOf(RectPoint point)
		{
			return point.X >= 0 && point.X < Width && point.Y >= 0 && point.Y < Height ? point.Y * Width + point.X : -1;
		}

		protected override RectPoint PointAt(int index) { return new RectPoint(index % Width, index / Width); }

		public override IEnumerable<RectPoint> GetNeighbors(RectPoint point)
		{
			var around = new[] {
				new RectPoint(point.X + 1, point.Y), new RectPoint(point.X, point.Y + 1),
				new RectPoint(point.X - 1, point.Y), new RectPoint(point.X, point.Y - 1) };
			foreach (RectPoint next in around)
			{
				if (Contains(next))
				{
					yield return next;
				}
			}
		}
	}

	/// <summary>A view of a grid whose cells are read as TCell (CastValues).</summary>
	internal class CastGrid<TCell, TPoint> : IGrid<TCell, TPoint>
	{
		private readonly IGrid<TPoint> grid;

		public CastGrid(IGrid<TPoint> grid) { this.grid = grid; }

		public TCell this[TPoint point] { get { return (TCell)grid[point]; } set { grid[point] = value; } }
		object IGrid<TPoint>.this[TPoint point] { get { return grid[point]; } set { grid[point] = value; } }
		public bool Contains(TPoint point) { return grid.Contains(point); }
		public IEnumerable<TPoint> GetNeighbors(TPoint point) { return grid.GetNeighbors(point); }
		public IEnumerator<TPoint> GetEnumerator() { return grid.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public static class GridExtensions
	{
		public static IGrid<TNewCell, TPoint> CastValues<TNewCell, TPoint>(this IGrid<TPoint> grid)
		{
			return new CastGrid<TNewCell, TPoint>(grid);
		}

		/// <summary>The cell at the point, or null (default) off the grid.</summary>
		public static TCell GetCell<TCell, TPoint>(this IGrid<TCell, TPoint> grid, TPoint point)
		{
			return grid.Contains(point) ? grid[point] : default(TCell);
		}
	}

	public static class Algorithms
	{
		/// <summary>
		/// The cheapest path from start to goal, both included, stepping between neighbouring points; every
		/// cell it enters on the way must be accessible (the goal itself may be occupied: the callers ask for
		/// paths to the cell a unit stands on). Null when there is none.
		/// </summary>
		public static IEnumerable<TPoint> AStar<TCell, TPoint>(this IGrid<TCell, TPoint> grid, TPoint start, TPoint goal,
			Func<TPoint, TPoint, float> heuristicCostEstimate, Func<TCell, bool> isAccessible, Func<TPoint, TPoint, float> neighborToNeighborCost)
		{
			var same = EqualityComparer<TPoint>.Default;
			var costs = new Dictionary<TPoint, float> { { start, 0f } };
			var cameFrom = new Dictionary<TPoint, TPoint>();
			var done = new HashSet<TPoint>();
			var open = new PriorityQueue<TPoint, float>();
			open.Enqueue(start, heuristicCostEstimate(start, goal));
			TPoint current;
			float priority;
			while (open.TryDequeue(out current, out priority))
			{
				if (same.Equals(current, goal))
				{
					var path = new List<TPoint> { current };
					while (cameFrom.TryGetValue(current, out current))
					{
						path.Insert(0, current);
					}
					return path;
				}
				if (!done.Add(current))
				{
					continue;
				}
				foreach (TPoint next in grid.GetNeighbors(current))
				{
					if (done.Contains(next) || !(same.Equals(next, goal) || isAccessible(grid[next])))
					{
						continue;
					}
					float cost = costs[current] + neighborToNeighborCost(current, next);
					float known;
					if (costs.TryGetValue(next, out known) && known <= cost)
					{
						continue;
					}
					costs[next] = cost;
					cameFrom[next] = current;
					open.Enqueue(next, cost + heuristicCostEstimate(next, goal));
				}
			}
			return null;
		}
	}
}
