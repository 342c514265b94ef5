using System.Collections.Generic;
using UnityEngine;
using System;

namespace Elvavel {

	public class Utilities {

		//Interpolate
		public static Vector2 Interpolate(Vector2 from, Vector2 to) {

			if (from == to) {
				return from;
			}

			if (Framework.instance.turnStyle == Framework.TurnStyle.Immediate) {
				return to;
			}

			// Moves interpolationFactor units per second, e.g. factor 5 at deltaTime 0.02 gives a
			// 0.1 step. A step that would reach or pass to returns to exactly.
			Vector2 direction = to - from;
			float sqrDistance = direction.sqrMagnitude;
			direction.Normalize ();
			Vector2 increment = direction * Framework.instance.interpolationFactor * Time.deltaTime;

			// Squared lengths are compared, which avoids a square root.
			if(increment.sqrMagnitude >= sqrDistance)
				return to;

			return from + increment;

		}

		public static List<Vector2> GetPointsAround(Vector2 center, float radius) {

			List<Vector2> pointsAround = new List<Vector2> ();

			int cx = (int)center.x;
			int cy = (int)center.y;

			// Offsets step by 1 from -radius. Radius 1 yields five points, and four remain once
			// center is removed. Removal only happens when center equals a listed point, which
			// needs whole coordinates.
			for (float i = -radius; i <= radius; i++) {
				for (float j = -radius; j <= radius; j++) {
					if (i * i + j * j <= radius * radius) {
						if (cx + i < Framework.map.width && cx + i >= 0 && cy + j < Framework.map.height && cy + j >= 0) {
							pointsAround.Add (new Vector2 (cx + i, cy + j));
						}
					}
				}
			}

			pointsAround.Remove (center);
			return pointsAround;
		}

		public static int GetDistanceBetweenActors (Actor a, Actor b) {
			return ManhattanDistance ((int)a.transform.position.x, (int)a.transform.position.y, 
				(int)b.transform.position.x, (int)b.transform.position.y);
		}


		/// <summary>
		/// gridSize cancels out of dx and dy, so it only shifts the labelled values. E.g. (0,0) to
		/// (1,0) gives dx -1 and dy 0, so the distance is 1.
		/// </summary>
		public static int GetDistanceHex(int x, int y, int x2, int y2, int gridSize) {
			var ax = x - y/2 - (y-gridSize);
			var ay = y - gridSize;
			var bx = x2 - y2/2 - (y2-gridSize);
			var by = y2 - gridSize;
			var dx = ax - bx;
			var dy = ay - by;

			// While playing, each call also shows two text labels near (x, y) with ax and ax + ay,
			// for a frame, so repeated calls do not pile them up.
			if(Application.isPlaying) {
				var hexText = Emu_System.AddNewText(new Vector2(x + (int)Framework.map.transform.position.x - 12, y + (int)Framework.map.transform.position.y - 10), Color.white);
				hexText.text = "" + ax;
				UnityEngine.Object.Destroy(hexText.gameObject, Time.deltaTime);
				var hexText2 = Emu_System.AddNewText(new Vector2(x + (int)Framework.map.transform.position.x - 12, y + (int)Framework.map.transform.position.y - 14), Color.white);
				hexText2.text = "" + (ax + ay);
				UnityEngine.Object.Destroy(hexText2.gameObject, Time.deltaTime);
			}
			return (Mathf.Abs(dx) + Mathf.Abs(dy) + Mathf.Abs(dx+dy))/2;
		}
		

		public static int ManhattanDistance(Vector2 a, Vector2 b) {
			return ManhattanDistance ((int)a.x, (int)a.y, (int)b.x, (int)b.y);
		}

		public static int ManhattanDistance(int ax, int ay, int bx, int by) {
			return Mathf.Abs (ax - bx) + Mathf.Abs (ay - by);
		}

		public static bool MousePosition(ref Vector2 position) {
			return MousePosition (ref position, Framework.map.width, Framework.map.height);
		}

		/// <summary>
		/// Puts the tile under the mouse into position and returns whether it lies on the map.
		/// Tiles are one unit wide and centred on whole coordinates, with tile (0, 0) at the origin.
		/// </summary>
		public static bool MousePosition(ref Vector2 position, int mapWidth, int mapHeight) {
			// The depth is the camera's distance to the tiles' plane z = 0; a perspective camera
			// needs it and an orthographic one ignores it.
			Vector3 mouse = Input.mousePosition;
			mouse.z = -Framework.mainCamera.transform.position.z;
			Vector3 world = Framework.mainCamera.ScreenToWorldPoint (mouse);

			position = new Vector2 (Mathf.Round (world.x), Mathf.Round (world.y));
			return position.x >= 0 && position.y >= 0 && position.x < mapWidth && position.y < mapHeight;
		}
			
				
	}

}
