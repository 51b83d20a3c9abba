/*
 * Turns the cut-off tail of a strand into its own falling mesh. StartAnimating copies the
 * renderer's vertices from startIndex to the end and tweens the copy 2.8 units down with a small
 * random drift and spin. RemoveMe destroys it when the move completes. lineRenderer and startIndex
 * must be set before StartAnimating runs.
 */
using UnityEngine;

public class HairCutoff : MonoBehaviour {

	public CustomLineRenderer	lineRenderer;
	public int					startIndex;
	public int					indexOffset = 0;

	public void StartAnimating ()
	{
		// Two vertices per renderer point.
		int numVertices = lineRenderer.vertexCount * 2;

		Vector3[] vertices = lineRenderer.vertices;
		Color32[] colors = lineRenderer.colors;
		Vector2[] uvs = lineRenderer.uv;

		indexOffset = lineRenderer.indexOffset;

		gameObject.transform.position = lineRenderer.transform.position;
		gameObject.transform.rotation = lineRenderer.transform.rotation;
		gameObject.AddComponent<MeshRenderer>();
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();
		mf.sharedMesh = new Mesh();
		
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		Material m = CustomLineRenderer.mat;

		GetComponent<Renderer>().material = m;
		
		// Example: 20 points give 40 vertices, and startIndex 10 leaves 30 vertices forming 28
		// triangles.
		int numCutVertices = numVertices - startIndex;

		Vector3[] finalVertices = new Vector3[numCutVertices];
		Color32[] finalColors = new Color32[numCutVertices];
		Vector2[] finalUVs = new Vector2[numCutVertices];

		int[] triangles = new int[(numCutVertices-2)*3];
		int triangleIndex = -1;
		int verticeIndex = -1;
		for (int i = 0; i < numCutVertices; i++) 
		{
			// indexOffset from the renderer shifts every read on top of startIndex.
			finalVertices[i] = vertices[i + indexOffset + startIndex];
			finalColors[i] = colors[i + indexOffset + startIndex];
			finalUVs[i] = uvs[i + indexOffset + startIndex];

			if (i < numCutVertices - 2)
			{
				// Each vertex and the next two form a triangle, as in a strip.
				triangles[++triangleIndex] = ++verticeIndex;
				triangles[++triangleIndex] = verticeIndex+1;
				triangles[++triangleIndex] = verticeIndex+2;
			}
		}
		
		mesh.vertices = finalVertices;
		mesh.colors32 = finalColors;
		mesh.uv = finalUVs;
		mesh.SetTriangles(triangles, 0);
		
		Vector3[] path = new Vector3[2];
		path[0] = path[1] = gameObject.transform.position;
		
		// The start sits up to 0.01 higher and is shifted by -0.05..0.05 in x; the end keeps that
		// x.
		float yoffset = Random.value * 0.01f;
		float xoffset = Random.value * 0.1f - 0.05f;
		
		path[0].y += yoffset;
		path[0].x = path[1].x = path[0].x + xoffset;
		path[1].y -= 2.8f;
		iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", 1.4f, "name", "MoveHair", "oncomplete", "RemoveMe", "oncompletetarget", gameObject, "easetype", "easeOutQuad"));
		iTween.RotateBy (gameObject, iTween.Hash ("amount", new Vector3 (0, 0, Random.value - 0.5f), "time", 1f, "easetype", "easeInQuad"));
	}

	/// <summary>
	/// A mesh made with new Mesh is not freed when its GameObject is destroyed, so it is destroyed
	/// explicitly.
	/// </summary>
	void RemoveMe()
	{
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		
		Destroy(mesh);
		Destroy(gameObject.GetComponent<MeshFilter>());
		Destroy(gameObject.GetComponent<MeshRenderer>());
		Destroy (gameObject);
	}
}
