/*
 * Each selection toggles this object's AudioSource, starting it when silent and stopping it when
 * playing.
 */
using UnityEngine;

public class Radio : ButtonListener {

	public string sceneToLoad;
	
	public override void ButtonHighlighted() {
	
	}
	
	public override void ButtonNormal() {
	
	}
	
	public override void DidSelectButton() {
		AudioSource song = this.gameObject.GetComponent<AudioSource>();
		if(!song.isPlaying) {
			song.Play();
		} else {
			song.Stop();		
		}
	}
}
