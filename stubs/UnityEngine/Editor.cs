// Stand-in for Unity's editor API (UnityEditor.PrefabUtility, AssetDatabase): what an editor script calls to save a prefab and to have files it wrote imported; Resources reads them back.
using System.IO;
using UnityEngine;

namespace UnityEditor
{
	public static class PrefabUtility
	{
		// Saves the hierarchy as a prefab at path ("X.prefab" is written as the stand-in's prefab file "X.prefab.json")
		// and imports it. The asset is not returned (null): callers read it back through Resources.
		public static GameObject CreatePrefab(string path, GameObject go)
		{
			Resources.SavePrefab(go, Path.ChangeExtension(path, ".prefab.json"));
			AssetDatabase.Refresh();
			return null;
		}
	}

	public static class AssetDatabase
	{
		// Files written since the last load are read afresh: the Resources cache is dropped.
		public static void Refresh() { Resources.Reset(); }
	}
}
