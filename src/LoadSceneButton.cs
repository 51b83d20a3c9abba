/*
 * Animates like the other buttons and, on its first selection, plays a press sound and loads the
 * named scene through AutoFade.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneButton : ButtonListener {

	/// <summary>
	/// Name of the scene handed to AutoFade.LoadLevel.
	/// </summary>
	public string sceneToLoad;

	private bool didLoadScene = false;

	public override void ButtonHighlighted() {
		if (GetComponent<Animation>()["button_highlighted"] != null) {
			GetComponent<Animation>().Play("button_highlighted");
		}
	}
	
	public override void ButtonNormal() {
		if (GetComponent<Animation>()["button_normal"] != null) {
			GetComponent<Animation>().Play("button_normal");
		}
	}
	
	public override void DidSelectButton() {
		if (GetComponent<Animation>()["button_select"] != null) {
			GetComponent<Animation>().Stop();
			GetComponent<Animation>().Play("button_select");
		}

		// The flag limits the sound and scene load to one time; later selections only replay the
		// animation.
		if (!didLoadScene) {
			didLoadScene = true;
			SoundManager.SharedInstance.PlaySoundClip("Sounds/ui_button_pressed");
			AutoFade.LoadLevel(sceneToLoad);
		}
	}

	IEnumerator LoadScene() {
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(sceneToLoad);
	}
	
}
