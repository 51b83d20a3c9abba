/*
 * Lets the player pick accessories off a table by touch, drag them, and scale and rotate them with
 * a second finger before dropping them on the character. Touch events come from FingerGestures,
 * subscribed in OnEnable and removed in OnDisable. onTouchBegan either spawns a copy of a table
 * accessory, hiding the original, or picks up one already spawned. onTouchMoved moves, scales and
 * rotates activeAccessory. onTouchUp passes it to CharacterHolder's DropHat or DropAccessory and
 * keeps it in spawnedAccessories only if that call returns true.
 */
using UnityEngine;
using System.Collections;

public class ToolGroupAccessories : MonoBehaviour {
	
	GameObject activeAccessory;
	GameObject activeShadow;
	
	/// <summary>
	/// Table accessories found by tag in Start; each one gets its own shadow object under the same
	/// parent.
	/// </summary>
	ArrayList accessories = new ArrayList();
	/// <summary>
	/// Spawned accessories still in play; their order in this list sets each one's zOffset in
	/// UpdateZPositions.
	/// </summary>
	public ArrayList spawnedAccessories = new ArrayList();
	
	/// <summary>
	/// Finger indices of the dragging finger and of the optional second gesture finger; -1 means no
	/// finger.
	/// </summary>
	int firstFinger; 
	int secondFinger;
	/// <summary>
	/// Captured when a second finger lands; during the pinch the scale is initialScale * current
	/// distance / initialDistance.
	/// </summary>
	float initialDistance;
	float initialScale;
	/// <summary>
	/// The finger-pair angle from the previous move, so each move rotates only by the change since
	/// then.
	/// </summary>
	Quaternion previousAngle;
	float scale = 1;
	/// <summary>
	/// Offset from the touch point to the accessory at pickup, added to the finger's world position
	/// while dragging.
	/// </summary>
	Vector3 positionOffset;
	
	void Start () {
		//find all the accessories
		foreach (GameObject acc in GameObject.FindGameObjectsWithTag("Accessory") ) {
			accessories.Add (acc);
			
			acc.GetComponent<AccessoryHolder>().accessoryShadow = (GameObject)Instantiate(Resources.Load("Accessories/AccessoryShadow"));
			acc.GetComponent<AccessoryHolder>().accessoryShadow.transform.parent = acc.transform.parent;
			acc.GetComponent<AccessoryHolder>().resetShadow();
		}
	}
	
	void OnEnable() {
		FingerGestures.OnFingerUp += onTouchUp;
		FingerGestures.OnFingerDown += onTouchBegan;
		FingerGestures.OnFingerMove += onTouchMoved;
		// Finger tracking is reset on enable, so no finger is treated as held afterwards.
		firstFinger = -1;
		secondFinger = -1;
	}
	
	void OnDisable() {
		FingerGestures.OnFingerUp -= onTouchUp;
		FingerGestures.OnFingerDown -= onTouchBegan;
		FingerGestures.OnFingerMove -= onTouchMoved;
	}
	
	Vector3 startPositionForAccessory(GameObject accessory) {
		Accessory acc = accessory.GetComponent<Accessory>();
		return acc.startPosition;
	}
	
	float scaleCompensationForAccessory(GameObject accessory) {
		Vector3 newPos = startPositionForAccessory(accessory);
		// The accessory's start z minus its current z, floored at 1. For example, start z 3 and
		// current z 1.5 give 1.5, which multiplies the scale.
		float scaleCompensation = newPos.z - activeAccessory.transform.position.z;
		
		if (scaleCompensation < 1) {
			scaleCompensation = 1;
		}
		return scaleCompensation;
	}
	
	void onTouchMoved(int fingerIndex, Vector2 fingerPos) {
		if (activeAccessory == null) {
			return;
		}
		
		if (fingerIndex == firstFinger) {
			FingerGestures.Finger finger = FingerGestures.GetFinger(firstFinger);
			if (finger == null) {
				return;
			}
			
			Accessory newAccessory = activeAccessory.GetComponent<Accessory>();
			
			//Get world position of finger
			Vector3 wpos = FingerUtils.GetWorldPos(finger.Position);
			wpos = wpos + positionOffset;
			
			Vector3 newPos = startPositionForAccessory(activeAccessory);
			// Moving the finger up lowers z one-for-one from the start, so 0.5 above the start y
			// gives start z minus 0.5. z is then kept no lower than GetZposition, no higher than
			// 0.5 once off the table, and otherwise no higher than the start z.
			wpos.z = newPos.z - (wpos.y - newPos.y);
			
			if (wpos.z < GetZposition()) {
				wpos.z = GetZposition();
			} else if (newAccessory.didLeaveTable && wpos.z > 0.5f) {
				wpos.z = 0.5f;
			} else if (wpos.z > newPos.z ) {
				wpos.z = newPos.z ;
			}
			
			//get coordinates in 3d space
			float distance = Camera.main.transform.position.z - wpos.z;
			Vector3 screenPos = new Vector3(fingerPos.x, fingerPos.y, distance);
			Vector3 ray = Camera.main.ScreenToWorldPoint(screenPos);
			
			// The accessory cannot go below its start height.
			if (ray.y < startPositionForAccessory(activeAccessory).y) {
				ray.y = startPositionForAccessory(activeAccessory).y;
			}
			
			if (!newAccessory.didLeaveTable) {
				float distanceFromTable = newPos.z - 0.5f;
				// While the accessory is on the table, the shadow fades with depth: alpha is 1 at
				// start z and 0 at z 0.5. For example, start z 2.5 and ray z 1.5 give 1 - 1/2 =
				// 0.5.
				float newAlpha = 1 - ((newPos.z - ray.z)/ distanceFromTable);
				activeShadow.GetComponent<Renderer>().material.color = new Color(1, 1, 1, newAlpha);
			}
			
			// Crossing z 0.5 marks the accessory as off the table for good and drops the shadow
			// reference, so this code stops fading and moving that shadow.
			if (!newAccessory.didLeaveTable && ray.z < 0.5f) {
				newAccessory.didLeaveTable = true;
				activeShadow = null;
			}
			
			if (activeShadow != null) {
				// The shadow takes the accessory's x and z but keeps its own y. It uses the
				// accessory's position before this frame's move, which is applied below.
				Vector3 shadowPos = activeAccessory.transform.position;
				shadowPos.y = activeShadow.transform.position.y;
				activeShadow.transform.position = shadowPos;
			}
			
			//set accessory transform
			
			activeAccessory.transform.position = ray;
			
			//put the modifier scale on here so that we prevent it from getting too small or too big
			float scaleCompensation = scaleCompensationForAccessory(activeAccessory);
			float modifiedScale = scaleCompensation * scale;
			
			// The scale is clamped to the accessory's range, so compensation 2 and scale 0.6 give
			// 1.2 unless the max is lower.
			if (modifiedScale > newAccessory.maxAccessoryScale ) {
				modifiedScale = newAccessory.maxAccessoryScale;
			} else if (modifiedScale < newAccessory.minAccessoryScale) {
				modifiedScale = newAccessory.minAccessoryScale;
			}
			
			Vector3 newScale = new Vector3(modifiedScale, modifiedScale, 1);
			
			activeAccessory.transform.localScale = newScale;
		}
		
		// With two fingers down, the pinch sets the scale and the twist sets the rotation, after
		// the single-finger move above.
		if (firstFinger > -1 && secondFinger > -1) {
			if (activeAccessory == null) {
				return;
			}
			//if we have to touches, we're moving the accessory around and scaling and rotating it.
			
			//if the accessory hasn't left the table yet, don't allow 2 finger gestures, but still allow us to drag it
			Accessory newAccessory = activeAccessory.GetComponent<Accessory>();
			// Pinch and twist are ignored until the accessory has left the table, but dragging
			// still works.
			if (!newAccessory || !newAccessory.didLeaveTable) {
				return;
			}
			
			//calculate distance between fingers to get the new scale factor
			float dist = fingerDistances();
			
			// Pinch ratio: fingers spreading from 100 to 150 pixels with initialScale 1 give a
			// scale of 1.5.
			scale = initialScale * dist / initialDistance;
			
			//put the modifier scale on here so that we prevent it from getting too small or too big
			float scaleCompensation = scaleCompensationForAccessory(activeAccessory);
			float modifiedScale = scaleCompensation * scale;
			
			if (modifiedScale > newAccessory.maxAccessoryScale ) {
				modifiedScale = newAccessory.maxAccessoryScale;
			} else if (modifiedScale < newAccessory.minAccessoryScale) {
				modifiedScale = newAccessory.minAccessoryScale;
			}
			
			Vector3 newScale = new Vector3(modifiedScale, modifiedScale, 1);
			activeAccessory.transform.localScale = newScale;
			
			//calculate the things we need for rotation
			float angle = activeAccessory.transform.rotation.eulerAngles.z;
			Quaternion finalAngle = fingerAngle();
			
			// The angle change since the last move is wrapped into -180..180, so crossing 0/360
			// does not spin the accessory. For example, going from 350 to 10 gives 20 rather than
			// -340.
			float currentAngleDiff = finalAngle.eulerAngles.z - previousAngle.eulerAngles.z;
			
			if (currentAngleDiff > 180) { currentAngleDiff = currentAngleDiff - 360; }
			if (currentAngleDiff < -180) { currentAngleDiff = currentAngleDiff + 360; }

			//rotate the accessory by the right degrees
			angle += currentAngleDiff * 2.5f;
			
			activeAccessory.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
			
			previousAngle = fingerAngle();
		}
	}
	
	void onTouchUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) {
		// Lifting the first finger ends the whole gesture and clears both finger indices.
		if (fingerIndex == firstFinger) {
			firstFinger = -1;
			secondFinger = -1;
			
			if (activeAccessory == null) {
				return;
			}
			
			// The accessory is removed first and re-added only on a successful drop, so a rejected
			// accessory leaves the list. Re-adding puts it at the end, which gives it the largest
			// zOffset.
			spawnedAccessories.Remove (activeAccessory);
			
			Accessory acc = activeAccessory.GetComponent<Accessory>();
			
			CharacterHolder character =  GameObject.Find("SetupScene").GetComponent<CharacterHolder>() as CharacterHolder;
			if (acc.isHat) {
				if (character.DropHat(activeAccessory)) {
					spawnedAccessories.Add (activeAccessory);
				}
			} else {
				if (character.DropAccessory(activeAccessory)) {
					spawnedAccessories.Add (activeAccessory);
				}
			}
			
			activeAccessory = null;
			positionOffset = Vector3.zero;
			
			UpdateZPositions();
		}
		
		if (fingerIndex == secondFinger) {
			secondFinger = -1;
		}
	}
	
	void onTouchBegan(int fingerIndex, Vector2 fingerPos) {
		// A first finger tries to pick something up by raycasting against layer 9 only, up to 100
		// units. A miss leaves no finger tracked.
		if (firstFinger < 0) {
			Ray ray = Camera.main.ScreenPointToRay((Vector3)fingerPos);
			RaycastHit hit;
			
			//spawn a new accessory
			int layerMask = 1 << 9;
			
			if (!Physics.Raycast(ray,out hit, 100, layerMask)) {
				return;
			}
			
			// A hit on a table accessory spawns a copy loaded by holder.accessoryName and adds Hat
			// or Accessory depending on isHat. The table original is hidden, and the copy is
			// dragged together with the table shadow.
			foreach (GameObject acc in accessories) {
				if (acc.GetComponent<Collider>() == hit.collider) {
					AccessoryHolder holder = acc.GetComponent<AccessoryHolder>();
					
					activeAccessory = (GameObject)Instantiate(Resources.Load ("Accessories/"+holder.accessoryName));
					
					activeAccessory.transform.position = acc.transform.position;
					
					if (holder.isHat) {
						activeAccessory.AddComponent<Hat>();
						
						if (holder.isGlasses) {
							activeAccessory.GetComponent<Accessory>().isGlasses = true;
						}
					} else {
						activeAccessory.AddComponent<Accessory>();
					}
					
					activeAccessory.transform.localScale = acc.transform.localScale;
					
					Vector3 newPoint = FingerUtils.GetWorldPos(fingerPos);
					newPoint.z = 0;
					
					positionOffset = acc.transform.position - newPoint;
					
					acc.SetActive(false);
					
					activeAccessory.GetComponent<Accessory>().parentAccessory = acc;
					activeAccessory.GetComponent<Accessory>().initialScale = acc.transform.localScale;
					activeAccessory.GetComponent<Accessory>().maxAccessoryScale = holder.maxAccessoryScale;
					activeAccessory.GetComponent<Accessory>().minAccessoryScale = holder.minAccessoryScale;
					
					spawnedAccessories.Add(activeAccessory);
					
					// A fresh copy starts with scale equal to the table item's x scale and with
					// initialScale 1.
					scale = acc.transform.localScale.x;
					initialScale = 1;
					firstFinger = fingerIndex;
					activeShadow = holder.accessoryShadow;
					break;
				}
			}
			//didn't find any accessories on the table, let's check if we have an accessory to move
			if (activeAccessory == null) {
				foreach (GameObject ac in spawnedAccessories) {
					if (ac.GetComponent<Collider>() == hit.collider) {
						Accessory newAccessory = ac.GetComponent<Accessory>();
						newAccessory.StopFollowingHair(true);
						
						activeAccessory = ac;
						firstFinger = fingerIndex;
						
						ac.transform.parent = null;
						spawnedAccessories.Remove(ac);
						spawnedAccessories.Add(ac);
						
						Vector3 newPoint = FingerUtils.GetWorldPos(fingerPos);
						newPoint.z = 0;

						positionOffset = ac.transform.position - newPoint;
						
						UpdateZPositions();
						
						// Dividing the current size by the depth compensation recovers the base
						// scale that onTouchMoved multiplies back in.
						initialScale = ac.transform.localScale.x / scaleCompensationForAccessory(ac);
						scale = ac.transform.localScale.x / scaleCompensationForAccessory(activeAccessory);
						
						break;
					}
				}
			}
			
		} else if (secondFinger < 0) {
			//check if we're dropping the hat back on it's original place
			Ray secondRay = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));
			RaycastHit secondHit;
			
			if (Physics.Raycast(secondRay, out secondHit) ) {
				if (secondHit.collider.tag == "ToolsTable") {
					onTouchUp (firstFinger, Vector3.zero, 0);
					return;
				}
			}
			
			// Otherwise this finger becomes the gesture finger. The starting distance, angle and
			// base scale are recorded here, so the pinch and twist are measured from this point.
			secondFinger = fingerIndex;
			initialDistance = fingerDistances();
			previousAngle = fingerAngle();
			if (activeAccessory != null) {
				initialScale = activeAccessory.transform.localScale.x / scaleCompensationForAccessory(activeAccessory);
			}
		}
	}
	
	float fingerDistances() {
		FingerGestures.Finger firstF = FingerGestures.GetFinger(firstFinger);
		FingerGestures.Finger secondF = FingerGestures.GetFinger(secondFinger);
		
		// If either finger is no longer found, 1 is returned.
		if (firstF == null || secondF == null) {
			return 1;
		}
		
		return Vector2.Distance(firstF.Position, secondF.Position);
	}
	
	Quaternion fingerAngle() {
		FingerGestures.Finger firstF = FingerGestures.GetFinger(firstFinger);
		FingerGestures.Finger secondF = FingerGestures.GetFinger(secondFinger);
		
		if (firstF == null || secondF == null) {
			return Quaternion.Euler(Vector3.zero);
		}
		
		float angle;
		// The angle is that of the vector from the second finger to the first, in degrees, and it
		// is returned negated as a z rotation.
		angle = Mathf.Atan2(firstF.Position.y - secondF.Position.y, firstF.Position.x - secondF.Position.x) * 180 / 3.1415f;
		
		return Quaternion.Euler(new Vector3(0, 0, -angle));
	}
	
	void UpdateZPositions() {
		// Gives each spawned accessory a z offset 0.0001 apart in list order, starting at 0.1, so
		// three accessories get 0.1, 0.1001 and 0.1002.
		float zValue = 0.1f;
		
		foreach (GameObject ac in spawnedAccessories) {
			Accessory newAccessory = ac.GetComponent<Accessory>();
			
			newAccessory.zOffset = zValue;
			zValue += 0.0001f;
		}
	}
	
	float GetZposition() {
		// Returns a value two steps past the largest offset UpdateZPositions assigns: with 3
		// spawned it returns 0.1004, while the largest offset is 0.1002.
		return 0.1f + (spawnedAccessories.Count + 1) * 0.0001f;
	}
}
