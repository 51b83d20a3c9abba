/*
 * Combines several meshes into one SkinnedMeshRenderer on this object, with each source transform
 * used as a bone so the parts still follow their own transforms. create collects the filters,
 * copies their vertices, triangles, colours and UVs into shared arrays, hides the source renderers
 * and attaches the result.
 */
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
	public MeshFilter[] meshFilters;
	public Material material;
	
	public SkinnedMeshRenderer create()
	{
		if (meshFilters.Length == 0)
		{
			// Used only when no filters were assigned; the search includes this object itself.
			var filt = GetComponentsInChildren(typeof(MeshFilter));
			meshFilters = new MeshFilter[filt.Length];
			int z = 0;
			foreach (MeshFilter f in filt)
			{
				meshFilters[z++] = f;
			}
		}
		
		int verts = 0;
		int normals = 0;
		int tris = 0;
		
		foreach (MeshFilter f in meshFilters)
		{
			verts += f.mesh.vertices.Length;
			normals += f.mesh.normals.Length;
			tris += f.mesh.triangles.Length;
			
			if (material == null)
			{
				// Takes the first renderer's material when none is set, and every part then shares
				// it.
				material = f.gameObject.GetComponent<Renderer>().material;
			}
		}
		
		var vertices = new Vector3[verts];
		var normalsArray = new Vector3[normals];
		var transforms = new Transform[meshFilters.Length];
		var bindPoses = new Matrix4x4[meshFilters.Length];
		var boneWeights = new BoneWeight[verts];
		var triangles = new int[tris];
		var uv = new Vector2[verts];
		
		Color32[] colors = new Color32[verts]; 
		int vertIndex = 0;
		int triIndex = 0;
		int uvIndex = 0;
		int normIndex = 0;
		int curIndex = 0;
		int curColor = 0;

		foreach (MeshFilter f in meshFilters)
		{
			// Colours and UVs start at this mesh's first vertex, so a mesh without them leaves a gap.
			curColor = uvIndex = vertIndex;
			foreach (int tri in f.mesh.triangles)
			{
				// Indices are shifted past earlier meshes' vertices; e.g. after a 4-vertex first
				// mesh, index 2 of the second mesh becomes 6.
				triangles[triIndex++] = tri + vertIndex;
			}
			
			transforms[curIndex] = f.transform;
			// An identity bind pose treats each vertex as already in its bone's local space, which
			// holds because vertices are copied in their own mesh's space.
			bindPoses[curIndex] = Matrix4x4.identity;
			
			foreach (Vector3 v in f.mesh.vertices)
			{
				boneWeights[vertIndex].weight0 = 1.0f;
				// Each vertex is bound fully, at weight 1, to its own mesh's bone.
				boneWeights[vertIndex].boneIndex0 = curIndex;
				vertices[vertIndex++] = v;
			}
			
			foreach (Color32 color in f.mesh.colors32)
			{
				colors[curColor++] = color;
			}
			
			foreach (Vector3 v in f.mesh.normals)
			{
				normalsArray[normIndex++] = v;
			}
			
			foreach (Vector2 tex in f.mesh.uv)
			{
				uv[uvIndex++] = tex;
			}
			
			curIndex ++;
			
			var filter = f.gameObject.GetComponent(typeof(MeshRenderer));
			var renderer = filter as MeshRenderer;
			// Hidden so that only the merged renderer draws the parts.
			if ((bool)renderer)
			{
				renderer.enabled = false;
			}
		}

		var mesh = new Mesh();
		mesh.name = gameObject.name;
		mesh.vertices = vertices;
		mesh.boneWeights = boneWeights;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.bindposes = bindPoses;
		mesh.colors32 = colors;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		mesh.Optimize();
		var r = gameObject.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		r.updateWhenOffscreen = true;
		r.sharedMaterial = material;
		r.quality = SkinQuality.Bone1;
		r.castShadows = false;
		r.receiveShadows = false;
		r.sharedMesh = mesh;
		r.bones = transforms;
		
		// The filter list is cleared once the merged renderer exists.
		meshFilters = null;
		
		return r;
	}
	
	void OnDestroy()
	{
		var filter = gameObject.GetComponent<MeshFilter>();
		Destroy(filter);
	}
}
