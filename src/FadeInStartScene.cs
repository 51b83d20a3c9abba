using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the start screen covered in white while keepFlash is set, fades it in over half a second,
/// then starts the intro music and logo.
/// </summary>
public class FadeInStartScene : MonoBehaviour {

	public bool keepFlash = true;

	const float kFadeInTime = 0.5f;

	void Start() {
		StartCoroutine(Fade(Color.white));
	}

	IEnumerator Fade(Color aColor) {
		while (keepFlash) {
			yield return new WaitForEndOfFrame();
			FullscreenQuad.DrawFullScreenQuad(aColor, 1);
		}

		for (float t = 1f; t > 0f; ) {
			yield return new WaitForEndOfFrame();
			t = Mathf.Clamp01(t - Time.deltaTime / kFadeInTime);
			FullscreenQuad.DrawFullScreenQuad(aColor, t);
		}

		foreach (AmbientMusic music in FindObjectsOfType(typeof(AmbientMusic))) {
			music.PlayAmbient();
		}
	}
}
