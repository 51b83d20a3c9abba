/*
 * Cycles through a list of Animation clips on a timer, one clip at a time. Initialize limits each
 * clip to the transforms of named scene objects, sets its layer and weight, and arms the first
 * wait. checkAnimationDidFinish, called with a frame's elapsed time, counts down while idle,
 * starts the current clip with a cross-fade, then advances the index once that clip passes
 * normalizedBreakTime.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepeatingAnimation : MonoBehaviour
{
	public List<string> animationNames;

	public List<string> objectNames;

	public bool isPlaying;

	public int layer;

	public float weight;

	private float timePassed;

	private float timeForNextAnimation;

	private int currentIndex;

	public bool shouldCrossFadeToIdle;

	public float normalizedBreakTime;

	public float interval;

	public bool initializationOk;

	public CharacterSounds characterSounds;

	public void Initialize()
	{
		foreach (string animationName in animationNames)
		{
			if (base.gameObject.GetComponent<Animation>()[animationName] == null)
			{
				// A missing clip or object ends setup here, so initializationOk stays false.
				return;
			}
			foreach (string objectName in objectNames)
			{
				GameObject gameObject = GameObject.Find(objectName);
				if (gameObject == null)
				{
					return;
				}
				base.gameObject.GetComponent<Animation>()[animationName].AddMixingTransform(gameObject.transform);
			}
			base.gameObject.GetComponent<Animation>()[animationName].layer = layer;
			base.gameObject.GetComponent<Animation>()[animationName].weight = weight;
		}
		initializationOk = true;
		timeForNextAnimation = interval;
	}

	public bool checkAnimationDidFinish(float dt)
	{
		if (isPlaying)
		{
			if (base.gameObject.GetComponent<Animation>()[animationNames[currentIndex]].normalizedTime > normalizedBreakTime)
			{
				isPlaying = false;
				timeForNextAnimation = interval;
				timePassed = 0f;
				currentIndex++;
				if (currentIndex >= animationNames.Count)
				{
					currentIndex = 0;
				}
				// True only at a clip's break point, and only when shouldCrossFadeToIdle is set.
				return shouldCrossFadeToIdle;
			}
			return false;
		}
		// Holding the left mouse button pauses the countdown without resetting it.
		if (Input.GetMouseButton(0))
		{
			return false;
		}
		timePassed += dt;
		if (timePassed < timeForNextAnimation)
		{
			return false;
		}
		base.gameObject.GetComponent<Animation>().CrossFade(animationNames[currentIndex]);
		characterSounds.PlaySoundForAnimation(animationNames[currentIndex]);
		isPlaying = true;
		return false;
	}

	public void stopAnimation()
	{
		timePassed = 0f;
		isPlaying = false;
	}
}
