/*
 * Comb tool. For each hair it finds a control point near the pointer and drags points 1 to 3 along
 * the pointer's movement, weighting each point by its closeness. Action runs Comb on every hair.
 * It plays one of three comb sounds only when at least one hair was grabbed and the pointer moved
 * faster than 0.002 units per second. A hair's wasGrabbedLastFrame flag carries state between
 * frames, so a hair already held is caught from farther away.
 */
using UnityEngine;
using System.Collections;

public class ToolComb : ToolImplementation {
	
	ArrayList soundNames = new ArrayList();
	
	public override void Initialize () {
		soundNames.Add ("comb_action_01");
		soundNames.Add ("comb_action_02");
		soundNames.Add ("comb_action_03");
	}
	
	public override void SetActive (bool active) {
	}
	
	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		
		bool didGrabOne = false;
		
		for (int i = 0; i < c.hairCount; i++) {
			if (Comb(mousePosition, previousMousePosition, dt, c.hairs[i])) {
				didGrabOne = true;
			}
		}
		
		float dist = mouseDistance(mousePosition, previousMousePosition) / dt;
		
		if (didGrabOne && dist > 0.002f) {
			SoundManager.SharedInstance.PlayUniqueSoundClipInGroup(soundNames, "Sounds/");
		}
		
		c.hairUpdates = 10;
	}
	
	public bool Comb (Vector3 mousePosition, Vector3 previousMousePosition, float dt, Hair hair) {
		
		if (hair.isShaved) {
			return false;
		}
		
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		
		// The grab radius is 0.1, widened to 0.5 for a hair held last frame. For non-beard hair
		// longer than 1, the radius is multiplied by the length, so 0.1 at length 1.5 becomes
		// 0.15. Beards skip point 0.
		float threshold = 0.1f;
		int firstPointIndex = 0;
		
		if (hair.wasGrabbedLastFrame) {
			threshold = 0.5f;
		}
		
		if (hair.isBeard) {
			firstPointIndex = 1;
		} else if (hair.length > 1.0f) {
			threshold *= hair.length;
		}
		
		float grabbedDistance = threshold;
		int grabbedIndex = -1;
		
		for (int i = firstPointIndex; i < 4; i++) {
			float distance = Vector2.Distance(hair.p[i], mousePosition);
			// Each later point's distance is reduced by 0.018 per index, so near-ties favour
			// points toward the tip. distances[i] stores the real distance, capped at threshold.
			float adjustedDistance = distance - 0.018f * i;
			if (distance < threshold) {
				hair.distances[i] = distance;
			} else {
				hair.distances[i] = threshold;
			}
			if (adjustedDistance < grabbedDistance) {
				grabbedDistance = distance;
				grabbedIndex = i;
			}
		}
		
		if (grabbedIndex < 0) {
			hair.wasGrabbedLastFrame = false;
			if (hair.goDownFramesLeft > 0) {
				hair.UpdateHair();
			}
			return false;
		}
		
		// When the last point is grabbed on a hair longer than 0.15, points 0 to 2 get stored
		// distances of threshold, 0.9*threshold and 0.8*threshold. Points 1 and 2 then move with
		// weights of 0.1 and 0.2 of threshold, while point 3 keeps its real distance.
		if (grabbedIndex == 3 && hair.length > 0.15f) {
			
			for (int i = 0; i < 3; i++) {
				hair.distances[i] = threshold - i * 0.1f * threshold;
			}
		}
		
		hair.wasGrabbedLastFrame = true;
		previousMousePosition = hair.transform.InverseTransformPoint(previousMousePosition);
		Vector2 dir = new Vector2(mousePosition.x - previousMousePosition.x, mousePosition.y - previousMousePosition.y);
		
		for (int i = 1; i < 4; i++) {
			// Each point moves by 3 * (threshold - distance) times the pointer's local delta, and
			// a point at threshold does not move. For example, threshold 0.1 and distance 0.04
			// move the point by 0.18 of the delta.
			hair.p[i] += dir * 3 * (threshold - hair.distances[i]);
		}
		
		hair.limitLength();
		hair.UpdateColors();
		hair.UpdatePositions();
		
		if (hair.length > 0.2f) {
			// Long grabbed hairs get a random count of 5 to 10 in goDownFramesLeft.
			hair.goDownFramesLeft = (int)(Random.value * 5 + 5);
		}
		
		return true;
	}

}
