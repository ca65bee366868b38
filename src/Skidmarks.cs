/*
 * Keeps skid-mark sections in a ring buffer of maxMarks entries and draws each linked pair of
 * sections as a quad in one mesh. Callers chain sections by passing back the index the previous
 * AddSkidMark call returned, or -1 to start a new strip. LateUpdate rebuilds the whole mesh only
 * in frames where a section was added.
 */
using UnityEngine;

[RequireComponent(typeof (MeshFilter))]
[RequireComponent(typeof (MeshRenderer))]
public class Skidmarks : MonoBehaviour 
{
	/// <summary>
	/// Ring buffer size; once more sections are added, the oldest slot is overwritten.
	/// </summary>
	[SerializeField] int 		maxMarks = 1024;
	[SerializeField] float 	markWidth = 0.275f;
	/// <summary>
	/// Lift along the normal, so marks sit just above the ground.
	/// </summary>
	[SerializeField] float  groundOffset = 0.02f;
		
	private int				indexShift;
	private int 			numMarks;
	private markSection[]	skidmarks;
	private bool			updated;

 	void Awake() 
	{	
		skidmarks = new markSection[maxMarks];
		for (int i = 0; i < maxMarks; i++)
			skidmarks[i] = new markSection();

		if (GetComponent<MeshFilter>().mesh == null)
			GetComponent<MeshFilter>().mesh = new Mesh();    
	}

	/// <summary>
	/// Returns the running count of the stored section, which keeps growing past maxMarks; its slot
	/// is that index % maxMarks. Intensity above 1 is clamped to 1, and a negative intensity stores
	/// nothing and returns -1.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex) 
	{
		if (intensity > 1) 
			intensity = 1;
		
		if (intensity < 0) 
			return -1;
			
		markSection curr = skidmarks[numMarks % maxMarks];
		curr.pos = pos + normal * groundOffset;
		curr.normal = normal;
		curr.intensity = intensity; 
		curr.lastIndex = lastIndex;
			
		if (lastIndex != -1) 
		{
			markSection last = skidmarks[lastIndex %maxMarks];
					
			Vector3 dir = curr.pos-last.pos;
			// Side direction, perpendicular to both travel and normal; the edges sit half the
			// width on either side.
			Vector3 xDir = Vector3.Cross(dir, normal).normalized;

			curr.posl = curr.pos + xDir*markWidth*0.5f;
			curr.posr = curr.pos - xDir*markWidth*0.5f;
			
			curr.tangent = new Vector4(xDir.x, xDir.y, xDir.z, 1);

			// A strip's first section has no direction of its own, so it takes this section's
			// tangent and edges, which are placed at this section's position.
			if (last.lastIndex == -1) 
			{
				last.tangent = curr.tangent;
				
				last.posl = curr.pos + xDir*markWidth*0.5f;
				last.posr = curr.pos - xDir*markWidth*0.5f;
			}
		}
		
		numMarks++;
		updated = true;


		return (numMarks-1);
	}

	void LateUpdate() 
	{
		if (!updated)
			return;
		updated = false;
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
					
		int validMarks = 0;
		for (int i = 0; i < numMarks && i < maxMarks; i++)
		{
			// Counts sections whose predecessor has not been overwritten; with 1024 slots and 1500
			// marks, lastIndex must be above 476.
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks-maxMarks)
				validMarks++;
		}

		Vector3[] 	vertices = new Vector3[validMarks*4];
		Vector3[] 	normals = new Vector3[validMarks*4];
		Vector4[] 	tangents = new Vector4[validMarks*4];
		Color[] 	colors = new Color[validMarks*4];
		Vector2[] 	uv = new Vector2[validMarks*4];
		int[] 		triangles = new int[validMarks*6];	
		   
		validMarks = 0;
		for (int i = 0; i < numMarks && i < maxMarks; i++) 
		{
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks-maxMarks) 
			{
				markSection curr = skidmarks[i];
				markSection last = skidmarks[curr.lastIndex%maxMarks];
			
				vertices[validMarks*4]   = last.posl;
				vertices[validMarks*4+1] = last.posr;
				vertices[validMarks*4+2] = curr.posl;
				vertices[validMarks*4+3] = curr.posr;
						
				normals[validMarks*4]   = last.normal;
				normals[validMarks*4+1] = last.normal;
				normals[validMarks*4+2] = curr.normal;
				normals[validMarks*4+3] = curr.normal;
				
				tangents[validMarks*4]   = last.tangent;
				tangents[validMarks*4+1] = last.tangent;
				tangents[validMarks*4+2] = curr.tangent;
				tangents[validMarks*4+3] = curr.tangent;
				
				// Intensity is stored in vertex alpha.
				colors[validMarks*4]   = new Color(0, 0, 0, last.intensity);
				colors[validMarks*4+1] = new Color(0, 0, 0, last.intensity);
				colors[validMarks*4+2] = new Color(0, 0, 0, curr.intensity);
				colors[validMarks*4+3] = new Color(0, 0, 0, curr.intensity); 
				
				uv[validMarks*4]   = new Vector2(0, 0);
				uv[validMarks*4+1] = new Vector2(1, 0);
				uv[validMarks*4+2] = new Vector2(0, 1);
				uv[validMarks*4+3] = new Vector2(1, 1);
						
				// Two triangles per quad, joining the previous section's edges to the current
				// one's.
				triangles[validMarks*6+0] = validMarks*4+0;
				triangles[validMarks*6+2] = validMarks*4+1;
				triangles[validMarks*6+1] = validMarks*4+2; 
	
				triangles[validMarks*6+3] = validMarks*4+2;
				triangles[validMarks*6+5] = validMarks*4+1;
				triangles[validMarks*6+4] = validMarks*4+3;
			
				validMarks++;
			}
		}					
		
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uv;
	}

	/// <summary>
	/// One cross-section, linked through lastIndex to the section before it; -1 means it starts a
	/// strip.
	/// </summary>
	private class markSection 
	{
		public Vector3 	pos = Vector3.zero;
		public Vector3 	normal = Vector3.zero;
		public Vector4  tangent = Vector4.zero;
		public Vector3 	posl = Vector3.zero;
		public Vector3 	posr = Vector3.zero;
		public int		lastIndex;
		public float	intensity;
	};
}
