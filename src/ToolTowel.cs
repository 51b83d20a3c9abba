/*
 * Drags hair points with the pointer and dries every hair it reaches, playing a random towel sound
 * when a hair was hit at speed. Action runs Comb on each hair. Comb finds the nearest of four
 * points within a radius, in the hair's local space, and pushes points 1 to 3 along the pointer's
 * movement, weighted by closeness.
 */
using UnityEngine;
using System.Collections;

//Just like comb, but no shampoo
public class ToolTowel : ToolImplementation
{
	private ArrayList soundNames = new ArrayList();
	
	public ToolTowel ()
	{
	}
	
	public override void Initialize()
	{
		soundNames.Add("towel_action_1");
		soundNames.Add("towel_action_2");
		soundNames.Add("towel_action_3");
	}
	
	public override void SetActive(bool active) {}

	public override void Action(Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		bool didHitHair = false;
		
		for (int i=0; i<c.hairCount; i++)
		{
			if (Comb(mousePosition, previousMousePosition, dt, c.hairs[i]))
				didHitHair = true;
		}
		
		// This is pointer travel per second: 0.001 units in 0.016 s gives 0.0625, above the 0.002
		// sound cutoff.
		float distance = mouseDistance(mousePosition, previousMousePosition)/dt;
				
		if (didHitHair && distance > 0.002f)
		{
			SoundManager.SharedInstance.PlayUniqueSoundClipInGroup(soundNames, "Sounds/");	
		}
		
		c.hairUpdates = 10;
	}
	
	private bool Comb(Vector3 mousePosition, Vector3 previousMousePosition, float dt, Hair hair)
	{	
		mousePosition = hair.transform.InverseTransformPoint(mousePosition);
		previousMousePosition = hair.transform.InverseTransformPoint(previousMousePosition);
	
		Vector2 delta = new Vector2(mousePosition.x - previousMousePosition.x, mousePosition.y - previousMousePosition.y);
	
		float distanceThresh = 0.1f;
		
		if (hair.wasGrabbedLastFrame)
			distanceThresh = 0.4f;
		
		float minPointDistance = distanceThresh;
		int minPoint = -1;
		
		float[] distance = new float[4];
		for (int i=0; i<4; i++)
		{		
			float dist = Vector2.Distance(hair.p[i], mousePosition);
		
			// Clamping to the radius makes the weight (radius minus distance) zero for
			// out-of-range points. A point 0.04 away with radius 0.1 moves by delta times 0.18.
			if (dist < distanceThresh)
				distance[i] = dist;
			else
				distance[i] = distanceThresh;
				
			if (dist < minPointDistance)
			{
				minPointDistance = dist;
				minPoint = i;
			}
		}
		
		if (minPoint < 0)
		{
			hair.wasGrabbedLastFrame = false;
			
			if (hair.goDownFramesLeft > 0)
			{
				hair.UpdateHair ();
			}
			
			return false;
		}
		
		//Dry the hair a bit
		hair.wetFactor -= 0.12f * dt;
		hair.shampooFactor = -0.1f;
		
		hair.RemoveShampoo();
		hair.UpdateColors();
		
		if (hair.isShaved)
			return true;
		
		// Gripping the tip of a long hair gives points 1 and 2 small fixed weights, 0.01 and 0.02
		// at radius 0.1.
		if (minPoint == 3 && hair.length > 0.15f)
		{
			for (int i=0; i<3; i++)
				distance[i] = distanceThresh - i*0.1f*distanceThresh;
		}
		
		hair.wasGrabbedLastFrame = true;
		
		for (int i=1; i<4; i++)
			hair.p[i] += delta * 3 * (distanceThresh - distance[i]);
		
		hair.limitLength();
		hair.UpdatePositions();
		
		// Random.value lies between 0 and 1 inclusive, so this gives 5 to 10 frames.
		if (hair.length > 0.2f)
			hair.goDownFramesLeft = (int) (Random.value * 5 + 5);
		
		return true;
	}
}
