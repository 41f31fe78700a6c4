/*
 * Builds a ribbon mesh along a list of transforms, from scratch every frame. Each consecutive pair
 * of points becomes a four-vertex quad, offset by width along normals perpendicular to the segment
 * and the configured normal. World-space points are converted into this object's local space. All
 * vertices get one colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class NinjaTrailRenderer : MonoBehaviour
{
	public Space space;
	public Material material;
	public int sortingOrder;
	public float width;
    public Vector3 normal;
    public Color color;

	public List<Transform> points = new List<Transform>();

	private MeshFilter meshFilter;
	private Mesh mesh;
	private Transform trsf;
	private Vector3 zero;

	void Awake()
	{
		var meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.material = material;
		meshRenderer.sortingOrder = sortingOrder;
		meshFilter = GetComponent<MeshFilter>();
		mesh = new Mesh();
		trsf = transform;
        zero = new Vector3(0f, 0f, 0f);
	}

	void Update()
	{
		RedrawLine();
	}

	public void RedrawLine()
	{
		int length = points.Count;
		int pointsLength = length*4;

		var vertices = new Vector3[pointsLength];
		var uv = new Vector2[pointsLength];
		var colors = new Color[pointsLength];
		var triangles = new int[length*6];

		int pointsIndex = 0;
		int triangleIndex = 0;

        Vector3 normalA = zero;
		Vector3 normalB = zero;

		for(int i=0;i<length-1;++i)
		{
            Vector3 a = zero;
            Vector3 b = zero;
            Vector3 c = zero;
			Vector3 localNormal = zero;
			Vector3 vab = zero;
			Vector3 vbc = zero;

			if(space==Space.Self)
			{
				a = points[i].localPosition;
				b = points[i+1].localPosition;
				// c, the point after b, is read only when a further point exists. Otherwise it
				// stays zero and goes unused.
				if(i<=(length-3))
					c = points[i+2].localPosition;
			}
			else
			{
				a = trsf.InverseTransformPoint( points[i].position );
				b = trsf.InverseTransformPoint( points[i+1].position );
				if(i<=(length-3))
					c = trsf.InverseTransformPoint( points[i+2].position );
			}

			vab = a - b;

			// Only the first segment computes its start normal from its own direction. Every other
			// segment reuses the normalB left by the previous loop iteration.
			if(i<1)
				normalA = Vector3.Cross(vab.normalized, normal);
			else
				normalA = normalB;
			// When a further point exists, the end normal is the normalized difference between
			// normalA and the cross product of b-to-c with the configured normal. Otherwise it is
			// the plain perpendicular.
			if(i<(length-2))
			{
				vbc = c - b;
				var normalC = Vector3.Cross(vbc,normal);
				normalB = (normalA-normalC).normalized;
			}
			else
				normalB = Vector3.Cross(vab.normalized, normal);

			// An angle of 90 degrees or more between the two normals swaps the V coordinates of
			// the end vertices and splits the quad along the other diagonal.
			float angle = Vector3.Angle(normalA,normalB);
            Vector2 uvy;
			if(angle < 90f)
				uvy = new Vector2(1f,0f);
			else
				uvy = new Vector2(0f,1f);

			vertices[pointsIndex] = a + normalA * width;
			uv[pointsIndex] = new Vector2(0,1);
			colors[pointsIndex] = color;
			pointsIndex++;

			vertices[pointsIndex] = a - normalA * width;
			uv[pointsIndex] = new Vector2(0,0);
			colors[pointsIndex] = color;
			pointsIndex++;

			vertices[pointsIndex] = b + normalB * width;
			uv[pointsIndex] = new Vector2(1,uvy.x);
			colors[pointsIndex] = color;
			pointsIndex++;

			vertices[pointsIndex] = b - normalB * width;
			uv[pointsIndex] = new Vector2(1,uvy.y);
			colors[pointsIndex] = color;
			pointsIndex++;

			var index = i*4;
			if(angle<90f)
			{
				triangles[triangleIndex] = index;
				triangleIndex++;
				triangles[triangleIndex] = index+2;
				triangleIndex++;
				triangles[triangleIndex] = index+1;
				triangleIndex++;

				triangles[triangleIndex] = index+1;
				triangleIndex++;
				triangles[triangleIndex] = index+2;
				triangleIndex++;
				triangles[triangleIndex] = index+3;
				triangleIndex++;
			}
			else
			{
				triangles[triangleIndex] = index;
				triangleIndex++;
				triangles[triangleIndex] = index+3;
				triangleIndex++;
				triangles[triangleIndex] = index+2;
				triangleIndex++;

				triangles[triangleIndex] = index;
				triangleIndex++;
				triangles[triangleIndex] = index+2;
				triangleIndex++;
				triangles[triangleIndex] = index+1;
				triangleIndex++;
			}
		}
		// Clearing first lets the new arrays be assigned even when the vertex count shrinks.
		// Otherwise the old triangles would refer past the new vertex array.
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
		meshFilter.mesh = mesh;
	}

	/// <summary>
	/// Empties the mesh. Unless clearPoints is true, the next Update rebuilds the same trail from
	/// the kept transforms.
	/// </summary>
	public void Clear(bool clearPoints)
	{
		mesh.Clear();
		if(clearPoints)
			points.Clear();
	}
}
