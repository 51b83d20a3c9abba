using UnityEngine;

/// <summary>
/// A bucket of four hair colours on the table. Selecting it makes its colours the spray's colours
/// and lifts it; deselecting sets it back down.
/// </summary>
public class PaintBucket : MonoBehaviour {

	public FreemiumState defaultState;

	public Color hairColor;
	public Color centerColor1;
	public Color centerColor2;
	public Color tipColor;

	const float kSelectedLift = 0.05f;

	private Vector3 restPosition;

	void Awake() {
		restPosition = transform.localPosition;
	}

	public virtual void WillSelectColor() {
	}

	public void SelectColor() {
		WillSelectColor();

		SharedGameState.Instance.activeColor = hairColor;
		SharedGameState.Instance.activeCenterColor1 = centerColor1;
		SharedGameState.Instance.activeCenterColor2 = centerColor2;
		SharedGameState.Instance.activeTipColor = tipColor;
		SharedGameState.Instance.activeCanColor = hairColor;
		SharedGameState.Instance.activeTool = ActiveTool.kColor;

		transform.localPosition = restPosition + new Vector3(0, kSelectedLift, 0);
	}

	public void DeselectColor() {
		transform.localPosition = restPosition;
	}
}
