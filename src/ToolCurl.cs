/*
 * Curling tool built on ToolCurlStraightenFrizz. Action curls every hair, plays the curl sound,
 * then runs the base class's Action. For each hair, Curl first wears frizz down and raises
 * curlFactor only once frizz is gone.
 */
using UnityEngine;

public class ToolCurl : ToolCurlStraightenFrizz {
	
	public override void Initialize () {
		base.Initialize ();
	}
	
	public override void SetActive (bool active) {
		base.SetActive (active);
	}
	
	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
	
		for (int i = 0; i < c.hairCount; i++) {
			Curl(mousePosition, c.hairs[i], dt);
		}

		c.toolSounds.PlayCurl();
		
		base.Action (mousePosition, previousMousePosition, dt);
	}
	
	public virtual void Curl (Vector3 mousePosition, Hair hair, float dt) {
		if (hair.isShaved) {
			return;
		}
		
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		
		// The grab radius is 0.2, or 0.4 if the hair was grabbed last frame. Only points 0 to 2
		// are tested, and the first one inside the radius wins.
		float threshold = 0.2f;
		
		if (hair.wasGrabbedLastFrame) {
			threshold = 0.4f;
		}
		
		int grabbedIndex = -1;
		
		for (int i = 0; i < 3; i++) {
			float distance = Vector3.Distance(hair.p[i], mousePosition);
			if (distance < threshold) {
				grabbedIndex = i;
				break;
			}
		}
		
		if (grabbedIndex < 0) {
			hair.wasGrabbedLastFrame = false;
			return;
		}
		
		hair.wasGrabbedLastFrame = true;
		
		// Frizz falls by 1.8 per second and is clamped at 0, after which curl rises by 0.6 per
		// second. From 0, curl reaches its cap of 1 in about 1.7 s. BounceHair runs on every frame
		// whose increment pushes curl past 1, so it repeats while the tool stays on a fully curled
		// hair.
		if (hair.frizzFactor > 0) {
			hair.frizzFactor -= 1.8f * dt;
			if (hair.frizzFactor < 0) {
				hair.frizzFactor = 0;
			}
		} else {
			hair.curlFactor += 0.6f * dt;
			if (hair.curlFactor > 1) {
				hair.BounceHair();
				hair.curlFactor = 1;
			}
		}
		
		hair.updateCurlFactor();
	}
}
