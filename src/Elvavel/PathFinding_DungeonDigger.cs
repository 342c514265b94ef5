/*
 * A* search on a grid of Nodes kept in static state, so only one search can run at a time. Init
 * sets the heap orderings, InitializeGrid builds the grid from a map of blocked cells, and
 * FindPath reuses the same nodes after resetting those touched by the last search. Blocked cells
 * are not excluded but cost NODE_COST to enter instead of 1. Path turns the parent chain from goal
 * back to start into a queue of points that leaves out the start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Elvavel
{
	/// <summary>
	/// A* grid cell. g is the cost so far and h is the Manhattan distance to the goal (the longer
	/// axis with diagonal steps). Equality compares coordinates only.
	/// </summary>
	public class Node : IComparable<Node>
	{
		public Node parent;
		public bool walkable;
		public int x;
		public int y;
		public float g;
		public int h;

		public Node(int x, int y, bool walkable = true)
		{
			this.x = x;
			this.y = y;
			this.walkable = walkable;
		}

		public float F
		{
			get { return g + h; }
		}

		public void Reset()
		{
			parent = null;
			g = 0;
			h = 0;
		}

		public override string ToString()
		{
			return "Node[" + x + ", " + y + "]::G: " + g + " H: " + h + " F: " + F;
		}

		public override bool Equals(System.Object obj)
		{
			if (obj == null)
			{
				return false;
			}
			Node p = (Node)obj;
			return (x == p.x) && (y == p.y);
		}
               
		public override int GetHashCode()
		{
			return x ^ y ^ h;
		}

		public static int CompareF(Node obj1, Node obj2)
		{
			// -1 = less than, 1 = more than, 0 = equal
			if (obj1.F < obj2.F)
			{
				return -1;
			}
			if (obj1.F > obj2.F)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Orders by h rather than g, so visitedList yields the node with the smallest estimated
		/// distance to the goal.
		/// </summary>
		public static int CompareG(Node obj1, Node obj2)
		{
			// -1 = less than, 1 = more than, 0 = equal
			if (obj1.h < obj2.h)
			{
				return -1;
			}
			if (obj1.h > obj2.h)
			{
				return 1;
			}
			return 0;
		}

		public int CompareTo(Node obj)
		{
			// -1 = less than, 1 = more than, 0 = equal
			if (F < obj.F)
			{
				return -1;
			}
			if (F > obj.F)
			{
				return 1;
			}
			return 0;
		}       
	}
    
	public class Path
	{
		public bool isGoalWalkable;
		public bool isPartial;
		public Vector2 goalPoint;
		public float cost;
		List<Vector2> points = new List<Vector2>();

		public Path()
		{
		}

		/// <summary>
		/// Used when the goal is never reached: the goal counts as unwalkable and the path is
		/// marked partial.
		/// </summary>
		public Path(Node target)
			: this(target, false)
		{
			isPartial = true;
		}

		/// <summary>
		/// cost becomes the largest F along the chain. Example: for the chain (0,0) to (1,0) to
		/// (2,0), the points are collected goal first, reversed to (0,0),(1,0),(2,0), and dropping
		/// index 0 leaves (1,0),(2,0). A target with no parent gives an empty path.
		/// </summary>
		public Path(Node target, bool walkable)
		{
			isGoalWalkable = walkable;
			Node current = target.parent;
			cost = target.F;          
			goalPoint = new Vector2(target.x, target.y);
			points.Add(goalPoint);
			while (current != null)
			{
				points.Add(new Vector2(current.x, current.y));
				if (current.F > cost)
				{
					cost = current.F;
				}
				current = current.parent;
			}
			points.Reverse();
			points.RemoveAt(0);
		}

		public Vector2 GetNextPoint()
		{
			if (points.Count == 0)
			{
				throw new Exception("Attempted to get the next point of an exhausted path.");
			}
			Vector2 returnValue = points[0];
			points.RemoveAt(0);
			return returnValue;
		}

		public int GetDistance()
		{
			// Return the path size, this is number of point left until reach the destiny
			return points.Count;
		}
	}

	[AddComponentMenu("Scripts/Elvavel/PathFinding/PathFindDungeonDigger")]
	public class PathFindDungeonDigger : MonoBehaviour
	{
		static Node[,] grid;
		static int gridWidth;
		static int gridHeight;

		/// <summary>
		/// Cost of stepping into a blocked cell; walkable cells cost 1.
		/// </summary>
		static int NODE_COST = 7;

		/// <summary>
		/// openDic mirrors openList for membership tests and closedList holds expanded nodes.
		/// visitedList gathers every node given costs, so those nodes can be reset later and the
		/// nearest one returned when the search fails.
		/// </summary>
		static BinaryHeap<Node> openList = new BinaryHeap<Node>();
		static Dictionary<Node, int> openDic = new Dictionary<Node, int>();
		static Dictionary<Node, int> closedList = new Dictionary<Node, int>();
		static BinaryHeap<Node> visitedList = new BinaryHeap<Node>();
		
		/// <summary>
		/// Must run before the first FindPath, since the heaps need these orderings.
		/// </summary>
		public static void Init()
		{
			openList.comparison = new Comparison<Node>(Node.CompareF);
			visitedList.comparison = new Comparison<Node>(Node.CompareG);
		}

		/// <summary>
		/// true in map means blocked; the first index is x and the second is y.
		/// </summary>
		public static void InitializeGrid(bool[,] map)
		{
			gridWidth = map.GetLength(0);
			gridHeight = map.GetLength(1);
			grid = new Node[gridWidth, gridHeight];

			for (int i = 0; i < gridWidth; i++)
			{
				for (int j = 0; j < gridHeight; j++)
				{
					grid[i, j] = new Node(i, j, !map[i, j]);
				}
			}
		}

		public static Path FindPath(Actor start, Actor goal)
		{
			return FindPath(new Vector2((int)start.transform.position.x, (int)start.transform.position.y), new Vector2((int)goal.transform.position.x, (int)goal.transform.position.y));
		}

		/// <summary>
		/// Start and goal must lie inside the grid, or the array lookup throws.
		/// </summary>
		public static Path FindPath(Vector2 start, Vector2 goal)
		{
			// Must come before visitedList.Clear, since it drains that heap to reset the previous
			// search's nodes.
			ResetPreviouslyVisitedNodes();
			openList.Clear();
			closedList.Clear();
			visitedList.Clear();
            
			openDic.Clear();
            
			int xStart = (int)start.x;
			int yStart = (int)start.y;
			int xTarget = (int)goal.x;
			int yTarget = (int)goal.y;
            
			Node startNode = grid[xStart, yStart];
			Node goalNode = grid[xTarget, yTarget];

			// When start equals goal, the goal has no parent after Reset, so the returned path
			// holds no points.
			if (start == goal)
			{
				goalNode.Reset();
				return new Path(goalNode, goalNode.walkable);
			}
            
			openList.Add(startNode);
			try
			{
				openDic.Add(startNode, startNode.GetHashCode());
			}
			catch (ArgumentException)
			{
			}
            
			startNode.Reset();
			goalNode.Reset();
            
			while (openList.Count > 0)
			{
				// Get the next lowest F cost
				Node current = openList.Remove();
				openDic.Remove(current);
                
				try
				{
					closedList.Add(current, current.GetHashCode());
				}
				catch (ArgumentException)
				{
                    
				}
                
				visitedList.Add(current);
                
				// Get all the four neighbours
				Node[] neighbours = GetNeighbourNodes(current.x, current.y);
                
				for (int i = 0; i < 4; i++)
				{
					if (neighbours[i] == null)
					{
						continue;
					}

					Node neighbour = neighbours[i];
					float cost = 1;
                    
					// The goal is accepted as soon as it is a neighbour, before the closed and
					// walkable checks, so a blocked goal still ends the search and the Path
					// records that it is blocked. Comparing references works because each cell has
					// exactly one Node.
					if (neighbour == goalNode)
					{
						neighbour.parent = current;
						return new Path(goalNode, goalNode.walkable);
					}

					if (closedList.ContainsKey(neighbour))
					{
						continue;
					}
                    
					if (!neighbour.walkable)
					{
						cost = NODE_COST;
					}

					// On a first visit, h is set from the target and g from the parent. Otherwise
					// the node is re-parented only if the new route lowers F, and Reorder moves it
					// to its new place in the heap.
					if (!openDic.ContainsKey(neighbour))
					{
						neighbour.Reset();
						neighbour.h = ManhattanHeuristic(neighbour, xTarget, yTarget);
						neighbour.g = current.g + cost;
						neighbour.parent = current;
                        
						visitedList.Add(neighbour);
						openList.Add(neighbour);
                        
						try
						{
							openDic.Add(neighbour, neighbour.GetHashCode());
						}
						catch (ArgumentException)
						{
                            
						}
					}
					else
					{
						float g = current.g + cost;
                        
						if (g + neighbour.h < neighbour.F)
						{
							neighbour.g = g;
							neighbour.parent = current;
							openList.Reorder(neighbour);
						}
					}
				}
			}
            
			// No possible path found, so return the path with the nearest position to the goal
			return new Path(visitedList.Remove());
		}

		static void ResetPreviouslyVisitedNodes()
		{
			int visitCount = visitedList.Count;
			for (int i = 0; i < visitCount; i++)
			{
				visitedList.Remove().Reset();
			}
		}

		/// <summary>
		/// Slots hold (x, y+1), (x, y-1), (x+1, y) and (x-1, y); a slot outside the grid stays
		/// null.
		/// </summary>
		static Node[] GetNeighbourNodes(int x, int y)
		{
			Node[] neighbours = new Node[4];

			if (y + 1 < gridHeight)
			{
				neighbours[0] = grid[x, y + 1];
			}
			if (y - 1 >= 0)
			{
				neighbours[1] = grid[x, y - 1];
			}
			if (x + 1 < gridWidth)
			{
				neighbours[2] = grid[x + 1, y];
			}
			if (x - 1 >= 0)
			{
				neighbours[3] = grid[x - 1, y];
			}

			return neighbours;
		}

		/// <summary>
		/// Example: node (2,5) with target (6,3) gives 4 + 2 = 6.
		/// </summary>
		static int ManhattanHeuristic(Node node, int xTarget, int yTarget)
		{
			return Mathf.Abs(node.x - xTarget) + Mathf.Abs(node.y - yTarget);
		}
	}
}
