using UnityEngine;

/// <summary>
/// The components are required because Start writes into the MeshFilter.
/// </summary>
[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof (MeshFilter))]
public class MshQuad : MonoBehaviour
{
	private void Start ()
	{
		this.GetComponent<MeshFilter>().mesh = CreateQuadMesh();
	}

	
	//Very basic script that procededurally creates a mesh, 
	//in this case four vertices in the shape of a quad.
	private Mesh CreateQuadMesh ()
	{
		// Builds a 2 by 2 quad on the XZ plane centred on the origin, facing +Y.
		Mesh newMesh = new Mesh();
		
		//Define the vertices that the quad is made up of.		
		Vector3[] newVerts = new Vector3[4]
		{
			// Vertex 0
			new Vector3(-1,0,1),
			
			// Vertex 1
			new Vector3(1,0,1),
			
			// Vertex 2
			new Vector3(-1,0,-1),

			//Vertex 3
			new Vector3(1,0,-1)
		};

		// Create an array for the UVs that will correspond to the vertices in the newVerts array above.
		Vector2[] newUVs = new Vector2[4]
		{
			// UV 0
			new Vector2(0,1),
			
			// UV 1
			new Vector2(1,1),
			
			// UV 2
			new Vector2(0,0),
			
			// UV 3
			new Vector2(1,0)
		};

		//Define the polygons.
		//The first set of three is the first triangle and each number corresponds to an element in the newVerts and newUVs array.
		//The second set of three is the second triangle.
		int[] newTris = new int [6]
		{
			0,1,2, 2,1,3
		};

		//Initalize the mesh object with all of the paramaters defined above.
		newMesh.vertices = newVerts;
		newMesh.uv = newUVs;
		newMesh.triangles = newTris;

		//Return the created mesh object.
		return newMesh;
	}
}
