/*
 * Builds a flat ProBuilder plane at start, then each frame drifts this object over it on Perlin
 * noise and tints blue the face whose vertex center lies closest. The previous pick goes back to
 * white before the search, so one face stays highlighted.
 */
using UnityEngine;
using ProBuilder2.Common;


/**
 *	@brief Demonstration class on highlighting a pb_Face closet to a point on mesh.
 */
public class HighlightNearestFace : MonoBehaviour
{
	pb_Object target;
	pb_Face nearest;
	public float travel = 50f;
	public float speed = .2f;

	void Start()
	{
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);
		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);
		target.transform.position = new Vector3(travel/2f, 0f, travel/2f);
		target.ToMesh();
		target.Refresh();

		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25f, 40f, 0f);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
	}

	void Update()
	{
		float t = Time.time * speed;
		// PerlinNoise stays roughly within 0..1, so with travel 50 the point wanders over about
		// 0..50 on x and z, at a fixed height of 2.
		Vector3 p = new Vector3(Mathf.PerlinNoise(t, t) * travel, 2f, Mathf.PerlinNoise(t+1f, t+1f) * travel);
		transform.position = p;

		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}
	
		// Face vertices are in the plane's local space, so the point is converted before any
		// distance is measured.
		Vector3 local = target.transform.InverseTransformPoint( transform.position );

		if(nearest != null)
			target.SetFaceColor(nearest, Color.white);

		int len = target.faces.Length;
		float dist = Mathf.Infinity;
		nearest = target.faces[0];
		for(int i = 0; i < len; i++)
		{
			float d = Vector3.Distance(local, FaceCenter(target, target.faces[i]));
			if(d < dist)
			{
				dist = d;
				nearest = target.faces[i];
			}
		}

		target.SetFaceColor(nearest, Color.blue);
		target.RefreshColors();
	}

	/// <summary>
	/// Averages the face's distinct vertices, so a quad at (0,0,0), (2,0,0), (0,0,2) and (2,0,2)
	/// gives (1,0,1).
	/// </summary>
	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] v = pb.vertices;
		Vector3 p = Vector3.zero;
		foreach(int i in face.distinctIndices)
		{
			p.x += v[i].x;
			p.y += v[i].y;
			p.z += v[i].z;
		}

		float t = (float)face.distinctIndices.Length;

		p.x /= t;
		p.y /= t;
		p.z /= t;

		return p;
	}
}
