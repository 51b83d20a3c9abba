/*
 * Opens the wallpaper manager's photo roll on selection; unless dontHideButton is set, the button
 * deactivates itself at start and the manager is never looked up.
 */
using UnityEngine;

public class PhotoRollButton : ToolsTableButton {
	
	public GameObject wallpaperManagerHolder;
	private WallpaperManager manager;

	public bool dontHideButton = false;

	void Start()
	{
		if (dontHideButton)
			initManager();
		else
			gameObject.SetActive(false);
	}

	void initManager() {
		manager = wallpaperManagerHolder.GetComponent<WallpaperManager>();
	}
	
	public override void DidSelectButton() {
		manager.showPhotoRoll(); 
	}
	
	public override void ButtonHighlighted() {
	
	}
	
	public override void ButtonNormal() {
		
	}
}
