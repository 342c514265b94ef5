/*
 * Loads maps kept as children of this object, map ID n being child n-1, and builds the chosen one
 * with its MapGenerator or, if it has none, with its MapStorer.
 */
using UnityEngine;

namespace Elvavel
{
	[AddComponentMenu("Scripts/Elvavel/Generators/Map/MapLoader")]
	public class MapLoader : MonoBehaviour
	{
		public static MapLoader instance;
		[HideInInspector] public int currentMapID;
		[HideInInspector] public int previousMapID;

		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// level 0 advances to the next ID and any other value jumps to it. previousMapID changes
		/// even when the new ID then fails the range check.
		/// </summary>
		public void LoadMap(int level = 0, int desiredSpawnPositionX = -1, int desiredSpawnPositionY = -1)
		{
			previousMapID = currentMapID;

			if (level == 0)
			{
				currentMapID++;
			}
			else
			{
				currentMapID = level;
			}
			if (currentMapID < 0 || (currentMapID) > transform.childCount)
			{
				throw new System.Exception("Attempted to load an invalid level: " + currentMapID);
			}

			MapGenerator generator = transform.GetChild(currentMapID - 1).GetComponent<MapGenerator>();
			MapStorer storer = transform.GetChild(currentMapID - 1).GetComponent<MapStorer>();
			if (generator)
			{
				generator.CreateMap(desiredSpawnPositionX, desiredSpawnPositionY);
			}
			else if (storer)
			{
				storer.CreateMap(desiredSpawnPositionX, desiredSpawnPositionY);
			}
		}
	}
}
