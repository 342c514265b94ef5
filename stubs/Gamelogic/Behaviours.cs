// Stand-in for Gamelogic Grids (GridBehaviour, SpriteCell, GLMonoBehaviour, TransformExtensions, ExampleUtils): the grid's scene side.
using System.Reflection;
using Gamelogic.Extensions;
using Gamelogic.Grids.Examples;
using UnityEngine;

namespace Gamelogic.Extensions
{
	public class GLMonoBehaviour : MonoBehaviour
	{
		public static new T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Object.Instantiate(original, position, rotation);
		}
	}

	public static class TransformExtensions
	{
		public static void DestroyChildren(this Transform transform)
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Object.Destroy(transform.GetChild(i).gameObject);
			}
		}

		public static void DestroyChildrenImmediate(this Transform transform)
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Object.DestroyImmediate(transform.GetChild(i).gameObject);
			}
		}
	}
}

namespace Gamelogic.Grids
{
	/// <summary>A grid cell drawn by the SpriteRenderer on its object; Dimensions is its size in world units.</summary>
	[RequireComponent(typeof(SpriteRenderer))]
	public class SpriteCell : MonoBehaviour
	{
		public Vector2 Dimensions = Vector2.one;

		public Color Color
		{
			get { return GetComponent<SpriteRenderer>().color; }
			set { GetComponent<SpriteRenderer>().color = value; }
		}
	}

	/// <summary>
	/// A behaviour holding a grid and its map. With a cell prefab set (the grid builder's part, as a scene sets
	/// it) it fills a rectangle of gridSize with copies of the prefab at start, centred on the screen, calls
	/// InitGrid, and hands a mouse click on a cell to the behaviour's OnLeftClick(point) / OnRightClick(point).
	/// </summary>
	public class GridBehaviour<TPoint> : GLMonoBehaviour
	{
		public SpriteCell cellPrefab;
		public Vector2 gridSize;

		public IGrid<MonoBehaviour, TPoint> Grid { get; private set; }
		public IMap3D<TPoint> Map { get; private set; }

		public virtual void InitGrid() { }

		private void Start()
		{
			if (cellPrefab == null)
			{
				return;
			}
			// The builder makes rectangles of RectPoint, the only grids the sources build.
			var grid = RectGrid<MonoBehaviour>.Rectangle((int)gridSize.x, (int)gridSize.y);
			var map = new RectMap(cellPrefab.Dimensions).WithWindow(ExampleUtils.ScreenRect).AlignMiddleCenter(grid).To3DXY();
			foreach (RectPoint point in grid)
			{
				SpriteCell cell = Instantiate(cellPrefab, map[point], Quaternion.identity);
				cell.transform.parent = transform;
				cell.name = point.ToString();
				grid[point] = cell;
			}
			Grid = (IGrid<MonoBehaviour, TPoint>)grid;
			Map = (IMap3D<TPoint>)map;
			InitGrid();
		}

		private void Update()
		{
			string handler = Input.GetMouseButtonDown(0) ? "OnLeftClick" : Input.GetMouseButtonDown(1) ? "OnRightClick" : null;
			if (Grid == null || handler == null)
			{
				return;
			}
			TPoint point = Map[Camera.main.ScreenToWorldPoint(Input.mousePosition)];
			MethodInfo method = GetType().GetMethod(handler, new[] { typeof(TPoint) });
			if (Grid.Contains(point) && method != null)
			{
				method.Invoke(this, new object[] { point });
			}
		}
	}
}

namespace Gamelogic.Grids.Examples
{
	public static class ExampleUtils
	{
		/// <summary>Open cell, start, path, goal.</summary>
		public static readonly Color[] Colors = { Color.white, Color.green, new Color(1f, 1f, 0f), Color.red };

		/// <summary>The world rectangle the main camera sees.</summary>
		public static Rect ScreenRect
		{
			get
			{
				Vector3 min = Camera.main.ScreenToWorldPoint(Vector3.zero);
				Vector3 max = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
				return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
			}
		}
	}
}
