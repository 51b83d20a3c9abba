/*
 * Blow-dryer style tool built on ToolCurlStraightenFrizz. For each hair near the pointer it first
 * removes curl and then adds frizz. It plays the frizz sound and then lets the base class move the
 * steam particles and play the style animation.
 */
using System;
using UnityEngine;

public class ToolFrizz : ToolCurlStraightenFrizz
{
	public override void Initialize()
	{
		base.Initialize();
	}

	public override void SetActive(bool active)
	{
		base.SetActive(active);
	}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		for (int i = 0; i < this.c.hairCount; i++)
		{
			this.Frizz(mousePosition, this.c.hairs[i], dt);
		}
		this.c.toolSounds.PlayFrizz();
		base.Action(mousePosition, previousMousePosition, dt);
	}

	private void Frizz(Vector3 mousePosition, Hair hair, float dt)
	{
		if (hair.isShaved)
		{
			return;
		}
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		float closestDistance = 0.2f;
		int closestIndex = -1;
		// Only p0 to p2 are checked, and the loop stops at the first point within 0.2, not at the
		// nearest one.
		for (int i = 0; i < 3; i++)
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
			return;
		}
		// Curl is worn off first at 1.8 per second. Frizz grows at 0.6 per second only once
		// curlFactor is 0, so at dt 0.016 it takes about 104 frames to go from 0 to 1.
		if (hair.curlFactor > 0f)
		{
			hair.curlFactor -= 1.8f * dt;
			if (hair.curlFactor < 0f)
			{
				hair.curlFactor = 0f;
			}
		}
		else
		{
			hair.frizzFactor += 0.6f * dt;
		}
		// When frizz is at its cap of 1, every further frame of contact clamps it again and
		// bounces the hair.
		if (hair.frizzFactor >= 1f)
		{
			hair.BounceHair();
			hair.frizzFactor = 1f;
		}
		hair.updateCurlFactor();
	}
}
