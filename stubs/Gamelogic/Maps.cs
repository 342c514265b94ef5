// Stand-in for Gamelogic Grids (Gamelogic.Grids.IMap, RectMap, MapExtensions): maps between grid points and world positions.
using UnityEngine;

namespace Gamelogic.Grids
{
	/// <summary>map[point] is the cell's centre; map[position] is the point whose cell holds it.</summary>
	public interface IMap<TPoint>
	{
		Vector2 this[TPoint point] { get; }
		TPoint this[Vector2 position] { get; }
	}

	public interface IMap3D<TPoint>
	{
		Vector3 this[TPoint point] { get; }
		TPoint this[Vector3 position] { get; }
	}

	public abstract class AbstractMap<TPoint> : IMap<TPoint>
	{
		internal Rect window;
		internal Vector2 offset;

		protected abstract Vector2 ToWorld(TPoint point);
		protected abstract TPoint FromWorld(Vector2 position);

		public Vector2 this[TPoint point] { get { return ToWorld(point) + offset; } }
		public TPoint this[Vector2 position] { get { return FromWorld(position - offset); } }

		/// <summary>The world rectangle the Align methods place the grid in.</summary>
		public IMap<TPoint> WithWindow(Rect window)
		{
			this.window = window;
			return this;
		}
	}

	/// <summary>Cells of the given dimensions, point (x, y) centred at (x * width, y * height).</summary>
	public class RectMap : AbstractMap<RectPoint>
	{
		private readonly Vector2 cellDimensions;

		public RectMap(Vector2 cellDimensions) { this.cellDimensions = cellDimensions; }

		protected override Vector2 ToWorld(RectPoint point)
		{
			return new Vector2(point.X * cellDimensions.x, point.Y * cellDimensions.y);
		}

		protected override RectPoint FromWorld(Vector2 position)
		{
			return new RectPoint(Mathf.FloorToInt(position.x / cellDimensions.x + 0.5f), Mathf.FloorToInt(position.y / cellDimensions.y + 0.5f));
		}
	}

	public static class MapExtensions
	{
		/// <summary>Moves the map so the middle of the grid's cells is the centre of the map's window.</summary>
		public static IMap<TPoint> AlignMiddleCenter<TPoint>(this IMap<TPoint> map, IGridSpace<TPoint> grid)
		{
			var aligned = (AbstractMap<TPoint>)map;
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			foreach (TPoint point in grid)
			{
				Vector2 position = map[point];
				min = new Vector2(Mathf.Min(min.x, position.x), Mathf.Min(min.y, position.y));
				max = new Vector2(Mathf.Max(max.x, position.x), Mathf.Max(max.y, position.y));
			}
			aligned.offset += aligned.window.center - (min + max) / 2f;
			return map;
		}

		/// <summary>The map in the XY plane (z = 0).</summary>
		public static IMap3D<TPoint> To3DXY<TPoint>(this IMap<TPoint> map) { return new Map3DXY<TPoint>(map); }

		private class Map3DXY<TPoint> : IMap3D<TPoint>
		{
			private readonly IMap<TPoint> map;

			public Map3DXY(IMap<TPoint> map) { this.map = map; }

			public Vector3 this[TPoint point] { get { Vector2 p = map[point]; return new Vector3(p.x, p.y, 0f); } }
			public TPoint this[Vector3 position] { get { return map[new Vector2(position.x, position.y)]; } }
		}
	}
}
