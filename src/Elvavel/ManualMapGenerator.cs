using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace Elvavel
{
    /// <summary>
    /// Map editor entry point; set usage and the map fields before Start runs, since they are read
    /// only there.
    /// </summary>
    [AddComponentMenu("Scripts/Elvavel/Map Editor/MapGenerator")]
    public class ManualMapGenerator : MonoBehaviour
    {
        public enum Usage
        {
            CreateMap,  // Create a brand new map
            LoadMap     // Load an already built map
        }


        // Used when a new map is created or an existing map is loaded
        [HideInInspector]
        public Usage usage;
        
        // General map info
        [HideInInspector]
        public string mapName;

        // ONLY USED WHEN NEW MAP IS CREATED:
        [HideInInspector]
        public int mapWidth;
        [HideInInspector]
        public int mapHeight;
        [HideInInspector]
        public int mapVisibilityReduction;
        [HideInInspector]
        public GameObject defaultTile;
        public ManualMapGeneratorGUI GUI { get; set; }          // GUI reference

        // Map sets
        public List<MapObject> TileSet { get; set; }            // Ground-type + wall-type tiles
        public List<MapObject> MiscellaneousTileSet { get; set; }// Miscellaneous-type tiles
        public List<Actor> ActorSet { get; set; }               // Actors (entities/NPCs)
        public List<Item> ItemSet { get; set; }                 // Items
        public List<MapPatch> MapPatchSet { get; set; }         // Map patches (saved maps that can be used as patches)
        public List<GeneralObject> GeneralObjectSet { get; set; }// General Objects (rect, marker, spawns)

        // Elvavel ----
        public static ManualMapGenerator instance;    // Singleton
        // Paths & files
        private const string MAP_PATH = "Assets/Elvavel/Resources/Maps/Saved/";
        private const string MAP_PATCH_PATH = "Assets/Elvavel/Resources/Maps/Patches/";


        // -----------
        void Start()
        {
            // Singleton
            instance = this;

            // Framework
            Framework.Init();

            // Make sure the main camera is not in orthographic view
            Camera.main.orthographic = false;
            
            // Grab my GUI map editor code
            GUI = GetComponent<ManualMapGeneratorGUI>();

            // Load tiles
            LoadIconSet();

            // Create map tiles for GUI icons
            GUI.CreateGUITileSet();

            // Create new map / Load existing one
            if (usage == Usage.CreateMap) CreateMap();
            // Both checks run in turn, but usage holds only one value, so at most one branch runs.
            if (usage == Usage.LoadMap) LoadMap();
            
            // Call 'init' function on the main GUI controller
            // useful for extra things in the childs
            GUI.Init();

            // Update visibility and lights
            Framework.UpdateMapLights();
        }

        // LoadIconSet()
        private void LoadIconSet()
        {
            MapObject[] tiles = Resources.LoadAll<MapObject>("Tiles");
            TileSet = new List<MapObject>();
            MiscellaneousTileSet = new List<MapObject>();

            for (int i = 0; i < tiles.Length; i++)
            {
                // Sorting order sorts the loaded tiles: 0 means floor or wall, 1 or more means a
                // decoration. A negative order goes into neither set.
                int order = tiles[i].GetComponent<SpriteRenderer>().sortingOrder;

                // Tile (wall or floor)
                if (order == 0)
                {
                    TileSet.Add(tiles[i]);
                    continue;
                }
                // Miscellaneous (trees, trash-cans, etc.)
                if (order >= 1)
                {
                    MiscellaneousTileSet.Add(tiles[i]);
                    continue;
                }
            }

            ActorSet = new List<Actor>(Resources.LoadAll<Actor>("Actors"));
            ItemSet = new List<Item>(Resources.LoadAll<Item>("Items"));
            MapPatchSet = new List<MapPatch>(Resources.LoadAll<MapPatch>("Maps/Patches"));
            GeneralObjectSet = new List<GeneralObject>(Resources.LoadAll<GeneralObject>("General Objects"));
        }

        // UpdateMapPatchSet()
        public void UpdateMapPatchSet()
        {
            // Clear empties the old list before it is replaced, so anything still holding the old
            // list sees it empty.
            MapPatchSet.Clear();
            MapPatchSet = new List<MapPatch>(Resources.LoadAll<MapPatch>("Maps/Patches"));
        }

        // SaveMap()
        public void SaveMap(string mapName)
        {
            // The paths are relative to the project folder; a run writes them under the data
            // folder, whose Resources folders are read as well.
            string path = Application.persistentDataPath + "/" + MAP_PATH;
            Directory.CreateDirectory(path);
            // The map takes the name it is saved under, which LoadFromText reads back.
            Framework.map.name = mapName;
            using (StreamWriter sw = File.CreateText(path + mapName + ".txt"))
                Framework.map.SaveToText(Framework.LoadStyle.Resources, sw);
            UnityEditor.AssetDatabase.Refresh();
        }

        // SaveMapPatch()
        public void SaveMapPatch(MapPatch patch)
        {
            UnityEditor.PrefabUtility.CreatePrefab(Application.persistentDataPath + "/" + MAP_PATCH_PATH + patch.name + ".prefab", patch.gameObject);
        }


        /// /// ///
        /// UTIL
        /// /// ///

        // CreateMap()
        private void CreateMap()
        {
            // Check for errors
            if (mapName.Length == 0)
                throw new System.Exception("Elvavel: You must set the name of the map you want to create.");
            // An empty name or a zero or negative size stops map creation before any map is made.
            if (mapWidth <= 0 || mapHeight <= 0)
                throw new System.Exception("Elvavel: You must set valid map dimensions.");

            // Create map
            Map map = Framework.CreateMap(mapName);
            // ambientColor and unknownColor are passed back from the new map itself, so they keep
            // the values CreateMap gave it.
            map.Initialize(mapWidth, mapHeight, true, mapVisibilityReduction, map.ambientColor, map.unknownColor);
            // The map must be current before tiles are added, since CreateMapObject is called
            // without a map argument.
            Framework.SetAsCurrentMap(map);

            // Row by row: i is y and j is x, so a 3×2 map creates 6 tiles from (0,0) to (2,1), all
            // named after defaultTile.
            for (int i=0; i<mapHeight; ++i)
                for (int j = 0; j < mapWidth; ++j)
                    Framework.CreateMapObject(MapObject.ObjectType.Geometry, defaultTile.name, j, i);
        }


        // LoadMap()
        private void LoadMap()
        {
            Map map = Framework.LoadMap(mapName, Framework.LoadStyle.Resources);
            Framework.SetAsCurrentMap(map);
            // The GUI bounds the pointer by the map size, set in the inspector only for a new map.
            mapWidth = map.width;
            mapHeight = map.height;
        }
    }
}
