/*
 * Turns a mesh inside out at startup by negating every normal and reversing each triangle's
 * winding in every submesh, then gives the changed mesh to the MeshCollider.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    void Start () {
        
        MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
        if (filter != null)
        {
            Mesh mesh = filter.mesh;
            
            Vector3[] normals = mesh.normals;
            for (int i=0;i<normals.Length;i++)
                normals[i] = -normals[i];
            mesh.normals = normals;            
            
            for (int m=0;m<mesh.subMeshCount;m++)
            {             
                int[] triangles = mesh.GetTriangles(m);
                // Each triangle is three indices; swapping two of them flips its winding, so its
                // front face points the other way.
                for (int i=0;i<triangles.Length;i+=3)
                {
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                mesh.SetTriangles(triangles, m);
            }
        }
        
        var mc = GetComponent<MeshCollider> ();
        mc.sharedMesh = filter.mesh;
        
    }
}
