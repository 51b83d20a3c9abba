/*
 * Spray-paint tool. Each Action colours shampoo bubbles and nearby hair sections with the active
 * colours from SharedGameState. It then moves the spray particle system to the pointer and plays
 * the spray animation and sound. On deactivation the spray stops and the idle animation plays.
 * Initialize must run first so that the particle system is found.
 */
using System;
using UnityEngine;

public class ToolPaint : ToolImplementation
{
	private ParticleSystem sprayParticleSystem;

	public override void Initialize()
	{
		this.sprayParticleSystem = GameObject.Find("SprayColorParticle").GetComponent<ParticleSystem>();
	}

	public override void SetActive(bool active)
	{
		if (!active)
		{
			if (this.sprayParticleSystem.isPlaying)
			{
				this.sprayParticleSystem.Stop();
			}
			base.PlayIdleAnimation();
		}
	}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		for (int i = 0; i < this.c.hairCount; i++)
		{
			this.Paint(mousePosition, this.c.hairs[i], dt);
		}
		this.PositionParticleSystems(mousePosition);
		this.c.characterAnimation.PlayFaceSprayAnimation();
		this.c.toolSounds.PlaySpray();
	}

	/// <summary>
	/// Maps a control-point index to a colour section. Indices 0 and 1 use colorOffsetBase, and 2
	/// uses colorOffsetTip. Every other index paints the tip with colorOffsetTip.
	/// </summary>
	private void PaintIndex(int index, Hair hair)
	{
		if (index == 0)
		{
			hair.baseColor = hair.offsetColor(SharedGameState.Instance.activeColor, hair.colorOffsetBase);
		}
		else if (index == 1)
		{
			hair.centerColor1 = hair.offsetColor(SharedGameState.Instance.activeCenterColor1, hair.colorOffsetBase);
		}
		else if (index == 2)
		{
			hair.centerColor2 = hair.offsetColor(SharedGameState.Instance.activeCenterColor2, hair.colorOffsetTip);
		}
		else
		{
			hair.tipColor = hair.offsetColor(SharedGameState.Instance.activeTipColor, hair.colorOffsetTip);
		}
	}

	private void Paint(Vector3 mousePosition, Hair hair, float dt)
	{
		// Bubbles are tested in world space, before mousePosition is converted to the hair's local
		// space below. Bubbles on an invisible hair are still painted.
		foreach (ShampooParticle particle in hair.shampooParticles)
		{
			if (Vector3.Distance(particle.shampooParticleSystem.transform.position, mousePosition) < 0.2f)
			{
				particle.Paint(SharedGameState.Instance.activeColor);
			}
		}
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		if (hair.customLineRenderer.isInvisible)
		{
			return;
		}
		float closestDistance = 0.14f;
		int closestIndex = -1;
		// Biased by 0.01*i toward the tip. PaintIndex runs each time a closer point is found, so
		// one frame can paint several sections. For example, point 0 at 0.10 and point 1 at
		// adjusted 0.08 paint both the base and centre1.
		for (int i = 0; i < 4; i++)
		{
			float distance = Vector3.Distance(hair.p[i], mousePosition);
			distance -= 0.01f * (float)i;
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestIndex = i;
				this.PaintIndex(i, hair);
			}
		}
		if (closestIndex < 0)
		{
			return;
		}
		// A shaved hair, or one shorter than 0.3, gets all four sections painted at once.
		if (hair.isShaved || hair.length < 0.3f)
		{
			hair.baseColor = hair.offsetColor(SharedGameState.Instance.activeColor, hair.colorOffsetBase);
			hair.centerColor1 = hair.offsetColor(SharedGameState.Instance.activeCenterColor1, hair.colorOffsetBase);
			hair.centerColor2 = hair.offsetColor(SharedGameState.Instance.activeCenterColor2, hair.colorOffsetTip);
			hair.tipColor = hair.offsetColor(SharedGameState.Instance.activeTipColor, hair.colorOffsetTip);
		}
		hair.UpdateColors();
		Vector2 rootDirection = hair.p[1].normalized;
		// Maps the direction of p[1] to a 0..1 root factor. Straight down (y -1) gives 1, sideways
		// gives 0.5, and straight up gives 0.
		float rootFactor = (-rootDirection.y + 1f) * 0.5f;
		hair.updateRootColor(rootFactor);
	}

	private void PositionParticleSystems(Vector3 mousePosition)
	{
		this.sprayParticleSystem.transform.position = new Vector3(mousePosition.x, mousePosition.y, 0.2f);
		if (!this.sprayParticleSystem.isPlaying)
		{
			this.sprayParticleSystem.Play();
			// The colour is set only when the system starts, so a colour change during a
			// continuous spray shows only after the spray restarts.
			this.sprayParticleSystem.startColor = SharedGameState.Instance.activeCanColor;
		}
	}
}
