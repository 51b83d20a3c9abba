using UnityEngine;

public class AndroidBackButton : MonoBehaviour {

	public Shop shop;
	private bool didExit = false;

	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Once the scene load has started, later presses are ignored.
		if(didExit){
			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(shop == null || !shop.IsVisible){
				didExit = true;
				AutoFade.LoadLevel("StartScreen");   
			}
			else{
				shop.Hide(true);
			}
		  
		}
	}
}
