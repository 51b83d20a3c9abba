/*
 * Runs a horizontally paged table of tool groups. A camera holder slides between page x positions,
 * follows finger drags and settles on a page after release. OnFreemiumStateChange rebuilds the
 * sorted groups and the positions and markers arrays, which the rest of the code indexes by
 * currentPage. A touch begins in shouldAcceptTouch, which records startPosition and sets
 * isDragging, moves the camera in onTouchMoved, and ends in onTouchUp. On a page change, onTouchUp
 * reselects the tool and tells WallpaperManager whether page 2 is showing.
 */
using UnityEngine;
using System.Collections.Generic;


public class ToolsTable : MonoBehaviour, IFreemiumStateListener {
	
	public GameObject[] tablePlanes;
	public GameObject[] paginationMarkers;
	public GameObject paginationMarker;
	public GameObject selectedToolMarker;
	public int cameraPage;
	
	public GameObject paintBucketsHolder;
	public GameObject cameraHolder;
	
	private int currentPage = 3;
	
	private GameObject[] markers;
	private List<ToolGroup> toolGroups = new List<ToolGroup>();
	
	private ToolSounds toolSounds;
	private bool isDragging;
	private Vector3 startPosition;
	/// <summary>
	/// These are the local x values of the groups in sorted order. onTouchMoved treats positions[0]
	/// as the upper drag bound and the last entry as the lower one.
	/// </summary>
	private float[] positions;
	private float distanceTraveled;
	private WallpaperManager wallpaperManager;
	
	private void Start()
	{
		toolSounds = GameObject.Find("Sounds").GetComponent<ToolSounds>();
		
		wallpaperManager = GameObject.Find("Wallpaper").GetComponent<WallpaperManager>();
		
		// The state is applied once by hand so positions and markers exist before the first
		// Update. After that the event keeps it current, and OnDestroy unsubscribes from it.
		OnFreemiumStateChange(SharedGameState.Instance.FreemiumState);
		SharedGameState.Instance.FreemiumStateChange += OnFreemiumStateChange;
		
		SelectToolInActiveGroup();
	}
	
	void OnDestroy()
	{
		SharedGameState.Instance.FreemiumStateChange -= OnFreemiumStateChange;
	}
	
	private void Update()
	{
		PositionPagination();
		
		if (isDragging)
			return;
		
		if (currentPage >= positions.Length)
			return;
		
		Vector3 targetPosition = currentPagePosition();
		
		if (Vector3.Distance(targetPosition, cameraHolder.transform.position) <= 0.001f) 
			return;
		
		Vector3 currentPos = cameraHolder.transform.position;
		// Easing happens in two steps: a fixed 7% pull, then a Lerp by 4.5 × deltaTime, which
		// covers 9% of the remaining gap at 50 fps. Movement stops once within 0.001.
		currentPos = 0.93f * currentPos + 0.07f * targetPosition;
		
		cameraHolder.transform.position = Vector3.Lerp(currentPos, targetPosition, 4.5f * Time.deltaTime);
	}
	
	private Vector3 currentPagePosition()
	{
		Vector3 targetPosition = new Vector3();
		targetPosition.x = positions[currentPage];
		targetPosition.y += 1.6f;
		targetPosition.z += 2.3f;
		
		return targetPosition;
	}
	
	public void ForceToCameraPage()
	{
		currentPage = this.cameraPage;
		cameraHolder.transform.position = this.currentPagePosition();
		startPosition = cameraHolder.transform.position;
	}
	
	private void PositionPagination()
	{
		if (currentPage >= markers.Length)
			return;
		
		Vector3 desiredPosition = markers[currentPage].transform.position;
		Vector3 pos = paginationMarker.transform.position;

		// The marker moves 5% of the way to the current page's marker each frame.
		pos.x = pos.x * 0.95f + desiredPosition.x * 0.05f;
		
		paginationMarker.transform.position = pos;
	}
	
	public void onTouchUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		isDragging = false;
		distanceTraveled = 0;
		
		// A release within 0.1 of where the touch began counts as a tap and leaves the page
		// unchanged.
		if (Vector3.Distance(startPosition, cameraHolder.transform.position) < 0.1f)
			return;
		
		int oldPage = currentPage;
		
		// Quick flicks under 0.3 s go by direction; slower releases go to the nearest page.
		if (timeHeldDown < 0.3f)
			DetectSideSwipe(timeHeldDown);
		else
			GoToClosestPage();
		
		if (currentPage != oldPage)
		{
			SelectToolInActiveGroup();
			if (currentPage == 2)
			{
				wallpaperManager.isOnPhotoPage(true);
			}
			else
			{
				wallpaperManager.isOnPhotoPage(false);
			}
		}
	}
	
	void GoToClosestPage()
	{
		float minDistance = 99;
		int goodPage = -1;
		
		for (int i=0; i<toolGroups.Count; i++)
		{
			float distance = Mathf.Abs(cameraHolder.transform.position.x - positions[i]);
			
			// The 1.3 penalty makes a neighbour win unless the current page is over 1.3 closer. A
			// current page 0.5 away scores 1.8 and loses to a neighbour 1.5 away.
			if (i == currentPage)
				distance += 1.3f;
			
			if (distance < minDistance)
			{
				minDistance = distance;
				goodPage = i;
			}
		}
		
		currentPage = goodPage;		
	}
	
	private void DetectSideSwipe(float timeHeldDown)
	{
		float dragLength = startPosition.x - cameraHolder.transform.position.x;
		
		const float sideSwipeThreshold = 0.05f;
		
		if (dragLength > sideSwipeThreshold)
			currentPage++;
		else if (dragLength < -sideSwipeThreshold)
			currentPage--;
		
		// The clamp keeps currentPage a valid index into positions and markers.
		if (currentPage < 0)
			currentPage = 0;
		else if (currentPage > toolGroups.Count - 1)
			currentPage = toolGroups.Count - 1;
	}
	
	public void onTouchMoved(int fingerIndex, Vector2 fingerPos)
	{
		var fingerState = FingerGestures.GetFinger(fingerIndex);
		
		Vector2 previousPosition = fingerState.PreviousPosition;
		Vector2 position = fingerState.Position;
		
		distanceTraveled += Mathf.Abs(previousPosition.x - position.x);
		
		// Horizontal movement accumulates until it reaches 20 screen units, so small jitters
		// during a tap do not drag the camera.
		if (distanceTraveled < 20) return;
		
		float zoff = cameraHolder.transform.position.z;
		Vector3 realPos		  = new Vector3(position.x, position.y, zoff);
		Vector3 previousRealPos = new Vector3(previousPosition.x, previousPosition.y, zoff);
		
		Vector3 conv  = Camera.main.ScreenToWorldPoint(realPos);
		Vector3 pConv = Camera.main.ScreenToWorldPoint(previousRealPos);
		
		Vector3 newCameraPos = cameraHolder.transform.position;
		
		float xOffset = pConv.x - conv.x;
		float newPos  = newCameraPos.x + xOffset;
		
		// Past either end page the drag is damped to 45%, which gives resistance at the edges.
		if (newPos > positions[0])
		{
			xOffset *= 0.45f;
		}
		else if (newPos < positions[toolGroups.Count - 1])
		{
			xOffset *= 0.45f;
		}
		
		newCameraPos.x += xOffset;		
		cameraHolder.transform.position = newCameraPos;
	}
	
	public bool shouldAcceptTouch(int fingerIndex, Vector2 fingerPos) 
	{
		Ray coolRay = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));		
		RaycastHit hit;
		if (!Physics.Raycast(coolRay, out hit)) {
			return false;
		}
		
		// This is recorded on every hit so onTouchUp can measure how far this touch moved the
		// camera.
		startPosition = cameraHolder.transform.position;
		
		if (hit.collider.tag == "ToolsTable") {
			isDragging = true;
			return true;
		}

		foreach (var group in toolGroups)
		{
			GameObject toolHolder = group.ToolWithCollider(hit);
			
			if (toolHolder == null)
				continue;
			
			// When IsInactiveTool reports true, the touch only starts a drag and selects nothing.
			if (group.IsInactiveTool(toolHolder))
			{
				isDragging = true;
				return true;
			}
			
			toolSounds.DidSelectTool();
			isDragging = true;
			PositionMarkerForTool(toolHolder);
		
			Tool gameObjectTool = (Tool)toolHolder.GetComponent("Tool");
			// InstantOn tools get the marker and the sound, but the table declines the touch.
			if (gameObjectTool != null && gameObjectTool.InstantOn == true) {
				return false;
			}
			return true;
		}
		
		return false;
	}
	
	void PositionMarkerForTool(GameObject toolHolder)
	{
		if (toolHolder == null)
			return;
		
		Tool tool = toolHolder.GetComponent<Tool>();
		if (tool != null && tool.hideToolMarker == true)
		{
			selectedToolMarker.SetActive(false);
		} else {
			selectedToolMarker.SetActive(true);
		}
		
		Vector3 tp = toolHolder.transform.position;
		selectedToolMarker.transform.position = new Vector3(tp.x, selectedToolMarker.transform.position.y, tp.z);
	}
	
	private void SelectToolInActiveGroup()
	{
		foreach (var group in toolGroups)
		{
			if (group.groupIndex != currentPage)
				continue;
			
			group.DidSelectGroup();
			PositionMarkerForTool(group.currentToolHolder());
		}
	}
	
	public void OnFreemiumStateChange(FreemiumState state)
	{
		// Disable all markers (nested components)
		foreach (var go in paginationMarkers) go.SetActive(false);
		
		// Inactive children are included so groups hidden in one state still receive the change.
		// Only groups active afterwards are collected below.
		var comps = GetComponentsInChildren<ToolGroup>(true);
		foreach(var comp in comps)
		{
			var listener = comp as IFreemiumStateListener;
			if (listener != null)
				listener.OnFreemiumStateChange(state);
		}
		
		toolGroups.Clear();
		toolGroups.AddRange(GetComponentsInChildren<ToolGroup>(false));
		
		// Descending order
		toolGroups.Sort(delegate(ToolGroup x, ToolGroup y) 
		{ 
			// Each state sorts by its own cameraPosition value, largest first.
			if (state == FreemiumState.Free)
				return y.cameraPosition.freeState.CompareTo(x.cameraPosition.freeState);
			
			return y.cameraPosition.premiumState.CompareTo(x.cameraPosition.premiumState);
		});
		
		positions = new float[toolGroups.Count];
		
		// markers must hold at least one entry per active group, because the loop below indexes it
		// by group.
		markers = GetMarkersForState(state);
		for (int i = 0; i < toolGroups.Count; i++)
		{
			ToolGroup group = toolGroups[i];
			
			group.groupIndex = i;
			positions[i] = group.transform.localPosition.x;
			markers[i].SetActive(true);
		}
		
		// Re-position pagination marker
		GoToClosestPage();
		Vector3 pos = paginationMarker.transform.position;
		// The marker snaps straight to the page instead of easing, since the set of pages may have
		// changed.
		pos.x = markers[currentPage].transform.position.x;
		paginationMarker.transform.position = pos;
		SelectToolInActiveGroup();
	}
	
	private GameObject[] GetMarkersForState(FreemiumState state)
	{
		if (state == FreemiumState.Free)
		{
			// Drop the first and last one
			GameObject[] ret = new GameObject[paginationMarkers.Length - 2];
			// The free state skips the first and last pagination markers, so seven markers leave
			// the middle five.
			System.Array.Copy(paginationMarkers, 1, ret, 0, ret.Length);
			return ret;
		}
		else return paginationMarkers;
	}
}
