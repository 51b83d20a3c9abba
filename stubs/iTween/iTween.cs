// Replacement for the iTween plugin: moves, scales and turns objects over time, then sends oncomplete.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds one component that fixes its start and end values at once; Update then adds game
/// time, applies the eased fraction to position, scale or local Euler angles, and at the end
/// removes the component before sending oncomplete. Keys such as delay and looptype are never read,
/// unlike iTween, which honours them.
/// </summary>
public class iTween : MonoBehaviour
{
	enum Kind { Move, Scale, Rotate }

	Kind kind;
	Hashtable args;
	Vector3 from, to;
	Vector3[] path;
	bool local;
	float duration = 1f, elapsed;
	Func<float, float> ease;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }

	static void Launch(GameObject target, Hashtable args, Kind kind, bool reversed)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.local = args["islocal"] is bool b && b;
		if (args["time"] != null) t.duration = Convert.ToSingle(args["time"]);
		t.ease = Ease(args["easetype"] as string);
		t.from = t.Current();
		t.to = t.Target();
		t.path = kind == Kind.Move ? args["path"] as Vector3[] : null;
		if (reversed)
		{
			Vector3 end = t.from;
			t.from = t.to;
			t.to = end;
			t.Apply(0f);
		}
	}

	Vector3 Current()
	{
		switch (kind)
		{
			case Kind.Move: return local ? transform.localPosition : transform.position;
			case Kind.Scale: return transform.localScale;
			default: return transform.localEulerAngles;
		}
	}

	Vector3 Target()
	{
		string key = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "amount";
		Vector3 v = kind == Kind.Rotate ? Vector3.zero : from;
		if (args[key] is Vector3 given) v = given;
		if (args[key] is Transform tr) v = kind == Kind.Scale ? tr.localScale : tr.position;
		if (args["x"] != null) v.x = Convert.ToSingle(args["x"]);
		if (args["y"] != null) v.y = Convert.ToSingle(args["y"]);
		if (args["z"] != null) v.z = Convert.ToSingle(args["z"]);
		return kind == Kind.Rotate ? from + v * 360f : v;
	}

	void Apply(float t)
	{
		float e = ease(t);
		// Path points are joined by straight segments, whereas iTween bends a smooth curve through
		// them.
		Vector3 v = path != null && path.Length > 1 ? OnPath(e) : from + (to - from) * e;
		switch (kind)
		{
			case Kind.Move: if (local) transform.localPosition = v; else transform.position = v; break;
			case Kind.Scale: transform.localScale = v; break;
			default: transform.localRotation = Quaternion.Euler(v); break;
		}
	}

	Vector3 OnPath(float t)
	{
		float along = Mathf.Clamp01(t) * (path.Length - 1);
		int i = Mathf.Min((int)along, path.Length - 2);
		return path[i] + (path[i + 1] - path[i]) * (along - i);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(t);
		if (t < 1f) return;
		Destroy(this);
		if (args["oncomplete"] is string message)
		{
			GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
			target.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	static Func<float, float> Ease(string name)
	{
		switch (name)
		{
			case "easeInQuad": return t => t * t;
			case "easeOutQuad": return t => t * (2f - t);
			case "easeInQuart": return t => t * t * t * t;
			case "easeOutQuart": return t => 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
			default: return t => t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
