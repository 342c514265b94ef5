// Stand-in for Gamelogic Grids (Gamelogic.Grids.RectPoint, PointList): grid points of a rectangular grid and lists of them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gamelogic.Grids
{
	[Serializable]
	public struct RectPoint : IEquatable<RectPoint>
	{
		[SerializeField] private int x;
		[SerializeField] private int y;

		public RectPoint(int x, int y) { this.x = x; this.y = y; }

		public int X { get { return x; } }
		public int Y { get { return y; } }

		/// <summary>The number of orthogonal steps between the two points.</summary>
		public int DistanceFrom(RectPoint other) { return Math.Abs(x - other.x) + Math.Abs(y - other.y); }

		public bool Equals(RectPoint other) { return x == other.x && y == other.y; }
		public override bool Equals(object other) { return other is RectPoint && Equals((RectPoint)other); }
		public override int GetHashCode() { return x * 397 ^ y; }
		public static bool operator ==(RectPoint p, RectPoint q) { return p.Equals(q); }
		public static bool operator !=(RectPoint p, RectPoint q) { return !p.Equals(q); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public class PointList<TPoint> : IEnumerable<TPoint>
	{
		private readonly List<TPoint> points = new List<TPoint>();

		public int Count { get { return points.Count; } }
		public TPoint this[int index] { get { return points[index]; } }
		public void Add(TPoint point) { points.Add(point); }
		public void RemoveAt(int index) { points.RemoveAt(index); }
		public IEnumerator<TPoint> GetEnumerator() { return points.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public static class PointListExtensions
	{
		public static PointList<TPoint> ToPointList<TPoint>(this IEnumerable<TPoint> points)
		{
			var list = new PointList<TPoint>();
			foreach (TPoint point in points)
			{
				list.Add(point);
			}
			return list;
		}
	}
}
