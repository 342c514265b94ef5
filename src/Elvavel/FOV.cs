namespace Elvavel {
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class FOV {

		private class OctantTransform {
			public OctantTransform( int xx, int xy, int yx, int yy ) {
				this.xx = xx;
				this.xy = xy;
				this.yx = yx;
				this.yy = yy;
			}

			public int xx { get; private set; }
			public int xy { get; private set; }
			public int yx { get; private set; }
			public int yy { get; private set; }
		}

		/// <summary>
		/// Shared static state reset at the start of every HasFOV call, so concurrent or re-entrant
		/// line checks would overwrite each other.
		/// </summary>
		private static Dictionary<Vector2, bool> visited = new Dictionary<Vector2, bool>();
		private static Vector2 lastAdded = Vector2.zero;

		/// <summary>
		/// Each entry maps the octant-local (row, column) offsets to grid offsets; the eight
		/// entries together cover all directions around the light.
		/// </summary>
		private static OctantTransform[] s_octantTransform = new OctantTransform[] {
			new OctantTransform(  1,  0,  0,  1 ),
			new OctantTransform(  0,  1,  1,  0 ),
			new OctantTransform(  0, -1,  1,  0 ),
			new OctantTransform( -1,  0,  0,  1 ),
			new OctantTransform( -1,  0,  0, -1 ),
			new OctantTransform(  0, -1, -1,  0 ),
			new OctantTransform(  0,  1, -1,  0 ),
			new OctantTransform(  1,  0,  0, -1 ),
		};

		/// <summary>
		/// The target is the last cell sampled on the line, "to" itself, and the start cell is never
		/// examined.
		/// </summary>
		public static bool HasFOV( ref MapNode[,] map, Vector2 from, Vector2 to, bool allowOnActor, bool allowBehindActor, bool allowBehindSolidGeography ) {
			lastAdded = to;
			visited.Clear();
			// Fills visited with every cell the line passes through after the start, and sets
			// lastAdded to the final one.
			GetNodesInLine( from, to );

			// If from equals to, nothing is added and the check is made against that cell.
			int lastNodeX = (int)lastAdded.x;
			int lastNodeY = (int)lastAdded.y;
			bool foundActor = false;
			bool foundGeo = false;
			bool onActor = map[lastNodeX, lastNodeY].GetActorCount() > 0;
			bool onSolid = map[lastNodeX, lastNodeY].geometry.isSolid;
			int actorCount = 0;
			// The target cell is part of visited too, so a solid or vision-blocking target also
			// sets foundGeo or foundActor.
			foreach( KeyValuePair<Vector2, bool> checkedVector in visited ) {
				int x = (int)checkedVector.Key.x;
				int y = (int)checkedVector.Key.y;
				bool hasActors = map[x, y].GetActorCount() > 0;
				if( map[x, y].geometry.isSolid ) {
					foundGeo = true;
				}
				if( map[x, y].miscellaneous != null && map[x, y].miscellaneous.isSolid ) {
					foundGeo = true;
				}
				// Only the first actor on a node decides whether that node blocks vision.
				if( hasActors && map[x, y].GetActor( 0 ).GetComponent<MapObject>().blocksVision ) {
					foundActor = true;
					actorCount++;
				}
			}

			if( onSolid ) return false;
			if( onActor && !allowOnActor ) return false;
			if( foundGeo && !allowBehindSolidGeography ) return false;
			// More than one blocking actor on the line means at least one is in front of the
			// target even when the target holds an actor.
			if( !allowBehindActor && actorCount > 1 ) return false;
			// With a vision-blocking actor on the target, a single blocking actor is that one and
			// is allowed.
			if( !( onActor && map[lastNodeX, lastNodeY].GetActor( 0 ).GetComponent<MapObject>().blocksVision ) && !allowBehindActor && foundActor ) return false;

			return true;
		}

		/// <summary>
		/// Samples the segment from t = 0 to t = 1 in 20 steps, or two steps a cell on lines longer
		/// than 10, so no cell on the line is skipped and the end cell is the last one.
		/// </summary>
		private static void GetNodesInLine( Vector2 from, Vector2 to ) {
			Vector2 direction = to - from;
			int steps = Mathf.Max( 20, Mathf.CeilToInt( direction.magnitude ) * 2 );
			for( int step = 0; step <= steps; step++ ) {
				Vector2 posit = direction * ( (float)step / steps );
				int roundX = (int)Mathf.Round( from.x + posit.x );
				int roundY = (int)Mathf.Round( from.y + posit.y );
				Vector2 round = new Vector2( roundX, roundY );
				if( from == round || visited.ContainsKey( round ) ) continue;

				visited.Add( round, true );
				lastAdded = round;
			}
		}

		/// <summary>
		/// The light's own cell is lit at full intensity first because CastLight starts at column
		/// 1.
		/// </summary>
		public static void ComputeVisibility( ref MapNode[,] grid, Vector2 lightPosition, float lightRadius, Color lightColor, int lightID ) {
			grid[(int)lightPosition.x, (int)lightPosition.y].MarkAsVisible( lightID, lightColor, 1 );
			for( int i = 0 ; i < s_octantTransform.Length ; i++ )
				CastLight( ref grid, lightPosition, lightRadius, 1, 1.0f, 0.0f, s_octantTransform[i], lightColor, lightID );
		}

		private static void CastLight( ref MapNode[,] grid, Vector2 gridPosn, float viewRadius,
									  int startColumn, float leftViewSlope, float rightViewSlope, OctantTransform txfrm, Color lightColor, int lightID ) {

			float radiusSqr = viewRadius * viewRadius;
			int roundViewRadius = (int)Mathf.Ceil( viewRadius );
			bool hasVisionBlocked = false;
			float newStart = -1;

			int gridLengthX = grid.GetLength( 0 );
			int gridLengthY = grid.GetLength( 1 );



			// i is the distance along the octant's main axis; each column is scanned from its
			// widest offset k = i down to 0.
			for( int i = startColumn ; i <= roundViewRadius ; i++ ) {
				int dy = i;

				for( int k = i; k >= 0; k-- ) {
					int dx = k;

					// For example, with txfrm (0, 1, 1, 0), dy = 3 and dx = 1, the cell is
					// gridPosn + (1, 3).
					int x = (int)gridPosn.x + dy * txfrm.xx + dx * txfrm.xy;
					int y = (int)gridPosn.y + dy * txfrm.yx + dx * txfrm.yy;

					// If the current light position is out of bounds, skip.
					if( x < 0 || x >= gridLengthX || y < 0 || y >= gridLengthY ) {
						// Cells off the grid are skipped without touching the blocked state, so a
						// ray leaving the map is treated as open.
						continue;
					}

					// Process the cell (how this should work is that for each cell all we care about is the corners, and whether or the edges are solid)
					// Top left corner
					float lSlope = ( dx + 0.5f ) / ( dy - 0.5f );
					// Bottom right corner
					float rSlope = ( dx - 0.5f ) / ( dy + 0.5f );

					// This is the greedy approach (that our raytrace uses) - we check each column from left to right, and each cell from top to bottom.
					// In order to determine if we have a next cell to go to (since we're Greedy), then all that needs to happen is that the previous
					// column offers up a second choice. The left most slope is always going to be used (since it's greedy) - so when LEFT_VIEW hits 
					// a top right solid block corner (whose right edge is not solid), it will become the new left slope.

					// ** Shallow cast check
					if( rSlope > leftViewSlope ) {
						continue;
					}

					// ** Deep cast check
					if( lSlope < rightViewSlope ) {
						break;
					}

					// In the non-binary style, intensity falls off as 1 - d²/r²; at d² = 4, r = 4
					// the ratio is 0.75, and it is 0 at the radius edge.
					float distanceRatio = ( Framework.instance.lightStyle == Framework.LightStyle.Binary ? 1 : ( 1 - ( ( dx * dx + dy * dy ) ) / radiusSqr ) );
					// Ceil on the radius scans a square, so this distance check trims the corners
					// back to a circle.
					if( (dx * dx + dy * dy) <= radiusSqr ) {
						grid[x, y].MarkAsVisible( lightID, lightColor, distanceRatio );
					}

					// The blocking test uses the node's own visibility, so a blocking cell is lit
					// itself while it shadows the cells behind it.
					bool blockVision = !grid[x, y].CanBeVisible();

					// If we're blocking the ray and we didn't block the last one (or we're the first column), then spawn a new ray
					if( hasVisionBlocked ) {
						if( blockVision ) {
							newStart = rSlope;
						} else {
							hasVisionBlocked = false;
							// The first open cell after a run of blocking cells narrows the view
							// to the edge of the last blocker.
							leftViewSlope = newStart;
						}
					} else {
						if( blockVision ) {
							if( lSlope <= leftViewSlope ) {
								// Recurses into the next column for the open wedge above this
								// blocker, bounded by the blocker's far slope.
								CastLight( ref grid, gridPosn, viewRadius, i + 1, leftViewSlope, lSlope, txfrm, lightColor, lightID );
							}
							hasVisionBlocked = true;
							newStart = rSlope;
						}
					}
				}

				// Break out of our col loop, since there is a block we've processed for the next column
				if( hasVisionBlocked ) break;
			}
		}
	}
}
