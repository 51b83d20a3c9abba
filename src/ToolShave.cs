/*
 * Electric shaver tool. A pointer near a hair's root shaves that hair completely. Elsewhere it
 * falls back to ToolCut.Cut, which requires a real crossing. It requires slot 6 of
 * c.toolImplementations to be a ToolCut, and the cast throws otherwise. A frame counter keeps the
 * hit-hair sound running for about 20 frames after the last contact. The general razor sound is
 * requested on every Action.
 */
using System;
using UnityEngine;

public class ToolShave : ToolImplementation
{
	private int soundFramesLeft;

	public override void Initialize()
	{
		this.soundFramesLeft = 0;
	}

	public override void SetActive(bool active)
	{
		if (!active)
		{
			this.c.toolSounds.shaveMachineHitsHair.Stop();
			this.soundFramesLeft = 0;
		}
	}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		ToolCut toolCut = (ToolCut)this.c.toolImplementations[6];
		// Resets the shared cutoff counter, so ToolCut's per-frame animation cap also applies to
		// the cuts made here.
		toolCut.cutoffs = 0;
		bool anyShaved = false;
		for (int i = 0; i < this.c.hairCount; i++)
		{
			if (this.Shave(mousePosition, previousMousePosition, this.c.hairs[i], dt))
			{
				anyShaved = true;
			}
		}
		if (anyShaved)
		{
			this.soundFramesLeft = 20;
		}
		// Starts the loop while the counter is positive and stops it once the counter reaches 0.
		// The counter drops by one per frame, so the sound outlasts the last hit by 20 frames.
		if (this.soundFramesLeft > 0 && !this.c.toolSounds.shaveMachineHitsHair.isPlaying)
		{
			this.c.toolSounds.shaveMachineHitsHair.Play();
		}
		else if (this.soundFramesLeft <= 0)
		{
			this.c.toolSounds.shaveMachineHitsHair.Stop();
		}
		if (this.soundFramesLeft > 0)
		{
			this.soundFramesLeft--;
		}
		this.c.toolSounds.PlayRazor();
	}

	private bool Shave(Vector3 mousePosition, Vector3 previousMousePosition, Hair hair, float dt)
	{
		if (hair.isShaved)
		{
			return false;
		}
		Vector3 localMousePosition = hair.transform.InverseTransformPoint(mousePosition);
		// Only contact within 0.07 of the root, p[0], shaves the hair outright.
		float distanceToRoot = Vector3.Distance(hair.p[0], localMousePosition);
		if (distanceToRoot < 0.07f)
		{
			hair.PlayHairCutoffFromIndex(0);
			hair.length = 0.08f;
			hair.customLineRenderer.width = hair.baseWidth;
			hair.curlFactor = 0f;
			hair.frizzFactor = 0f;
			hair.isShaved = true;
			hair.shaveFactor = 0f;
			// Lays out a straight stub pointing up. p[3] is set to (0,1), and p[1] and p[2] are
			// scaled from p[3]-p[0] by 0.33*0.08 and 0.66*0.08, which is 0.0264 and 0.0528.
			hair.p[3] = new Vector3(0f, 1f);
			Vector2 direction = hair.p[3] - hair.p[0];
			for (int i = 1; i < 3; i++)
			{
				hair.p[i] = direction * ((float)i * 0.33f * hair.length);
			}
			hair.limitLength();
			hair.updateCurlFactor();
			hair.UpdatePositions();
			hair.wetFactor = 0f;
			hair.shampooFactor = -1f;
			hair.RemoveShampoo();
			hair.centerColor1 = hair.baseColor;
			hair.centerColor2 = hair.tipColor;
			hair.UpdateColors();
			hair.playParticleSystemAtPosition(hair.customLineRenderer.transform.position);
			hair.tryRemoveAccessoriesAboveIndex(0);
			return true;
		}
		ToolCut toolCut = (ToolCut)this.c.toolImplementations[6];
		// Away from the root, the hair is cut only if the pointer's movement segment crosses it,
		// because ignoreIntersection is false.
		return toolCut.Cut(mousePosition, previousMousePosition, hair, false);
	}
}
