/*
 * A tool-table button that cycles the preset wallpaper through the WallpaperManager on its own
 * GameObject; its highlight hooks do nothing.
 */
using UnityEngine;

public class WallpaperButton : ToolsTableButton {
	
	public GameObject animatedWallpaper;
	public bool IgnoresTouch;
	
	private WallpaperManager manager;
	
	private Material wallpaperMaterial;
	
	private bool isAnimating;
	
	// Webcam stuffs
	private WebCamTexture webcamTexture;
	private Texture2D photoRollTexture;
	
	// Use this for initialization
	void Start ()
	{
		manager = gameObject.GetComponent<WallpaperManager>();
	}
	
	public override void DidSelectButton()
	{
		// IgnoresTouch leaves the wallpaper unchanged.
		if (IgnoresTouch) return;
		
		manager.toggleNormalTexture();
	}
	
	public override void ButtonHighlighted()
	{
	}
	
	public override void ButtonNormal()
	{
	}
}
