/*
 * Switches the PhotoBoothWallpaper material between six preset textures, a live camera feed and a
 * photo-roll image file. Each switch hides behind the wallpaper lifting and dropping.
 * animateWallpaperUp clears canCancel, setTextureState releases the previous camera or photo
 * texture, the new texture is assigned, and animateWallpaperDown sets canCancel again. The public
 * entry points return early while canCancel is false, and Update rebuilds _Rotation each frame
 * while a camera or photo texture exists.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public enum WallpaperState
{
	kNormal,
	kWebcam,
	kPhotoRoll,
}

public class WallpaperManager : MonoBehaviour {
	
	public GameObject animatedWallpaper;
	
	private bool isAnimating;
	
	private Material wallpaperMaterial;
	
	// Webcam stuffs
	private WebCamTexture webcamTexture;
	private Texture2D photoRollTexture;
	
	private WallpaperState wallpaperState;
	
	/// <summary>
	/// This is false from the start of the lift until the drop begins, and it blocks new switches.
	/// </summary>
	private bool canCancel = true;
	private int materialIndex = 1;
	private Coroutine textureChange;
	
	void OnDestroy()
	{
		resetWebcam();
	}
	
	// Use this for initialization
	void Start ()
	{
		GameObject bg = GameObject.Find("PhotoBoothWallpaper");
		wallpaperMaterial = bg.GetComponent<Renderer>().material;
		// Shows preset 1 at once, without animation, and leaves materialIndex at 2.
		ChangeTexture();
		
		animatedWallpaper.GetComponent<Animation>()["wallpaper_up"].speed = 1.0f;
		animatedWallpaper.GetComponent<Animation>()["wallpaper_down"].speed = 0.1f;
		
		wallpaperState = WallpaperState.kNormal;
	}
	
	private void resetPhotorollTexture()
	{
		if(photoRollTexture != null)
		{
			// Apply with makeNoLongerReadable set frees the CPU-side pixel copy before the texture
			// is destroyed.
			photoRollTexture.Apply(false, true);
			Destroy(photoRollTexture);
			photoRollTexture = null;
			
			Resources.UnloadUnusedAssets();
		}
	}
	
	private void resetWebcam()
	{
		if(webcamTexture != null)
		{
			webcamTexture.Stop();
			
			Destroy(webcamTexture);
			webcamTexture = null;
		}
	}
	
	private void setTextureState(WallpaperState newState)
	{
		// Same-state calls release nothing, so animatePhotoRoll frees the old photo itself before
		// loading another.
		if(newState == wallpaperState) return;
		
		resetPhotorollTexture();
		resetWebcam();
		// Update sets the matrix only for the webcam and the photo roll, so a preset starts plain.
		wallpaperMaterial.SetMatrix("_Rotation", Matrix4x4.identity);
		
		wallpaperState = newState;
	}
	
	public void toggleNormalTexture()
	{
		if(!canCancel) return;
		
		AnimateNormalTextureChange();
	}
	
	public void isOnPhotoPage(bool isOnPage)
	{
		if(webcamTexture == null) return;
		
		// The feed is paused off the photo page only when shouldUseLowPolyCharacters is true;
		// otherwise it keeps running.
		if(!SharedGameState.Instance.shouldUseLowPolyCharacters()) return;
		
		if(isOnPage)
		{
			if(!webcamTexture.isPlaying)
			{
				webcamTexture.Play();
			}
		}
		else
		{
			webcamTexture.Stop();
		}
	}
	
	public void startWebcam()
	{
		if(!canCancel || (wallpaperState == WallpaperState.kWebcam)) return;
		
		StartCoroutine(initWebcam());
	}
	
	public void showPhotoRoll()
	{
		if(!canCancel) return;
		
		Screenshot.LoadImageFromPhotoRoll(this.gameObject.name);
	}
	
	IEnumerator initWebcam()
	{
		yield return StartCoroutine(animateWallpaperUp());
		
		setTextureState(WallpaperState.kWebcam);
		
		// The camera may supply a different size than 720 × 1280; Update reads the actual width
		// and height back.
		webcamTexture = new WebCamTexture(720, 1280);
		
		// Prefer the first camera that is not front facing
		WebCamDevice[] devices = WebCamTexture.devices;
		// If every camera faces front, deviceName stays unset and the default device is used.
		for(int i = 0 ; i < devices.Length ; i++)
		{
			if(!devices[i].isFrontFacing)
			{
				webcamTexture.deviceName = devices[i].name;
				break;
			}
		}
		
		webcamTexture.Play();
		
		wallpaperMaterial.mainTexture = webcamTexture;
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(animateWallpaperDown());
	}
	
	IEnumerator animatePhotoRoll(string path)
	{
		yield return StartCoroutine(animateWallpaperUp());

		canCancel = false;
		
		resetPhotorollTexture();
		
		setTextureState(WallpaperState.kPhotoRoll);
		
		byte[] bytes = File.ReadAllBytes(path);
		
		// LoadImage resizes the texture to the decoded image, so 1024 × 1024 is only a starting
		// size.
		photoRollTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, true);
		photoRollTexture.LoadImage(bytes);
		
		wallpaperMaterial.mainTexture = photoRollTexture;
		yield return new WaitForEndOfFrame();
		
		CharacterAnimation anim = GameObject.Find("SetupScene").GetComponent<CharacterHolder>().characterAnimation;
		anim.PlayIdleAnimation();
		
		yield return StartCoroutine(animateWallpaperDown());
	}
	
	private void DidSelectPhoto(string message)
	{
		StartCoroutine(animatePhotoRoll(message));
	}
	
	
	private void AnimateNormalTextureChange()
	{
		if(!canCancel) return;
		
		//Prevent Double Corutine
		if(isAnimating)
		{
			StopCoroutine(textureChange);
		}
		
		isAnimating = true;
		textureChange = StartCoroutine(animatedTextureChange());
	}
	
	IEnumerator animateWallpaperUp()
	{
		canCancel = false;
		
		SoundManager.SharedInstance.PlaySoundClip("Sounds/photobooth_background_action");
		
		//Animate Wallpaper Up
		animatedWallpaper.GetComponent<Animation>()["wallpaper_up"].speed = 1.0f;
		animatedWallpaper.GetComponent<Animation>().Play("wallpaper_up");
		
		while(animatedWallpaper.GetComponent<Animation>().isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		
		yield break;
	}
	
	IEnumerator animateWallpaperDown()
	{
		//Animate Wallpaper Down
		animatedWallpaper.GetComponent<Animation>()["wallpaper_up"].speed = -1.0f;
		// The drop is the lift clip played backwards from its last frame.
		animatedWallpaper.GetComponent<Animation>()["wallpaper_up"].time = animatedWallpaper.GetComponent<Animation>()["wallpaper_up"].length;
		animatedWallpaper.GetComponent<Animation>().Play("wallpaper_up");
		
		// canCancel is restored as the drop starts, so a new switch can begin while the wallpaper
		// is still coming down.
		canCancel = true;
		
		while(animatedWallpaper.GetComponent<Animation>().isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// isAnimating clears only after the drop ends, which lets AnimateNormalTextureChange stop
		// a preset change that is still dropping.
		isAnimating = false;
		
		yield break;
	}
	
	IEnumerator animatedTextureChange()
	{
		yield return StartCoroutine(animateWallpaperUp());
		
		setTextureState(WallpaperState.kNormal);

		yield return new WaitForEndOfFrame();
		
		ChangeTexture();
		
		yield return StartCoroutine(animateWallpaperDown());
		
		yield break;
	}
	
	private void ChangeTexture()
	{
		// For example, materialIndex 6 loads PhotoBoothBg6 and wraps the index back to 1.
		string bgName = "PhotoBoothBg" + materialIndex;
		//Save the current wallpaper name
		SharedGameState.Instance.currentBackgroundName = bgName;
		
		Texture tex = Resources.Load("PhotoBooth/Textures/" + bgName) as Texture;
		
		wallpaperMaterial.mainTexture = tex;
		
		materialIndex++;
		
		if (materialIndex > 6) {
			materialIndex = 1;
		}
	}
	
	private void Update()
	{
		// Preset wallpapers keep the plain matrix set when the state changed.
		if (webcamTexture == null && photoRollTexture == null) return;
		
		float angle = 0.0f;
		
		float textureWidth, textureHeight;
		
		textureWidth = textureHeight = 1024.0f;
		
		float longer = 1024.0f;
		
		// Photo-roll images keep 1024 for width, height and longer side, with angle 0, so their
		// matrix is the identity.
		if (webcamTexture != null) {		
			textureWidth = webcamTexture.width;
			textureHeight = webcamTexture.height;
			
			angle = webcamTexture.videoRotationAngle;
		
			longer = webcamTexture.width;
			if (webcamTexture.height > longer) {
				longer = webcamTexture.height;
			}
		}
		
		// rotate about z axis
		Quaternion rotation = Quaternion.Euler(0, 0, angle);
		
		Vector2 center = new Vector2(0.5f, 0.5f);
		// Each side is scaled by its length over the longer side, so a 1280 × 720 feed gives 1 ×
		// 0.5625.
		Matrix4x4 translateImage = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3((float) textureWidth/longer, (float) textureHeight/longer, 1.0f));
		
		Matrix4x4 translateCenter = Matrix4x4.TRS(-center, Quaternion.identity, new Vector3(1.0f, 1.0f, 1.0f));
		Matrix4x4 translateBack	  = Matrix4x4.TRS(center, Quaternion.identity, new Vector3(1.0f, 1.0f, 1.0f));
		
		// The matrices apply right to left: they move the texture centre to the origin, rotate and
		// scale, then move back, so the image turns about its centre.
		wallpaperMaterial.SetMatrix("_Rotation", translateBack * translateImage * translateCenter);
	}
}
