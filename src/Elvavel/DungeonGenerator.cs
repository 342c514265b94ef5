/*
 * Carves a dungeon into a grid that starts out all solid. Rooms are cut around the entrance, the
 * exit and a random number of extra centers. Then every ordered pair of room centers is joined by
 * a dug path. RandomRoomPosition keeps centers far enough from the edge for the widest room, and
 * CreateRoomAt clips any overflow at the right and top. The Vector2 fields hold inclusive (min,
 * max) ranges.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Generators/Map/DungeonGenerator")]
	/// <summary>
	/// Procedurally generated dungeon map.
	/// </summary>
	public class DungeonGenerator : MapGenerator
	{
		public Vector2 roomCount;
		public Vector2 roomWidth;
		public Vector2 roomHeight;
		
		protected override void GenerateMap(ref bool[,] geometry) {
			GenerateDungeon (ref geometry);
		}

		void GenerateDungeon(ref bool[,] geometry) {
			if (randomEntrancePosition) {
				entrancePosition = RandomRoomPosition ();
			}
			if (randomExitPosition) {
				exitPosition = RandomRoomPosition ();
			}

			List<Vector2> centers = new List<Vector2>();

			CreateRoomAt (ref geometry, ref centers, (int)entrancePosition.x, (int)entrancePosition.y);
			CreateRoomAt (ref geometry, ref centers, (int)exitPosition.x, (int)exitPosition.y);
			// The entrance and exit rooms count toward roomCount, hence the -2. For example,
			// roomCount (3, 6) gives 1 to 4 extra rooms, and the result never drops below zero.
			int numberOfRooms = Mathf.Max (0, UnityEngine.Random.Range ((int)roomCount.x, (int)roomCount.y + 1) - 2);
			for (int i = 0; i < numberOfRooms; i++) {
				Vector2 randomPosition = RandomRoomPosition ();
				CreateRoomAt (ref geometry, ref centers, (int)randomPosition.x, (int)randomPosition.y);
			}
			CreateRoads (ref geometry, centers);
		}

		Vector2 RandomRoomPosition() {
			// The margin is half the largest room size, rounded up. With roomWidth.y 5 and width
			// 30, (5+1)/2 = 3, so centers fall in 4..26.
			int xCenter = UnityEngine.Random.Range (1 + (int)((roomWidth.y + 1) / 2), width - (int)((roomWidth.y + 1) / 2));
			int yCenter = UnityEngine.Random.Range (1 + (int)((roomHeight.y + 1) / 2), height - (int)((roomHeight.y + 1) / 2));
			return new Vector2 (xCenter, yCenter);
		}
		void CreateRoomAt(ref bool[,] geometry, ref List<Vector2> roomCenters, int xCenter, int yCenter) {
			int roomWidthRandomized = UnityEngine.Random.Range ((int)roomWidth.x, (int)roomWidth.y + 1);
			int roomHeightRandomized = UnityEngine.Random.Range ((int)roomHeight.x, (int)roomHeight.y + 1);
			// The left and bottom edges are clamped at zero, and the loop below skips cells past
			// the right and top edges.
			int xBound = Mathf.Max (0, xCenter - roomWidthRandomized / 2), yBound = Mathf.Max (0, yCenter - roomHeightRandomized / 2);

			Room room;
			room.w = roomWidthRandomized;
			room.h = roomHeightRandomized;
			room.x = xBound;
			room.y = yBound;
			room.center = new Vector2 (xCenter, yCenter);

			for (int y = 0; y < room.h; y++) {
				for (int x = 0; x < room.w; x++) {
					if (x + room.x >= width || y + room.y >= height) {
						continue;
					}
					geometry [x + room.x, y + room.y] = false;
				}
			}
			roomCenters.Add (room.center);
		}

		void CreateRoads(ref bool[,] geometry, List<Vector2> centers) {
			for (int i = 0; i < centers.Count; i++) {
				for (int j = 0; j < centers.Count; j++) {
					if (i == j) {
						continue;
					}
					// The search grid is rebuilt from the current geometry before each pair, so
					// every search sees the roads dug so far.
					PathFindDungeonDigger.InitializeGrid (geometry);
					Path path = PathFindDungeonDigger.FindPath (centers [i], centers [j]);

					int distance = path.GetDistance();
					// Each of the path's GetDistance points is read in turn through GetNextPoint
					// and made walkable.
					for (int k = 0; k < distance; k++) {
						Vector2 point = path.GetNextPoint ();
						geometry [(int)point.x, (int)point.y] = false;
					}
				}
			}
		}

		struct Room {
			public Vector2 center;
			public int x, y;
			public int w, h;
		}

	}
}
