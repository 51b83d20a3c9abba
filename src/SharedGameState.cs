using UnityEngine;

/// <summary>
/// The state the start screen, the loader and the salon share. There is one for the whole run.
/// </summary>
public class SharedGameState
{
	public delegate void ChangedToolEventHandler(ActiveTool oldTool);
	public delegate void FreemiumStateChangeEventHandler(FreemiumState state);

	/// <summary>
	/// Raised on every set of activeTool, with the tool that was active before.
	/// </summary>
	public event ChangedToolEventHandler ChangedActiveTool;
	/// <summary>
	/// Raised only when FreemiumState changes.
	/// </summary>
	public event FreemiumStateChangeEventHandler FreemiumStateChange;

	/// <summary>
	/// Devices with less memory than this, in megabytes, get the low-poly characters.
	/// </summary>
	const int kLowPolyMemoryLimit = 1024;

	private static SharedGameState instance;

	private FreemiumState freemiumState = FreemiumState.Free;
	private ActiveTool currentTool = ActiveTool.NONE;

	public string levelToLoad;
	public string currentCharacterName;
	public string currentBackgroundName;
	public string currentModel;
	public string currentHaircut;

	public int numberOfPointsPerHair = 10;
	public int numberOfCutoffs = 4;
	public int testModel;

	public bool didShowStartScreen;

	public Color outdoorColor = Color.white;
	public Color activeColor;
	public Color activeCenterColor1;
	public Color activeCenterColor2;
	public Color activeTipColor;
	public Color activeCanColor;

	public static SharedGameState Instance {
		get {
			if (instance == null) {
				instance = new SharedGameState();
			}
			return instance;
		}
	}

	public FreemiumState FreemiumState {
		get { return freemiumState; }
		set {
			if (freemiumState == value) {
				return;
			}
			freemiumState = value;
			if (FreemiumStateChange != null) {
				FreemiumStateChange(value);
			}
		}
	}

	public ActiveTool activeTool {
		get { return currentTool; }
		set {
			ActiveTool oldTool = currentTool;
			currentTool = value;
			if (ChangedActiveTool != null) {
				ChangedActiveTool(oldTool);
			}
		}
	}

	public bool shouldUseLowPolyCharacters() {
		return SystemInfo.systemMemorySize < kLowPolyMemoryLimit;
	}

	public void forceHighFPS(bool high) {
		Application.targetFrameRate = high ? 60 : 30;
	}

	/// <summary>
	/// A character "x" loads the model "x", or "x_low" on low-poly devices.
	/// </summary>
	public void setCharacterName(string name) {
		currentCharacterName = name;
		currentModel = shouldUseLowPolyCharacters() ? name + "_low" : name;
	}
}
