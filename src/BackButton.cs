/*
 * Selecting this button returns the start screen to its play button.
 */
using UnityEngine;

public class BackButton : ButtonListenerWithAnimation {
	public StartScreenController startScreenController;

	public override void SelectAction() {
		startScreenController.GoToPlayButton();
	}
}
