using UnityEngine;

/// <summary>
/// Draws one hair strand as a ribbon: two mesh vertices per line point, one on each side of the
/// line, laid out as a triangle strip. Until CharacterHolder.SetupHair merges the strands it
/// writes its own mesh; after that it writes its slice of the merged mesh's arrays, from
/// indexOffset on, and the holder uploads them.
/// </summary>
public class CustomLineRenderer : MonoBehaviour {

	/// <summary>
	/// The one hair material every strand and cut-off piece shares.
	/// </summary>
	public static Material mat;

	public CustomLineVertex[] m_Points = new CustomLineVertex[0];
	public Mesh m_Mesh;
	public int vertexCount;
	public int indexOffset;
	public Vector3[] vertices = new Vector3[0];
	public Color32[] colors = new Color32[0];
	public Vector2[] uv = new Vector2[0];
	public float width = 0.01f;
	public bool flipped;
	public bool isInvisible;

	/// <summary>
	/// The hair texture holds 128 curl frames (0..63 curl, 64..127 frizz) and then 9 shaved
	/// frames, each a band across the texture.
	/// </summary>
	const int kCurlFrames = 128;
	const int kShavedFrames = 9;

	private Mesh ownMesh;
	private int frame;

	public void SetVertexCount(int count) {
		if (ownMesh == null) {
			if (mat == null) {
				mat = Resources.Load("Materials/HairMaterial", typeof(Material)) as Material;
			}
			ownMesh = new Mesh();
			ownMesh.name = gameObject.name;
			m_Mesh = ownMesh;
			gameObject.AddComponent<MeshFilter>().sharedMesh = ownMesh;
			gameObject.AddComponent<MeshRenderer>().sharedMaterial = mat;
		}
		vertexCount = count;
		m_Points = new CustomLineVertex[count];
		for (int i = 0; i < count; i++) {
			m_Points[i] = new CustomLineVertex();
		}
		vertices = new Vector3[count * 2];
		colors = new Color32[count * 2];
		uv = new Vector2[count * 2];

		int[] triangles = new int[Mathf.Max(0, count * 2 - 2) * 3];
		for (int i = 0; i < count * 2 - 2; i++) {
			triangles[i * 3] = i;
			triangles[i * 3 + 1] = i + 1;
			triangles[i * 3 + 2] = i + 2;
		}
		ownMesh.vertices = vertices;
		ownMesh.colors32 = colors;
		ownMesh.uv = uv;
		ownMesh.triangles = triangles;
		WriteUVs();
	}

	public void SetPosition(int index, Vector3 position) {
		m_Points[index].position = position;
	}

	public void SetColor(int index, Color32 color) {
		m_Points[index].color = color;
		colors[indexOffset + index * 2] = color;
		colors[indexOffset + index * 2 + 1] = color;
		if (m_Mesh == ownMesh) {
			ownMesh.colors32 = colors;
		}
	}

	/// <summary>
	/// Spreads the four colours along the line: base at the root, centre 1 at a third, centre 2
	/// at two thirds and tip at the end, blended in between.
	/// </summary>
	public void SetColor(Color32 baseColor, Color32 center1, Color32 center2, Color32 tip) {
		Color32[] stops = { baseColor, center1, center2, tip };
		for (int i = 0; i < vertexCount; i++) {
			float t = vertexCount > 1 ? 3f * i / (vertexCount - 1) : 0f;
			int stop = Mathf.Min((int)t, 2);
			SetColor(i, Color32.Lerp(stops[stop], stops[stop + 1], t - stop));
		}
	}

	/// <summary>
	/// Widens the line into the two vertices of each point, at right angles to the line in the
	/// strand's plane. An invisible strand gets no width, so it shows nothing.
	/// </summary>
	public void UpdateMesh() {
		float halfWidth = isInvisible ? 0f : width * 0.5f;
		for (int i = 0; i < vertexCount; i++) {
			Vector3 position = m_Points[i].position;
			Vector3 along = i + 1 < vertexCount ? m_Points[i + 1].position - position : (i > 0 ? position - m_Points[i - 1].position : Vector3.up);
			Vector3 side = new Vector3(-along.y, along.x, 0).normalized * halfWidth;
			vertices[indexOffset + i * 2] = position - side;
			vertices[indexOffset + i * 2 + 1] = position + side;
			colors[indexOffset + i * 2] = colors[indexOffset + i * 2 + 1] = m_Points[i].color;
		}
		WriteUVs();
		if (m_Mesh == ownMesh) {
			ownMesh.vertices = vertices;
			ownMesh.colors32 = colors;
		}
	}

	public void setCurlFrame(int curlFrame) {
		frame = Mathf.Clamp(curlFrame, 0, kCurlFrames - 1);
		WriteUVs();
	}

	public void SetShavedFrame(int shavedFrame) {
		frame = kCurlFrames + Mathf.Clamp(shavedFrame, 0, kShavedFrames - 1);
		WriteUVs();
	}

	/// <summary>
	/// u runs across the ribbon (mirrored when flipped), v along the strand inside its frame's band.
	/// </summary>
	private void WriteUVs() {
		float band = 1f / (kCurlFrames + kShavedFrames);
		float left = flipped ? 1f : 0f;
		for (int i = 0; i < vertexCount; i++) {
			float v = (frame + (vertexCount > 1 ? (float)i / (vertexCount - 1) : 0f)) * band;
			uv[indexOffset + i * 2] = new Vector2(left, v);
			uv[indexOffset + i * 2 + 1] = new Vector2(1f - left, v);
		}
		if (m_Mesh == ownMesh) {
			ownMesh.uv = uv;
		}
	}
}
