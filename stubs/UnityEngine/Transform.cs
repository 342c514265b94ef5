// Stand-in for Unity's engine (UnityEngine.Transform, RectTransform): the hierarchy, local/world position, rotation and scale, sibling order; RectTransform's layout values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (object)m_parent == null ? value : Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale
		{
			get { return (object)m_parent == null ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_localPosition + m_localRotation * Mul(m_localScale, p);
			return (object)m_parent == null ? q : m_parent.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)m_parent != null) p = m_parent.InverseTransformPoint(p);
			return Div(Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
		}

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		// worldPositionStays: keep the world position, rotation and scale; else keep the local values.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == (object)m_parent) return;
			// Making the transform a child of itself or of one of its own descendants returns here
			// silently and leaves the hierarchy unchanged; Unity also refuses this but logs an
			// error.
			for (Transform t = parent; (object)t != null; t = t.m_parent) if ((object)t == this) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			Link(parent);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				m_localScale = (object)parent == null ? s : Div(s, parent.lossyScale);
			}
			Engine.Refresh(gameObject);
		}

		// Re-parents, local values unchanged, no messages.
		internal void Link(Transform parent)
		{
			if ((object)m_parent != null) m_parent.children.Remove(this);
			m_parent = parent;
			if ((object)parent != null) parent.children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws List's ArgumentOutOfRangeException here, where Unity throws
		/// a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// A child by name, or a path "Child/GrandChild"; inactive ones too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			// A transform with no parent keeps its place here, unlike Unity, which reorders root
			// objects within their scene.
			if ((object)m_parent == null) return;
			List<Transform> list = m_parent.children;
			list.Remove(this);
			list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
		}

		// Moves along the object's own axes.
		public void Translate(Vector3 translation) { position += rotation * translation; }

		// Rotates about the object's own axes by Euler angles (degrees).
		public void Rotate(Vector3 eulers) { m_localRotation = m_localRotation * Quaternion.Euler(eulers); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal virtual void CopyFrom(Transform t)
		{
			m_localPosition = t.m_localPosition;
			m_localRotation = t.m_localRotation;
			m_localScale = t.m_localScale;
		}

		// Unity turns a Transform into a RectTransform when a UI component needs one.
		internal void ReplaceWithRect()
		{
			GameObject go = gameObject;
			var rect = new RectTransform();
			rect.CopyFrom(this);
			rect.m_gameObject = go;
			go.components[go.components.IndexOf(this)] = rect;
			go.transform = rect;
			if ((object)m_parent != null) m_parent.children[m_parent.children.IndexOf(this)] = rect;
			rect.m_parent = m_parent;
			rect.children.AddRange(children);
			foreach (Transform c in children) c.m_parent = rect;
			children.Clear();
			destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		internal Vector2 pivot = new Vector2(0.5f, 0.5f);

		// The lower-left corner's offset from the lower-left anchor.
		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += new Vector2(d.x * (1f - pivot.x), d.y * (1f - pivot.y));
			}
		}

		// The upper-right corner's offset from the upper-right anchor.
		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y)); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
			}
		}

		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r)
			{
				anchoredPosition = r.anchoredPosition;
				sizeDelta = r.sizeDelta;
				pivot = r.pivot;
			}
		}
	}
}
