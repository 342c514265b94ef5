// Stand-in for Unity's engine (the player loop itself): the host API that runs frames, sends messages by reflection, destroys, loads scenes and blank-fills the missing scene layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly List<GameObject> taps = new List<GameObject>();
		static readonly List<KeyValuePair<string, bool>> pendingScenes = new List<KeyValuePair<string, bool>>();
		static readonly Assembly stubs = typeof(Engine).Assembly;

		// Every error logged (Debug.LogError, and each exception a script message or coroutine threw) since the last Reset.
		public static readonly List<string> Errors = new List<string>();

		// Raised once per frame after LateUpdate.
		public static event Action Updated;

		// Raised by Reset before it clears; stand-ins with static state clear themselves here.
		public static event Action Resetting;

		// SceneManager.LoadScene(Async) calls it (at the end of the frame) with the scene's name; false if unknown.
		public static Func<string, bool> SceneLoader;

		// The build settings' scene list: a scene loaded by index is loaded by this name.
		public static string[] SceneNames = new string[0];

		// Runs the action on a later frame (due at the next frame's end, run at the end of the frame after), as the
		// outside services' stand-ins answer; one that throws is logged and does not stop the others.
		public static void Later(Action action) { later.Add(action); }
		static readonly List<Action> later = new List<Action>(), laterDue = new List<Action>();

		// Stand-ins' records: "[stub] ..." through Debug.Log.
		public static void Log(string message) { Debug.Log("[stub] " + message); }

		// The scene's root objects (active or not), in creation order; prefab assets are not in the scene.
		public static GameObject[] Roots
		{
			get { return objects.Where(g => !g.destroyed && (object)g.transform.m_parent == null && !g.asset).ToArray(); }
		}

		// Destroys every object (without messages) and clears time, input, the PlayerPrefs cache and the stand-ins' records.
		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			taps.Clear();
			pendingScenes.Clear();
			later.Clear();
			laterDue.Clear();
			Errors.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Application.OpenedUrls.Clear();
			AndroidJavaObject.Calls.Clear();
			EventSystem.current = null;
		}

		// Simulated frames (1/60 s each, unscaled) until that much time has passed.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-3);
			for (int i = 0; i < frames; i++) Frame();
		}

		// One frame: Start of new scripts, taps' OnMouse messages, Update, coroutines, LateUpdate, Updated,
		// end-of-frame coroutines and destroys, scene loads; then time advances.
		public static void Frame()
		{
			Time.frameCount++;
			Input.BeginFrame();
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (b.started || b.destroyed || !b.m_enabled || !b.gameObject.Live) continue;
					b.started = any = true;
					Send(b, "Start");
				}
				if (!any) break;
			}
			GameObject[] tapped = taps.ToArray();
			taps.Clear();
			foreach (string message in new[] { "OnMouseOver", "OnMouseDown", "OnMouseUpAsButton" })
				foreach (GameObject go in tapped)
					foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
						if (b.m_enabled && go.Live) Send(b, message);
			SendAll("Update");
			RunCoroutines(false);
			SendAll("LateUpdate");
			List<Action> answers = Updated != null ? Updated.GetInvocationList().Cast<Action>().ToList() : new List<Action>();
			answers.AddRange(laterDue);
			laterDue.Clear();
			laterDue.AddRange(later);
			later.Clear();
			foreach (Action a in answers)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			RunCoroutines(true);
			for (int pass = 0; pass < 10 && pendingDestroys.Count > 0; pass++)
			{
				Predicate<KeyValuePair<Object, double>> isDue = p => Time.scaled + 1e-5 >= p.Value;
				var due = pendingDestroys.FindAll(isDue);
				if (due.Count == 0) break;
				pendingDestroys.RemoveAll(isDue);
				foreach (var p in due) DestroyNow(p.Key);
			}
			LoadScenes();
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(g => g.destroyed);
			coroutines.RemoveAll(c => c.done);
			Time.Advance();
		}

		static void SendAll(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && !b.destroyed && b.m_enabled && b.gameObject.Live) Send(b, message);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				MonoBehaviour b = c.owner;
				if (b.destroyed || (!c.invoke && !b.gameObject.Live)) c.Stop();
				else if (c.Ready(endOfFrame)) c.Step();
			}
		}

		// Host: a tap on the object next frame: mouse button 0 goes down (up the frame after) at its screen point,
		// and its scripts get OnMouseOver, OnMouseDown and OnMouseUpAsButton.
		public static void Tap(GameObject target)
		{
			taps.Add(target);
			Vector3 p = Input.mousePosition;
			Camera cam = Camera.main;
			if (cam != null) p = cam.WorldToScreenPoint(target.transform.position);
			Input.SetMouse(0, true, p.x, p.y);
			Input.Queue(1, () => Input.SetMouseNow(0, false, p.x, p.y));
		}

		// Host: the app goes to the background (true) or comes back (false).
		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.Live) Send(b, "OnApplicationPause", paused);
		}

		#region messages

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// A message method of the script (any visibility, declared in the script's class or a base class).
		static MethodInfo FindMethod(Type type, string name, int arity)
		{
			var key = (type, name, arity);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length == arity) { found = m; break; }
			methods[key] = found;
			return found;
		}

		// Calls the message if the script has it; an exception is logged, as Unity does. An IEnumerator result runs as a coroutine.
		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message, args.Length);
			if (m == null) return;
			try
			{
				object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator routine) b.Begin(routine, message, false);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// After a change of active state or parent: Awake, OnApplicationPause(false) just after it (as Unity sends it
		// at each script's start) and OnEnable for scripts that became active, OnDisable
		// (and their coroutines stopped) for those that did not stay active.
		internal static void Refresh(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) RefreshBehaviour(mb);
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			GameObject go = mb.gameObject;
			if (!mb.awoken && go.Live)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				Send(mb, "OnApplicationPause", false);
			}
			bool live = !mb.destroyed && go.Live;
			bool on = live && mb.m_enabled;
			if (on && !mb.onEnabled)
			{
				mb.onEnabled = true;
				Send(mb, "OnEnable");
			}
			else if (!on && mb.onEnabled)
			{
				mb.onEnabled = false;
				Send(mb, "OnDisable");
			}
			if (!live && mb.running.Count > 0) mb.StopAll(false);
		}

		#endregion

		#region destroy and scenes

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.scaled + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Subtree(go, all);
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
						if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
						if (mb.awoken) Send(mb, "OnDestroy");
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
					{
						c.destroyed = true;
						if (c is MonoBehaviour mb) mb.StopAll(true);
					}
				}
				Transform p = go.transform.m_parent;
				if ((object)p != null) p.children.Remove(go.transform);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
					if (mb.awoken) Send(mb, "OnDestroy");
					mb.StopAll(true);
				}
				c.destroyed = true;
				c.gameObject?.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Subtree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children) Subtree(child.gameObject, all);
		}

		internal static void RequestScene(string name, bool additive)
		{
			pendingScenes.Add(new KeyValuePair<string, bool>(name, additive));
		}

		// A Single load destroys every scene root not kept by DontDestroyOnLoad, then the SceneLoader builds the scene.
		static void LoadScenes()
		{
			var loads = pendingScenes.ToList();
			pendingScenes.Clear();
			foreach (var load in loads)
			{
				if (!load.Value)
					foreach (GameObject root in Roots)
						if (!root.dontDestroy) DestroyNow(root);
				if (SceneLoader == null || !SceneLoader(load.Key))
					Debug.LogError("Scene '" + load.Key + "' couldn't be loaded.");
			}
		}

		#endregion

		#region serialization (Unity's rules, for Instantiate, Fill and prefab files)

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly object Skip = new object();

		// The fields Unity serializes: public or [SerializeField], not static/const/readonly/[NonSerialized], of a
		// serializable type. In the stand-ins' own classes every such field is data and counts.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializable(f.FieldType)) continue;
					if (t.Assembly == stubs || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			if (t.IsValueType) return t.Assembly == stubs || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsPlainClass(Type t) { return t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t); }

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = CopyValue(f.GetValue(from), map, 0);
				if (v != Skip) f.SetValue(to, v);
			}
		}

		// Object references inside the copied hierarchy go to the copies; lists, arrays and [Serializable] classes are deep-copied.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 10 || !IsSerializable(t)) return Skip;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, depth + 1); r.SetValue(e == Skip ? null : e, i); }
				return r;
			}
			if (v is IList l)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object item in l) { object e = CopyValue(item, map, depth + 1); r.Add(e == Skip ? null : e); }
				return r;
			}
			object c = New(t);
			foreach (FieldInfo f in SerializedFields(t))
			{
				object e = CopyValue(f.GetValue(v), map, depth + 1);
				if (e != Skip) f.SetValue(c, e);
			}
			return c;
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		#endregion

		#region the missing scene and prefab layout

		// Blank-fills the unset serialized fields of the project's scripts in this hierarchy (and in what it makes,
		// about three levels deep): a child object named after the field, holding the field's component (project
		// scripts on inactive children); a prefab asset for fields named *prefab*; a blank asset for art; empty
		// lists and new [Serializable] objects as Unity's serializer makes them.
		public static void Fill(GameObject root) { Fill(root, 3, 0); }

		static void Fill(GameObject root, int depth, int prefabs)
		{
			// At the last level no new objects are made, but lists, strings and plain classes still get their values.
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
				if (mb.GetType().Assembly != stubs) FillFields(mb, mb.gameObject, depth, prefabs, 0);
		}

		static void FillFields(object target, GameObject owner, int depth, int prefabs, int level)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.DeclaringType.Assembly == stubs) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(target);
				if (typeof(Object).IsAssignableFrom(ft))
				{
					if (v == null && depth > 0 && !f.IsDefined(typeof(HideInInspector), false))
					{
						Object blank = Blank(ft, f.Name, owner, depth, prefabs);
						if ((object)blank != null) f.SetValue(target, blank);
					}
				}
				else if (v == null)
				{
					if (ft == typeof(string)) f.SetValue(target, "");
					else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (IsList(ft)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (level < 5)
					{
						v = New(ft);
						f.SetValue(target, v);
						FillFields(v, owner, depth, prefabs, level + 1);
					}
				}
				else if (level < 5 && IsPlainClass(ft)) FillFields(v, owner, depth, prefabs, level + 1);
				else if (level < 5 && v is IList items)
					foreach (object item in items)
						if (item != null && IsPlainClass(item.GetType())) FillFields(item, owner, depth, prefabs, level + 1);
			}
		}

		static Object Blank(Type type, string name, GameObject owner, int depth, int prefabs)
		{
			if (type.IsAbstract || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
			bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				Object asset = (Object)New(type);
				asset.name = name;
				return asset;
			}
			GameObject go;
			if (prefab) go = GameObject.CreateAsset(name, true);
			else
			{
				go = new GameObject(name, true);
				go.m_active = false;
				go.transform.Link(owner.transform);
			}
			Component c = null;
			if (typeof(Transform).IsAssignableFrom(type)) c = go.transform;
			else if (type != typeof(GameObject)) c = go.AddComponent(type);
			bool script = c is MonoBehaviour && type.Assembly != stubs;
			if (prefab) Fill(go, prefabs < 2 ? 3 : depth - 1, prefabs + 1);
			else Fill(go, depth - 1, prefabs);
			if (prefab || !script) go.SetActive(true);
			return (object)c != null ? c : go;
		}

		#endregion
	}
}
