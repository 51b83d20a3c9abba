using UnityEngine;

/// <summary>
/// Shower: the handle follows the finger and sprays. Strands under the water get wet and darker,
/// their shampoo is rinsed off, and they fall and settle.
/// </summary>
public class ToolShower : ToolImplementation {

	ShowerHandle showerHandle;

	public override void Initialize () {
		showerHandle = GameObject.Find("ShowerHandle").GetComponent<ShowerHandle>();
	}

	public override void SetActive (bool active) {
		if (!active) {
			showerHandle.StopShower();
			showerHandle.SetInactive();
			c.toolSounds.shower.Stop();
			c.toolSounds.StopWaterHitsHeadSound();
			PlayIdleAnimation();
		}
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {

		showerHandle.MoveTo(new Vector3(mousePosition.x, mousePosition.y, showerHandle.transform.position.z));
		showerHandle.Shower();

		bool didHitHair = false;
		for (int i = 0; i < c.hairCount; i++) {
			if (Wet(mousePosition, c.hairs[i], dt)) {
				didHitHair = true;
			}
		}

		c.toolSounds.PlayShower();
		if (didHitHair) {
			c.toolSounds.PlayWaterHitsHeadSound();
			c.characterAnimation.PlayShowerAnimation();
		} else {
			c.toolSounds.StopWaterHitsHeadSound();
		}

		c.hairUpdates = 10;
	}

	/// <summary>
	/// The water falls straight down from the shower head, so a strand is hit when one of its
	/// points lies below the finger and within 0.3 of it sideways.
	/// </summary>
	bool Wet (Vector3 mousePosition, Hair hair, float dt) {

		bool isUnderWater = false;
		for (int i = 0; i < 4; i++) {
			Vector3 point = hair.transform.TransformPoint(hair.p[i]);
			if (point.y < mousePosition.y && Mathf.Abs(point.x - mousePosition.x) < 0.3f) {
				isUnderWater = true;
				break;
			}
		}

		if (!isUnderWater) {
			return false;
		}

		hair.wetFactor += 0.8f * dt;
		// A negative shampoo factor together with RemoveShampoo rinses the foam off, as the towel
		// and the dryer do.
		hair.shampooFactor = -0.1f;
		hair.RemoveShampoo();
		hair.UpdateColors();

		// Wet hair hangs down: longer strands get 5 to 9 frames of falling.
		if (!hair.isShaved && hair.length > 0.2f) {
			hair.goDownFramesLeft = (int)(Random.value * 5 + 5);
		}

		return true;
	}
}
