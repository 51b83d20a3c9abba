// Stand-in for the Unity engine: the player loop, object lifecycle, coroutines, copies and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the engine's player does: the host registers scenes and runs frames through this.</summary>
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<Behaviour> pending;
		static string pendingScene;
		static AsyncOperation pendingOperation;
		internal static bool buildingAsset;

		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static string ActiveScene { get; private set; }
		public static bool QuitRequested { get; set; }

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static void Register(GameObject go)
		{
			if (!go.isAsset) objects.Add(go);
		}

		/// <summary>Builds an object that lives outside the scene, as a prefab does.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try { return build(); }
			finally { buildingAsset = was; }
		}

		internal static bool IsNamed(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true;
			return false;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[key] = m;
		}

		/// <summary>Calls a message method by name; an IEnumerator it returns runs as a coroutine.</summary>
		internal static bool Call(Behaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object result = m.Invoke(b, args);
				// Any message method that returns an IEnumerator runs as a coroutine here, Awake
				// and Update included; Unity accepts a coroutine only for some messages, such as
				// Start.
				if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
			return true;
		}

		static void Message(IEnumerable<Behaviour> list, string name, object arg = null)
		{
			foreach (Behaviour b in list.ToList()) if (!b.destroyed) Call(b, name, arg);
		}

		internal static bool IsRunning(Behaviour b)
		{
			return !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy;
		}

		static IEnumerable<Behaviour> BehavioursIn(GameObject go)
		{
			return go.transform.Descendants(true).SelectMany(t => t.gameObject.components).OfType<Behaviour>();
		}

		internal static List<Behaviour> Running(GameObject go)
		{
			return BehavioursIn(go).Where(b => b.awoken && IsRunning(b)).ToList();
		}

		internal static void SetRunning(Behaviour b, bool on)
		{
			Call(b, on ? "OnEnable" : "OnDisable", null);
		}

		internal static void ActivationChanged(GameObject go, List<Behaviour> before)
		{
			if (go.isAsset || pending != null) return;
			foreach (Behaviour b in BehavioursIn(go).ToList())
			{
				if (b.destroyed) continue;
				bool now = IsRunning(b);
				if (!b.awoken)
				{
					if (b.gameObject.activeInHierarchy) Awaken(b);
				}
				else if (before.Contains(b) && !now)
				{
					SetRunning(b, false);
					if (!b.gameObject.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
				}
				else if (!before.Contains(b) && now) SetRunning(b, true);
			}
		}

		static void Awaken(Behaviour b)
		{
			b.awoken = true;
			if (b is MonoBehaviour mb && !behaviours.Contains(mb)) behaviours.Add(mb);
			Call(b, "Awake", null);
			if (IsRunning(b)) SetRunning(b, true);
		}

		internal static void Added(Component c)
		{
			if (!(c is Behaviour b) || c.gameObject.isAsset) return;
			if (pending != null) pending.Add(b);
			else if (c.gameObject.activeInHierarchy) Awaken(b);
		}

		// ---------- the frame ----------

		public static void Frame(float dt)
		{
			Time.Advance(dt);
			StartNew();
			// No FixedUpdate is sent, unlike Unity, which calls it at a fixed rate before Update.
			foreach (MonoBehaviour b in Live()) if (b.started && IsRunning(b)) Call(b, "Update", null);
			RunCoroutines(false);
			foreach (Animation a in Object.FindObjectsOfType<Animation>()) a.Advance(Time.deltaTime);
			foreach (MonoBehaviour b in Live()) if (b.started && IsRunning(b)) Call(b, "LateUpdate", null);
			foreach (MonoBehaviour b in Live()) if (b.started && IsRunning(b)) Call(b, "OnGUI", null);
			RunCoroutines(true);
			EndOfFrame();
		}

		static List<MonoBehaviour> Live()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.ToList();
		}

		static void StartNew()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> fresh = Live().Where(b => !b.started && b.awoken && IsRunning(b)).ToList();
				if (fresh.Count == 0) return;
				foreach (MonoBehaviour b in fresh)
				{
					if (b.started || !IsRunning(b)) continue;
					b.started = true;
					Call(b, "Start", null);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				if (c.Ready(endOfFrame)) c.Step();
			}
			routines.RemoveAll(c => c.done);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(owner, routine, methodName);
			if (routine == null) { c.done = true; return c; }
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because " + owner.gameObject.name + " is inactive");
				c.done = true;
				return c;
			}
			owner.coroutines.Add(c);
			routines.Add(c);
			c.Step();
			return c;
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in doomed.ToList())
			{
				if (d.Value > Time.time + 0.0001f) continue;
				doomed.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation operation = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				LoadSceneNow(name);
				// The operation finishes all at once at the end of the frame, with progress going
				// straight from 0 to 1, and it has no allowSceneActivation; Unity loads over
				// several frames and reports progress along the way.
				if (operation != null) { operation.isDone = true; operation.progress = 1f; }
			}
		}

		// ---------- destroy ----------

		internal static void QueueDestroy(Object o, float time)
		{
			if (!doomed.Any(d => ReferenceEquals(d.Key, o))) doomed.Add(new KeyValuePair<Object, float>(o, time));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				List<Transform> tree = go.transform.Descendants(true).ToList();
				List<Behaviour> all = BehavioursIn(go).ToList();
				foreach (Behaviour b in all) if (b.awoken && IsRunning(b)) SetRunning(b, false);
				foreach (Behaviour b in all) if (b.awoken) Call(b, "OnDestroy", null);
				go.transform.DetachFromParent();
				foreach (Transform t in tree)
				{
					foreach (Component c in t.gameObject.components) Kill(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				if (c is Behaviour b && b.awoken)
				{
					if (IsRunning(b)) SetRunning(b, false);
					Call(b, "OnDestroy", null);
				}
				Kill(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
		}

		// ---------- scenes ----------

		public static void LoadScene(string name) { pendingScene = name; }

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			pendingScene = name;
			return pendingOperation = new AsyncOperation();
		}

		public static void LoadSceneNow(string name)
		{
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
				return;
			}
			foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(root);
			doomed.RemoveAll(d => d.Key.destroyed);
			ActiveScene = name;
			Load(build);
			// OnLevelWasLoaded gets no level number: an int parameter receives 0, unlike Unity,
			// which passes the build index of the loaded scene.
			foreach (MonoBehaviour b in Live()) if (IsRunning(b)) Call(b, "OnLevelWasLoaded", null);
		}

		/// <summary>Ends every object, those kept across loads and those made while ending the others too, as when the app is started anew.</summary>
		public static void Restart()
		{
			for (int pass = 0; pass < 5 && SceneObjects().Any(); pass++)
				foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null)) DestroyNow(root);
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			doomed.Clear();
			pendingScene = null;
			pendingOperation = null;
			QuitRequested = false;
		}

		/// <summary>Builds objects the way a scene loads: every field is set before any Awake runs.</summary>
		public static void Load(Action build)
		{
			List<Behaviour> outer = pending;
			pending = new List<Behaviour>();
			List<Behaviour> mine = pending;
			try { build(); }
			finally { pending = outer; }
			foreach (Behaviour b in mine)
			{
				if (b.destroyed || b.awoken || b.gameObject.isAsset) continue;
				if (outer != null) outer.Add(b);
				else if (b.gameObject.activeInHierarchy) Awaken(b);
			}
		}

		/// <summary>Sends a message to every running behaviour, as the player does for pause, focus and quit.</summary>
		public static void Broadcast(string name, object arg = null)
		{
			Message(Live().Where(IsRunning), name, arg);
		}

		// ---------- copies ----------

		internal static Object Clone(Object original)
		{
			if (original is GameObject go) return CloneTree(go);
			if (original is Component c)
			{
				GameObject copy = CloneTree(c.gameObject);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			Object o = original.ShallowCopy();
			o.destroyed = false;
			o.name = original.name + "(Clone)";
			if (o is Asset a) a.Copied();
			return o;
		}

		static GameObject CloneTree(GameObject source)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyObject(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			Func<object, object> mapper = null;
			mapper = v => Map(v, map, mapper);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, mapper);
			if (!root.isAsset && root.activeInHierarchy)
			{
				if (pending != null) pending.AddRange(BehavioursIn(root));
				else foreach (Behaviour b in BehavioursIn(root).ToList()) if (!b.awoken && b.gameObject.activeInHierarchy && !b.destroyed) Awaken(b);
			}
			return root;
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
			dst.isActive = src.isActive;
			map[src] = dst;
			map[src.transform] = dst.transform;
			Transform t = dst.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			t.AttachCopy(parent);
			foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
			{
				Component nc = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.ShallowCopy();
				if (nc is Behaviour b) { b.awoken = b.started = false; b.isEnabled = ((Behaviour)c).isEnabled; }
				nc.gameObject = dst;
				dst.components.Add(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in src.transform.children.Where(x => !x.destroyed).ToList()) CopyObject(child.gameObject, t, map, pairs);
			return dst;
		}

		static readonly Type[] engineBases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object) };

		static void CopyFields(Component src, Component dst, Func<object, object> map)
		{
			bool script = src is MonoBehaviour;
			for (Type t = src.GetType(); !engineBases.Contains(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && !Serialized(f)) continue;
					object v = f.GetValue(src);
					f.SetValue(dst, script || v is Object || v is Array || v is IList ? map(v) : v);
				}
			}
			dst.Copied(map);
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			// Any non-generic struct counts as serializable here, even a custom one without
			// [Serializable], and so do jagged arrays, multi-dimensional arrays and lists of
			// lists; Unity serializes none of these.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && !t.IsGenericType) || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t));
		}

		static object Map(object v, Dictionary<object, object> map, Func<object, object> self)
		{
			// A null field stays null in the copy, whereas Unity gives a null field of a
			// serializable class type a fresh instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(self(a.GetValue(i)), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) copy.Add(self(x));
				return copy;
			}
			// An object reached twice is copied once and shared by every field that held it, and
			// all of its fields are copied, including private ones without SerializeField; Unity
			// serializes such objects by value, so each field gets its own copy and non-serialized
			// fields are left at their defaults.
			if (!t.IsValueType && t != typeof(string) && t.IsSerializable && !(v is Delegate) && !(v is IEnumerable) && !map.ContainsKey(v))
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				map[v] = copy;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(copy, self(f.GetValue(v)));
				return copy;
			}
			return map.TryGetValue(v, out object done) ? done : v;
		}
	}

	/// <summary>An engine object that is not a component: copies of it fix up their own contents.</summary>
	public class Asset : Object
	{
		internal virtual void Copied() { }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		int yieldFrame;
		float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			if (routine != null) stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			switch (waiting)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time + 0.0001f >= resumeAt;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				default: return !endOfFrame && Time.frameCount > yieldFrame;
			}
		}

		internal void Step()
		{
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Stop();
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) Stop();
					continue;
				}
				if (e.Current is IEnumerator nested) { stack.Push(nested); continue; }
				waiting = e.Current;
				yieldFrame = Time.frameCount;
				if (waiting is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
