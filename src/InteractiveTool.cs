/*
 * Plays the model's active clip at once, and cross-fades to the inactive clip over 0.3 seconds.
 */
using UnityEngine;

public class InteractiveTool : MonoBehaviour {
	public GameObject mainModel;
	public string activeAnimationName;
	public string inactiveAnimationName;
	public void setActive() {
		mainModel.transform.GetComponent<Animation>().Play(activeAnimationName);
	}
	
	public void setInactive() {
		mainModel.transform.GetComponent<Animation>().CrossFade(inactiveAnimationName, 0.3f);
	}
}
