/*
 * Blow-dryer tool. Each Action call jitters a random offset around the pointer, pushes every
 * unshaved hair away from that jittered point, dries and de-shampoos all hairs, and aims the two
 * particle systems at the head collider. Initialize must run before SetActive or Action, because
 * both use the particle systems it finds by scene object name. SetActive(false) stops the
 * particles and the sound, returns to the idle animation and clears the jitter offset, so the next
 * use starts centred on the pointer.
 */
using UnityEngine;

public class ToolBlowdry : ToolImplementation {
	
	ParticleSystem blowdryParticleSystem;
	ParticleSystem blowdryParticleSystem2;
	
	Vector3 positionOffset = Vector3.zero;
	
	public override void Initialize () {
		blowdryParticleSystem = GameObject.Find("BlowdryParticle").GetComponent<ParticleSystem>();
		blowdryParticleSystem2 = GameObject.Find("BlowdryParticle2").GetComponent<ParticleSystem>();
	}
	
	public override void SetActive (bool active) {
		if (!active) {
			if (blowdryParticleSystem.isPlaying) {
				blowdryParticleSystem.Stop();
			}
			if (blowdryParticleSystem2.isPlaying) {
				blowdryParticleSystem2.Stop();
			}
			PlayIdleAnimation();
			positionOffset = Vector3.zero;
			
			c.toolSounds.blowDry.Stop ();
		}
	}
	
	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		
		// Each call adds up to ±0.15 per axis, so the offset wanders randomly. Once its squared
		// length passes 0.4 (about 0.63 units), it is shrunk to 40%, which keeps the wobble near
		// the pointer.
		positionOffset.x += (Random.value - 0.5f) * 0.3f;
		positionOffset.y += (Random.value - 0.5f) * 0.3f;
		
		if (positionOffset.sqrMagnitude > 0.4f) {
			positionOffset *= 0.4f;
		}
		
		Vector3 mPosition = mousePosition + positionOffset;

		
		for (int i = 0; i < c.hairCount; i++) {
			Blowdry(mPosition, c.hairs[i], dt);
		}
		
		PositionParticleSystems(mousePosition);
		
		c.characterAnimation.PlayHairDryerAnimation();

		c.toolSounds.PlayBlowDry ();

		c.hairUpdates = 10;
		
	}
	
	void Blowdry (Vector3 mousePosition, Hair hair, float dt) {
		
		// Shampoo is removed even from shaved hairs, because this runs before the isShaved return.
		hair.shampooFactor = -0.1f;
		hair.RemoveShampoo();
		
		if (hair.isShaved) {
			return;
		}
		
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		
		int firstPointIndex = 0;
		
		firstPointIndex = 1;
		
		// Points 1 to 3 move and point 0 stays put. Each point is pushed away from the pointer, in
		// the hair's local space, by 6*dt/distance along x/y, so closer points move more. For
		// example, dt 0.02 and distance 0.5 give a push of 0.24.
		for (int i = firstPointIndex; i < 4; i++) {
			float distance = Vector3.Distance(hair.p[i], mousePosition);
			Vector2 dir = new Vector2(mousePosition.x - hair.p[i].x, mousePosition.y - hair.p[i].y);
			dir.Normalize();
			dir = 6 * dt * dir / distance;
			hair.p[i] -= dir;
		}
		
		if (hair.wetFactor > 0) {
			// Wetness drops by 0.8 per second while the dryer is over the hair, so a wetFactor of
			// 1 reaches zero after 1.25 s of use.
			hair.wetFactor -= 0.8f * dt;
			hair.UpdateColors();
		}
		
		hair.limitLength();
		hair.UpdatePositions();
		
		if (hair.length > 0.2f) {
			// (int)(Random.value * 8 + 2) yields a count between 2 and 10 for hairs longer than
			// 0.2.
			hair.goDownFramesLeft = (int)(Random.value * 8 + 2);
		}
	}
	
	void PositionParticleSystems(Vector3 mousePosition) {
		
		Vector3 position = mousePosition;
		position.x = mousePosition.x + Random.value * 0.6f - 0.15f;
		position.y = mousePosition.y + Random.value * 0.6f - 0.15f;
		
		blowdryParticleSystem.transform.position = new Vector3(mousePosition.x, mousePosition.y, 0.3f);
		blowdryParticleSystem2.transform.position = blowdryParticleSystem.transform.position;
		
		Vector3 directionVector;
		// Farther than 0.2 from the head in x/y, the spray aims from the pointer at the head with
		// rate 8. Within 0.2, it aims from a point jittered by -0.15 to +0.45 per axis and the
		// rate rises to 20, so the spray scatters around the head.
		if (Vector2.Distance(new Vector2(mousePosition.x, mousePosition.y), new Vector2(c.headCollider.transform.position.x, c.headCollider.transform.position.y)) > 0.2f) {
			directionVector = c.headCollider.transform.position - mousePosition;
			blowdryParticleSystem.emissionRate = 8;
		} else {
			directionVector = c.headCollider.transform.position - position;
			blowdryParticleSystem.emissionRate = 20;
		}
		
		// Atan2 gives the direction's angle in radians, which is converted to degrees about z. The
		// 90° turn about y is applied after it, in the rotated local frame.
		Quaternion rotation = Quaternion.AngleAxis(180 * Mathf.Atan2(directionVector.y, directionVector.x) / 3.14159f, new Vector3(0, 0, 1));
		rotation = rotation * Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
		rotation = Quaternion.Slerp(blowdryParticleSystem.transform.rotation, rotation, 1.00f);
		blowdryParticleSystem.transform.rotation = rotation;
		blowdryParticleSystem2.transform.rotation = rotation;
		
		// Play is called only when the system is stopped, so calling this every frame does not
		// restart emission.
		if (!blowdryParticleSystem.isPlaying) {
			blowdryParticleSystem.Play();
		}
		
		if (!blowdryParticleSystem2.isPlaying) {
			blowdryParticleSystem2.Play();
		}
		
	}
}
