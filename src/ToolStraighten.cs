/*
 * Flat-iron tool built on ToolCurlStraightenFrizz. For each hair it holds, it removes frizz first
 * and then curl. Once both are gone the hair bounces. It plays the straighten sound and then lets
 * the base class run the steam particles and the style animation.
 */
using System;
using UnityEngine;

public class ToolStraighten : ToolCurlStraightenFrizz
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
			this.Straighten(mousePosition, this.c.hairs[i], dt);
		}
		this.c.toolSounds.PlayStraighten();
		base.Action(mousePosition, previousMousePosition, dt);
	}

	private void Straighten(Vector3 mousePosition, Hair hair, float dt)
	{
		if (hair.isShaved)
		{
			return;
		}
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		// The grab radius doubles to 0.4 while the hair was held last frame, so a dragged hair is
		// not dropped by small slips. Only p0 to p2 are tested, and the first point in range is
		// taken.
		float grabDistance = 0.2f;
		if (hair.wasGrabbedLastFrame)
		{
			grabDistance = 0.4f;
		}
		int grabbedIndex = -1;
		for (int i = 0; i < 3; i++)
		{
			float distance = Vector3.Distance(hair.p[i], mousePosition);
			if (distance < grabDistance)
			{
				grabbedIndex = i;
				break;
			}
		}
		if (grabbedIndex < 0)
		{
			// Clearing the flag here also affects ToolRazor, which trims only while
			// wasGrabbedLastFrame is false.
			hair.wasGrabbedLastFrame = false;
			return;
		}
		hair.wasGrabbedLastFrame = true;
		// Frizz and curl each fall at 0.6 per second. Curl starts to fall only after frizz has
		// reached 0.
		if (hair.frizzFactor > 0f)
		{
			hair.frizzFactor -= 0.6f * dt;
			if (hair.frizzFactor < 0f)
			{
				hair.frizzFactor = 0f;
			}
		}
		else if (hair.curlFactor > 0f)
		{
			hair.curlFactor -= 0.6f * dt;
			if (hair.curlFactor < 0f)
			{
				hair.curlFactor = 0f;
			}
		}
		if (hair.curlFactor <= 0f && hair.frizzFactor <= 0f)
		{
			hair.BounceHair();
		}
		hair.updateCurlFactor();
	}
}
