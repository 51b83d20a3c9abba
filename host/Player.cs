// The engine player's loop for the host and the tests: frames, touches, keys, and the input commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Drives the engine frame by frame from test or stdin commands, turning simulated fingers into
	/// touches, mouse state and GUI taps.
	/// </summary>
	public class Player
	{
		public const int FramesPerSecond = 60;

		class Finger
		{
			public Vector2 position, last;
			public bool began, ended;
		}

		/// <summary>
		/// Sorted by finger id, so touches go out in id order and the lowest held id is the one
		/// treated as the mouse.
		/// </summary>
		readonly SortedDictionary<int, Finger> fingers = new SortedDictionary<int, Finger>();
		readonly TextWriter output;
		/// <summary>
		/// Static, so screen size and scene registration happen once per process however many
		/// Players are made.
		/// </summary>
		static bool booted;

		public Player(TextWriter output = null)
		{
			this.output = output ?? TextWriter.Null;
			if (booted) return;
			booted = true;
			Screen.width = 1024;
			Screen.height = 768;
			Scenes.Register();
		}

		public bool Quit { get { return Engine.QuitRequested; } }

		/// <summary>Loads the scene; a salon scene started on its own gets the first start-screen character.</summary>
		public void Start(string scene)
		{
			Engine.QuitRequested = false;
			// A salon scene loaded directly has no model yet, so the first character and its
			// default haircut are chosen, low-poly when the shared state asks for it.
			if (scene != "StartScreen" && SharedGameState.Instance.currentModel == null)
			{
				SharedGameState.Instance.setCharacterName(Characters.Names[0]);
				SharedGameState.Instance.currentHaircut = Characters.Haircut(Characters.Names[0], SharedGameState.Instance.shouldUseLowPolyCharacters());
			}
			Engine.LoadSceneNow(scene);
			Frame();
		}

		public void Frame(params KeyCode[] keys)
		{
			List<Touch> touches = new List<Touch>();
			foreach (KeyValuePair<int, Finger> f in fingers)
			{
				// Began wins over Ended, which wins over Moved; a finger whose position has not
				// changed since the last frame is Stationary.
				TouchPhase phase = f.Value.began ? TouchPhase.Began : f.Value.ended ? TouchPhase.Ended : f.Value.position != f.Value.last ? TouchPhase.Moved : TouchPhase.Stationary;
				touches.Add(new Touch { fingerId = f.Key, position = f.Value.position, deltaPosition = f.Value.position - f.Value.last, phase = phase, tapCount = 1 });
			}
			Finger first = fingers.Values.FirstOrDefault();
			// The first finger stands in for the mouse: button held until its ended frame,
			// position its own; with no finger the mouse keeps its last position.
			Input.Set(touches.ToArray(), first != null && !first.ended, first != null ? (Vector3)first.position : Input.mousePosition, keys);
			// GUI coordinates count y from the top, so y is flipped: a release at (100, 700) on
			// the 768-high screen becomes (100, 68). Set only on the frame the first finger ends.
			GUI.Tapped = first != null && first.ended ? new Vector2(first.position.x, Screen.height - first.position.y) : (Vector2?)null;
			Engine.Frame(1f / FramesPerSecond);
			// Keys are copied so ended fingers can be removed inside the loop; the rest lose began
			// and set last to position, so the next frame's delta is zero unless moved.
			foreach (int id in fingers.Keys.ToList())
			{
				Finger f = fingers[id];
				if (f.ended) fingers.Remove(id);
				f.began = false;
				f.last = f.position;
			}
		}

		public void Wait(float seconds)
		{
			// E.g. 0.5 s gives 30 frames; the loop stops early once a quit is requested.
			int frames = Mathf.RoundToInt(seconds * FramesPerSecond);
			for (int i = 0; i < frames && !Quit; i++) Frame();
		}

		public void Down(int finger, Vector2 at)
		{
			fingers[finger] = new Finger { position = at, last = at, began = true };
			Frame();
		}

		public void Move(int finger, Vector2 to, int frames = 20)
		{
			Finger f = Held(finger);
			Vector2 from = f.position;
			// Starting at i = 1 makes every step move and the last land exactly on the target: 20
			// frames from (0,0) to (100,0) step 5 px each. Zero frames moves nothing.
			for (int i = 1; i <= frames; i++)
			{
				f.position = Vector2.Lerp(from, to, (float)i / frames);
				Frame();
			}
		}

		public void Up(int finger)
		{
			Held(finger).ended = true;
			Frame();
		}

		Finger Held(int finger)
		{
			// An ArgumentException, the error type the stdin loop catches and prints before
			// reading on.
			if (!fingers.TryGetValue(finger, out Finger f)) throw new ArgumentException("finger " + finger + " is not down");
			return f;
		}

		public void Tap(Vector2 at)
		{
			// Two frames: Began, then Ended at the same point.
			Down(0, at);
			Up(0);
		}

		public void Drag(Vector2 from, Vector2 to, int frames = 20)
		{
			Down(0, from);
			Move(0, to, frames);
			Up(0);
		}

		/// <summary>"X,Y" on the screen, or the centre on screen of the named object's collider (or GUI texture).</summary>
		public Vector2 PointOf(string spec)
		{
			string[] xy = spec.Split(',');
			// Numbers parse with the invariant culture so "1.5" reads the same everywhere;
			// anything else is taken as an object name.
			if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
				&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				return new Vector2(x, y);
			GameObject go = GameObject.Find(spec) ?? throw new ArgumentException("no active object " + spec);
			GUITexture gui = go.GetComponent<GUITexture>();
			// A GUI texture takes precedence over a collider on the same object.
			if (gui != null) return gui.GetScreenRect().center;
			Collider collider = go.GetComponent<Collider>() ?? throw new ArgumentException(spec + " has no collider");
			// The collider bounds' world centre is projected by the main camera; the depth is
			// dropped by the Vector2 conversion.
			return Camera.main.WorldToScreenPoint(collider.bounds.center);
		}

		/// <summary>What the device's native side sends the game: it talks only to the SDK's MelreDor object.</summary>
		public void Send(string objectName, string method, string arg)
		{
			if (objectName != "MelreDor") throw new ArgumentException("the native side sends only to MelreDor");
			GameObject go = GameObject.Find(objectName) ?? throw new ArgumentException("no active object " + objectName);
			// With DontRequireReceiver, a method no component implements is ignored.
			go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			Frame();
		}

		/// <summary>The event system's click: pointer down and up, then the Button's press or the Toggle's switch.</summary>
		public void Click(string name)
		{
			GameObject go = GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
			PointerEventData data = new PointerEventData();
			// All down handlers run before the up handlers, sharing one fresh event data object;
			// then a Button is pressed, or else an interactable Toggle flips.
			foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
			foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			if (button != null) button.Press();
			else if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
			Frame();
		}

		public void Pause(bool paused)
		{
			// Pausing sends pause true then focus false; resuming sends the reverse values.
			Engine.Broadcast("OnApplicationPause", paused);
			Engine.Broadcast("OnApplicationFocus", !paused);
			Frame();
		}

		public void Execute(string line)
		{
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			switch (w[0])
			{
				case "tap":
					// "tap 100 200" becomes "100,200"; "tap Name" passes the name on.
					Tap(PointOf(w.Length > 2 ? w[1] + "," + w[2] : Arg(w, 1)));
					break;
				case "drag":
					Drag(PointOf(Arg(w, 1)), PointOf(Arg(w, 2)), w.Length > 3 ? Int(w[3]) : 20);
					break;
				case "down":
					Down(Int(Arg(w, 1)), PointOf(Arg(w, 2)));
					break;
				case "move":
					Move(Int(Arg(w, 1)), PointOf(Arg(w, 2)), w.Length > 3 ? Int(w[3]) : 20);
					break;
				case "up":
					Up(Int(Arg(w, 1)));
					break;
				case "key":
					if (Arg(w, 1) != "escape") throw new ArgumentException("unknown key " + w[1]);
					Frame(KeyCode.Escape);
					break;
				case "wait":
					Wait(float.Parse(Arg(w, 1), CultureInfo.InvariantCulture));
					break;
				case "pause":
					Pause(true);
					break;
				case "resume":
					Pause(false);
					break;
				case "send":
					// Words after the method are rejoined with single spaces, so runs of spaces
					// collapse; no words gives a null argument.
					Send(Arg(w, 1), Arg(w, 2), w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
					break;
				case "click":
					Click(Arg(w, 1));
					break;
				case "dump":
					Dump(w.Length > 1 ? w[1] : null);
					break;
				default:
					throw new ArgumentException("unknown command: " + line);
			}
		}

		static string Arg(string[] w, int i)
		{
			if (i >= w.Length) throw new ArgumentException(w[0] + ": missing argument");
			return w[i];
		}

		static int Int(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }

		// ---------- dump ----------

		public void Dump(string name = null)
		{
			output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			IEnumerable<GameObject> roots;
			if (name != null) roots = new[] { GameObject.Find(name) ?? throw new ArgumentException("no active object " + name) };
			else roots = ((IEnumerable)UnityEngine.Object.FindObjectsOfType(typeof(Transform))).Cast<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
			foreach (GameObject root in roots) DumpTree(root.transform);
		}

		void DumpTree(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return;
			output.WriteLine(PathOf(t) + " at " + Format(t.position));
			foreach (Behaviour b in t.gameObject.GetComponents<Behaviour>())
				output.WriteLine("  " + b.GetType().Name + " " + string.Join(" ", Members(b)));
			foreach (Transform child in t) DumpTree(child);
		}

		static string PathOf(Transform t) { return t.parent == null ? "/" + t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name; }

		static readonly Type[] engineBases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(UnityEngine.Object), typeof(object) };

		static IEnumerable<string> Members(Behaviour b)
		{
			yield return "enabled=" + Format(b.enabled);
			// Walks from the concrete type up to the first engine base type, listing only members
			// the game's own classes declare, most derived first.
			for (Type t = b.GetType(); !engineBases.Contains(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (Simple(f.FieldType)) yield return f.Name + "=" + Format(f.GetValue(b));
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					// Only simple, non-indexed properties with a public getter are read.
					if (!Simple(p.PropertyType) || p.GetIndexParameters().Length > 0 || p.GetGetMethod() == null) continue;
					string value;
					try { value = Format(p.GetValue(b)); }
					catch (TargetInvocationException) { continue; }
					yield return p.Name + "=" + value;
				}
			}
		}

		static bool Simple(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Color32);
		}

		static string Format(object v)
		{
			switch (v)
			{
				case null: return "null";
				case string s: return "\"" + s + "\"";
				case bool b: return b ? "true" : "false";
				// Up to three decimals with no trailing zeros: 0.12345 gives "0.123", 2f gives
				// "2".
				case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
				case double d: return d.ToString("0.###", CultureInfo.InvariantCulture);
				// Spaces are removed so each value stays one word in the space-separated line.
				default: return Convert.ToString(v, CultureInfo.InvariantCulture).Replace(" ", "");
			}
		}
	}
}
