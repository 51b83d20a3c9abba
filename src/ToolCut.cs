/*
 * Scissors tool. On each Action it tests every hair of c against the pointer's movement since the
 * last frame. A hit shortens the hair to the vertex nearest the pointer, resamples its colours at
 * the new length, and plays a cutoff animation and sound. The public Cut method and the per-frame
 * cutoffs counter are also driven by ToolShave, which resets the counter and calls Cut directly.
 * didIgnoreIntersection makes the first Action after activation work differently from later ones.
 */
using System;
using UnityEngine;

public class ToolCut : ToolImplementation
{
	private GameObject scissorsTrailRenderer;

	/// <summary>
	/// Counts the cutoff animations played in the current frame. It is reset by Action here and by
	/// ToolShave before each pass.
	/// </summary>
	public int cutoffs;

	private int maxCutoffs;

	/// <summary>
	/// False until the first Action after the tool is deactivated. While it is false, Cut is called
	/// with ignoreIntersection true, so a single tap can cut without any drag across the hair.
	/// </summary>
	private bool didIgnoreIntersection;

	public override void Initialize()
	{
		this.scissorsTrailRenderer = GameObject.Find("ScissorsTrailRenderer");
		// Caps the number of cutoff animations and particle bursts per frame, whatever the number
		// of hairs cut.
		this.maxCutoffs = SharedGameState.Instance.numberOfCutoffs;
	}

	public override void SetActive(bool active)
	{
		if (!active)
		{
			this.didIgnoreIntersection = false;
		}
	}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		bool anyCut = false;
		this.cutoffs = 0;
		for (int i = 0; i < this.c.hairCount; i++)
		{
			if (this.Cut(mousePosition, previousMousePosition, this.c.hairs[i], !this.didIgnoreIntersection))
			{
				anyCut = true;
			}
		}
		if (anyCut)
		{
			this.c.toolSounds.PlayUniqueSound("scissors_action");
		}
		// Nudges the trail renderer 0.1 along z, so it is drawn at a different depth from the
		// pointer position it follows.
		mousePosition.z += 0.1f;
		this.scissorsTrailRenderer.transform.position = mousePosition;
		this.didIgnoreIntersection = true;
	}

	private bool ccw(Vector2 p1, Vector2 p2, Vector2 p3)
	{
		return (p2.x - p1.x) * (p3.y - p1.y) > (p2.y - p1.y) * (p3.x - p1.x);
	}

	private bool intersects(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		return this.ccw(a1, b1, b2) != this.ccw(a2, b1, b2) && this.ccw(a1, a2, b1) != this.ccw(a1, a2, b2);
	}

	/// <summary>
	/// Returns true when the hair was shortened. A hair that is shaved, or already at the 0.1
	/// floor, is never cut.
	/// </summary>
	public bool Cut(Vector3 mousePosition, Vector3 previousMousePosition, Hair hair, bool ignoreIntersection)
	{
		if (hair.isShaved || hair.length <= 0.1f)
		{
			return false;
		}
		// Both pointer positions are moved into the hair's local space, where the control points
		// p[] live.
		Vector3 localMousePosition = hair.transform.InverseTransformPoint(mousePosition);
		previousMousePosition = hair.transform.InverseTransformPoint(previousMousePosition);
		bool intersected = false;
		// Walks the three segments p0-p1, p1-p2 and p2-p3. Only a proper crossing by the pointer's
		// movement segment counts as an intersection.
		for (int i = 0; i < 3; i++)
		{
			Vector2 segmentStart = hair.p[i];
			Vector2 segmentEnd = hair.p[i + 1];
			if (base.segmentsIntersect(segmentStart, segmentEnd, previousMousePosition, localMousePosition))
			{
				intersected = true;
				break;
			}
		}
		if (intersected || ignoreIntersection)
		{
			// With a real crossing, any vertex within 5.1 can be chosen. A tap with
			// ignoreIntersection true only cuts if a vertex lies within 0.1 of the pointer.
			float closestDistance = 5.1f;
			if (ignoreIntersection)
			{
				closestDistance = 0.1f;
			}
			float cutLength = 0f;
			float segmentLength = hair.length / (float)hair.lengthOfLineRenderer;
			float accumulatedLength = 0f;
			int cutIndex = -1;
			int pointIndex = 0;
			// Vertex k is credited with (k+1) segment lengths, because the sum grows before the
			// test. For example, with length 1.0 and 20 points each step is 0.05, so a nearest
			// vertex at index 5 gives cutLength 0.3.
			foreach (CustomLineVertex vertex in hair.customLineRenderer.m_Points)
			{
				accumulatedLength += segmentLength;
				float distance = Vector2.Distance(vertex.position, localMousePosition);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					cutLength = accumulatedLength;
					cutIndex = pointIndex;
				}
				pointIndex++;
			}
			if (cutIndex < 0)
			{
				return false;
			}
			// Keeps curlFactor from exceeding the new length.
			if (hair.curlFactor >= cutLength)
			{
				hair.curlFactor = cutLength;
			}
			hair.length = cutLength;
			// A cut below 0.1 is clamped back to 0.1. It also removes shampoo and every accessory,
			// instead of only those past cutIndex.
			if (hair.length < 0.1f)
			{
				hair.RemoveShampoo();
				hair.length = 0.1f;
				hair.tryRemoveAccessoriesAboveIndex(0);
			}
			else
			{
				hair.tryRemoveAccessoriesAboveIndex(cutIndex);
			}
			if (this.cutoffs < this.maxCutoffs)
			{
				hair.PlayHairCutoffFromIndex(cutIndex);
				hair.playParticleSystemAtPosition(new Vector3(mousePosition.x + UnityEngine.Random.value * 0.2f - 0.1f, mousePosition.y + UnityEngine.Random.value * 0.2f - 0.1f));
				this.cutoffs++;
			}
			// Clamps cutIndex to at least 2 before the colour sampling below. For example,
			// cutIndex 9 gives centre indices (int)4.97=4 and (int)8.03=8, while cutIndex 0
			// becomes 2 and gives 2 and 3.
			if (cutIndex < 2)
			{
				cutIndex = 2;
			}
			int centerIndex1 = (int)((float)cutIndex * 0.33f + 2f);
			int centerIndex2 = (int)((float)cutIndex * 0.67f + 2f);
			// Colours are resampled from the remaining vertices only when the hair is essentially
			// dry (wetFactor below 0.01).
			if (hair.wetFactor < 0.01f)
			{
				hair.centerColor1 = hair.customLineRenderer.m_Points[centerIndex1].color;
				hair.centerColor2 = hair.customLineRenderer.m_Points[centerIndex2].color;
				hair.tipColor = hair.customLineRenderer.m_Points[cutIndex].color;
			}
			hair.UpdateColors();
			hair.limitLength();
			hair.UpdatePositions();
			hair.updateCurlFactor();
			hair.wasGrabbedLastFrame = true;
			return true;
		}
		return false;
	}
}
