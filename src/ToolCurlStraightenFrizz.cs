/*
 * Shared base for ToolFrizz and ToolStraighten. While the tool acts, a steam particle system
 * follows the pointer and the character plays its style animation. When the tool is deactivated,
 * the particles stop and the idle animation plays. Initialize must run before SetActive or Action,
 * because it looks up the particle system they both use.
 */
using System;
using UnityEngine;

public class ToolCurlStraightenFrizz : ToolImplementation
{
	private ParticleSystem curlParticleSystem;

	public override void Initialize()
	{
		this.curlParticleSystem = GameObject.Find("CurlSteamParticle").GetComponent<ParticleSystem>();
	}

	public override void SetActive(bool active)
	{
		if (!active)
		{
			if (this.curlParticleSystem.isPlaying)
			{
				this.curlParticleSystem.Stop();
			}
			base.PlayIdleAnimation();
		}
	}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		this.PositionParticleSystem(mousePosition);
		this.c.characterAnimation.PlayStyleAnimation();
	}

	private void PositionParticleSystem(Vector3 mousePosition)
	{
		// The z of 0.3 is fixed, so only the pointer's x and y move the effect. Play is called
		// only when the system is not already playing, so an effect that is running is not
		// restarted.
		this.curlParticleSystem.transform.position = new Vector3(mousePosition.x, mousePosition.y, 0.3f);
		if (!this.curlParticleSystem.isPlaying)
		{
			this.curlParticleSystem.Play();
		}
	}
}
