// Helpers the scene builders use to lay out objects, as a scene file would hold them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Static builders; most are extension methods that return the same GameObject, so calls chain,
	/// as in Build.Object("X").Tagged("T").Box(1, 1).Quad().
	/// </summary>
	public static class Build
	{
		public static GameObject Object(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			// SetParent with false keeps the local transform, so the position set next is relative
			// to the parent; with no parent it is a world position.
			if (parent != null) go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(this GameObject go, Action<T> setup = null) where T : Component
		{
			T c = go.AddComponent<T>();
			// The setup action runs on the new component before it is returned; a null action is
			// skipped.
			setup?.Invoke(c);
			return c;
		}

		public static GameObject Tagged(this GameObject go, string tag, int layer = 0)
		{
			go.tag = tag;
			// The layer is always overwritten, to 0 when none is given.
			go.layer = layer;
			return go;
		}

		public static GameObject Box(this GameObject go, float width, float height, float depth = 0.1f)
		{
			go.Add<BoxCollider>(b => b.size = new Vector3(width, height, depth));
			return go;
		}

		public static GameObject Inactive(this GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		/// <summary>A blank quad: a mesh renderer with its own material and a four-vertex mesh.</summary>
		public static GameObject Quad(this GameObject go)
		{
			// Each call makes a new material named after the object, so no two quads share one.
			go.Add<MeshRenderer>(r => r.sharedMaterial = new Material { name = go.name });
			Mesh mesh = new Mesh { name = go.name };
			mesh.vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f) };
			mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
			mesh.colors = new[] { Color.white, Color.white, Color.white, Color.white };
			// Two triangles sharing the edge from vertex 2 to vertex 1 cover the unit square
			// centred on the origin in the xy plane.
			mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
			go.Add<MeshFilter>(f => f.sharedMesh = mesh);
			return go;
		}

		public static Animation Clips(this GameObject go, params AnimationClip[] clips)
		{
			// An existing Animation is reused, so several Clips calls add to one component; only a
			// newly added one gets playAutomatically set to false.
			Animation animation = go.GetComponent<Animation>() ?? go.Add<Animation>(a => a.playAutomatically = false);
			// Each clip is keyed by its own name, which is the name later Play calls pass.
			foreach (AnimationClip clip in clips) animation.AddClip(clip, clip.name);
			return animation;
		}

		public static AnimationClip Clip(string name, float length, WrapMode mode = WrapMode.Default, params string[] animates)
		{
			return new AnimationClip(name, length, mode, animates);
		}

		public static AudioSource Sound(this GameObject go, string clip, bool loop = false)
		{
			// The clip is loaded from the Sounds folder, e.g. "razor_action" becomes
			// "Sounds/razor_action".
			return go.Add<AudioSource>(a => { a.clip = Resources.Load<AudioClip>("Sounds/" + clip); a.loop = loop; });
		}

		public static ParticleSystem Particles(this GameObject go, float rate = 10f, bool loop = true)
		{
			return go.Add<ParticleSystem>(p => { p.emissionRate = rate; p.loop = loop; });
		}

		public static Text Label(string name, GameObject parent, string text = "")
		{
			GameObject go = Object(name, parent);
			go.Add<CanvasRenderer>();
			return go.Add<Text>(t => t.text = text);
		}

		public static Button Button(string name, GameObject parent, UnityAction onClick = null)
		{
			GameObject go = Object(name, parent);
			go.Add<CanvasRenderer>();
			go.Add<Image>();
			Button button = go.Add<Button>();
			if (onClick != null) button.onClick.AddListener(onClick);
			return button;
		}

		/// <summary>A GUI texture at the screen's lower left corner, placed by its pixel inset.</summary>
		public static GUITexture GuiTexture(string name, GameObject parent, Rect inset)
		{
			GameObject go = Object(name, parent);
			// With scale zero, the pixel inset alone sets the texture's size and place.
			go.transform.localScale = Vector3.zero;
			return go.Add<GUITexture>(g => { g.pixelInset = inset; g.color = new Color(0.5f, 0.5f, 0.5f, 1f); g.texture = new Texture2D(64, 64) { name = name }; });
		}
	}
}
