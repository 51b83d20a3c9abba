/*
 * Limits input to one touch while enabled and turns multitouch back on when disabled.
 */
using UnityEngine;

public class MultitouchDisabler : MonoBehaviour 
{
	void OnEnable()
	{
		Input.multiTouchEnabled = false;
	}
	
	void OnDisable()
	{
		Input.multiTouchEnabled = true;
	}
}
