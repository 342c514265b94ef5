// Stand-in for Unity's engine (UnityEngine.GameObject): components, active state, tags, AddComponent with [RequireComponent], GetComponent(s), Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_active = true;
		internal bool asset;        // a prefab asset's root: no messages, not in the scene
		internal bool dontDestroy;  // DontDestroyOnLoad

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Attach(rect ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
		}

		internal static GameObject CreateAsset(string name, bool rect)
		{
			var go = new GameObject(name, rect);
			go.asset = true;
			return go;
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when a tag that is not defined
		/// in the project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_parent)
					if (!t.gameObject.m_active) return false;
				return true;
			}
		}

		internal bool IsAsset { get { return transform.root.gameObject.asset; } }

		// In the running scene and active: gets messages.
		internal bool Live { get { return !destroyed && activeInHierarchy && !IsAsset; } }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
			if (c is Transform t) transform = t;
			if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (required != null) Require(required);
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				Require(componentType);
				return transform;
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour mb) Engine.RefreshBehaviour(mb);
			return c;
		}

		void Require(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWithRect();
			}
			else if (GetComponent(type) == null && !type.IsAbstract) AddComponent(type);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive, false);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive, bool first)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
			{
				if (c is T t && !c.destroyed)
				{
					found.Add(t);
					if (first) return;
				}
			}
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, found, includeInactive, first);
				if (first && found.Count > 0) return;
			}
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (GameObject go in Engine.objects.ToArray()) if (go.Live && go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}
}
