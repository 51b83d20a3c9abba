/*
 * Turns finger events into button callbacks for this object's collider. A touch that starts on the
 * object highlights it, sliding off restores the normal state, and sliding back on highlights it
 * again. Lifting the finger on the object after starting there selects it. Listening begins 0.1 s
 * after enabling and stops on disable, and subclasses react through the three virtual hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonListener : MonoBehaviour
{

	private bool touchInside = false;
	private bool isHighlighted = false;

	void OnEnable()
	{
		StartCoroutine(enableTouch());
	}

	IEnumerator enableTouch() {

		// OnDisable stops all coroutines, so a disable during this wait cancels the subscription
		// and leaves no handlers attached.
		yield return new WaitForSeconds(0.1f);

		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;

	}

	void OnDisable()
	{
		StopAllCoroutines();
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
	}
	
	private void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if ( FingerUtils.tryPickObject( gameObject, fingerPos ) )
		{
			touchInside = true;
			
			if (!isHighlighted)
			{
				ButtonHighlighted();
				isHighlighted = true;
			}
		}
	}

	private void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		// check if touch move inside collider
		if ( !FingerUtils.tryPickObject( gameObject, fingerPos ) )
		{
			if (isHighlighted)
			{
				ButtonNormal();
			}
			
			isHighlighted = false;
			return;
		}
		
		if (touchInside && !isHighlighted)
		{
			ButtonHighlighted();
			isHighlighted = true;
		}
	}
	
	private void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// check if touch ended inside collider
		if ( FingerUtils.tryPickObject( gameObject, fingerPos) && touchInside)
		{
			// The highlight flag is cleared without calling ButtonNormal, leaving the select
			// response as the last state change.
			isHighlighted = false;
			DidSelectButton();
		}

		// Reset on every lift, inside or outside, so the next selection must again start with a
		// press on the button.
		touchInside = false;
	}

	public virtual void ButtonHighlighted()
	{
		// Can be overriden in subclasses
	}
	
	public virtual void ButtonNormal()
	{
		// Can be overriden in subclasses
	}

	public virtual void DidSelectButton()
	{
		// Can be overriden in subclasses
	}

}
