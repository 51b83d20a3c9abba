/*
 * Lets the player take accessories from spawn points or from those already placed, drag them with
 * one finger, pinch and twist them with a second finger, and drop them onto the character through
 * CharacterHolder. FingerGestures events drive the gesture through firstFinger and secondFinger.
 * Update animates a lift offset and a scale boost, then moves the dragged object under the finger
 * each frame. The freemium state decides which groups supply fresh accessories; each group keeps
 * one fresh object, refilled after a release. Depth of placed accessories follows their order in
 * spawnedAccessories.
 */
using UnityEngine;
using System.Collections.Generic;

public class Accessories : MonoBehaviour,IFreemiumStateListener {
	/// <summary>
	/// Order in this list sets depth through UpdateZPositions, later entries sitting further back
	/// in z; on release the list is capped at 50 by destroying entry 0.
	/// </summary>
	public List<GameObject> spawnedAccessories = new List<GameObject>();
	private GameObject activeAccessory;
	public List<AccessoryGroup> premiumAccessoryGroups = new List<AccessoryGroup>();
	public List<AccessoryGroup> freeAccessoryGroups = new List<AccessoryGroup>();
	/// <summary>
	/// Refers to one of the two public lists, chosen in OnFreemiumStateChange.
	/// </summary>
	private List<AccessoryGroup> accessoryGroups = new List<AccessoryGroup>();

	private float scale = 1;

	private float initialDistance;
	private float initialScale;

	/// <summary>
	/// Extra size multiplier grown while a fresh accessory lifts off, up to about 2; folded into
	/// scale when a second finger lands.
	/// </summary>
	private float boostScale = 1;

	private Quaternion previousAngle;

	private Vector3 positionOffset;

	/// <summary>
	/// -1 means no finger; secondFinger is only assigned while firstFinger is set.
	/// </summary>
	private int firstFinger = -1;
	private int secondFinger = -1;

	/// <summary>
	/// Lift amount: reset to 0 on pickup, it raises the dragged object by offsetY/300 world units.
	/// </summary>
	private float offsetY;

	private bool shouldRotate = false;

	private bool shouldScaleInitial = false;

	public bool isDraggingAccessory;

	private void OnEnable() {


		// Runs the handler for the current state before subscribing, so groups are filled at once.
		OnFreemiumStateChange (SharedGameState.Instance.FreemiumState);
		SharedGameState.Instance.FreemiumStateChange += OnFreemiumStateChange;

		FingerGestures.OnFingerUp += onTouchUp;
		FingerGestures.OnFingerDown += onTouchBegan;
		FingerGestures.OnFingerMove += onTouchMoved;


		// Clears indices so a gesture cut off by disabling leaves nothing stale.
		firstFinger = -1;
		secondFinger = -1;
		
	}

	private void OnDisable() {

		SharedGameState.Instance.FreemiumStateChange -= OnFreemiumStateChange;
		FingerGestures.OnFingerUp -= onTouchUp;
		FingerGestures.OnFingerDown -= onTouchBegan;
		FingerGestures.OnFingerMove -= onTouchMoved;
	}

	// Update is called once per frame
	void Update () {

		// At 400 per second this reaches 60 in about 0.15s, possibly overshooting slightly since
		// the check comes before the add.
		if (offsetY < 60) {
			offsetY += Time.deltaTime * 400;
		}


		// Only fresh pickups grow: from 1 to 2 at 10 per second takes about 0.1s, starting once
		// the lift passes 50.
		if (offsetY >= 50 && shouldScaleInitial && boostScale < 2) {
			boostScale += Time.deltaTime * 10;
		}
		

		UpdateActiveAccessoryPosition ();
		UpdateZPositions ();
		
	}

	private void onTouchMoved(int fingerIndex, Vector2 fingerPos) {

		if (activeAccessory == null)
			return;

		if (fingerIndex == firstFinger) {

			UpdateActiveAccessoryPosition ();

		}

		if (firstFinger > -1 && secondFinger > -1) {

			if (activeAccessory == null)
				return;
	        
			Accessory a = activeAccessory.GetComponent<Accessory>();

			if (!a)
				return;

			// Pinching is ignored until the lift finishes, since didLeaveTable is set in
			// UpdateActiveAccessoryPosition once offsetY reaches 60.
			if (a && !a.didLeaveTable)
				return;

			float distance = fingerDistances();
			// Size follows finger spread: initialScale 1.2 with fingers going from 100 to 150
			// pixels gives 1.8 before clamping.
			scale = initialScale * distance / initialDistance;
			scaleActiveAccessory ();


			float newAngle;

			var rotation = activeAccessory.transform.rotation;
			newAngle = rotation.eulerAngles.z;

			var targetAngle = fingerAngle ();
			// Wrapping keeps the delta in -180..180: a finger angle going from 350 to 10 gives
			// -340, corrected to 20.
			var angleDelta = targetAngle.eulerAngles.z - previousAngle.eulerAngles.z;

			
			if(angleDelta > 180) {
				angleDelta -= 360;
			}
			else if(angleDelta < -180) {
				angleDelta += 360;
			}
			
			// Turning is amplified 2.5 times, so a 20 degree twist rotates the object 50 degrees.
			newAngle += angleDelta * 2.5f;

			activeAccessory.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, newAngle));

			// Storing the angle each move keeps deltas incremental.
			previousAngle = fingerAngle ();
		}

	}

	private void onTouchUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) {



		// Lifting the first finger ends the whole gesture, second finger included.
		if (fingerIndex == firstFinger) {

			firstFinger = -1;
			secondFinger = -1;

			if (activeAccessory == null)
				return;

			// Removing and re-adding on a successful drop puts the object at the end of the list,
			// the deepest z slot.
			spawnedAccessories.Remove (activeAccessory);

			Accessory a = activeAccessory.GetComponent<Accessory> ();
			AccessoryGroup agroup = a.accessoryGroup;

			CharacterHolder holder = GameObject.Find ("SetupScene").GetComponent<CharacterHolder> ();


			// A tap under 0.2s discards the accessory instead of dropping it.
			if (timeHeldDown < 0.2f) {
				//destroy
				a.DestroyAccessory ();
			}
			else if(a.isHat) {

				// Hats may only land through DropHat; a failed drop destroys the object.
				if (holder.DropHat (activeAccessory)) {
					spawnedAccessories.Add (activeAccessory);
					playDropForAccessory(activeAccessory);
				} else {
					activeAccessory = null;
					a.DestroyAccessory ();
				}
			}
			else {

				// Other accessories try an accessory slot first, then a hat slot.
				if (holder.DropAccessory (activeAccessory) || holder.DropHat(activeAccessory)) {
					playDropForAccessory(activeAccessory);
					spawnedAccessories.Add (activeAccessory);
				} else {
					activeAccessory = null;
					a.DestroyAccessory ();
				}
			}

			// Refills the group's spawn point; it returns at once if the group still holds its
			// fresh object, as when a placed accessory was moved.
			addNewAccessoryInGroup (agroup);

			// One release adds at most one entry, so removing one oldest entry keeps the count at
			// 50.
			if (spawnedAccessories.Count > 50) {
				GameObject g = spawnedAccessories [0];
				Accessory ag = g.GetComponent<Accessory> ();
				spawnedAccessories.Remove (g);
				ag.DestroyAccessory ();
			}

			activeAccessory = null;
			positionOffset = Vector3.zero;
			UpdateZPositions();

			isDraggingAccessory = false;

		} else if (fingerIndex == secondFinger) {

			secondFinger = -1;
		}
		
	}

	private void onTouchBegan(int fingerIndex, Vector2 fingerPos) {

		if (firstFinger < 0) {


			//Check if finger is touching an accessory
			Ray ray = Camera.main.ScreenPointToRay ((Vector3)fingerPos);
			RaycastHit hit;


			// Hits only layers 11 and 9.
			int AccessoriesLayerMask = 1 << 11; //11 = Accessories Layer
            AccessoriesLayerMask |= 1 << 9;

			if (!Physics.Raycast (ray, out hit, 100, AccessoriesLayerMask)) {

				return;
			}

			// A ToolsTable hit on these layers blocks pickup.
			if (hit.collider.gameObject.tag == "ToolsTable"){
				//return when touching tools table or panel
				return;
			}

			//STOP HERE IF NOT TOUCHING AN ACCESSORY!!


			//foreach fresh accesory
			foreach (AccessoryGroup ag in accessoryGroups) {
				// Fresh accessories are checked first; clearing the group slot lets the release
				// refill it, and the SpawnAnimation added at spawn is removed.
				if (ag.currentGameObject.GetComponent<Collider>() == hit.collider) {
					activeAccessory = ag.currentGameObject;
					spawnedAccessories.Add (activeAccessory);
					ag.currentGameObject = null;
					shouldRotate = true;
					boostScale = 1;
					shouldScaleInitial = true;
					SpawnAnimation s = activeAccessory.GetComponent<SpawnAnimation>();
					if (s != null){
						Destroy(s);
					}
					break;
				}
			}


			//foreach spawned accessories
			if (activeAccessory == null) {

				// Breaking right after the Remove is required, since continuing a foreach over a
				// changed list throws.
				foreach (GameObject g in spawnedAccessories) {

					if (g.GetComponent<Collider> () == hit.collider) {

						spawnedAccessories.Remove (g);
						activeAccessory = g;
						Accessory a = activeAccessory.GetComponent<Accessory> ();
						a.StopFollowingHair (true);
						shouldRotate = false;
						Vector3 pos = activeAccessory.transform.position;
						// A placed accessory is brought to the z just behind all current ones and
						// detached from its parent.
						pos.z = GetZposition ();
						activeAccessory.transform.position = pos;
						activeAccessory.transform.parent = null;
						shouldScaleInitial = false;
						boostScale = 1;
						break;
					}

				}

			}


			//finally process active accessory
			if (activeAccessory != null) {
				firstFinger = fingerIndex;

				Vector3 mouse = new Vector3 (fingerPos.x, fingerPos.y, activeAccessory.transform.position.z);

				Vector3 mouseWorld = Camera.main.ScreenToWorldPoint (mouse);

				positionOffset = activeAccessory.transform.position - mouseWorld;

				scale = activeAccessory.transform.localScale.x;

				// Baseline for one-finger drags; replaced with the real size when a second finger
				// lands.
				initialScale = 1;

				AccessoryHolder ah = activeAccessory.GetComponent<AccessoryHolder> ();
				activeAccessory.GetComponent<Accessory> ().initialScale = activeAccessory.transform.localScale;
				activeAccessory.GetComponent<Accessory> ().maxAccessoryScale = ah.maxAccessoryScale;
				activeAccessory.GetComponent<Accessory> ().minAccessoryScale = ah.minAccessoryScale;

				//offset starts from bottom
				offsetY = 0;

				// Offset from the ray hit point keeps the grabbed spot under the finger; z is
				// zeroed so depth comes from UpdateActiveAccessoryPosition.
				positionOffset = activeAccessory.transform.position - hit.point;
				positionOffset.z = 0;



				playPickupForAccessory(activeAccessory);
				isDraggingAccessory = true;
			}

			UpdateZPositions();


		} else if (secondFinger < 0) {


			//check if not touching anything first
			Ray r = Camera.main.ScreenPointToRay (new Vector3(fingerPos.x, fingerPos.y,0));
			RaycastHit h;
			// A second touch on ToolsTable releases the first finger with held time 0, which is
			// below 0.2, so the accessory is destroyed.
			if (Physics.Raycast (r, out h)) {
				if (h.collider.tag == "ToolsTable") {
					onTouchUp (firstFinger, Vector2.zero, 0);
					return;
				}
			}

			secondFinger = fingerIndex;


			//dont rotate/scale yet, just store initial values
			initialDistance = fingerDistances();
			previousAngle = fingerAngle();

			if (activeAccessory != null) {
				// Folding the boost into scale keeps the visible size when boostScale returns to
				// 1.
				scale *= boostScale;
				initialScale = activeAccessory.transform.localScale.x;
				shouldScaleInitial = false;
				boostScale = 1;
			}

		}
		
	}

	private void addNewAccessoryInGroup(AccessoryGroup agroup){

		// Each group holds at most one fresh object.
		if (agroup.currentGameObject != null) {
			return;
		}

		var startAccessory = (GameObject)Instantiate (Resources.Load ("Accessories/" + agroup.currentAccessoryName()));

		startAccessory.transform.parent = agroup.spawnGameObject.transform;
		startAccessory.transform.localPosition = new Vector3 (0, -1, 0);
		startAccessory.AddComponent<SpawnAnimation> ();

		AccessoryHolder accessoryHolder = startAccessory.GetComponent<AccessoryHolder>();

		// Fresh accessories start at their minimum size.
		startAccessory.transform.localScale = accessoryHolder.minAccessoryScale * Vector3.one;

		agroup.currentGameObject = startAccessory;

		if (accessoryHolder.isHat) {
			startAccessory.AddComponent<Hat> ();
		} else {
			startAccessory.AddComponent<Accessory> ();
		}

		startAccessory.GetComponent<Accessory>().parentGroup = this;
		startAccessory.GetComponent<Accessory>().accessoryGroup = agroup;
	}

	private Vector3 startPositionForAccessory(GameObject accessory){

		Accessory a = accessory.GetComponent<Accessory> ();

		return a.startPosition;

	}

	private float scaleCompensationForAccessory(GameObject accessory){


		Vector3 startPos = startPositionForAccessory (accessory);

		
		//relative distance
		float deltaZ = 2 * (startPos.z - activeAccessory.transform.position.z);

		if (deltaZ < 1)
			deltaZ = 1;
		
		return deltaZ;

	}

	private float fingerDistances() {

		FingerGestures.Finger f1 = FingerGestures.GetFinger(firstFinger);
		FingerGestures.Finger f2 = FingerGestures.GetFinger(secondFinger);
		
		// Returning 1 avoids a zero baseline that would divide by zero at the pinch formula.
		if (f1 == null || f2 == null)
			return 1;

		return Vector2.Distance(f1.Position, f2.Position);
		

	}

	private Quaternion fingerAngle() {

		float angle;

		FingerGestures.Finger f1 = FingerGestures.GetFinger(firstFinger);
		FingerGestures.Finger f2 = FingerGestures.GetFinger(secondFinger);

		if (f1 == null || f2 == null)
			return Quaternion.Euler (Vector3.zero);

		// Degrees through an approximate pi, negated for the z rotation.
		angle = Mathf.Atan2 (f1.Position.y - f2.Position.y, f1.Position.x - f2.Position.x) * 180 / 3.1415f;

		return Quaternion.Euler (new Vector3 (0, 0, -angle));
	}

	private void UpdateZPositions(){

		// Entry n gets 0.1 + n*0.0001: the third gets 0.1002.
		float i = 0.1f;

		foreach (GameObject g in spawnedAccessories) {
			Accessory a = g.GetComponent<Accessory> ();
			a.zOffset = i;
			i += 0.0001f;
		}


	}

	private float GetZposition(){
	
		// With 3 entries this gives 0.1004.
		return 0.1f + (spawnedAccessories.Count + 1) * 0.0001f;

	}

	private void UpdateActiveAccessoryPosition(){

		if (activeAccessory == null)
			return;

		FingerGestures.Finger finger = FingerGestures.GetFinger(firstFinger);

		if (finger == null)
			return;
		
		Vector2 currFingerPos = finger.Position;

		Accessory a = activeAccessory.GetComponent<Accessory> ();

		float zOff = activeAccessory.transform.position.z;

		// Once lifted, z eases 8% per frame toward GetZposition, and fresh pickups turn upright at
		// 8 degrees per call.
		if (offsetY > 50) {
			zOff = GetZposition () * 0.08f + zOff * 0.92f;
			if(shouldRotate) {
				Quaternion startRotation = activeAccessory.transform.rotation;
				Quaternion targetRotation = Quaternion.Euler(Vector3.zero);
				activeAccessory.transform.rotation = Quaternion.RotateTowards(startRotation, targetRotation, 8.0f);
				// Tests the quaternion's z component, not an angle in degrees.
				if(Mathf.Abs(activeAccessory.transform.rotation.z) < 0.001f) {
					shouldRotate = false;
				}
			}
		}

		if (!a.didLeaveTable && offsetY >= 60) {
			a.didLeaveTable = true;
		}

		float dist = Camera.main.transform.position.z - zOff;

		Vector3 mouse = new Vector3 (currFingerPos.x, currFingerPos.y, dist);

		Vector3 mouseWorld = Camera.main.ScreenToWorldPoint (mouse);
		mouseWorld.y += offsetY / 300;

		activeAccessory.transform.position = mouseWorld + positionOffset;


		scaleActiveAccessory ();
	}

	private void scaleActiveAccessory(){


		Accessory a = activeAccessory.GetComponent<Accessory> ();
		float distance = scaleCompensationForAccessory (activeAccessory);

		// Depth compensation applies only while shouldRotate is set, that is, to fresh pickups
		// before they finish turning upright.
		if (!shouldRotate)
			distance = 1;

		float newScale = distance * scale;
		newScale *= boostScale;

		if (newScale > a.maxAccessoryScale) {
		
			newScale = a.maxAccessoryScale;

		} else if(newScale < a.minAccessoryScale){

			newScale = a.minAccessoryScale;
		}

		// Stored without the boost so the clamp sticks: scale 1, boost 1.5 and max 1.2 give
		// newScale 1.2 and scale 0.8.
		scale = newScale / boostScale;

		Vector3 s = new Vector3 (newScale, newScale, 1);

		activeAccessory.transform.localScale = s;

	}

	private void playPickupForAccessory(GameObject accessory){

		// Integer Random.Range excludes the maximum, picking 1, 2 or 3.
		int r = Random.Range (1, 4);
		
		SoundManager.SharedInstance.PlaySoundClip ("Sounds/accessories/deco_take_" + r);
	
	}

	private void playDropForAccessory(GameObject accessory){

		int r = Random.Range (1, 4);
		
		SoundManager.SharedInstance.PlaySoundClip ("Sounds/accessories/deco_drop_" + r);
	
	}
	
	/// <summary>
	/// Destroys the group's fresh object and hides its spawn point.
	/// </summary>
	private void ResetAccessoryGroup(AccessoryGroup ag){
		


		if (ag.currentGameObject != null) {
			Destroy(ag.currentGameObject);
		}
		
		ag.spawnGameObject.SetActive (false);
		
	}

	public void OnFreemiumStateChange (FreemiumState state) {

		// Any other state keeps the current groups, which are still reactivated and refilled
		// below.
		if (state == FreemiumState.Free) {
			
			premiumAccessoryGroups.ForEach((ag) => {
				
				ResetAccessoryGroup(ag);
				
			});

			accessoryGroups = freeAccessoryGroups;
			
		} else if (state == FreemiumState.Premium) {

			freeAccessoryGroups.ForEach((ag) => {
				ResetAccessoryGroup(ag);
			});

			accessoryGroups = premiumAccessoryGroups;
		}
		
		
		foreach (AccessoryGroup ag in accessoryGroups) {
			
			ag.spawnGameObject.SetActive(true);
			
			addNewAccessoryInGroup(ag);
			
		}
		
		
	}

}
