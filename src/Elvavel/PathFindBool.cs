/*
 * Runs an A* search over a grid built from a bool map, where true marks a blocked cell, moving
 * only in the four axis directions at a cost of 1 per step. Init gives the two heaps their
 * orderings and InitializeGrid builds the node grid, and both must run before FindPath. All search
 * state is static and reused, so each FindPath first resets the nodes the previous search touched,
 * and only one search can run at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Runtime.CompilerServices;
using System;

namespace Elvavel {
[AddComponentMenu ("Scripts/Elvavel/PathFinding/PathFindBool")]
public class PathFindBool : MonoBehaviour {

	/// <summary>
	/// The open heap is ordered by Node.CompareF and the visited heap by Node.CompareG; without
	/// these the heaps have no ordering to use.
	/// </summary>
	public static void Init() {

		openList.comparison = Node.CompareF;
		visitedList.comparison = Node.CompareG;

	}

	static public void InitializeGrid(bool[,] map) {

		gridWidth = map.GetLength(0);
		gridHeight = map.GetLength(1);

		// The map's first index is x and its second is y, and a cell holding true becomes an
		// unwalkable node.
		grid = new Node[gridWidth, gridHeight];

		for(int x=0;x<gridWidth;x++)
			for (int y=0;y<gridHeight;y++)
				grid [x, y] = new Node (x, y, !map [x,y]);
	}
		
	/// <summary>
	/// Actor positions are truncated to whole cells, so an actor at (3.8, 2.1) searches from cell
	/// (3, 2).
	/// </summary>
	static public Path FindPath(Actor start, Actor goal) { 	
		return FindPath(new Vector2((int)start.transform.position.x, (int)start.transform.position.y), new Vector2((int)goal.transform.position.x, (int)goal.transform.position.y)); }


	static public Path FindPath(Vector2 start, Vector2 goal) {

		// Nodes that the last search gave costs and parents are reset through visitedList, which
		// is drained here before it is cleared.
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

		openList.Add (startNode);
		// Dictionary.Add throws ArgumentException on a duplicate key, so these catches make a
		// repeated add do nothing.
		try {
			openDic.Add (startNode, startNode.GetHashCode());
		}
		catch(System.ArgumentException){

		}
			
		startNode.Reset ();
		targetNode.Reset ();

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

			Node[] neighbourNodes = GetNeighbourNodes (nextStep.x, nextStep.y);

			for (int i = 0; i < 4; i++) {
				if (neighbourNodes [i] == null) continue;

				Node neighbourBlockedNode = neighbourNodes [i];

				float cost = 1f;
		
				//if the node is the target we don't set up the node as close node to allow retrace path
				if (neighbourBlockedNode == targetNode) {
					// The target is tested before walkability, so reaching a blocked target still
					// returns a Path, which receives the target's walkable flag.
					neighbourBlockedNode.parent = nextStep;

					return new Path(targetNode, targetNode.walkable);
				}

				if (!neighbourBlockedNode.walkable || closedList.ContainsKey (neighbourBlockedNode)) continue;

				// A node reached for the first time gets h, and g as its parent's g plus 1, then
				// joins the visited heap, the open heap and openDic.
				if (!openDic.ContainsKey (neighbourBlockedNode)) {
					neighbourBlockedNode.Reset ();
					neighbourBlockedNode.h = ManhattanHeuristic (neighbourBlockedNode, xTarget, yTarget);
					neighbourBlockedNode.g = nextStep.g + cost;
					neighbourBlockedNode.parent = nextStep;
					visitedList.Add(neighbourBlockedNode);
					openList.Add (neighbourBlockedNode);
					try {
						openDic.Add (neighbourBlockedNode, neighbourBlockedNode.GetHashCode());
					}
					catch(System.ArgumentException){
						
					}
				}
				else {
					float newG = nextStep.g + cost;
					// If the route through nextStep gives a lower sum than the node's current F,
					// its g and parent move to that route.
					if (newG + neighbourBlockedNode.h < neighbourBlockedNode.F) {
						neighbourBlockedNode.g = newG;
						neighbourBlockedNode.parent = nextStep;
					}

				}
			}
		}

		// When the open heap empties without reaching the target, the Path is built from the
		// visited node that the heap ranks first by G.
		return new Path (visitedList.Remove ());
	}

	static void ResetPreviouslyVisitedNodes() {
		int j = visitedList.Count;
		for (int i=0;i<j;i++) {
			visitedList.Remove ().Reset ();	
		}
	}

	/// <summary>
	/// Slots 0 to 3 hold up, down, right and left, and a slot stays null where it would fall off
	/// the grid.
	/// </summary>
	static Node[] GetNeighbourNodes(int x, int y) {
		Node[] neighbourNodes = new Node[4];
		if (y + 1 < gridHeight) neighbourNodes [0] = grid [x, y + 1];
		if (y - 1 >= 0) neighbourNodes [1] = grid [x, y - 1];
		if (x + 1 < gridWidth) neighbourNodes [2] = grid [x + 1, y];
		if (x - 1 >= 0) neighbourNodes [3] = grid [x - 1, y];
		return neighbourNodes;
	}

	/// <summary>
	/// From (2, 5) to (6, 3) the estimate is 4 + 2 = 6.
	/// </summary>
	static int ManhattanHeuristic(Node node, int xTarget, int yTarget) {
		return Mathf.Abs (node.x - xTarget) + Mathf.Abs (node.y - yTarget);
	}

	static Node[,] grid;
	static BinaryHeap<Node> openList = new BinaryHeap<Node> ();
	static Dictionary<Node,int> openDic = new Dictionary<Node,int> ();
	static Dictionary<Node,int> closedList = new Dictionary<Node,int> ();
	static BinaryHeap<Node> visitedList = new BinaryHeap<Node> ();


	static int gridWidth;
	static int gridHeight;

				
}

}
