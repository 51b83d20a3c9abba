/*
 * Camera tool with no per-frame behaviour: Initialize only disables the Camera on the scene object
 * named CameraPhoto, and SetActive and Action do nothing.
 */
using UnityEngine;

public class ToolCamera : ToolImplementation {
	
	public override void Initialize () {
		GameObject cameraPhoto = GameObject.Find("CameraPhoto");
		cameraPhoto.GetComponent<Camera>().enabled = false;
	}
	
	public override void SetActive (bool active) {
		
	}
	
	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		
	}
}
