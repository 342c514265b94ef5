// Stand-in for the Unity player's scene loading: each scene is a Build<Name> method of this class,
// one file a scene (Scenes.<Name>.cs), creating the root objects that scene would hold.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

public static partial class Scenes {
	// What `show` prints after the hierarchy, for scenes whose state is not in texts (a map, a grid).
	public static Action<TextWriter> ShowExtra;

	public static string[] Names {
		get {
			return typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static)
				.Where(m => m.Name.StartsWith("Build") && m.Name.Length > 5 && m.GetParameters().Length == 0)
				.Select(m => m.Name.Substring(5)).OrderBy(n => n).ToArray();
		}
	}

	/// <summary>Builds the named scene; false when no scene has that name.</summary>
	public static bool Build(string name) {
		MethodInfo method = typeof(Scenes).GetMethod("Build" + name, BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
		if (method == null) {
			return false;
		}
		ShowExtra = null;
		method.Invoke(null, null);
		return true;
	}
}
