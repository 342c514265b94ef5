// Stand-in for the Unity player: builds a scene's root objects, runs the frame loop of the stand-in
// engine and reads the commands of the README from standard input (or a file) until quit or its end.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player {
	public static int Main(string[] args) {
		if (args.Length < 1 || !Start(args[0])) {
			Console.WriteLine("usage: Player <scene> [commands-file]; scenes: " + string.Join(", ", Scenes.Names));
			return 1;
		}
		TextReader input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null) {
			if (!Execute(line, Console.Out)) {
				break;
			}
		}
		return 0;
	}

	/// <summary>Starts the named scene on a fresh engine and runs its first frame.</summary>
	public static bool Start(string scene) {
		Engine.Reset();
		Engine.SceneLoader = name => Scenes.Build(name);
		if (!Scenes.Build(scene)) {
			return false;
		}
		return true;
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Execute(string line, TextWriter output) {
		string[] words = line.Trim().Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return true;
		}
		try {
			switch (words[0]) {
				case "quit":
					return false;
				case "wait":
					Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "call":
					Call(words[1], words.Skip(2).ToArray(), output);
					Engine.Frame();
					break;
				case "click":
					if (!FindActive(words[1]).GetComponent<Button>().Press()) {
						output.WriteLine("not clickable: " + words[1]);
					}
					Engine.Frame();
					break;
				case "key":
					Input.PressKey((KeyCode) Enum.Parse(typeof(KeyCode), words[1], true));
					Engine.Frame();
					Engine.Frame();
					break;
				case "mouse":
					int mouseButton = int.Parse(words[1]);
					Input.Click(mouseButton, float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
					Engine.Frame();
					Engine.Frame();
					break;
				case "tap":
					Engine.Tap(FindActive(words[1]));
					Engine.Frame();
					Engine.Frame();
					break;
				case "pause":
					Engine.SendApplicationPause(true);
					// away for S seconds of the real clock, which the game reads for the time away
					System.Threading.Thread.Sleep(words.Length > 1 ? (int) (float.Parse(words[1], CultureInfo.InvariantCulture) * 1000) : 0);
					Engine.SendApplicationPause(false);
					Engine.Frame();
					break;
				case "show":
					Show(output);
					break;
				default:
					output.WriteLine("unknown command: " + words[0]);
					break;
			}
		}
		catch (Exception e) {
			output.WriteLine("error: " + (e.InnerException ?? e).Message);
		}
		return true;
	}

	/// <summary>The first active object of that name (or path, as Transform.Find takes it).</summary>
	public static GameObject FindActive(string name) {
		foreach (GameObject root in Engine.Roots) {
			GameObject found = FindIn(root.transform, name);
			if (found != null) {
				return found;
			}
		}
		throw new ArgumentException("no active object named " + name);
	}

	static GameObject FindIn(Transform t, string name) {
		if (!t.gameObject.activeSelf) {
			return null;
		}
		if (t.name == name) {
			return t.gameObject;
		}
		if (name.Contains("/")) {
			Transform child = t.Find(name);
			if (child != null && child.gameObject.activeInHierarchy) {
				return child.gameObject;
			}
		}
		for (int i = 0; i < t.childCount; i++) {
			GameObject found = FindIn(t.GetChild(i), name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>Calls a public method on the active instance of a component, as a wired button would.</summary>
	static void Call(string target, string[] args, TextWriter output) {
		int dot = target.LastIndexOf('.');
		string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
		// PATH/Type.Method: the component on that object (one of several of its type, as a hero's own panel)
		int slash = typeName.LastIndexOf('/');
		MonoBehaviour instance = (slash < 0 ? Engine.Roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>())
			: FindActive(typeName.Substring(0, slash)).GetComponents<MonoBehaviour>())
			.FirstOrDefault(c => c.GetType().Name == typeName.Substring(slash + 1) && c.enabled && c.gameObject.activeInHierarchy);
		if (instance == null) {
			throw new ArgumentException("no active " + typeName);
		}
		MethodInfo method = instance.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
		if (method == null) {
			throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++) {
			Type type = parameters[i].ParameterType;
			values[i] = i >= args.Length ? parameters[i].DefaultValue
				: type.IsEnum ? Enum.Parse(type, args[i], true)
				: Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
		}
		object result = method.Invoke(instance, values);
		if (method.ReturnType != typeof(void)) {
			output.WriteLine(target + " -> " + result);
		}
	}

	/// <summary>The stand-in for the screen: the active hierarchy with its texts.</summary>
	public static void Show(TextWriter output) {
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in Engine.Roots) {
			ShowObject(root.transform, 0, text);
		}
		output.Write(text.ToString());
		if (Scenes.ShowExtra != null) {
			Scenes.ShowExtra(output);
		}
	}

	/// <summary>Whether an object or its active children show a text.</summary>
	static bool HasContent(Transform t) {
		if (t.GetComponent<Text>() != null || t.GetComponent<TextMesh>() != null) {
			return true;
		}
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild(i).gameObject.activeSelf && HasContent(t.GetChild(i))) {
				return true;
			}
		}
		return false;
	}

	static void ShowObject(Transform t, int depth, StringBuilder text) {
		if (!t.gameObject.activeSelf) {
			return;
		}
		text.Append(' ', depth * 2).Append(t.name);
		Text label = t.GetComponent<Text>();
		if (label != null && !string.IsNullOrEmpty(label.text)) {
			text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		}
		TextMesh mesh = t.GetComponent<TextMesh>();
		if (mesh != null && !string.IsNullOrEmpty(mesh.text)) {
			text.Append(" \"").Append(mesh.text.Replace("\n", "\\n")).Append('"');
		}
		SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
		if (sprite != null && !sprite.color.Equals(Color.white)) {
			text.Append(" color=").Append(sprite.color);
		}
		text.Append('\n');
		// Among many children, those without texts (grid cells, tiles, sound channels) are counted, not listed.
		int bare = 0;
		for (int i = 0; i < t.childCount; i++) {
			Transform child = t.GetChild(i);
			if (t.childCount > 4 && !HasContent(child)) {
				bare += child.gameObject.activeSelf ? 1 : 0;
				continue;
			}
			ShowObject(child, depth + 1, text);
		}
		if (bare > 0) {
			text.Append(' ', depth * 2 + 2).Append("(").Append(bare).Append(" more)\n");
		}
	}
}
