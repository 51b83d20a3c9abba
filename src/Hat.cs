using UnityEngine;

/// <summary>
/// Hat is an Accessory with isHat set as it starts.
/// </summary>
public class Hat : Accessory {
	
	// Use this for initialization

	void Start () {
		// Hides Accessory.Start, so startPosition is recorded here as well.
		isHat = true;
		startPosition = this.gameObject.transform.position;
	}
}
