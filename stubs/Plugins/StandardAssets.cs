// Stand-in for Unity's Standard Assets script MeshCombineUtility: merges meshes, each moved by its own
// matrix, into one mesh (vertices, normals and uvs appended, triangles re-indexed). The engine
// stand-in's Mesh keeps one triangle list, so subMeshIndex picks from that list.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	// generateStrips is accepted and ignored: the result is a plain triangle list.
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		bool withNormals = true, withUv = true;

		foreach (MeshInstance ci in combines)
		{
			if (ci.mesh == null) continue;
			int offset = vertices.Count;
			Vector3[] v = ci.mesh.vertices;
			Vector3[] n = ci.mesh.normals;
			Vector2[] u = ci.mesh.uv;
			foreach (Vector3 p in v) vertices.Add(ci.transform.MultiplyPoint(p));
			withNormals &= n != null && n.Length == v.Length;
			withUv &= u != null && u.Length == v.Length;
			if (withNormals) foreach (Vector3 d in n) normals.Add(ci.transform.MultiplyVector(d).normalized);
			if (withUv) uv.AddRange(u);
			foreach (int i in ci.mesh.GetTriangles(ci.subMeshIndex)) triangles.Add(i + offset);
		}

		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		if (withNormals) mesh.normals = normals.ToArray();
		if (withUv) mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.subMeshCount = 1;
		mesh.RecalculateBounds();
		return mesh;
	}
}
