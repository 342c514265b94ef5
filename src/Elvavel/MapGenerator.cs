using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Elvavel
{
	[System.Serializable]
	public class MapPatchOption
	{
		public MapPatch mapPatchPrefab;
		public bool randomizePosition;
		public Vector2 setPosition;
		public Vector2 amountToSpawn;
		public bool requiresPathToStart;
		public Vector2 centerOffset;

		[HideInInspector]
		public int randomizedNumberToSpawn;
		[HideInInspector]
		public List<Vector2> randomizedPositions = new List<Vector2> ();

	}

	[RequireComponent(typeof(EnemyGenerator), typeof(ActorGenerator))]
	/// <summary>
	/// Procedural generation of a <see cref="Elvavel.Map"/>.
	/// </summary>
	public abstract class MapGenerator : MonoBehaviour {

		protected const int MAX_MAP_CREATION_ATTEMPTS = 200;

		[Range(5, 100)]
		/// <summary>
		/// Maximum width of the map to create.
		/// </summary>
		[Tooltip("Maximum width of the map to create.")]
		public int width;
		[Range(5, 100)]
		/// <summary>
		/// Maximum height of the map to create.
		/// </summary>
		[Tooltip("Maximum height of the map to create.")]
		public int height;
		/// <summary>
		/// Whether or not all <see cref="MapNode"/>s should be lit at the start of the <see cref="Elvavel.Map"/>.
		/// </summary>
		[Tooltip("When set to true, all tiles will be completely lit.")]
		public bool providesSunLight;
		/// <summary>
		/// Whether or not the position the main player will spawn at should be randomized. If false, the entrance will be positioned at 'Entrance Position'
		/// </summary>
		[Tooltip("Whether or not the position the main player will spawn at should be randomized. If false, the entrance will be positioned at 'Entrance Position'")]
		public bool randomEntrancePosition;
		/// <summary>
		/// Position to place the main player at. This will be ignored if 'randomEntrancePosition' is true.
		/// </summary>
		[Tooltip("Position to place the main player at. This will be ignored if 'randomEntrancePosition' is true.")]
		public Vector2 entrancePosition;
		/// <summary>
		/// Tile used to represent a way to go back to a previous map. Think of it as if you just went downstairs to some cave, but want to go upstairs to where you were.
		/// </summary>
		[Tooltip("Tile used to represent a way to go back to a previous map. Think of it as if you just went downstairs to some cave, but want to go upstairs to where you were.")]
		public GeneralObject entranceTeleport;
		/// <summary>
		/// Map to load when taking the entrance teleport. Assumed to be the map that was previously loaded. Not required if you don't use a previous teleport.
		/// </summary>
		[Tooltip("Map to load when taking the entrance teleport. Assumed to be the map that was previously loaded. Not required if you don't use a previous teleport.")]
		public int previousMapID;

		/// <summary>
		/// Whether or not the position of the exit tile (if any) should be randomized. If false, the exit will be positioned at 'exit Position'
		/// </summary>
		[Tooltip("Whether or not the position of the exit tile (if any) should be randomized. If false, the exit will be positioned at 'exit Position'")]
		public bool randomExitPosition;
		/// <summary>
		/// Position to place the exit at. This will be ignored if 'randomExitPosition' is true.
		/// </summary>
		[Tooltip("Position to place the exit at. This will be ignored if 'randomExitPosition' is true.")]
		public Vector2 exitPosition;
		/// <summary>
		/// Tile to use as the 'exit' tile of this map. Not required if you provide exits on your own, such as through map patches.
		/// </summary>
		[Tooltip("Tile to use as the 'exit' tile of this map. Not required if you provide exits on your own, such as through map patches.")]
		public GeneralObject exitTeleport;
		/// <summary>
		/// Map to load when taking the exit teleport. Assumed to be next map on the map list. Not required if you don't use a previous teleport.
		/// </summary>
		[Tooltip("Map to load when taking the exit teleport. Assumed to be next map on the map list. Not required if you don't use a previous teleport.")]
		public int nextMapID;
		[Range (1, 10)]
		/// <summary>
		/// Ensures enemies are not spawned too close to the player, the higher the value, the farther they will be.
		/// </summary>
		[Tooltip("Ensures enemies are not spawned too close to the player, the higher the value, the farther they will be.")]
		public int enemySafeSpawn;

		protected abstract void GenerateMap(ref bool[,] geometry);

		/// <summary>
		/// The color of a map node when it is lit up.
		/// </summary>
		[Tooltip("The color of a map node when it is lit up.")]
		public Color ambientColor = Color.gray;
		public Color unknownColor = Color.black;

		/// <summary>
		/// Solid tiles represent those tiles which <see cref="Actor"/>s aren't allowed to walk over. When creating the <see cref="Elvavel.Map"/>, solid tiles will be picked randomly from this list.
		/// </summary>
		[Tooltip("Solid tiles represent those tiles which Actors aren't allowed to walk over. When creating the map, solid tiles will be picked randomly from this list.")]
		public List<MapObject> solidTiles = new List<MapObject>();
		/// <summary>
		/// Flat tiles represent those tiles which <see cref="Actor"/>s are allowed to walk over. When creating the <see cref="Elvavel.Map"/>, flat tiles will be picked randomly from this list.
		/// </summary>
		[Tooltip("Flat tiles represent those tiles which Actors are allowed to walk over. When creating the map, flat tiles will be picked randomly from this list.")]
		public List<MapObject> flatTiles = new List<MapObject>();

		/// <summary>
		/// List of map patches that can be applied to a procedurally generated <see cref="Elvavel.Map"/>.
		/// </summary>
		[Tooltip("List of map patches that can be applied to a procedurally generated map.")]
		public List<MapPatchOption> mapPatches = new List<MapPatchOption> ();
	
		/// <summary>
		/// Creates the <see cref="Elvavel.Map"/>.
		/// </summary>
		/// <param name="desiredSpawnPositionX">The X position of the spawn point. This will be ignored of 'randomEntrancePosition' is true.</param>
		/// <param name="desiredSpawnPositionY">The Y spawn point of the spawn point. This will be ignored of 'randomEntrancePosition' is true.</param>
		public void CreateMap(int desiredSpawnPositionX= -1, int desiredSpawnPositionY = -1) {
			// Need to load this map manually since it doesn't have an associated id
			string path = UnityEngine.Application.persistentDataPath + "/" + this.name + ".txt";
			if (File.Exists (path)) {
				Map mapInFile = Framework.LoadMap (path, Framework.LoadStyle.PersistentPath);
				Framework.SetAsCurrentMap (mapInFile);
				return;
			}

			// If not, create a new map!
			Map newMap = Framework.CreateMap(this.name);
			newMap.Initialize (width, height, providesSunLight, 0, ambientColor, unknownColor);

			// Ensure new map (and all objects in it) becomes the current context
			Framework.SetAsCurrentMap (newMap);

			// If the user explicitly overrode these, set now
			if (!randomEntrancePosition) {
				// -1 on either axis means no override; the inspector entrancePosition is kept.
				if (desiredSpawnPositionX != -1 && desiredSpawnPositionY != -1) {
					entrancePosition.x = desiredSpawnPositionX;
					entrancePosition.y = desiredSpawnPositionY;
				}
			}

			// Assume all tiles are initially solid
			bool[,] geometry = new bool[width, height];
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					geometry [i, j] = true;
				}
			}

			GenerateMap(ref geometry);
			FinalizeMap (ref geometry);

			// This is set after generation because random entrance placement happens inside
			// GenerateMap.
			Framework.NewMapStartPos = entrancePosition;
		}

		protected void FinalizeMap(ref bool[,] geometry) {
			// Patch paths are dug before tiles are created so the carved cells become flat tiles.
			ClearPathForMapPatches (ref geometry);
			PopulateMapGeometry (ref geometry);
			// Patches are applied after the base tiles and then marked solid, so actors and
			// enemies avoid them.
			SpawnMapPatches (ref geometry);

			// The geometry grid is reused as an occupancy mask; spawned actors set their cells to
			// true.
			SpawnActors (ref geometry, entrancePosition);
			SpawnEnemies (ref geometry, entrancePosition);
		}

		protected Vector2 GetRandomPosition() {
			// The range leaves a one-tile border, because the upper bound is exclusive.
			return new Vector2 (Random.Range (1, width - 1), Random.Range(1, height - 1));
		}

		protected void SpawnActors(ref bool[,] map, Vector2 startPosition) {
			ActorGenerator actorGen = GetComponent<ActorGenerator> ();
			for (int i = 0; i < actorGen.actors.Count; i++) {
				ActorGenerator.Actor actor = actorGen.actors [i];
				if (actor.actor.GetComponent<Actor> ().isTheMainActor) {
					Framework.CreateMapObject (MapObject.ObjectType.Actor, actor.actor.name, (int)startPosition.x, (int)startPosition.y);
					// The entrance cell is marked occupied so enemies cannot spawn there.
					map[(int)startPosition.x, (int)startPosition.y] = true;
				} else {
					Vector2 randomPosition = actor.randomizePosition ? GetRandomPosition () : actor.position;
					Framework.CreateMapObject (MapObject.ObjectType.Actor, actor.actor.name, (int)randomPosition.x, (int)randomPosition.y);
					map[(int)randomPosition.x, (int)randomPosition.y] = true;
				}
			}
		}
		protected void SpawnEnemies(ref bool[,] map, Vector2 startPosition) {
			EnemyGenerator enemyGen = GetComponent<EnemyGenerator> ();
			// The int overload excludes its max, hence the +1 to include maxToSpawn.
			int toSpawn = UnityEngine.Random.Range (enemyGen.minToSpawn, enemyGen.maxToSpawn + 1);
			// i advances only on success; the tries stop at MAX_MAP_CREATION_ATTEMPTS an enemy, so
			// when no free cell lies beyond enemySafeSpawn the rest are left out.
			for (int i = 0, attempts = 0; i < toSpawn && attempts < MAX_MAP_CREATION_ATTEMPTS * toSpawn; attempts++) {
				Vector2 randomPosition = GetRandomPosition ();
				if (map [(int)randomPosition.x, (int)randomPosition.y]) {
					continue;
				}
				// Manhattan distance of at least enemySafeSpawn, e.g. 3, keeps enemies three or
				// more steps from the player.
				if (Utilities.ManhattanDistance (startPosition, randomPosition) < enemySafeSpawn) {
					continue;
				}
				Framework.CreateMapObject (MapObject.ObjectType.Actor, enemyGen.GetEnemy (), (int)randomPosition.x, (int)randomPosition.y);
				map [(int)randomPosition.x, (int)randomPosition.y] = true;
				i++;
			}
		}

		protected void PopulateMapGeometry(ref bool[,] geometry) {
			for (int i = 0; i < geometry.GetLength (0); i++) {
				for (int j = 0; j < geometry.GetLength (1); j++) {
					if (geometry [i, j]) {
						int toSelectIndex = UnityEngine.Random.Range (0, solidTiles.Count);
						Framework.CreateMapObject (MapObject.ObjectType.Geometry, solidTiles [toSelectIndex].gameObject.name, i, j);
					} else {
						int toSelectIndex = UnityEngine.Random.Range (0, flatTiles.Count);
						Framework.CreateMapObject (MapObject.ObjectType.Geometry, flatTiles [toSelectIndex].gameObject.name, i, j);
					}
				}
			}

			// Place exit tile, if it exists
			if (exitTeleport != null) {
				GeneralObject createdTile = Framework.CreateMapObject<GeneralObject>(MapObject.ObjectType.GeneralObject, exitTeleport.name, (int)exitPosition.x, (int)exitPosition.y);
				createdTile.teleport_mapLoadOption = GeneralObject.Teleport_MapLoadOption.Explicit;
				createdTile.teleport_loadMapID = nextMapID;
				createdTile.teleport_randomizeSpawnPosition = randomExitPosition;
			}
			if (entranceTeleport != null) {
				GeneralObject createdTile = Framework.CreateMapObject<GeneralObject>(MapObject.ObjectType.GeneralObject, entranceTeleport.name, (int)entrancePosition.x, (int)entrancePosition.y);
				createdTile.teleport_mapLoadOption = GeneralObject.Teleport_MapLoadOption.Explicit;
				// A previousMapID of 0 means use the map the loader came from.
				if (previousMapID == 0) {
					createdTile.teleport_loadMapID = MapLoader.instance.previousMapID;
				} else {
					createdTile.teleport_loadMapID = previousMapID;
				}
				createdTile.teleport_randomizeSpawnPosition = false;
				// SpawnActors has not run yet, so the main actor here is the one coming from the
				// previous map; on the first map there is none, and the entrance keeps its own tile.
				createdTile.teleport_spawnPosition = Framework.MainActor != null ? new Vector2 (Framework.MainActor.transform.position.x, Framework.MainActor.transform.position.y) : entrancePosition;
			}
		}

		void ClearPathForMapPatches(ref bool[,] geometry) {
			for (int i = 0; i < mapPatches.Count; i++) {
				mapPatches [i].randomizedNumberToSpawn = UnityEngine.Random.Range ((int)mapPatches [i].amountToSpawn.x, (int)mapPatches [i].amountToSpawn.y + 1);
				for (int j = 0; j < mapPatches [i].randomizedNumberToSpawn; j++) {
					// Positions are chosen here and stored, because SpawnMapPatches runs after
					// geometry is populated and reuses them by index.
					int randomizeX = UnityEngine.Random.Range (0, Framework.map.width - mapPatches [i].mapPatchPrefab.width);
					int randomizeY = UnityEngine.Random.Range (0, Framework.map.height - mapPatches [i].mapPatchPrefab.height);
					Vector2 position = mapPatches [i].randomizePosition ? new Vector2 (randomizeX, randomizeY) : mapPatches [i].setPosition;
					mapPatches [i].randomizedPositions.Add (position);

					// Clear a path between entrance and map patch
					if (mapPatches [i].requiresPathToStart) {
						PathFindDungeonDigger.InitializeGrid (geometry);
						// centerOffset moves the path start from the patch corner to its entry
						// point.
						Path path = PathFindDungeonDigger.FindPath (mapPatches [i].centerOffset + position, entrancePosition);

						int distance = path.GetDistance();
						for (int k = 0; k < distance; k++) {
							Vector2 toClear = path.GetNextPoint ();
							geometry [(int)toClear.x, (int)toClear.y] = false;
						}
					}
				}
			}
		}
		protected void SpawnMapPatches(ref bool[,] geometry) {
			for (int i = 0; i < mapPatches.Count; i++) {
				int amountToSpawn = mapPatches [i].randomizedNumberToSpawn;
				for (int j = 0; j < amountToSpawn; j++) {
					// Create map patch and apply it
					int x = (int)mapPatches [i].setPosition.x;
					int y = (int)mapPatches [i].setPosition.y;
					if (mapPatches [i].randomizePosition) {
						// randomizedPositions holds one entry per spawn for this run, so index j
						// is valid.
						x = (int)mapPatches [i].randomizedPositions [j].x;
						y = (int)mapPatches [i].randomizedPositions [j].y;
					}

					MapPatch mapPatch = Framework.LoadMapPatch (mapPatches [i].mapPatchPrefab.name);
					Framework.ApplyMapPatch (mapPatch, x, y);
					// Ensure this patch won't be used for procedural gen
					for (int k = 0; k < mapPatch.height; k++) {
						for (int l = 0; l < mapPatch.width; l++) {
							int gx = x + l;
							int gy = y + k;
							if (gx < 0 || gy < 0 || gx >= geometry.GetLength (0) || gy >= geometry.GetLength (1)) {
								continue;
							}
							geometry [gx, gy] = true;
						}
					}
					// The loaded patch is only a template; once applied, it is destroyed.
					Object.Destroy (mapPatch.gameObject);
				}
				// Cleared so the next CreateMap does not reuse this run's positions.
				mapPatches [i].randomizedPositions.Clear ();
			}
		}
	}
}
