/*
 * Growth tool. Each Action scans every hair for a control point near the pointer. A shaved hair is
 * brought back step by step; an unshaved hair grows until maxLength, after which it bounces.
 * Setting c.hairUpdates to 10 on every call is a shared request to the character holder whose
 * effect lies outside these tools.
 */
using System;
using UnityEngine;

public class ToolGrow : ToolImplementation
{
	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		for (int i = 0; i < this.c.hairCount; i++)
		{
			this.Grow(mousePosition, this.c.hairs[i], dt);
		}
		this.c.toolSounds.PlayGrow();
		this.c.hairUpdates = 10;
	}

	private void Grow(Vector3 mousePosition, Hair hair, float dt)
	{
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		float closestDistance = 0.12f;
		if (hair.isMustache)
		{
			closestDistance = 0.03f;
		}
		int closestIndex = -1;
		// Subtracting 0.02*i favours points further along the hair. The nearest adjusted point
		// wins, and the threshold is 0.12, or 0.03 for a mustache.
		for (int i = 0; i < 4; i++)
		{
			float distance = Vector3.Distance(hair.p[i], mousePosition);
			distance -= 0.02f * (float)i;
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestIndex = i;
			}
		}
		if (closestIndex > -1)
		{
			hair.customLineRenderer.isInvisible = false;
			if (hair.isShaved)
			{
				// Regrowth from shaved takes 13 touched frames, since 12*0.08=0.96 and
				// 13*0.08=1.04. Each frame adds 0.007 to the length, and 0.03 is taken back when
				// the hair stops being shaved.
				hair.shaveFactor += 0.08f;
				hair.length += 0.007f;
				if (hair.shaveFactor >= 1f)
				{
					hair.isShaved = false;
					hair.length -= 0.03f;
				}
				hair.UpdateColors();
				hair.growFrame = 10;
				hair.ensureMinimumLength();
				hair.updateCurlFactor();
				hair.UpdatePositions();
				hair.UpdateHair();
			}
			else if (hair.length < hair.maxLength)
			{
				// Growth is time-based at 0.84 per second. It can overshoot maxLength by one
				// frame's step, because the check comes before the add.
				hair.length += 0.84f * dt;
				hair.ensureMinimumLength();
				hair.UpdatePositions();
				hair.growFrame = 0;
			}
			else
			{
				hair.BounceHair();
			}
		}
	}
}
