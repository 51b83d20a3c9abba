/*
 * Base for touch buttons driven by FingerGestures events. A press inside the object highlights it,
 * moving out or back in toggles the highlight, and releasing inside within 10 units of the press
 * calls DidSelectButton. Subclasses override the three empty virtual hooks.
 */
using System.Collections;
using UnityEngine;

public class ToolsTableButton : MonoBehaviour
{
	private bool touchInside;

	private bool isHighlighted;

	private Vector2 fingerDownPosition;

	private void OnEnable()
	{
		StartCoroutine(enableTouch());
	}

	private IEnumerator enableTouch()
	{
		// Subscribes a tenth of a second after enabling, so finger events in that interval are
		// ignored.
		yield return new WaitForSeconds(0.1f);
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
	}

	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
	}

	private void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (FingerUtils.tryPickObject(base.gameObject, fingerPos))
		{
			touchInside = true;
			fingerDownPosition = fingerPos;
			if (!isHighlighted)
			{
				ButtonHighlighted();
				isHighlighted = true;
			}
		}
	}

	private void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if (!FingerUtils.tryPickObject(base.gameObject, fingerPos))
		{
			if (isHighlighted)
			{
				ButtonNormal();
			}
			isHighlighted = false;
		}
		else if (touchInside && !isHighlighted)
		{
			ButtonHighlighted();
			isHighlighted = true;
		}
	}

	private void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if (!touchInside)
		{
			return;
		}
		float num = Vector2.Distance(fingerPos, fingerDownPosition);
		// Any finger index counts; a release farther than 10 units from the press cancels instead
		// of selecting.
		if (num < 10f && FingerUtils.tryPickObject(base.gameObject, fingerPos) && touchInside)
		{
			// Selection clears the highlight flag without calling ButtonNormal.
			isHighlighted = false;
			DidSelectButton();
		}
		else if (isHighlighted)
		{
			ButtonNormal();
			isHighlighted = false;
		}
		touchInside = false;
	}

	public virtual void ButtonHighlighted()
	{
	}

	public virtual void ButtonNormal()
	{
	}

	public virtual void DidSelectButton()
	{
	}
}
