// Stand-in for Unity's engine (UnityEngine.Component, Behaviour): what is attached to a GameObject.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject?.transform; } }

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		// A component's name is its object's name.
		public override string name
		{
			get { return (object)m_gameObject != null ? m_gameObject.name : base.name; }
			set { if ((object)m_gameObject != null) m_gameObject.name = value; else base.name = value; }
		}

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;

		// Enabling or disabling a MonoBehaviour on an active object sends OnEnable / OnDisable.
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb && (object)m_gameObject != null) Engine.RefreshBehaviour(mb);
			}
		}
	}
}
