/*
 * Selecting it plays the start sound and moves the start screen to character select.
 */
using UnityEngine;

public class PlayButton : ButtonListenerWithAnimation {
	public StartScreenController startScreenController;
	
	public override void SelectAction() {
		SoundManager.SharedInstance.PlaySoundClip("Sounds/ui_startbutton_pressed");
		startScreenController.GoToCharacterSelect();
	}
}
