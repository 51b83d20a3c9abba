/*
 * Base class for every hair tool. The character holder assigns c, and through it the tools reach
 * the hairs, sounds and animation. The virtual hooks follow the order Initialize once, SetActive
 * when the tool is switched, and Action each frame it is used. The base versions do nothing.
 * Subclasses also get shared geometry helpers for segment crossing and pointer travel.
 */
using System;
using UnityEngine;

public class ToolImplementation
{
	public CharacterHolder c;

	public virtual void Initialize()
	{
	}

	public virtual void SetActive(bool active)
	{
	}

	public virtual void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
	}

	/// <summary>
	/// Passes both positions through FingerUtils.GetWorldPos and returns the distance between the
	/// results. ToolRazor divides this by dt to get a speed.
	/// </summary>
	public float mouseDistance(Vector2 mousePosition, Vector2 previousMousePosition)
	{
		Vector3 worldPos = FingerUtils.GetWorldPos(mousePosition);
		Vector3 previousWorldPos = FingerUtils.GetWorldPos(previousMousePosition);
		return Vector3.Distance(worldPos, previousWorldPos);
	}

	public void PlayIdleAnimation()
	{
		// Does nothing when c or its animation component is not set.
		if (this.c == null || this.c.characterAnimation == null)
		{
			return;
		}
		this.c.characterAnimation.PlayIdleAnimation();
	}

	/// <summary>
	/// Returns the 2D cross product of pk-pi and pj-pi. Its sign tells which side of the line pi-pj
	/// the point pk lies on, and it is zero when the three points are collinear.
	/// </summary>
	private float direction(Vector2 pi, Vector2 pj, Vector2 pk)
	{
		Vector2 toK = pk - pi;
		Vector2 toJ = pj - pi;
		return toK.x * toJ.y - toJ.x * toK.y;
	}

	private float min(float value1, float value2)
	{
		if (value1 < value2)
		{
			return value1;
		}
		return value2;
	}

	private float max(float value1, float value2)
	{
		if (value1 > value2)
		{
			return value1;
		}
		return value2;
	}

	public bool onSegment(Vector2 pi, Vector2 pj, Vector2 pk)
	{
		// Uses strict bounds on both axes, so a point on the box edge, or on a horizontal or
		// vertical segment, is not counted.
		return this.min(pi.x, pj.x) < pk.x && this.max(pi.x, pj.x) > pk.x && this.min(pi.y, pj.y) < pk.y && this.max(pi.y, pj.y) > pk.y;
	}

	/// <summary>
	/// True only when each segment's endpoints lie strictly on opposite sides of the other segment.
	/// Touching at an endpoint, or collinear overlap, returns false.
	/// </summary>
	public bool segmentsIntersect(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
	{
		float d1 = this.direction(p3, p4, p1);
		float d2 = this.direction(p3, p4, p2);
		float d3 = this.direction(p1, p2, p3);
		float d4 = this.direction(p1, p2, p4);
		return ((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f));
	}
}
