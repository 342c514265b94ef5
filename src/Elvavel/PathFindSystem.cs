/*
 * Runs an A* search over a grid sized to Framework.map, with optional diagonal steps costing 1.4
 * against 1 for straight ones. Walkability is not stored when the grid is built but asked of
 * Framework.map each time a neighbour is examined, so the flags ignoreActors and ignoreGeometry
 * change the result per call. Init and InitializeGrid must run before FindPath. All open, closed
 * and visited state is static and shared, and each search resets the nodes the previous one
 * touched, so only one search can run at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Runtime.CompilerServices;
using System;

namespace Elvavel {
[AddComponentMenu ("Scripts/Elvavel/PathFinding/PathFindSystem")]
public class PathFindSystem : MonoBehaviour {

	/// <summary>
	/// The open heap is ordered by Node.CompareF and the visited heap by Node.CompareG.
	/// </summary>
	public static void Init() {

		openList.comparison = Node.CompareF;
		visitedList.comparison = Node.CompareG;

	}

	static public void InitializeGrid() {

		// Every node starts walkable, and the search overwrites the flag of each neighbour it
		// examines.
		grid = new Node[Framework.map.width, Framework.map.height];

		for(int x=0;x<Framework.map.width;x++)
			for (int y=0;y<Framework.map.height;y++)
				grid [x, y] = new Node (x, y, true);
	}
		
	/// <summary>
	/// These overloads truncate actor and vector positions to whole cells and forward every flag
	/// unchanged.
	/// </summary>
	static public Path FindPath(Actor start, Actor goal, bool ignoreActors = false, bool useDiagonalMovement = false, bool ignoreGeometry = false) { 	
		return FindPath(new Vector2((int)start.transform.position.x, (int)start.transform.position.y), new Vector2((int)goal.transform.position.x, (int)goal.transform.position.y), ignoreActors, useDiagonalMovement, ignoreGeometry); }

	static public Path FindPath(Actor start, Vector2 goal, bool ignoreActors = false, bool useDiagonalMovement = false, bool ignoreGeometry = false) { 	
		return FindPath(new Vector2((int)start.transform.position.x, (int)start.transform.position.y), new Vector2((int)goal.x, (int)goal.y), ignoreActors, useDiagonalMovement, ignoreGeometry); }

	static public Path FindPath(Vector2 start, Actor goal, bool ignoreActors = false, bool useDiagonalMovement = false, bool ignoreGeometry = false) { 	
		return FindPath(new Vector2((int)start.x, (int)start.y), new Vector2((int)goal.transform.position.x, (int)goal.transform.position.y), ignoreActors, useDiagonalMovement, ignoreGeometry); }


	static public Path FindPath(Vector2 start, Vector2 goal, bool ignoreActors = false, bool useDiagonalMovement = false, bool ignoreGeometry = false) {

		// Nodes left with costs and parents by the last search are reset before the lists are
		// cleared.
		ResetPreviouslyVisitedNodes ();

		openList.Clear ();
		closedList.Clear ();
		visitedList.Clear ();

		openDic.Clear ();

		int xStart = (int)start.x;
		int yStart = (int)start.y;

		int xTarget = (int)goal.x;
		int yTarget = (int)goal.y;

		Node startNode = grid [xStart, yStart];
		Node targetNode = grid [xTarget, yTarget];

		// Equal start and goal give an empty Path before anything is queued.
		if (start == goal) {
			return new Path ();
		}

		openList.Add (startNode);
		try {
			// Dictionary.Add throws ArgumentException on a duplicate key, so these catches make a
			// repeated add do nothing.
			openDic.Add (startNode, startNode.GetHashCode());
		}
		catch(System.ArgumentException){

		}

		startNode.Reset ();
		targetNode.Reset ();

		// Only the start node needs h set here, since every other node gets its h when first
		// reached.
		startNode.h = ManhattanHeuristic (startNode, xTarget, yTarget, useDiagonalMovement);

		//main loop
		while (openList.Count > 0) {
			Node nextStep = openList.Remove ();

			openDic.Remove (nextStep);

			try {
				closedList.Add (nextStep,nextStep.GetHashCode());
			}
			catch(System.ArgumentException){

			}

			visitedList.Add (nextStep);

			Node[] neighbourNodes = GetNeighbourNodes (nextStep.x, nextStep.y, useDiagonalMovement);

			for (int i = 0; i < neighbourNodes.Length; i++) {
				if (neighbourNodes [i] == null) continue;

				Node neighbourWalkableNode = neighbourNodes [i];

				// Slots 4 to 7 from GetNeighbourNodes are the diagonals, so they take
				// DIAGONAL_COST.
				float cost = STRAIGHT_COST;

				if (i >= 4)
					cost = DIAGONAL_COST;

				// The flag is rewritten on every examination, so a cell can change between
				// searches as actors move, while ignoreGeometry treats every cell as open.
				neighbourWalkableNode.walkable = ignoreGeometry ? true : Framework.map.IsNodeWalkable (neighbourWalkableNode.x, neighbourWalkableNode.y, ignoreActors);

				//if the node is the target we don't set up the node as close node to allow retrace path
				if (neighbourWalkableNode == targetNode) {
					// The target is tested after its walkability is refreshed but before it can be
					// skipped, so a blocked target still returns a Path carrying walkable false.
					neighbourWalkableNode.parent = nextStep;

					return new Path(targetNode, targetNode.walkable);
				}

				// Blocked nodes and nodes already expanded are skipped.
				if (!neighbourWalkableNode.walkable || closedList.ContainsKey (neighbourWalkableNode)) continue;

				if (!openDic.ContainsKey (neighbourWalkableNode)) {		
					// A node reached for the first time gets h and g, its parent, and a place in
					// the visited heap, the open heap and openDic.
					neighbourWalkableNode.h = ManhattanHeuristic (neighbourWalkableNode, xTarget, yTarget, useDiagonalMovement);
					neighbourWalkableNode.g = nextStep.g + cost;
					neighbourWalkableNode.parent = nextStep;
					visitedList.Add(neighbourWalkableNode);
					openList.Add (neighbourWalkableNode);
					try {
						openDic.Add (neighbourWalkableNode, neighbourWalkableNode.GetHashCode());
					}
					catch(System.ArgumentException){
						
					}
				}
				else {
					float newG = nextStep.g + cost;
					// A cheaper route through nextStep replaces the node's g and parent; a
					// diagonal step reaching a node with g 3 and h 2 through nextStep with g 1
					// gives 2.4 + 2.
					if (newG + neighbourWalkableNode.h < neighbourWalkableNode.F) {
						neighbourWalkableNode.g = newG;
						neighbourWalkableNode.parent = nextStep;
					}

				}
			}
		}

		// With no route found, the Path is built from the visited node that the heap ranks first
		// by G.
		return new Path (visitedList.Remove ());
	}

	static void ResetPreviouslyVisitedNodes() {
		int j = visitedList.Count;
		for (int i=0;i<j;i++) {
			visitedList.Remove ().Reset ();	
		}
	}

	/// <summary>
	/// Slots 0 to 3 are up, down, right and left, and 4 to 7 are up-left, up-right, down-left and
	/// down-right; a slot stays null off the map.
	/// </summary>
	static Node[] GetNeighbourNodes(int x, int y, bool useDiagonalMovement) {
		
		if (!useDiagonalMovement)
		{
			Node[] neighbourNodes = new Node[4];
			if (y + 1 < Framework.map.height) neighbourNodes [0] = grid [x, y + 1];
			if (y - 1 >= 0) neighbourNodes [1] = grid [x, y - 1];
			if (x + 1 < Framework.map.width) neighbourNodes [2] = grid [x + 1, y];
			if (x - 1 >= 0) neighbourNodes [3] = grid [x - 1, y];
			return neighbourNodes;
		}
		else
		{
			Node[] neighbourNodes = new Node[8];
			if (y + 1 < Framework.map.height) neighbourNodes [0] = grid [x, y + 1];
			if (y - 1 >= 0) neighbourNodes [1] = grid [x, y - 1];
			if (x + 1 < Framework.map.width) neighbourNodes [2] = grid [x + 1, y];
			if (x - 1 >= 0) neighbourNodes [3] = grid [x - 1, y];
			if (y + 1 < Framework.map.height && x - 1 >= 0) neighbourNodes [4] = grid [x - 1, y + 1];
			if (y + 1 < Framework.map.height && x + 1 < Framework.map.width) neighbourNodes [5] = grid [x + 1, y + 1];
			if (y - 1 >= 0 && x - 1 >= 0) neighbourNodes [6] = grid [x - 1, y - 1];
			if (y - 1 >= 0 && x + 1 < Framework.map.width) neighbourNodes [7] = grid [x + 1, y - 1];
			return neighbourNodes;
		}
	}

	/// <summary>
	/// From (2, 5) to (6, 3) this gives 4 + 2 = 6 without diagonals and max(4, 2) = 4 with them.
	/// </summary>
	static int ManhattanHeuristic(Node node, int xTarget, int yTarget, bool useDiagonalMovement) {
		// A diagonal step covers both axes, so with diagonals only the longer axis is a lower bound.
		if (useDiagonalMovement) return Mathf.Max (Mathf.Abs (node.x - xTarget), Mathf.Abs (node.y - yTarget));
		return Mathf.Abs (node.x - xTarget) + Mathf.Abs (node.y - yTarget);
	}

	/// <summary>
	/// A diagonal step costs 1.4, close to the square root of 2.
	/// </summary>
	static float STRAIGHT_COST = 1f;
	static float DIAGONAL_COST = 1.4f;
	static Node[,] grid;
	static BinaryHeap<Node> openList = new BinaryHeap<Node> ();
	static Dictionary<Node,int> openDic = new Dictionary<Node,int> ();
	static Dictionary<Node,int> closedList = new Dictionary<Node,int> ();
	static BinaryHeap<Node> visitedList = new BinaryHeap<Node> ();

				
}

}
