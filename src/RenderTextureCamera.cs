/*
 * Raises didFinishRender after the camera's first render once StartRender has set shouldRender.
 */
using UnityEngine;

public class RenderTextureCamera : MonoBehaviour {

	public bool shouldRender;
	public bool didFinishRender;

	public void StartRender() {
		shouldRender = true;
	}

	void OnPostRender() {
		if (shouldRender) {
			didFinishRender = true;
		}
	}

}
