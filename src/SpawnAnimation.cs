/*
 * Eases its local position toward zero each frame, then removes this component once it is within
 * 0.001.
 */
using UnityEngine;

public class SpawnAnimation : MonoBehaviour {
	void Update () {
		float t = Mathf.Clamp01(15 * Time.deltaTime);
		this.gameObject.transform.localPosition = Vector3.Lerp(this.gameObject.transform.localPosition, Vector3.zero, t);
		if(Vector3.Distance(this.gameObject.transform.localPosition, Vector3.zero) < 0.001f) {
			Destroy(this);
		}
	}
}
