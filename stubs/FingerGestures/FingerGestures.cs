// Replacement for the FingerGestures plugin: turns the engine's touches into finger events.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerUpEventHandler OnFingerUp;

	public class Finger
	{
		public int Index;
		public bool IsDown;
		public Vector2 Position;
		public Vector2 PreviousPosition;
		public Vector2 StartPosition;
		public float StarTime;
	}

	static readonly List<Finger> fingers = new List<Finger>();

	public static FingerGestures Instance { get; private set; }

	public static Finger GetFinger(int index)
	{
		while (fingers.Count <= index) fingers.Add(new Finger { Index = fingers.Count });
		return fingers[index];
	}

	void Awake()
	{
		if (Instance != null && Instance != this) return;
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	/// <summary>Each touch drives the finger of its id: down when it begins, move when it changes place, up when it ends.</summary>
	void Update()
	{
		if (Instance != this) return;
		foreach (Touch touch in Input.touches)
		{
			Finger finger = GetFinger(touch.fingerId);
			finger.PreviousPosition = finger.Position;
			switch (touch.phase)
			{
				case TouchPhase.Began:
					finger.IsDown = true;
					finger.Position = finger.PreviousPosition = finger.StartPosition = touch.position;
					finger.StarTime = Time.time;
					if (OnFingerDown != null) OnFingerDown(finger.Index, finger.Position);
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					if (!finger.IsDown) break;
					finger.Position = touch.position;
					if (finger.Position != finger.PreviousPosition && OnFingerMove != null) OnFingerMove(finger.Index, finger.Position);
					break;
				default:
					if (!finger.IsDown) break;
					finger.IsDown = false;
					finger.Position = touch.position;
					if (OnFingerUp != null) OnFingerUp(finger.Index, finger.Position, Time.time - finger.StarTime);
					break;
			}
		}
	}
}
