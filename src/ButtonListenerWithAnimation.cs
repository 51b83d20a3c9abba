/*
 * Plays optional clips on the object's Animation for the highlighted, normal and selected states,
 * skipping any clip the component lacks, then hands selection to SelectAction.
 */
using UnityEngine;

public class ButtonListenerWithAnimation : ButtonListener {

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
			// Stop first halts any clip still running before the select clip starts.
			GetComponent<Animation>().Stop();
			GetComponent<Animation>().Play("button_select");
		}

		SelectAction();
	}
	
	public virtual void SelectAction(){} // override this in subclasses
}
