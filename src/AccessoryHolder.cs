/*
 * Holds the per-accessory settings (name, type flags, scale limits) and a shadow object, which
 * resetShadow returns to opaque white at height 0.001 with a flattened scale.
 */
using UnityEngine;

public class AccessoryHolder : MonoBehaviour {
	public string accessoryName;
	public bool isHat;
	public bool isGlasses;
	public GameObject accessoryShadow;
	public float shadowScale = 1.0f;
	public float maxAccessoryScale = 2.0f;
	public float minAccessoryScale = 0.5f;
	
	public void resetShadow() {
		if(accessoryShadow == null) {
			return;
		}
		// restore shadow to default parameters
		accessoryShadow.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,1.0f);
		Vector3 local = this.gameObject.transform.localPosition;
		local.y = 0.001f;
		accessoryShadow.transform.localPosition = local;
		// Example: shadowScale 2 gives scale 2, 1, 0.4.
		accessoryShadow.transform.localScale = new Vector3(shadowScale, 1.0f, shadowScale * 0.2f);
	}
}
