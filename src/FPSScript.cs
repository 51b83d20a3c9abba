/*
 * Shows frames per second from the smoothed frame time; e.g. 0.016 s gives "62.5".
 */
using UnityEngine;

public class FPSScript : MonoBehaviour 
{
	public GUIText fpsLabel;
	
	void Update()
	{
		var fps = 1.0f / Time.smoothDeltaTime;
		
		fpsLabel.text = fps.ToString("#,##0.0");
	}
}
