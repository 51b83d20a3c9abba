/*
 * Moves the object at Start to a point near the screen's top-left corner, padding.x scaled from a
 * 320-pixel-wide reference, at its current camera depth.
 */
using UnityEngine;

public class AutoPlacement : MonoBehaviour
{
	public Vector2 padding;
	
	void Start() 
	{
		Vector2 pos;
		
		pos.x = pos.y = this.padding.x * Screen.width / 320f;
		
		Vector2 temp = new Vector3(pos.x, Screen.height - pos.y);
		
		Ray ray = Camera.main.ScreenPointToRay(temp);
		float z = Mathf.Abs(Camera.main.transform.position.z - this.gameObject.transform.position.z);
		this.gameObject.transform.position = ray.GetPoint(z);
	}
}
