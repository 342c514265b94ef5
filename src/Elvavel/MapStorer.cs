/*
 * Loads a saved map text file by name from the persistent data path and makes it the framework's
 * current map.
 */
using UnityEngine;
using System.IO;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Generators/Map/MapStorer")]
	public class MapStorer : MonoBehaviour
	{
		/// <summary>
		/// Name of map to load.
		/// </summary>
		[Tooltip("Name of map to load.")]
		public string mapNameToLoad;

		/// <summary>
		/// Tries persistentDataPath/name.txt first, then persistentDataPath/Maps/name.txt, and
		/// throws naming the second path if neither exists. The spawn position is returned as
		/// passed, (-1,-1) by default.
		/// </summary>
		public Vector2 CreateMap(int desiredSpawnPositionX = -1, int desiredSpawnPositionY = -1)
		{
			string mapLocation = Application.persistentDataPath + "/" + mapNameToLoad + ".txt";
			if (File.Exists(mapLocation))
			{
				Map map = Framework.LoadMap(mapLocation, Framework.LoadStyle.PersistentPath);
				Framework.SetAsCurrentMap(map);
			}
			else
			{
				string mapsFolderLocation = Application.persistentDataPath + "/Maps/" + mapNameToLoad + ".txt";
				if (File.Exists(mapsFolderLocation))
				{
					Map map = Framework.LoadMap(mapsFolderLocation, Framework.LoadStyle.PersistentPath);
					Framework.SetAsCurrentMap(map);
				}
				else
				{
					throw new System.Exception("Could not find map at: " + mapsFolderLocation);
				}
			}

			return new Vector2(desiredSpawnPositionX, desiredSpawnPositionY);
		}
	}
}
