// Stand-in for Unity's engine (UnityEngine.Mesh data, MeshFilter, Collider, MeshCollider, Collider2D, BoxCollider2D): data holders, no physics.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Mesh
	{
		Vector3[] m_Normals = new Vector3[0];
		List<int[]> m_Triangles = new List<int[]> { new int[0] };

		// Arrays are copies, as Unity hands them out.
		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public int subMeshCount
		{
			get { return m_Triangles.Count; }
		}

		public int[] GetTriangles(int submesh) { return (int[])m_Triangles[submesh].Clone(); }

		public void SetTriangles(int[] triangles, int submesh)
		{
			m_Triangles[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
		}
	}

	public class MeshFilter : Component
	{
		static readonly ConditionalWeakTable<MeshFilter, Mesh> instances = new ConditionalWeakTable<MeshFilter, Mesh>();

		// This filter's own mesh, made at first use (empty: no mesh data ships with the stand-in).
		public Mesh mesh
		{
			get { return instances.GetValue(this, f => new Mesh()); }
		}
	}

	public class Collider : Component
	{
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}
}
