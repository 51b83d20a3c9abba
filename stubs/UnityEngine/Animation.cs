// Stand-in for the Unity engine: legacy animation (named clips with a length and no keyframes), audio and physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>A clip has a length and no keyframes; the children it names are held in their rest pose while it plays.</summary>
	public class AnimationClip : Asset
	{
		public float length;
		public WrapMode wrapMode;
		public string[] animates = new string[0];

		public AnimationClip() { }
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default, params string[] animates)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
			this.animates = animates;
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public int layer;
		public float weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		internal readonly List<Transform> mixing = new List<Transform>();

		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0f; }
			set { time = value * length; }
		}

		public void AddMixingTransform(Transform mix) { mixing.Add(mix); }

		public static implicit operator bool(AnimationState s) { return s != null; }

		internal AnimationState Copy()
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			return s;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<AnimationState> queued = new List<AnimationState>();
		Dictionary<Transform, KeyValuePair<Vector3, Quaternion>> rest;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		internal override void Copied(Func<object, object> map)
		{
			states = states.Select(s => s.Copy()).ToList();
			queued = new List<AnimationState>();
			rest = null;
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public bool isPlaying { get { return states.Any(s => s.enabled) || queued.Count > 0; } }

		public bool IsPlaying(string name) { return states.Any(s => s.enabled && s.name == name); }



		public void AddClip(AnimationClip clip, string name)
		{
			states.RemoveAll(s => s.name == name);
			states.Add(new AnimationState { name = name, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
			if (this.clip == null) this.clip = clip;
		}


		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }

		public bool Play(string name, PlayMode mode)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found");
				return false;
			}
			foreach (AnimationState s in states)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) StopState(s);
			queued.Clear();
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// The fade length is ignored: the clip starts at once and every other clip on its layer
		/// stops at once, unlike Unity, which blends their weights over fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }

		public AnimationState CrossFadeQueued(string name, float fadeLength) { return CrossFadeQueued(name, fadeLength, QueueMode.CompleteOthers); }

		/// <summary>Plays the clip after the ones playing now (or at once); a queued copy of the state is returned.</summary>
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue)
		{
			AnimationState state = this[name];
			if (state == null) return null;
			if (queue == QueueMode.PlayNow || !states.Any(s => s.enabled))
			{
				Play(name);
				return state;
			}
			// The state itself is rewound, queued and returned, so queueing one clip twice queues
			// the same state; Unity instead plays a separate copy of the state for each queued
			// call.
			state.time = state.speed < 0 ? state.length : 0f;
			queued.Add(state);
			return state;
		}


		public void Stop()
		{
			queued.Clear();
			foreach (AnimationState s in states) StopState(s);
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) StopState(s);
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		void Awake()
		{
			if (playAutomatically && clip != null && isEnabled) Play(clip.name);
		}

		/// <summary>Moves every playing clip on; a clip that is not looping stops at its end, or at its start when played backwards.</summary>
		internal void Advance(float dt)
		{
			if (!enabled) return;
			if (rest == null)
			{
				rest = new Dictionary<Transform, KeyValuePair<Vector3, Quaternion>>();
				foreach (Transform t in transform.Descendants(true).Skip(1))
					if (states.Any(s => s.clip.animates.Contains(t.gameObject.name))) rest[t] = new KeyValuePair<Vector3, Quaternion>(t.localPosition, t.localRotation);
			}
			foreach (KeyValuePair<Transform, KeyValuePair<Vector3, Quaternion>> pose in rest)
				if (states.Any(s => s.enabled && s.clip.animates.Contains(pose.Key.gameObject.name)))
				{
					pose.Key.localPosition = pose.Value.Key;
					pose.Key.localRotation = pose.Value.Value;
				}
			foreach (AnimationState s in states.Where(s => s.enabled).ToList())
			{
				s.time += dt * s.speed;
				// PingPong wraps like Loop here, starting over from the beginning, whereas Unity
				// plays it forward and then back.
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong)
				{
					if (s.length > 0) s.time = Mathf.Repeat(s.time, s.length);
				}
				else if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
				else if ((s.speed > 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0f)) StopState(s);
			}
			if (queued.Count > 0 && !states.Any(s => s.enabled))
			{
				AnimationState next = queued[0];
				queued.RemoveAt(0);
				foreach (AnimationState s in states) if (s != next && s.layer == next.layer) StopState(s);
				next.enabled = true;
			}
		}
	}

	public class AudioClip : Asset
	{
		public float length;

		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float dopplerLevel = 1f;
		public bool playOnAwake;
		bool playing;
		float startedAt;

		/// <summary>A clip plays for its length, or on while it loops; with no clip nothing plays.</summary>
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); } }
		public float time { get { return isPlaying ? (Time.time - startedAt) % Math.Max(clip.length, 1e-3f) : 0f; } }

		public void Play() { playing = clip != null; startedAt = Time.time; }
		public void Stop() { playing = false; }

		void Awake()
		{
			if (playOnAwake) Play();
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// A plain collider's bounds are an empty box at its position; in Unity the bounds enclose
		/// the collider's shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			float d;
			if (!Intersect(ray, out d) || d > maxDistance) return false;
			// The normal is the reversed ray direction, not the surface normal that Unity reports.
			hit = new RaycastHit { collider = this, point = ray.GetPoint(d), distance = d, normal = -ray.direction };
			return true;
		}

		/// <summary>
		/// The base collider never reports a hit, so a ray can only hit subclasses that override
		/// this; in Unity every collider shape can be hit.
		/// </summary>
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		Vector3[] Corners()
		{
			Vector3 e = size * 0.5f;
			Vector3[] c = new Vector3[8];
			for (int i = 0; i < 8; i++)
				c[i] = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
			return c;
		}

		public override Bounds bounds
		{
			get
			{
				Vector3[] c = Corners();
				Bounds b = new Bounds(c[0], Vector3.zero);
				foreach (Vector3 p in c) b.Encapsulate(p);
				return b;
			}
		}

		/// <summary>The ray in the box's own space against the box's slabs; the distance is measured in the world.</summary>
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint(ray.origin) - center, d = toLocal.MultiplyVector(ray.direction);
			Vector3 e = size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -e[i] || o[i] > e[i]) return false;
					continue;
				}
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < Math.Max(tmin, 0f)) return false;
			float t = tmin >= 0 ? tmin : 0f;
			distance = Vector3.Distance(ray.origin, transform.TransformPoint(o + d * t + center));
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }

		/// <summary>The nearest hit among the enabled colliders of active objects in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = RaycastAll(ray, maxDistance, layerMask).FirstOrDefault();
			return hit.collider != null;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
			// Hits come sorted nearest first, whereas Unity returns RaycastAll results in no set
			// order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
