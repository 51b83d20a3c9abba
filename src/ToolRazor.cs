/*
 * Razor tool that trims hairs in fixed steps, down to a shaved, invisible stub. Each Action razors
 * every hair near the pointer. It plays one of four action sounds, but only when something was hit
 * and the pointer moved, or on the first frame after SetActive. The razor animation plays every
 * frame. Razor reads and sets the per-hair wasGrabbedLastFrame flag, which ToolCut and
 * ToolStraighten also set, so the tools' results depend on it.
 */
using System;
using System.Collections;
using UnityEngine;

public class ToolRazor : ToolImplementation
{
	/// <summary>
	/// Set on every SetActive call and cleared after the first Action, so the first frame of use
	/// plays a sound even without movement.
	/// </summary>
	private bool firstFrame;

	private ArrayList soundNames = new ArrayList();

	public override void Initialize()
	{
		this.soundNames.Add("razor_action_1");
		this.soundNames.Add("razor_action_2");
		this.soundNames.Add("razor_action_3");
		this.soundNames.Add("razor_action_4");
	}

	public override void SetActive(bool active)
	{
		if (!active)
		{
			base.PlayIdleAnimation();
		}
		this.firstFrame = true;
	}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		bool anyRazored = false;
		for (int i = 0; i < this.c.hairCount; i++)
		{
			if (this.Razor(mousePosition, previousMousePosition, this.c.hairs[i], dt))
			{
				anyRazored = true;
			}
		}
		// The pointer positions are passed as Vector2, so z is dropped. The speed threshold of
		// 0.001 is in world units per second.
		float speed = base.mouseDistance(mousePosition, previousMousePosition) / dt;
		if (anyRazored && (speed > 0.001f || this.firstFrame))
		{
			SoundManager.SharedInstance.PlayUniqueSoundClipInGroup(this.soundNames, "Sounds/");
		}
		this.firstFrame = false;
		this.c.characterAnimation.PlayRazorAnimation();
	}

	public bool Razor(Vector3 mousePosition, Vector3 previousMousePosition, Hair hair, float dt)
	{
		if (hair.customLineRenderer.isInvisible)
		{
			return false;
		}
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		float closestDistance = 0.05f;
		int closestIndex = -1;
		// Uses a small 0.05 radius over all four control points, and stops at the first point
		// inside it.
		for (int i = 0; i < 4; i++)
		{
			float distance = Vector3.Distance(hair.p[i], mousePosition);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestIndex = i;
				break;
			}
		}
		if (closestIndex < 0)
		{
			return false;
		}
		float particleChance = 1f;
		if (hair.length >= 0.08f && !hair.isShaved)
		{
			particleChance = UnityEngine.Random.value;
			// Shortens by 0.049 only when wasGrabbedLastFrame is false, and then sets the flag. A
			// continuous hold therefore trims once until the flag is cleared. For example, 0.12
			// becomes 0.071, which is below 0.08, so the hair resets at 0.07 with frizz, curl and
			// wetness cleared.
			if (!hair.wasGrabbedLastFrame)
			{
				hair.length -= 0.049f;
				if (hair.length < 0.08f)
				{
					hair.length = 0.07f;
					hair.ResetHair();
					hair.frizzFactor = 0f;
					hair.curlFactor = 0f;
					hair.wetFactor = 0f;
				}
				hair.wasGrabbedLastFrame = true;
				hair.PlayHairCutoffFromIndex(hair.lengthOfLineRenderer - 6);
			}
			hair.limitLength();
			hair.UpdatePositions();
		}
		else
		{
			// Reached when the hair is already under 0.08 or shaved. The hair becomes a shaved,
			// invisible stub of length 0.08. particleChance stays 1, so this branch always emits
			// particles.
			hair.PlayHairCutoffFromIndex(0);
			hair.isShaved = true;
			hair.length = 0.08f;
			hair.customLineRenderer.isInvisible = true;
			hair.customLineRenderer.SetShavedFrame(0);
			hair.ResetHair();
			hair.limitLength();
			hair.UpdatePositions();
		}
		// In the trimming branch this emits about 5% of the time, since Random.value must exceed
		// 0.95.
		if (particleChance > 0.95f)
		{
			Vector3 particlePosition = new Vector3(mousePosition.x + UnityEngine.Random.value * 0.2f - 0.1f, mousePosition.y + UnityEngine.Random.value * 0.2f - 0.1f);
			hair.playParticleSystemAtPosition(hair.customLineRenderer.transform.TransformPoint(particlePosition));
		}
		return true;
	}
}
