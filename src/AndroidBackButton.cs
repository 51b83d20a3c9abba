using UnityEngine;

public class AndroidBackButton : MonoBehaviour {

	public Shop shop;
	private bool didExit = false;

	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// GetKey stays true while the key is held, so this stops the scene load from repeating.
		if(didExit){
			return;
		}

		if (Input.GetKey(KeyCode.Escape))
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
