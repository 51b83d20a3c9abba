/*
 * Tool group of child Tool components with one selected tool, which is mirrored into
 * SharedGameState.activeTool when highlighted. The tool list is gathered once, by whichever of
 * Initialize or OnFreemiumStateChange runs first. The initial selection is the tool whose toolId
 * equals defaultTool. A tool counts as inactive when its mainModel is not active in the hierarchy,
 * and ToolWithCollider then returns it without highlighting it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolGroupTools : ToolGroup {
	private Tool selectedTool;
	private readonly List<Tool> tools = new List<Tool>();
	
	public ActiveTool defaultTool;
	
	public override void Initialize ()
	{
		// The list is filled only when empty, so later calls keep the components found first,
		// including inactive ones.
		if (tools.Count == 0) {
			tools.AddRange (GetComponentsInChildren<Tool> (true));
		}

		// Initialize sets selectedTool without calling HighlightTool, so the shared activeTool is
		// updated only once a tool is highlighted.
		selectedTool = tools.Find (delegate(Tool t) {
			return t.toolId == defaultTool;
		});
	}
	
	public override GameObject ToolWithCollider (RaycastHit hit)
	{

		Tool tool = tools.Find (delegate(Tool t) {
			return t.GetComponent<Collider> () == hit.collider;
		});
		
		if (tool != null) {
			if(!IsInactive(tool))
			{
				HighlightTool (tool);
			}
			return tool.gameObject;
		} else {
			return null;
		}
	}
	
	public override bool IsInactiveTool (GameObject go)
	{
		Tool t = go.GetComponent<Tool>();
		return IsInactive(t);
	}
	
	bool IsInactive(Tool tool)
	{
		if(tool == null)
		{
			return false;
		}
		
		return !tool.mainModel.activeInHierarchy;
	}
	
	public override void DidSelectGroup ()
	{
		
		// Falls back to defaultTool if nothing is selected yet. If that tool is also missing,
		// HighlightTool logs an error and changes nothing.
		if (selectedTool == null) {
			selectedTool = tools.Find (delegate(Tool t) {
				return t.toolId == defaultTool;
			});
		}
		
		HighlightTool (selectedTool);
	}
	
	void HighlightTool (Tool tool)
	{
		if (tool == null) {
			
			Debug.LogError ("Attempted to highlight a NULL tool.");
			return;
		}

		tool.playActiveAnimation ();
		selectedTool = tool;
		SharedGameState.Instance.activeTool = tool.toolId;
		
		foreach (Tool t in tools) {
			
			if (t == tool) {
				continue;
			}
			
			t.playInactiveAnimation ();
		}
	}
	
	public override GameObject currentToolHolder ()
	{
		// Requires a selection: selectedTool must be non-null when this is called.
		return selectedTool.gameObject;
	}
	
	public override void OnFreemiumStateChange (FreemiumState state)
	{
		UpdatePositionForState(state);
		
		// The group shows when the state is premium or matches its defaultState. When hidden, it
		// returns before touching the tools.
		bool isShowing = (state == FreemiumState.Premium) || (defaultState == state);
		gameObject.SetActive(isShowing);
		if(!isShowing)
		{
			return;
		}
		
		if (tools.Count == 0) {
			tools.AddRange (GetComponentsInChildren<Tool> (true));
		}
		
		foreach(Tool tool in tools) 
		{
			IFreemiumStateListener listener = tool as IFreemiumStateListener;
			if(listener != null) 
			{
				listener.OnFreemiumStateChange(state);
			}
		}
	}
}
