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
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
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

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll()
		{
			Data.ints.Clear();
			Data.floats.Clear();
			Data.strings.Clear();
			Save();
		}
	}
}
