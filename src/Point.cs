/*
 * A plain holder for one Vector3 position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Point 
{
	public Vector3 p;	
}
