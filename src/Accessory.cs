/*
 * Attaches a decoration either to a hair strand, where it tracks one point of the strand's curve,
 * or to a fixed target, where only its depth is eased. InstallInHair finds the nearest curve point
 * in the hair's local space. It stores the accessory's offset and angle relative to that point and
 * registers the accessory in the hair's accessories list. LateUpdate then reapplies that offset
 * and angle every frame, and isInstalled takes priority over didSnap when choosing the update.
 * DestroyAccessory tweens the object off screen, after which RemoveMe frees its materials and the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Accessory : MonoBehaviour {
	
	private Hair hairObjectToFollow;
	private bool didSnap = false;
	public bool didLeaveTable = false;
	public bool isSpawnedAccessory = false;
	public Vector3 startPosition;
	private float initialAngle = 0;
	public float zOffset = 0;
	private bool belongsToBackHair = false;
	public bool isHat = false;
	public bool isGlasses = false;
	public GameObject parentAccessory;

	/// <summary>
	/// Index into the hair's curve points; hairRotation also reads pointIndex-1, so it must stay at
	/// least 1.
	/// </summary>
	public int pointIndex = 5;

	public Vector3 initialScale;
	private Vector3 positionOffset;

	public float maxAccessoryScale;
	public float minAccessoryScale;

	public Accessories parentGroup;

	public bool isInstalled =  false;

 	public AccessoryGroup accessoryGroup;

	void Start () {
		startPosition = this.gameObject.transform.position;
	}

	public virtual void InstallInHair(Hair h) {
		gameObject.transform.parent = h.transform;
		
		if(!h.accessories.Contains(this)) {
			h.accessories.Add(this);
		}

		// Only points within one local unit can win; if none does, closestIndex stays 1 and is
		// then raised to 2.
		float closestDistance = 1;
		int closestIndex = 1;
		// The cast to Vector2 drops depth, so only x and y decide the nearest point.
		Vector2 position = h.transform.InverseTransformPoint(gameObject.transform.position);
		for(int i = 0; i < h.customLineRenderer.vertexCount; i ++) {
			float distance = Vector2.Distance((Vector2)h.customLineRenderer.m_Points[i].position, position);
			if(distance < closestDistance) {
				closestDistance = distance;
				closestIndex = i;
			}
		}

		// Example: if the nearest point is 0 or 1, the accessory follows point 2 and its angle
		// uses points 1 and 2.
		if(closestIndex < 2) {
			closestIndex = 2;
		}

		Vector3 d2 = h.transform.InverseTransformPoint(gameObject.transform.position);

		positionOffset = d2  - h.customLineRenderer.m_Points[closestIndex].position;
		// Depth is left to zOffset in updateAccessory, so the offset keeps only x and y.
		positionOffset.z = 0;
		pointIndex = closestIndex;

		hairObjectToFollow = h;
		float accessoryRotation = gameObject.transform.rotation.eulerAngles.z;
		// Example: strand at 30 degrees and accessory at 10 gives 20; when the strand turns to 50,
		// updateAccessory sets 30, keeping the relative angle.
		initialAngle = hairRotation() - accessoryRotation;

		belongsToBackHair = h.isBackHair;

		didSnap = true;
		// With isInstalled false, LateUpdate takes the didSnap branch and follows the strand.
		isInstalled = false;
	}

	public void InstallInTarget(GameObject target) {
		gameObject.transform.parent = target.transform;
		isInstalled = true;
		didSnap = false;
		// Glasses end up parented to the object named "face" instead of the given target.
		if(isGlasses) {
			GameObject face = GameObject.Find("face");
			gameObject.transform.parent = face.transform;
		}
	}

	/// <summary>
	/// Passing false stops the tracking but leaves this accessory in the hair's accessories list.
	/// </summary>
	public void StopFollowingHair(bool removeFromArray) {
		if(removeFromArray && hairObjectToFollow != null && hairObjectToFollow.accessories.Contains(this)) {
			hairObjectToFollow.accessories.Remove(this);
		}
		didSnap = false;
		isInstalled = false;
		hairObjectToFollow = null;
	}
	
	public void DestroyAccessory() {
		if(this == null) {
			Debug.LogWarning("was NULL!");
			return;
		}

		if(parentGroup.spawnedAccessories.Contains(this.gameObject)) {
			parentGroup.spawnedAccessories.Remove(this.gameObject);
		}

		// Each child is expected to carry an Accessory, and each child starts its own fall.
		for(int i = 0; i < transform.childCount; ++i)
		{
		    Transform child = transform.GetChild(i);
		    Accessory hat = child.GetComponent<Accessory>();
		    hat.DestroyAccessory();
		}

		// The start point is raised by up to 0.01 and shifted sideways by up to 0.05 either way;
		// the end point lies 2.8 units lower at the same x.
		Vector3[] path = new Vector3[2];
		path[0] = path[1] = this.gameObject.transform.position;
		path[0].y += Random.value * 0.01f;
		float offset = Random.value * 0.1f - 0.05f;
		path[0].x = path[1].x = path[0].x + offset;
		path[1].y -= 2.8f;

		if(path[0].z > 0.45f) {
			path[0].z = 0.45f;
		}
		// When the move finishes, iTween calls RemoveMe on this object by name.
		iTween.MoveTo(this.gameObject, iTween.Hash("path",path, "time",0.8f, "name", "MoveHair", "oncomplete", "RemoveMe","oncompletetarget",this.gameObject, "easetype", "easeOutQuad"));
		iTween.RotateBy(this.gameObject, iTween.Hash("amount", new Vector3(0,0,Random.value - 0.5f), "time", 1.0f, "easetype", "easeInQuad"));
		// Clearing didSnap stops LateUpdate from pulling the object back onto the strand during
		// the fall.
		didSnap = false;
	}

	void RemoveMe() {
		MeshRenderer thisRenderer = this.gameObject.GetComponent<MeshRenderer>();
		for(int i = 0; i < thisRenderer.materials.Length; i ++) {
			Destroy(thisRenderer.materials[i]);
		}
		for(int i = 0; i < thisRenderer.sharedMaterials.Length; i ++) {
			Destroy(thisRenderer.sharedMaterials[i]);
		}
		Destroy(thisRenderer.material);
		Destroy(thisRenderer.sharedMaterial);
		
		Destroy(this.gameObject.GetComponent<AccessoryHolder>());
		Destroy(this.gameObject.GetComponent<MeshFilter>());
		Destroy(this.gameObject.GetComponent<MeshRenderer>());
		
		DestroyImmediate(this.gameObject);
	}

	
	void LateUpdate() {
		if(isInstalled) {
			updateHat();
		} else if(didSnap) {
			updateAccessory();
		}
	}
	
	void updateAccessory() {
		// The stored offset is added in the curve's local space, then converted to world space, so
		// the accessory moves and turns with the strand.
		Vector3 pos = hairObjectToFollow.customLineRenderer.transform.TransformPoint(hairObjectToFollow.customLineRenderer.m_Points[pointIndex].position + positionOffset);
		pos.z = zOffset;
		// Back hair sits a little deeper.
		if(belongsToBackHair) {
			pos.z = pos.z - 0.12f;
		}
		this.gameObject.transform.position = pos;
		this.gameObject.transform.rotation = Quaternion.Euler(0, 0, hairRotation() - initialAngle);
	}
	
	/// <summary>
	/// Only z eases toward zOffset, by 10*deltaTime of the gap, which is about one sixth per frame
	/// at 60 fps.
	/// </summary>
	void updateHat() {
		Vector3 position = this.gameObject.transform.position;
		Vector3 newPosition = this.gameObject.transform.position;
		newPosition.z = zOffset;
		newPosition = Vector3.Lerp(position, newPosition, 10.0f * Time.deltaTime);
		this.gameObject.transform.position = newPosition;
	}
	
	/// <summary>
	/// Returns, in degrees from -180 to 180, the world-space direction from point pointIndex back
	/// to point pointIndex-1.
	/// </summary>
	float hairRotation() {
		Vector3 from = hairObjectToFollow.customLineRenderer.transform.TransformPoint(hairObjectToFollow.customLineRenderer.m_Points[pointIndex-1].position);
		Vector3 to = hairObjectToFollow.customLineRenderer.transform.TransformPoint(hairObjectToFollow.customLineRenderer.m_Points[pointIndex].position);

		return Mathf.Atan2((float)from.y-to.y,(float)from.x-to.x) * 180 / 3.1415f;
	}
}
