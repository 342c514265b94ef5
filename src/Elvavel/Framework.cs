namespace Elvavel {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using UnityEngine;

	[AddComponentMenu( "Scripts/Elvavel/Framework/Framework" )]
	public class Framework : MonoBehaviour {
		public static Framework instance;
		[Tooltip("Whether to run the game or the map editor.")] public Task task;
		[Tooltip("Whether turns occur immediately or over time.")] public TurnStyle turnStyle;
		[Tooltip("A Binary light style sets nodes as fully lit or fully unlit, non-binary makes sure that light changes in intensity depending on distance from light source.")]
		public LightStyle lightStyle;
		public int interpolationFactor;
		public bool autoSave;
		public bool deleteSavesOnExit;

		// Current Map
		public static Map map;
		public static Camera mainCamera;
		public static Vector2 NewMapStartPos { get; set; }

		// Map editor params
		public ManualMapGenerator.Usage mapEditorUsage;
		public string mapName;
		public int mapWidth;
		public int mapHeight;
		public int mapVisibilityReduction;
		public GameObject defaultTile;

		// Map Loader
		private static MapLoader mapLoader;

		// Map Editor
		private static ManualMapGenerator mapEditor;

		// Client
		private Client client;

		// Whether the framework is being used right now
		public bool inUse;


		public enum LoadStyle { Resources, PersistentPath }
		public enum Task { Game, MapEditor }
		public enum TurnStyle { Immediate, Interpolated }
		public enum LightStyle { Binary, NonBinary }
		
		public static Actor CurrentActor { get { return map.turnBasedSystem.CurrentActor; } }
		public static TurnBasedSystem.TurnState TurnState { get { return map.turnState; } }
		public static Actor MainActor { get; set; }

		private void Awake() {
			// Persistent maps are read from this folder, so it must exist before any load.
			string mapsDir = Application.persistentDataPath + "/Maps";
			if( !Directory.Exists( mapsDir ) ) {
				Directory.CreateDirectory( mapsDir );
			}

			instance = this;
			client = GetComponent<Client>();

			// Child order is a fixed layout rule: child 0 holds the MapLoader and child 1 holds
			// the editor.
			mapEditor = transform.GetChild( 1 ).gameObject.GetComponent<ManualMapGenerator>();
			mapEditor.gameObject.SetActive( false );

			mapLoader = transform.GetChild( 0 ).gameObject.GetComponent<MapLoader>();

			if( task == Task.MapEditor ) {
				// In editor mode the game client is turned off and the inspector values are copied
				// onto the editor before it is activated.
				client.enabled = false;
				mapEditor.usage = mapEditorUsage;
				mapEditor.mapName = mapName;
				mapEditor.mapWidth = mapWidth;
				mapEditor.mapHeight = mapHeight;
				mapEditor.mapVisibilityReduction = mapVisibilityReduction;
				mapEditor.defaultTile = defaultTile;
				mapEditor.gameObject.SetActive( true );
			}
		}

		/// <summary>
		/// Called right before starting the game. Basically, all of the initializations that can't be done in Awake go here.
		/// </summary>
		public static void Init() {
			mainCamera = Camera.main;

			if( instance.task == Task.Game ) {
				mapEditor.gameObject.SetActive( false );
				// Only game mode keeps the framework alive across scene loads.
				DontDestroyOnLoad( instance.gameObject );
				// The loader is looked up again here because Awake only checks child 0.
				mapLoader = instance.GetComponentInChildren<MapLoader>();
				PathFindBool.Init();
				PathFindDungeonDigger.Init();
				PathFindSystem.Init();
				// Pathfinding setup runs before inUse is set, so the flag means the framework is
				// fully set up.
				instance.inUse = true;
			} else if( instance.task == Task.MapEditor ) {
				instance.transform.GetChild( 0 ).gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Creates and registers a map object based on the parameters, at the position requested.
		/// Also accepts a parameter to specify which map to register this instance to. If ommited,
		/// the map object will be registered to the current active map.
		/// </summary>
		/// <param name="mapObjectType"></param>
		/// <param name="prefabName"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="mapToRegisterTo"></param>
		/// <returns></returns>
		public static MapObject CreateMapObject( MapObject.ObjectType mapObjectType, string prefabName, int x, int y, Map mapToRegisterTo = null ) {
			// Geometry and miscellaneous tiles share a folder, so one prefab name cannot stand for
			// different things in the two layers.
			string path = string.Empty;
			switch( mapObjectType ) {
				case MapObject.ObjectType.Geometry: path = "Tiles/"; break;
				case MapObject.ObjectType.Miscellaneous: path = "Tiles/"; break;
				case MapObject.ObjectType.Item: path = "Items/"; break;
				case MapObject.ObjectType.Actor: path = "Actors/"; break;
				case MapObject.ObjectType.GeneralObject: path = "General Objects/"; break;
				// Any ObjectType without a folder here throws rather than creating an object with
				// no source.
				default: throw new Exception( "Attempted to create a map object of an invalid or not implemented object type: " + mapObjectType );
			}

			// InstantiatePrefab returns null for an unknown prefab name, so the GetComponent call
			// below then throws.
			GameObject instance = InstantiatePrefab( path, prefabName, new Vector2( x, y ), Quaternion.identity );
			MapObject obj = instance.GetComponent<MapObject>();

			Framework.RegisterMapObject( obj, x, y, mapToRegisterTo );

			return obj;
		}

		/// <summary>
		/// Creates and registers a map object based on the parameters, at the position requested.
		/// Also accepts a parameter to specify which map to register this instance to. If ommited,
		/// the map object will be registered to the current active map.
		/// Allows the user to specify a type to be returned as the MapObject wrapper type.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="mapObjectType"></param>
		/// <param name="prefabName"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="mapToRegisterTo"></param>
		/// <returns></returns>
		public static T CreateMapObject<T>( MapObject.ObjectType mapObjectType, string prefabName, int x, int y, Map mapToRegisterTo = null ) where T : Component {
			MapObject obj = Framework.CreateMapObject( mapObjectType, prefabName, x, y, mapToRegisterTo );
			return obj.GetComponent<T>();
		}

		/// <summary>
		/// Registers the supplied map object onto the map. Defaults to the current active map if 'null' is supplied.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="mapToRegisterTo"></param>
		public static void RegisterMapObject( MapObject obj, int x, int y, Map mapToRegisterTo = null ) {
			if( mapToRegisterTo == null ) {
				mapToRegisterTo = map;
			}
			mapToRegisterTo.RegisterMapObject( obj, x, y );
		}

		/// <summary>
		/// Removes the map object from the specified map. Defaults to the current active map if 'null' is supplied.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="mapToRemoveFrom"></param>
		public static void RemoveMapObject( MapObject obj, Map mapToRemoveFrom = null ) {
			if( mapToRemoveFrom == null ) {
				mapToRemoveFrom = map;
			}
			mapToRemoveFrom.RemoveMapObject( obj );
		}

		/// <summary>
		/// Reverses the changes done by Instantiate and RegisterMapObject. Makes sure the map object is gone from
		/// the face of the game completely.
		/// </summary>
		/// <param name="obj"></param>
		public static void DestroyMapObject( MapObject obj, Map mapToDestroyFrom = null ) {
			if( mapToDestroyFrom == null ) {
				mapToDestroyFrom = map;
			}
			RemoveMapObject( obj, mapToDestroyFrom );
			mapToDestroyFrom.DestroyMapObject( obj );
		}

		/// <summary>
		/// Create a map patch based on the supplied parameters.
		/// This method takes the current map and copies each map node verbatim.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="xMin"></param>
		/// <param name="xMax"></param>
		/// <param name="yMin"></param>
		/// <param name="yMax"></param>
		/// <param name="ignoreGeometry"></param>
		/// <param name="ignoreMiscellaneous"></param>
		/// <param name="ignoreActors"></param>
		/// <param name="ignoreItems"></param>
		/// <returns></returns>
		public static MapPatch CreateMapPatch( string name, int xMin, int xMax,
			int yMin, int yMax, bool ignoreGeometry, bool ignoreMiscellaneous,
			bool ignoreActors, bool ignoreItems ) {

			// Patch contents are parented under this object at local offsets (x, y) starting at 0;
			// ApplyMapPatch later adds the target origin to them.
			GameObject patchObj = new GameObject( name );
			MapPatch patch = patchObj.AddComponent<MapPatch>();
			// Bounds are inclusive; xMin 2 and xMax 5 give a width of 4.
			patch.width = xMax - xMin + 1;
			patch.height = yMax - yMin + 1;

			for( int y = 0; y <= yMax - yMin; y++ ) {
				for( int x = 0; x <= xMax - xMin; x++ ) {
					MapNode node = map.GetNodeAt( xMin + x, yMin + y );

					// Create geometry copy.
					if( !ignoreGeometry ) {
						GameObject instance = InstantiatePrefab( "Tiles/", node.geometry.name, new Vector2( x, y ), Quaternion.identity );
						instance.transform.SetParent( patchObj.transform );
						instance.name = node.geometry.name;
					}

					// Miscellaneous is only created if it exists.
					if( node.miscellaneous != null && !ignoreMiscellaneous ) {
						GameObject instance = InstantiatePrefab( "Tiles/", node.miscellaneous.name, new Vector2( x, y ), Quaternion.identity );
						instance.transform.SetParent( patchObj.transform );
						instance.name = node.miscellaneous.name;
					}

					// General object is only created if it exists.
					if( node.generalObj != null ) {
						GameObject instance = InstantiatePrefab( "General Objects/", node.generalObj.name, new Vector2( x, y ), Quaternion.identity );
						instance.transform.SetParent( patchObj.transform );
						instance.name = node.generalObj.name;
					}

					// Create actor copies. Copies are only made if actors exist.
					if( !ignoreActors ) {
						for( int i = 0; i < node.actors.Count; i++ ) {
							GameObject instance = InstantiatePrefab( "Actors/", node.actors[i].name, new Vector2( x, y ), Quaternion.identity );
							instance.transform.SetParent( patchObj.transform );
							instance.name = node.actors[i].name;
						}
					}

					// Create item copies. Copies are only made if items exist.
					if( !ignoreItems ) {
						for( int i = 0; i < node.items.Count; i++ ) {
							GameObject instance = InstantiatePrefab( "Items/", node.items[i].name, new Vector2( x, y ), Quaternion.identity );
							instance.transform.SetParent( patchObj.transform );
							instance.name = node.items[i].name;
						}
					}
				}
			}

			return patch;
		}

		/// <summary>
		/// Removes the item from the map node and returns it, placing it into the actor's inventory.
		/// </summary>
		/// <param name="actor"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static Item PickUpItem( Actor actor, int x, int y, Map mapToPickItemFrom = null ) {
			if( mapToPickItemFrom == null ) {
				mapToPickItemFrom = map;
			}

			// GetItem takes whichever item the node returns; a node with no item may make the next
			// line fail.
			Item item = mapToPickItemFrom.GetNodeAt( x, y ).GetItem();
			Framework.RemoveMapObject( item.GetMapObject(), mapToPickItemFrom );
			actor.inventory.AddItem( item );
			return item;
		}

		/// <summary>
		/// Removes the specified item from the map node and places it into the actor's inventory.s
		/// </summary>
		/// <param name="actor"></param>
		/// <param name="item"></param>
		/// <param name="mapToPickItemFrom"></param>
		/// <returns></returns>
		public static Item PickUpItem( Actor actor, Item item, Map mapToPickItemFrom = null ) {
			if( mapToPickItemFrom == null ) {
				mapToPickItemFrom = map;
			}

			Framework.RemoveMapObject( item.GetMapObject(), mapToPickItemFrom );
			actor.inventory.AddItem( item );
			return item;
		}

		/// <summary>
		/// Drops the item form its owner's inventory to the ground of the map node at the given position.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public static void DropItemToGround( Item item, int x, int y ) {
			// The owner is cleared before the item is put back on the map so it no longer belongs
			// to an inventory; it always goes onto the current map.
			item.SetOwner( null );
			Framework.RegisterMapObject( item.GetMapObject(), x, y, null );
		}

		/// <summary>
		/// Clears the current map and loads the one specified into it. Do not use this for the initial map loading, that is handled elsewhere.
		/// This method accepts a index of the map to load. This index is meant to have
		/// already been shuffled as that step is done before calling this method.
		/// This method handles map switching by knowing how to restore an old map, and how to
		/// generate a new one.
		/// </summary>
		public static Map LoadMap( int index = 0 ) {
			// The caller gets the old map back because mapLoader replaces Framework.map, and the
			// caller decides what to do with the old one.
			Map prevMap = map;		// Temporarily hold a reference to the previous map

			mapLoader.LoadMap( index, -1, -1 );

			// Reads map after the loader has swapped it, so this is the new map's name.
			ELVAVEL_UI.instance.SetMapName( map.name );

			return prevMap;
		}

		/// <summary>
		/// Loads and generates a new map from file. Uses the file name to call the appropriate map generation.
		/// </summary>
		/// <param name="mapFileName"></param>
		/// <returns></returns>
		public static Map LoadMap( string mapFileName, LoadStyle loadStyle ) {
			GameObject mapObject = new GameObject();
			Map map = mapObject.AddComponent<Map>();

			if( loadStyle == Framework.LoadStyle.Resources ) {
				// Resource paths leave out the extension; a missing asset gives a null here.
				TextAsset textAssetFile = Resources.Load( "Maps/Saved/" + mapFileName ) as TextAsset;
				using( StringReader sr = new StringReader( textAssetFile.text ) ) {
					map.LoadFromText( sr );
				}
			} else if( loadStyle == Framework.LoadStyle.PersistentPath ) {
				// In PersistentPath style mapFileName is a full file path, not a name under Maps.
				using( StreamReader sr = File.OpenText( mapFileName ) ) {
					map.LoadFromText( sr );
				}
			}

			return map;
		}

		/// <summary>
		/// Creates a new map and returns the instance.
		/// </summary>
		/// <returns></returns>
		public static Map CreateMap( string mapName = "" ) {
			GameObject mapObject = new GameObject();
			Map map = mapObject.AddComponent<Map>();
			mapObject.name = mapName;

			return map;
		}

		/// <summary>
		/// Calls the destructor on the parameter map and removes the map from the game.
		/// </summary>
		/// <param name="map"></param>
		public static void DestroyMap( Map map ) {
			map.Destroy();
			// This only clears the local parameter; Framework.map and other references still point
			// at the destroyed map.
			map = null;
		}



		/// <summary>
		/// Sets the indiecated map as the current map, and initializes pretty much all references to it across the static framework
		/// to point to the new map.
		/// </summary>
		/// <param name="map"></param>
		public static void SetAsCurrentMap( Map map ) {
			Framework.map = map;
			// The pathfinding grid is rebuilt from the new map, so this must run after it is
			// assigned.
			PathFindSystem.InitializeGrid();
		}

		/// <summary>
		/// Saves the current map to file from the PersistentDataPath location.
		/// </summary>
		/// <param name="mapToSave"></param>
		public static void SaveMap( Map mapToSave ) {
			// Files are keyed by map name, so two maps with the same name overwrite each other.
			string path = Application.persistentDataPath + "/" + mapToSave.name + ".txt";
			if( File.Exists( path ) ) {
				File.Delete( path );
			}
			using( StreamWriter sw = File.CreateText( path ) ) {
				mapToSave.SaveToText( Framework.LoadStyle.PersistentPath, sw );
			}
		}

		/// <summary>
		/// Saves the game to a temporary location (application data path). Saves the map and the
		/// game information.
		/// </summary>
		public static void SaveGame() {
			string gameInfoPath = Application.persistentDataPath + "/gameInfo.txt";
			if( File.Exists( gameInfoPath ) ) {
				File.Delete( gameInfoPath );
			}
			using( StreamWriter sw = File.CreateText( gameInfoPath ) ) {
				// LoadGame expects this exact "CurrentMapID: <id>" form and reads the second
				// token.
				sw.WriteLine( "CurrentMapID: " + mapLoader.currentMapID );
			}
			SaveMap( map );
		}

		/// <summary>
		/// Loads the game from a previously saved location.
		/// </summary>
		public static bool LoadGame() {
			string gameInfoPath = Application.persistentDataPath + "/gameInfo.txt";
			if( !File.Exists( gameInfoPath ) ) {
				return false;
			}
			using( StreamReader sr = File.OpenText( gameInfoPath ) ) {
				string firstLine = sr.ReadLine();
				string[] split = firstLine.Split( ' ' );
				// A missing or malformed line throws here rather than returning false.
				int mapID = int.Parse( split[1] );

				LoadMap( mapID );
			}

			return true;
		}

		public static void QuitGame() {
			DestroyMap( map );
			// Quitting always wipes saves, whatever deleteSavesOnExit says.
			DeleteAllSaveFiles();
		}

		public static bool HasFOV( Vector2 from, Vector2 to, bool allowOnActor, bool allowBehindActor, bool allowBehindSolidGeography ) {
			return map.HasFOV( from, to, allowOnActor, allowBehindActor, allowBehindSolidGeography );
		}

		public static void SimulateTurn() {
			if( map == null ) {
				throw new Exception( "Attempted to simulate a turn before loading a map!" );
			}

			map.SimulateTurn();
			// Lights are recomputed after the turn so that moved actors and objects affect them.
			UpdateMapLights();

			if( instance.autoSave ) {
				// With autoSave on, every turn rewrites both save files.
				SaveGame();
			}
		}

		/// <summary>
		/// Each candidate point runs its own line check, so the cost grows with the number of
		/// points around the center.
		/// </summary>
		public static List<Vector2> GetPointsAround( Vector2 center, float radius, bool allowOnActors, bool allowBehindActors, bool allowBehindSolidGeography ) {
			List<Vector2> visible = new List<Vector2>();
			List<Vector2> points = Utilities.GetPointsAround( center, radius );
			for( int i = 0; i < points.Count; i++ ) {
				if( Framework.HasFOV( center, points[i], allowOnActors, allowBehindActors, allowBehindSolidGeography ) ) {
					visible.Add( points[i] );
				}
			}
			return visible;
		}

		public static void UpdateMapLights() {
			map.UpdateLights();
		}

		public static MapPatch LoadMapPatch( string name ) {
			GameObject instance = Framework.InstantiatePrefab( "Maps/Patches/", name, Vector2.zero, Quaternion.identity );
			return instance.GetComponent<MapPatch>();
		}

		/// <summary>
		/// Loads a map patch from the actual file, then applies the actor, item, and tile positions to the x and y parameters supplied.
		/// </summary>
		/// <param name="patch"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public static void ApplyMapPatch( MapPatch instantiatedMapPatch, int x, int y ) {
			List<GameObject> itemsFailedToPlace = new List<GameObject>();

			// We want to "transfer" (or "move") all of the objects in the map patch to the map node objects.
			// This means that we are "reparenting" the child objects.
			// At the end of this loop, the map objects should be gone, and the the newly reparented objects
			// should be under the map in the hierarchy.
			while( instantiatedMapPatch.transform.childCount > 0 ) {
				GameObject gObject = instantiatedMapPatch.transform.GetChild( 0 ).gameObject;

				Vector2 currentPos = gObject.transform.position;
				// Patch children sit at local offsets from zero, so adding (x, y) places them in
				// map coordinates.
				gObject.transform.position = new Vector2( currentPos.x + x, currentPos.y + y );

				// If the new position we have is out of bound, we need to reparent the object to NULL.
				if( map.IsPositionOutOfBound( (int)gObject.transform.position.x, (int)gObject.transform.position.y ) ) {
					// An out-of-bounds object is detached so the loop moves on, then destroyed
					// after the loop.
					gObject.transform.SetParent( null );
					itemsFailedToPlace.Add( gObject );
					continue;
				}

				// Re-register the object with the current map it's in
				MapObject mObj = gObject.GetComponent<MapObject>();
				Framework.RegisterMapObject( mObj, (int)mObj.transform.position.x, (int)mObj.transform.position.y, null );
			}

			for( int i = 0; i < itemsFailedToPlace.Count; i++ ) {
				Destroy( itemsFailedToPlace[i] );
			}
		}

		/// <summary>
		/// Instantiates the prefab and returns a reference to the instance.
		/// </summary>
		/// <param name="prefabPath"></param>
		/// <param name="prefabName"></param>
		/// <param name="position"></param>
		/// <param name="rotation"></param>
		/// <returns></returns>
		public static GameObject InstantiatePrefab( string prefabPath, string prefabName, Vector2 position, Quaternion rotation ) {
			UnityEngine.Object prefab = Resources.Load( prefabPath + prefabName );
			if( prefab == null ) {
				return null;
			}

			GameObject instance = Instantiate( prefab, position, rotation ) as GameObject;
			// Removes the seven-character suffix Unity adds to instance names, so names match the
			// prefab names used for saving and copying.
			instance.name = instance.name.Substring( 0, instance.name.Length - 7 );

			return instance;
		}

		/// <summary>
		/// Instantiates the prefab inside the specified resources subfolder and returns a reference to the instance.
		/// The prefab is called at position 0.0f and rotation identity.
		/// </summary>
		/// <param name="prefabPath"></param>
		/// <param name="prefabName"></param>
		/// <returns></returns>
		public static GameObject InstantiatePrefab( string prefabPath, string prefabName ) {
			return Framework.InstantiatePrefab( prefabPath, prefabName, Vector3.zero, Quaternion.identity );
		}

		/// <summary>
		/// Deletes all files on the persistent save data path.
		/// </summary>
		public static void DeleteAllSaveFiles() {
			// Deletes every file at the top of the folder, including gameInfo and saved maps, but
			// not the Maps folder's contents.
			DirectoryInfo dir = new DirectoryInfo( Application.persistentDataPath );
			foreach( var file in dir.GetFiles() )
				file.Delete();
			Debug.Log( "All game files deleted at: " + Application.persistentDataPath );
		}

		/// <summary>
		/// Listen for the program to quit, and perform actions if the program is quitting.
		/// </summary>
		private void OnApplicationQuit() {
			if( deleteSavesOnExit ) {
				Framework.DeleteAllSaveFiles();
			}
		}
	}
}
