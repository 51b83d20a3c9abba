/*
 * Plain per-vertex data holder: position, 32-bit color, and a width defaulting to 0.01.
 */
using UnityEngine;

public class CustomLineVertex {
	
	public Vector3 position = Vector3.zero;
	public Color32 color = new Color32();
	public float width = 0.01f;
}
