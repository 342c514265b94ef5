using UnityEngine;
using System;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Generators/Map/CaveGenerator")]
	/// <summary>
	/// Procedurally generated cave system. Should have no isolated rooms provided both the entrance and the exit of the map are not located at the border of the map.
	/// </summary>
	public class CaveGenerator : MapGenerator
	{
		[Range (0f, 1f)]
		/// <summary>
		/// How likely it is for a tile to be initialized as solid.
		/// </summary>
		[Tooltip("How likely it is for a tile to be initialized as solid.")]
		public float chanceForSolid;
		[Range (0, 10)]
		public int stepAmount;
		[Range (1, 6)]
		public int neighboursToDie;
		[Range (1, 6)]
		public int neighboursToRevive;
			
		protected override void GenerateMap(ref bool[,] geometry) {
			GenerateCave (ref geometry);
		}

		/// <summary>
		/// The layout is regenerated until entrance and exit differ and are connected. Both
		/// counters appear in the failure message to show which check kept failing.
		/// </summary>
		void GenerateCave(ref bool[,] geometry) {
			int attempts = 0;
			int areReserved = 0;
			int notWalkable = 0;
			while (true) {
				attempts++;
				if (attempts > MAX_MAP_CREATION_ATTEMPTS) {
					// After MAX_MAP_CREATION_ATTEMPTS tries the settings are considered unworkable
					// and an exception is thrown rather than looping forever.
					throw new Exception ("Map creation failed too many times. Values must be changed. A: " + areReserved + " D: " + notWalkable);
				}

				GenerateGeometry(ref geometry);

				if (randomEntrancePosition) {
					entrancePosition = GetRandomPosition ();
				}
				if (randomExitPosition) {
					exitPosition = GetRandomPosition ();
				}
				// Ensure locations are not in solid ground
				geometry [(int)entrancePosition.x, (int)entrancePosition.y] = false;
				geometry [(int)exitPosition.x, (int)exitPosition.y] = false;

				if (entrancePosition == exitPosition) {
					areReserved++;
					continue;
				}

				PathFindBool.InitializeGrid (geometry);
				Path path = PathFindBool.FindPath (entrancePosition, exitPosition);
				if (!path.isGoalWalkable) {
					notWalkable++;
					// Ensure exit and entrance will be used as solid tiles
					geometry [(int)entrancePosition.x, (int)entrancePosition.y] = true;
					geometry [(int)exitPosition.x, (int)exitPosition.y] = true;
					continue;
				}

				break;
			}
		}

		void InitializeGeometry(ref bool[,] geometry) {
			for (int x = 0; x < geometry.GetLength (0); x++) {
				for (int y = 0; y < geometry.GetLength (1); y++) {
					geometry [x, y] = UnityEngine.Random.Range (0f, 1f) < chanceForSolid;
				}
			}
		}
		void GenerateGeometry(ref bool[,] geometry) {
			InitializeGeometry (ref geometry);
			for (int i = 0; i < stepAmount; i++) {
				// Each step reads only the old grid, so all cells update at the same time.
				geometry = PerformSimulationStep (geometry, neighboursToDie, neighboursToRevive);
			}
		}

		bool[,] PerformSimulationStep(bool[,] oldMap, int neighboursToDie, int neighboursToRevive) {
			bool[,] newMap = new bool[oldMap.GetLength(0), oldMap.GetLength(1)];

			for (int x = 0; x < newMap.GetLength (0); x++) {
				for (int y = 0; y < newMap.GetLength (1); y++) {
					int solidNeighbours = CountSolidNeighbours (oldMap, x, y);
					if (oldMap [x, y]) { 
						// A solid cell stays solid with at least neighboursToDie solid neighbours;
						// an open cell fills only with strictly more than neighboursToRevive.
						newMap [x, y] = solidNeighbours >= neighboursToDie;
					} else {
						newMap [x, y] = solidNeighbours > neighboursToRevive;
					}
				}
			}

			return newMap;
		}

		int CountSolidNeighbours(bool[,] map, int x, int y) {
			int count = 0;

			for (int j = -1; j < 2; j++) {
				for (int i = -1; i < 2; i++) {
					int nx = x + i;
					int ny = y + j;

					// Do NOT include self
					if (i == 0 && j == 0) {
						continue;
					}

					// Do NOT go out of bounds!
					if (nx < 0 || ny < 0 || nx >= map.GetLength (0) || ny >= map.GetLength (1)) {
						// Cells outside the grid count as solid, which pushes the border toward
						// walls.
						count++;
						continue;
					}

					if (map [nx, ny]) {
						count++;
					}
				}
			}
			return count;
		}
	}
}
