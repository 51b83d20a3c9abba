using UnityEngine;

/// <summary>
/// A tool on the table. Its model plays the active animation while it is the chosen tool, and
/// cross-fades back to the inactive one over 0.3 seconds, as InteractiveTool does.
/// </summary>
public class Tool : MonoBehaviour {
	public ActiveTool toolId;
	public GameObject mainModel;
	public bool InstantOn;
	public bool hideToolMarker;
	public string activeAnimationName = "active";
	public string inactiveAnimationName = "inactive";

	public void playActiveAnimation() {
		mainModel.transform.GetComponent<Animation>().Play(activeAnimationName);
	}

	public void playInactiveAnimation() {
		mainModel.transform.GetComponent<Animation>().CrossFade(inactiveAnimationName, 0.3f);
	}
}
