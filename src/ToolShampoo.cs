/*
 * Shampoo tool. For each hair near the pointer it adds a bubble object tied to a vertex index, up
 * to four per hair, and sets the hair's shampooFactor. A touch on a vertex that already has a
 * bubble makes that bubble bounce instead. A sound from the group of three plays only when at
 * least one new bubble was created. The bubbles end up in hair.shampooParticles, which ToolPaint
 * recolours and ToolCut and ToolShave clear through RemoveShampoo.
 */
using System;
using System.Collections;
using UnityEngine;

public class ToolShampoo : ToolImplementation
{
	private ArrayList soundNames = new ArrayList();

	public override void Initialize()
	{
		this.soundNames.Add("shampoo_action1");
		this.soundNames.Add("shampoo_action2");
		this.soundNames.Add("shampoo_action3");
	}

	public override void SetActive(bool active)
	{
	}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		bool anyShampooed = false;
		for (int i = 0; i < this.c.hairCount; i++)
		{
			if (this.Shampoo(mousePosition, this.c.hairs[i]))
			{
				anyShampooed = true;
			}
		}
		if (anyShampooed)
		{
			SoundManager.SharedInstance.PlayUniqueSoundClipInGroup(this.soundNames, "Sounds/");
		}
	}

	private bool Shampoo(Vector3 mousePosition, Hair hair)
	{
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		float closestDistance = 0.15f;
		int closestIndex = -1;
		// Picks the nearest of the four control points within 0.15.
		for (int i = 0; i < 4; i++)
		{
			float distance = Vector3.Distance(hair.p[i], mousePosition);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestIndex = i;
			}
		}
		if (closestIndex < 0)
		{
			return false;
		}
		if (closestIndex >= 0 && hair.shampooParticles.Count < 4)
		{
			// Integer scaling of the control point onto the vertex list. For example, with 20
			// vertices, point 3 maps to 15 and point 0 maps to 0. The clamp keeps the result
			// inside the list.
			int pointIndex = closestIndex * hair.lengthOfLineRenderer / 4;
			if (pointIndex < 0)
			{
				pointIndex = 0;
			}
			else if (pointIndex > hair.lengthOfLineRenderer - 1)
			{
				pointIndex = hair.lengthOfLineRenderer - 1;
			}
			foreach (ShampooParticle particle in hair.shampooParticles)
			{
				// A repeated touch bounces the existing bubble and returns false, so it adds
				// nothing and triggers no sound.
				if (particle.pointIndex == pointIndex)
				{
					particle.Bounce();
					return false;
				}
			}
			GameObject bubbleHolder = new GameObject();
			bubbleHolder.name = "BubbleHolder";
			ShampooParticle shampooParticle = bubbleHolder.AddComponent<ShampooParticle>();
			shampooParticle.objectToFollow = hair;
			shampooParticle.pointIndex = pointIndex;
			hair.shampooParticles.Add(shampooParticle);
			// Requires a scene object named BubbleParticlesHolder to parent the new bubble.
			GameObject bubbleParticlesHolder = GameObject.Find("BubbleParticlesHolder");
			bubbleHolder.transform.parent = bubbleParticlesHolder.transform;
			hair.shampooFactor = 60f;
			return true;
		}
		return false;
	}
}
