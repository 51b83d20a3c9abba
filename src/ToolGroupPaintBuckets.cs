/*
 * Tool group of paint buckets whose availability depends on the shared freemium state.
 * OnFreemiumStateChange, also run by Initialize, shows or hides the whole group and rebuilds the
 * bucket list from children, inactive ones included. It passes the state to buckets that listen
 * for it and preselects the first unlocked bucket. ToolWithCollider maps a raycast hit to a bucket
 * and highlights it only if it is unlocked, but it returns a locked bucket's object too.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolGroupPaintBuckets : ToolGroup {
	private PaintBucket selectedBucket;
	private readonly List<PaintBucket> buckets = new List<PaintBucket> ();
	
	public override void Initialize ()
	{
		OnFreemiumStateChange(SharedGameState.Instance.FreemiumState);
	}
	
	public override GameObject ToolWithCollider (RaycastHit hit)
	{
		PaintBucket bucket = buckets.Find (delegate(PaintBucket b) {
			return b.GetComponent<Collider>() == hit.collider;
		});
		
		if (bucket != null) {
			
			if(!IsInactive(bucket))
			{
				HighlightBucket (bucket);
			}
			return bucket.gameObject;
		} else {
			return null;
		}
	}
	
	public override bool IsInactiveTool (GameObject go)
	{
		PaintBucket b = go.GetComponent<PaintBucket>();
		return IsInactive(b);
	}
	
	bool IsInactive(PaintBucket bucket)
	{
		// A null bucket counts as active. Premium unlocks every bucket; otherwise only a bucket
		// whose defaultState equals the current state is unlocked.
		if(bucket == null)
		{
			return false;
		}
		bool isPremium = (SharedGameState.Instance.FreemiumState == FreemiumState.Premium);
		bool isUnlocked = isPremium || (bucket.defaultState == SharedGameState.Instance.FreemiumState);
		return !isUnlocked;
	}
	
	void HighlightBucket (PaintBucket bucket)
	{
		if (bucket == null) {
			return;
		}
		bucket.SelectColor ();
		selectedBucket = bucket;
		
		// Only the chosen bucket keeps its selected look, and all other buckets are deselected.
		foreach (PaintBucket b in buckets) {
			
			if (b == bucket) {
				continue;
			}
			
			b.DeselectColor ();
		}
	}
	
	public override void DidSelectGroup ()
	{
		HighlightBucket (selectedBucket);
	}

	public override GameObject currentToolHolder ()
	{
		return selectedBucket != null ? selectedBucket.gameObject : null;
	}
	
	public override void OnFreemiumStateChange (FreemiumState state)
	{
		UpdatePositionForState(state);
		
		bool isShowing = (state == FreemiumState.Premium) || (defaultState == state);
		gameObject.SetActive(isShowing);
		if(!isShowing)
		{
			return;
		}
		
		// The list is rebuilt only while the group is showing; when hidden, the group keeps its
		// previous contents.
		buckets.Clear();
		buckets.AddRange(GetComponentsInChildren<PaintBucket>(true));
		
		foreach(PaintBucket bucket in buckets) 
		{
			IFreemiumStateListener listener = bucket as IFreemiumStateListener;
			if(listener != null) 
			{
				listener.OnFreemiumStateChange(state);
			}
		}
		
		bool isPremium = SharedGameState.Instance.FreemiumState == FreemiumState.Premium;
		
		// Find returns the first match in child order, or null if none is unlocked, in which case
		// currentToolHolder returns null.
		selectedBucket = buckets.Find(delegate(PaintBucket b) {
			return isPremium || (b.defaultState == SharedGameState.Instance.FreemiumState);
		});
	}
}
