using UnityEngine;

public class WebcamButton : ToolsTableButton {

	public GameObject wallpaperManagerHolder;
	
	private WallpaperManager manager;
	
	// Use this for initialization
	void Start () {
		if(shouldHideWebcam())
		{
			gameObject.SetActive(false);
		}
		else {
			manager = wallpaperManagerHolder.GetComponent<WallpaperManager>();
		}
	}
	
	private bool shouldHideWebcam()
	{
		#if UNITY_IPAD
			return true;
		#else
			return false;
		#endif
	}
	
	public override void DidSelectButton()
	{
		manager.startWebcam();
	}
	
	public override void ButtonHighlighted()
	{
	}
	
	public override void ButtonNormal()
	{
	}

}
