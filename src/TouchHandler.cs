/*
 * Routes single-finger touches in the salon scene either to the tools table or to the character. A
 * touch-down raycasts into the scene to choose a receiver. Moves feed the table while it owns the
 * touch, and Update polls the character while it does. Only the finger that began the touch is
 * followed until it lifts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchHandler : MonoBehaviour {

	public CharacterHolder characterHolder;
	public ToolsTable toolsTable;

	private Accessories accessories;

	Collider salonCollider;
	ArrayList interactiveTools = new ArrayList();
	ArrayList ignoreRayCast = new ArrayList();

	TouchReceiver receiver;
	public bool disableTouch;
	Vector2 fingerPosition;
	int currentFinger = -1;

	GUITexture homeButton;

	void Start () {

		GameObject table = GameObject.Find("UseToolCollider");
		salonCollider = table.GetComponent<Collider>();
		interactiveTools.AddRange(GameObject.FindGameObjectsWithTag("InteractiveTools"));

		GameObject headColl = GameObject.Find("HeadCollider");
		ignoreRayCast.Add(headColl);
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		headColl.layer = 2; // ignore raycast layer
	}

	void OnEnable () {
		StartCoroutine(enableTouch());
	}

	IEnumerator enableTouch () {
		// This is a delay before listening; the scene objects below are looked up only after it
		// ends.
		yield return new WaitForSeconds(0.3f);
		FingerGestures.OnFingerUp += onTouchUp;
		FingerGestures.OnFingerDown += onTouchBegan;
		FingerGestures.OnFingerMove += onTouchMoved;

		accessories = GameObject.Find("AccessoryBox").GetComponent<Accessories>();
		HomeButton homeRef = GameObject.Find("SelectCharacterButtonGUI").GetComponent<HomeButton>();
		homeButton = homeRef.homeButton;

	}

	/// <summary>
	/// Unsubscribing here pairs with the delayed subscription; if disabled within 0.3 s, the
	/// coroutine is stopped and nothing is left attached.
	/// </summary>
	void OnDisable () {
		StopAllCoroutines();
		FingerGestures.OnFingerUp -= onTouchUp;
		FingerGestures.OnFingerDown -= onTouchBegan;
		FingerGestures.OnFingerMove -= onTouchMoved;
	}

	// -- SINGLE TOUCH EVENT LISTENERS -- //

	#region single touch event listeners

	//Touches begin
	void onTouchBegan (int fingerIndex, Vector2 fingerPos) {

		if (disableTouch) {
			return;
		}

		// Touches inside the home button's screen rect are left to that button.
		if (homeButton != null) {
			if (homeButton.GetScreenRect().Contains(fingerPos)) {
				return;
			}
		}

		if (accessories != null && accessories.isDraggingAccessory) {
			return;
		}

		// Ray
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0f));
		RaycastHit hit;

		if (!Physics.Raycast(ray, out hit)) {
			return;
		}

		// a GUI object has been touched
		if (hit.collider.gameObject.tag == "GUI" || hit.collider.gameObject.tag == "Accessory") {

			// A GUI or accessory hit ends any character touch in progress and leaves no receiver.
			if (receiver == TouchReceiver.kTouchReceiverCharacter) {
				characterHolder.touchUp();
			}

			receiver = TouchReceiver.kTouchReceiverNone;
			return;
		} 

		bool reshapeTable = false;

		// Records whether the table held the previous touch, so the table can be released below if
		// this touch goes elsewhere.
		if (receiver == TouchReceiver.kTouchReceiverTable)
			reshapeTable = true;

		// The checks run in order: tool colliders first, which also activate the tool, then the
		// head collider, the salon collider, and the table's own test. The character is the
		// receiver by default.
		if (hitBelongsToInteractiveTools(hit)) {

			receiver = TouchReceiver.kTouchReceiverCharacter;

		} else if (shouldIgnoreRayCast(hit)) {
			receiver = TouchReceiver.kTouchReceiverCharacter;
			// A head hit also permits beard touches.
			characterHolder.canTouchBeard = true;

		} else if (hit.collider == salonCollider) {
			receiver = TouchReceiver.kTouchReceiverCharacter;

		} else if (toolsTable.shouldAcceptTouch (fingerIndex, fingerPos)) {
			
			if (receiver == TouchReceiver.kTouchReceiverCharacter) {
				characterHolder.touchUp();
			}

			receiver = TouchReceiver.kTouchReceiverTable;

		} else {

			receiver = TouchReceiver.kTouchReceiverCharacter;

		}

		// Closes the table's earlier touch with a fixed hold time of 1 s.
		if (reshapeTable && receiver != TouchReceiver.kTouchReceiverTable) {
			toolsTable.onTouchUp(fingerIndex, fingerPos, 1f);
		}

		// Move and up events from any other finger are ignored until this one lifts.
		currentFinger = fingerIndex;
		
	}

	// Touches move
	void onTouchMoved (int fingerIndex, Vector2 fingerPos) {

		if (fingerIndex != currentFinger) {
			return;
		}

		if (receiver == TouchReceiver.kTouchReceiverTable) {
			toolsTable.onTouchMoved(fingerIndex, fingerPos);

			// check if finger moved over dummy
			Ray ray = Camera.main.ScreenPointToRay((Vector3)fingerPos);
			RaycastHit hit;
			// Bit 10 selects only layer 10. A hit within 100 units hands the touch to the
			// character and ends the table touch.
			int layerMask = 1 << 10;

			if (Physics.Raycast (ray, out hit, 100, layerMask)) {
				receiver = TouchReceiver.kTouchReceiverCharacter;
				toolsTable.onTouchUp(fingerIndex, fingerPos, 1f);
			}
		}
	}
	
	//Touches end
	void onTouchUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown) {

		if (fingerIndex != currentFinger) {
			return;
		}

		switch (receiver) {
		case TouchReceiver.kTouchReceiverTable:
			toolsTable.onTouchUp(fingerIndex, fingerPos, timeHeldDown );
			break;
		case TouchReceiver.kTouchReceiverCharacter:
			characterHolder.touchUp();
			break;
		default:
			break;
		}

		// Setting the finger to -1 stops Update's per-frame character input.
		receiver = TouchReceiver.kTouchReceiverNone;
		currentFinger = -1;
	}

	#endregion

	bool shouldIgnoreRayCast (RaycastHit hit) {

		foreach ( GameObject go in ignoreRayCast ) {

			if (go.GetComponent<Collider>() == hit.collider){
				return true;
			}
		}

		return false;
	}

	bool hitBelongsToInteractiveTools (RaycastHit hit) {

		foreach (GameObject go in interactiveTools ) {

			// Components are fetched for each object before the collider check. A match sets the
			// active tool id and activates that tool.
			Tool tool = go.GetComponent("Tool") as Tool;
			InteractiveTool iTool = go.GetComponent("InteractiveTool") as InteractiveTool;

			if (go.GetComponent<Collider>() == hit.collider){
				SharedGameState.Instance.activeTool = tool.toolId;
				iTool.setActive();
				return true;
			}
		}

		return false;
	}

	void Update() {
		// Runs only while a finger is tracked; character input is polled every frame rather than
		// on each move event.
		if( disableTouch || currentFinger < 0 ){return;}

		switch( receiver ){
		case TouchReceiver.kTouchReceiverCharacter:
			characterHolder.HandleInput(currentFinger);
			break;
		default:
			break;
		}
	}
}
