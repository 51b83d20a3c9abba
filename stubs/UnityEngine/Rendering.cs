// Stand-in for the Unity engine: cameras, renderers, meshes, materials, textures, GUI and particles (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public bool orthographic;
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;
		public Color backgroundColor = Color.black;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		public float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		float HalfHeight(float depth) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth; }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			Vector3 local = new Vector3((p.x / pixelWidth * 2f - 1f) * h * aspect, (p.y / pixelHeight * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * pixelWidth, (local.y / h + 1f) * 0.5f * pixelHeight, local.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
			return new Ray(near, orthographic ? transform.forward : far - near);
		}

		/// <summary>Nothing is drawn: rendering only sends OnPostRender to the camera's behaviours.</summary>
		public void Render()
		{
			foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>()) Engine.Call(b, "OnPostRender", null);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];
		bool instanced;
		public bool castShadows;
		public bool receiveShadows;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; instanced = false; }
		}

		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }

		public Material material
		{
			get { return materials.FirstOrDefault(); }
			set { sharedMaterial = value; instanced = true; }
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); instanced = true; }
		}

		/// <summary>
		/// Built from the transform alone, centred on its position with its lossy scale as size.
		/// Unity's renderer bounds enclose the drawn mesh in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public SkinQuality quality;
		public bool updateWhenOffscreen;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 p) { positions[index] = p; }
	}

	/// <summary>As in the engine, the first read of mesh gives this filter its own copy; sharedMesh stays shared.</summary>
	public class MeshFilter : Component
	{
		Mesh shared;
		bool instanced;
		public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }

		public Mesh mesh
		{
			get
			{
				if (!instanced) shared = shared == null ? new Mesh() : Object.Instantiate(shared);
				instanced = true;
				return shared;
			}
			set { shared = value; instanced = true; }
		}

		internal override void Copied(Func<object, object> map) { instanced = false; }
	}

	public struct BoneWeight
	{
		public int boneIndex0;
		public float weight0;
	}

	/// <summary>Holds mesh data; as in the engine, the array properties hand out and take copies.</summary>
	public class Mesh : Asset
	{
		Vector3[] v = new Vector3[0], n = new Vector3[0];
		Vector2[] t = new Vector2[0];
		Color[] c = new Color[0];
		Color32[] c32 = new Color32[0];
		int[][] sub = { new int[0] };
		BoneWeight[] weights = new BoneWeight[0];
		Matrix4x4[] poses = new Matrix4x4[0];

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(v); } set { v = Copy(value); } }
		public Vector3[] normals { get { return Copy(n); } set { n = Copy(value); } }
		public Vector2[] uv { get { return Copy(t); } set { t = Copy(value); } }
		public Color[] colors { get { return c32.Length > 0 && c.Length == 0 ? c32.Select(x => (Color)x).ToArray() : Copy(c); } set { c = Copy(value); c32 = new Color32[0]; } }
		public Color32[] colors32 { get { return c.Length > 0 && c32.Length == 0 ? c.Select(x => (Color32)x).ToArray() : Copy(c32); } set { c32 = Copy(value); c = new Color[0]; } }
		public int[] triangles { get { return sub.SelectMany(x => x).ToArray(); } set { sub = new[] { Copy(value) }; } }
		public BoneWeight[] boneWeights { get { return Copy(weights); } set { weights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(poses); } set { poses = Copy(value); } }
		public int vertexCount { get { return v.Length; } }
		public Bounds bounds { get; set; }

		public int subMeshCount
		{
			get { return sub.Length; }
			set { Array.Resize(ref sub, value); for (int i = 0; i < value; i++) sub[i] = sub[i] ?? new int[0]; }
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh >= sub.Length) subMeshCount = submesh + 1;
			sub[submesh] = Copy(triangles);
		}


		public void RecalculateBounds()
		{
			if (v.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(v[0], Vector3.zero);
			foreach (Vector3 p in v) b.Encapsulate(p);
			bounds = b;
		}

		/// <summary>
		/// Every normal becomes Vector3.back whatever the triangles are. Unity computes each normal
		/// from the faces around its vertex.
		/// </summary>
		public void RecalculateNormals() { n = Enumerable.Repeat(Vector3.back, v.Length).ToArray(); }
		/// <summary>
		/// Does nothing here, while Unity reorders the mesh data for faster rendering.
		/// </summary>
		public void Optimize() { }
		internal override void Copied() { sub = (int[][])sub.Clone(); }
		public void Clear() { v = new Vector3[0]; n = new Vector3[0]; t = new Vector2[0]; c = new Color[0]; c32 = new Color32[0]; sub = new[] { new int[0] }; }
	}

	public class Shader : Asset
	{
		/// <summary>
		/// Always returns a new shader with the given name, even for a name that matches no shader.
		/// Unity returns null when no shader of that name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Asset
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		/// <summary>
		/// Copies only name, color, main texture and shader, so matrices set with SetMatrix are not
		/// carried over. Unity's copy constructor takes over every property.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
		}

		/// <summary>
		/// Always reports success and prepares nothing. Unity activates the pass for later drawing
		/// calls.
		/// </summary>
		public bool SetPass(int pass) { return true; }
		readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		public void SetMatrix(string property, Matrix4x4 matrix) { matrices[property] = matrix; }
		public Matrix4x4 GetMatrix(string property) { return matrices.TryGetValue(property, out Matrix4x4 m) ? m : Matrix4x4.identity; }
	}

	public class Texture : Asset
	{
		protected int w = 2, h = 2;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// The format and mipmap arguments are ignored and each pixel is one Color32. Unity
		/// allocates storage according to the format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			pixels = new Color32[width * height];
		}

		internal override void Copied() { pixels = (Color32[])pixels.Clone(); }

		/// <summary>
		/// Uploads nothing, since nothing is drawn. Unity sends the changed pixels to the graphics
		/// card here.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		/// <summary>Reads the active render target; nothing is drawn, so what is read is the cleared (black) target.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && y + destY < h; y++)
				for (int x = 0; x < (int)source.width && x + destX < w; x++) pixels[(y + destY) * w + x + destX] = new Color32(0, 0, 0, 255);
		}

		/// <summary>
		/// Only PNG data is accepted: width and height are read from its header and every pixel is
		/// left cleared. Unity decodes PNG and JPG data into the pixels.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			pixels = new Color32[w * h];
			return true;
		}

		/// <summary>A real PNG (RGBA, 8 bits) of the pixels, bottom row last as the engine stores them.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = h - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < w; x++)
					{
						Color32 c = pixels[y * w + x];
						z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
					}
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)w);
			BigEndian(header, 4, (uint)h);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4], crc = new byte[4];
			BigEndian(len, 0, (uint)data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			BigEndian(crc, 0, Crc(body));
			s.Write(len, 0, 4);
			s.Write(body, 0, body.Length);
			s.Write(crc, 0, 4);
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xffffffff;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xffffffff;
		}
	}

	public enum RenderTextureFormat { ARGB32, Depth, Default }

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		/// <summary>
		/// Makes a new texture on each call, and ReleaseTemporary keeps nothing. Unity pools
		/// temporary textures and reuses them.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) { return new RenderTexture(width, height, depth); }
		public static void ReleaseTemporary(RenderTexture texture) { }
	}

	public struct WebCamDevice
	{
		public string name { get; set; }
		public bool isFrontFacing { get; set; }
	}

	/// <summary>The device has no camera here: one front camera is listed, and it "plays" blank frames.</summary>
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "front", isFrontFacing = true } }; } }
		public string deviceName;
		public bool isPlaying { get; private set; }
		public int videoRotationAngle { get { return 0; } }

		public WebCamTexture() { w = 640; h = 480; }
		public WebCamTexture(int width, int height) { w = width; h = height; }
		public WebCamTexture(string deviceName) : this() { this.deviceName = deviceName; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	/// <summary>
	/// Every drawing call is empty here, while Unity's GL issues immediate-mode drawing commands.
	/// </summary>
	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void Viewport(Rect r) { }
		public static void Begin(int mode) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void End() { }
	}

	public class GUIElement : Behaviour
	{

		/// <summary>The element's position is a viewport point; its scale is a share of the screen.</summary>
		public virtual Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2, p.y * Screen.height - h / 2, w, h);
		}
	}

	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;

		public override Rect GetScreenRect()
		{
			Rect r = base.GetScreenRect();
			return new Rect(r.x + pixelInset.x, r.y + pixelInset.y, r.width + pixelInset.width, r.height + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text;
		public Color color = Color.white;
	}

	/// <summary>Immediate-mode buttons: one is pressed when the host's tap of this frame lands in it.</summary>
	public static class GUI
	{
		/// <summary>The point (GUI coordinates, y down) tapped this frame, set by the host.</summary>
		public static Vector2? Tapped;

		public static bool Button(Rect position, string text) { return Tapped.HasValue && position.Contains(Tapped.Value); }
	}

	public class ParticleSystem : Component
	{
		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
		}

		public bool loop = true;
		public bool playOnAwake;
		public float duration = 1f;
		public float startLifetime = 1f;
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		internal bool emitting = true;
		bool playing;
		float startedAt, stoppedAt = float.NegativeInfinity;

		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }

		public void Play() { playing = true; startedAt = Time.time; }
		/// <summary>
		/// The argument is ignored: every ParticleSystem that GetComponentsInChildren finds with
		/// inactive ones included is played. Unity plays only this system when the argument is
		/// false.
		/// </summary>
		public void Play(bool withChildren) { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.Play(); }

		public void Stop()
		{
			if (isPlaying) stoppedAt = Time.time;
			playing = false;
		}

		public void Pause() { playing = false; }
		public void Clear() { stoppedAt = float.NegativeInfinity; }

		/// <summary>
		/// No particles exist, so life is judged from times. After Stop, or after the duration of a
		/// non-looping run, the system counts as alive for one more startLifetime. Unity checks for
		/// live particles.
		/// </summary>
		public bool IsAlive()
		{
			if (isPlaying) return true;
			float end = playing ? startedAt + duration : stoppedAt;
			return Time.time - end < startLifetime;
		}
	}
}
