/*
 * Converts screen positions to world space and picks colliders with rays from the main camera.
 */
using UnityEngine;

public class FingerUtils : MonoBehaviour
{
	public static Vector3 GetWorldPos(Vector2 screenPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		// Solves for where the ray crosses the z = 0 plane; e.g. origin z -10 and direction z 0.5
		// give t = 20.
		var t = -ray.origin.z/ray.direction.z;
		return ray.GetPoint(t);
	}
	
	public static bool tryPickObject(GameObject gameObject, Vector2 screenPos)
	{
		Ray ray =  Camera.main.ScreenPointToRay(screenPos);
		RaycastHit hit;
		
		// Only hits within 10 units along the ray count.
		if (gameObject.GetComponent<Collider>().Raycast(ray, out hit, 10))
		{
			return true;
		}

		return false;
	}

	public static GameObject PickObject(Vector2 screenPos)
	{
		Ray ray =  Camera.main.ScreenPointToRay(screenPos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			return hit.collider.gameObject;
		}
		return null;
	}
}
