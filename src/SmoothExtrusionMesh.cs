using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Writes smoothed normals into the mesh tangents, averaging the normals of all vertices that share
/// a position, so an outline shader can extrude without splitting at hard edges.
/// </summary>
public class SmoothExtrusionMesh : MonoBehaviour
{
	#region Private Vars
	private MeshFilter mf;
	private Mesh lastMesh;
	#endregion

	#region Engine Events
	void Start()
	{
		mf = GetComponent<MeshFilter>();
		ProcessMesh();
		lastMesh = mf.mesh;
	}

	void Update()
	{
		// Reading mf.mesh gives a per-object mesh instance, so the comparison only changes when a
		// different mesh is assigned.
		if (lastMesh != mf.mesh)
		{
			// Process the mesh
			ProcessMesh();
		}

		lastMesh = mf.mesh;
	}
	#endregion

	#region Mesh
	void ProcessMesh()
	{
		if (mf == null)
		{
			return;
		}

		if (mf.mesh == null)
		{
			return;
		}

		CalculateSmoothExtrusionNormals();
	}

	void CalculateSmoothExtrusionNormals()
	{
		// Get the verts of the mesh
		Vector3[] verts = mf.mesh.vertices;
		Vector3[] normals = mf.mesh.normals;
		Vector4[] tangents;

		if (mf.mesh.tangents != null && mf.mesh.tangents.Length > 0)
		{
			tangents = mf.mesh.tangents;
		}
		else
		{
			// Tangents are zero-filled when the mesh has none, so every vertex gets a value
			// written below.
			tangents = new Vector4[mf.mesh.vertexCount];
		}
		

		List<int> indexes = new List<int>();

		// Find the common verts.
		for (int i = 0; i < verts.Length; i++)
		{
			// First vert
			indexes.Add(i);
			
			
			// This is an O(n²) search over all vertex pairs, so its cost grows fast with mesh
			// size.
			for (int j = 0; j < verts.Length; j++)
			{							
				// The same, carry on
				if (i == j)
				{
					continue;
				}
				
				
				
				// Check if the vert is the same (We could actually get away with the position check if using dir and pos at the same time
				if (Vector3.Distance(verts[i], verts[j]) < 0.001f)
				{
					indexes.Add(j);
				}
			}


			// Get the combined normals
			Vector3 combinedNormals = Vector3.zero;

			for (int k = 0; k < indexes.Count; k++)
			{
				// This guards against meshes with fewer normals than vertices.
				if (normals.Length > indexes[k])
				{
					combinedNormals += normals[indexes[k]];
				}
			}

			for (int l = 0; l < indexes.Count; l++)
			{
				// w stays 0 because a Vector3 is converted to a Vector4. Opposing normals sum to
				// zero, and normalizing that gives zero.
				tangents[indexes[l]] = combinedNormals.normalized;
			}

			indexes.Clear();
		}

		mf.mesh.tangents = tangents;
	}
	#endregion
}
