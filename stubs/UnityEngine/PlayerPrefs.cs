// Stand-in for Unity's engine (UnityEngine.PlayerPrefs): key/value settings kept in PlayerPrefs.json in Application.persistentDataPath, written at each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, float> floats = new Dictionary<string, float>();
		}

		static Store store;
		static string file;

		// Read from the data folder at first use after start or Engine.Reset.
		static Store Data
		{
			get
			{
				if (store == null)
				{
					file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
					store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
				}
				return store;
			}
		}

		internal static void Reset() { store = null; }

		public static void Save()
		{
			Store data = Data;
			File.WriteAllText(file, JsonConvert.SerializeObject(data, Formatting.Indented));
		}

		public static void SetFloat(string key, float value) { Data.floats[key] = value; Save(); }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
	}
}
