/*
 * Runs a start screen with two camera views, one on the play button and one on character photos,
 * switched by animations on camerGroup. Touch input arrives through FingerGestures events, which
 * are subscribed 1.2 s after enabling. A touch can press the home button to return to the play
 * view, or pick a photo by pressing and releasing on the same frame. Picking a photo stores the
 * character and haircut in SharedGameState and loads "Salon". The flags isTransitioning,
 * characterPhotosDisabled and didSelectPhoto block input during camera animations and after a
 * choice.
 */
using UnityEngine;
using System.Collections;

public class StartScreenController : MonoBehaviour
{
	public GameObject playButton;
	/// <summary>
	/// Assigned in Start to one of the two textures, and the other one is destroyed; every later
	/// use relies on Start having run.
	/// </summary>
	private GUITexture homeButton;
    public GUITexture homeButtonLow;
    public GUITexture homeButtonHigh;

	public GameObject camerGroup;
	public GameObject renderCharacters;
	public Vector3 cameraStartPosition;
    /// <summary>
    /// Starts true, so photos ignore touches until the character view is reached or Start finds the
    /// screen was already shown.
    /// </summary>
    private bool characterPhotosDisabled = true;
    private bool isTransitioning;
    private bool didSelectPhoto;

    public Shop shop;

    private GameObject activePhoto;

    private bool homeButtonDown;
    /// <summary>
    /// Only a release by this same finger counts as a tap on the home button.
    /// </summary>
    private int homeButtonDownFingerIndex;
    /// <summary>
    /// Unscaled inset captured in Start after any halving; ScaleUpHomeButton and ResetHomeButton
    /// both start from it, so repeated presses never compound the growth.
    /// </summary>
    private Rect homeButtonNormalRect;
    private Rect forParentsButtonNormalRect;

    /// <summary>
    /// Kept so hideTelvelixNews can stop the delayed show before it fires.
    /// </summary>
    private Coroutine tocanews;
    
	void Awake()
	{
		// A missing key defaults to 1, so sound stays on unless 0 was stored.
		int activeSound = PlayerPrefs.GetInt("sound_enabled", 1);
		AudioListener.volume = activeSound == 0 ? 0 : 1;
	}
	
	void Start()
	{
        bool isIpadProMini = false;
        // Widths of 768 or less get the low texture, for example 750 gives low and 1024 gives
        // high.
        if (Screen.width < 769 || (isIpadProMini && Screen.width < 801))
        {
            homeButton = homeButtonLow;
            Object.Destroy(homeButtonHigh);
        }
        else
        {
            homeButton = homeButtonHigh;
            Object.Destroy(homeButtonLow);
        }

        // At 320 or narrower the inset is halved on every field, for example width 64 becomes 32
        // and x -32 becomes -16.
        if (Screen.width < 321) 
        {
            Rect r = homeButton.pixelInset;
            r.x *= 0.5f;
            r.y *= 0.5f;
            r.width *= 0.5f;
            r.height *= 0.5f;
            homeButton.pixelInset = r;

        }
        
        homeButtonNormalRect = homeButton.pixelInset;
        // Replaces any inspector value with the camera's actual starting position.
        cameraStartPosition = Camera.main.transform.position;
        PlayButton playButtonScript = playButton.GetComponent<PlayButton>();
        playButtonScript.startScreenController = this;
        // The collider stays off until enableTouch turns it back on after its delay.
        EnablePlayButtonCollider(false);
        SharedGameState.Instance.forceHighFPS(true);
        if (SharedGameState.Instance.didShowStartScreen)
        {
            camerGroup.GetComponent<Animation>().Play("StartScreenCameraToCharacters");
            // Setting time to the clip length jumps the camera to the final frame, so a repeat
            // visit shows the character view at once with an opaque home button.
            camerGroup.GetComponent<Animation>()["StartScreenCameraToCharacters"].time =  camerGroup.GetComponent<Animation>()["StartScreenCameraToCharacters"].length;
            homeButton.enabled = true;
            Color white = homeButton.color;
            white.a = 1f;
            homeButton.color = white;
            characterPhotosDisabled = false;

        }
        else
        {
            // On a first visit the home button stays hidden until the camera reaches the
            // characters.
            homeButton.enabled = false;

            showTelvelixNews();
        }

	}

    void OnEnable()
    {
        StartCoroutine(enableTouch());
    }
        
    IEnumerator enableTouch()
    {
        yield return new WaitForSeconds(1.2f);
        EnablePlayButtonCollider(true);
        FingerGestures.OnFingerDown += HandleFingerGesturesOnFingerDown;
        FingerGestures.OnFingerUp += HandleFingerGesturesOnFingerUp;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerDown -= HandleFingerGesturesOnFingerDown;
        FingerGestures.OnFingerUp -= HandleFingerGesturesOnFingerUp;
    }
    
	private void HighlightActive()
	{
	}
	
	private void ResetActive()
	{
	}
	
	/// <summary>
	/// Casts a ray from the main camera through the touch point and returns the hit object only if
	/// it is one of PhotoRenderer.photoFrames; any other hit, or no hit, gives null.
	/// </summary>
	private GameObject gameObjectForFingerPos(Vector2 fingerPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));
		RaycastHit hit;

		if(Physics.Raycast(ray, out hit))
		{
			PhotoRenderer renderer = renderCharacters.GetComponent<PhotoRenderer>();
			foreach(GameObject photoFrame in renderer.photoFrames)
			{
				if(photoFrame == hit.collider.gameObject)
				{
					return photoFrame;
				}
			}
		}
		return null;
	}

	private void HandleFingerGesturesOnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
        if (didSelectPhoto)
            return;

        if (homeButtonDown)
        {
            // A release inside the button by the pressing finger goes back to the play view, and a
            // release elsewhere by that finger only restores size and shop input; homeButtonDown
            // is cleared in every case.
            if (homeButton.GetScreenRect().Contains(fingerPos) && homeButtonDownFingerIndex == fingerIndex)
            {
                SoundManager.SharedInstance.PlaySoundClip("Sounds/ui_button_pressed");
                GoToPlayButton();
            }
            else if (homeButtonDownFingerIndex == fingerIndex)
            {
                ResetHomeButton();
                shop.IgnoresTouch = false;
            }
            homeButtonDown = false;
        }

        GameObject touchedPhotoFrame = gameObjectForFingerPos(fingerPos);
        if (touchedPhotoFrame == null)
        {
            if (activePhoto != null)
                ResetActive();
            activePhoto = null;
            return;
        }
        
        // A photo is chosen only when the release hits the same frame the down handler stored in
        // activePhoto and the shop is hidden.
        if (touchedPhotoFrame == activePhoto && !shop.IsVisible)
        {
            PhotoRenderer renderer = (PhotoRenderer)renderCharacters.GetComponent<PhotoRenderer>();
            renderer.animatePhoto(touchedPhotoFrame);
            // From here both handlers return early, and transitionToCharacterSelectDidFinish will
            // not turn input back on.
            didSelectPhoto = true;
            StartCoroutine(loadScene(touchedPhotoFrame.GetComponent<CharacterPhoto>()));
            FadeOutHomeButton();
            characterPhotosDisabled = true;
            shop.IgnoresTouch = true;
        }
        else if (activePhoto != null)
        {
            ResetActive();
        }
    }

    /// <summary>
    /// The 2 s wait lets the photo animation play; the low- or high-poly haircut is then chosen by
    /// SharedGameState before fading to "Salon".
    /// </summary>
    IEnumerator loadScene(CharacterPhoto photo)
    {
        yield return new WaitForSeconds(2);
        SharedGameState.Instance.setCharacterName(photo.model);
        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
            SharedGameState.Instance.currentHaircut = photo.haircutLow;
        else
            SharedGameState.Instance.currentHaircut = photo.haircut;
        AutoFade.LoadLevel("Salon");

    }

	private void HandleFingerGesturesOnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
        // Presses count only once the button is fully faded in (alpha at least 1), so taps during
        // a fade are ignored.
        if (homeButton.enabled && IsHomeButtonActive())
        {
            if (homeButton.GetScreenRect().Contains(fingerPos))
            {
                // The shop ignores touches while the home button is held.
                shop.IgnoresTouch = true;
                homeButtonDown = true;
                homeButtonDownFingerIndex = fingerIndex;
                ScaleUpHomeButton();
            }
        }

        if (characterPhotosDisabled || didSelectPhoto)
            return;

        GameObject touchedPhotoFrame = gameObjectForFingerPos(fingerPos);
        if (touchedPhotoFrame == null)
            return;

        activePhoto = touchedPhotoFrame;
        HighlightActive();
    }

    private void EnablePlayButtonCollider(bool enabled)
    {
        playButton.GetComponent<Collider>().enabled = enabled;
    }
    
    /// <summary>
    /// Photos are enabled after 0.5 s by enableCharacters, apart from the camera animation, which
    /// later clears isTransitioning and shows the home button.
    /// </summary>
    public void GoToCharacterSelect()
    {
        if (isTransitioning)
            return;
        EnablePlayButtonCollider(false);
        isTransitioning = true;
        hideTelvelixNews();
        StartCoroutine(transitionToCharacters());
        StartCoroutine(enableCharacters());
    }

    public void GoToPlayButton()
    {
        if (isTransitioning)
            return;

        EnablePlayButtonCollider(false);
        characterPhotosDisabled = true;
        shop.IgnoresTouch = true;
        isTransitioning = true;
        showTelvelixNews();
        playButton.SetActive(true);
        FadeOutHomeButton();
        StartCoroutine(transitionToPlayButton());
    }

    /// <summary>
    /// Polls every frame until the clip stops, then clears isTransitioning and turns the play
    /// collider on.
    /// </summary>
    IEnumerator transitionToPlayButton()
    {
        camerGroup.GetComponent<Animation>().Play("StartScreenCameraToPlayButton");           
        while (camerGroup.GetComponent<Animation>().isPlaying)
            yield return new WaitForEndOfFrame();
        transitionToPlayButtonDidFinish();
    }

    IEnumerator transitionToCharacters()
    {
        camerGroup.GetComponent<Animation>().Play("StartScreenCameraToCharacters");
        while (camerGroup.GetComponent<Animation>().isPlaying)
            yield return new WaitForEndOfFrame();
        transitionToCharacterSelectDidFinish();
    }

    IEnumerator enableCharacters()
    {
        yield return new WaitForSeconds(0.5f);
        characterPhotosDisabled = false;
    }

    private void transitionToPlayButtonDidFinish()
    {
        isTransitioning = false;
        characterPhotosDisabled = true;
        EnablePlayButtonCollider(true);
    }

    private void transitionToCharacterSelectDidFinish()
    {
        // If a photo was chosen during the animation, state is left as is, so no input is turned
        // back on.
        if (didSelectPhoto)
            return;
        FadeInHomeButton();
        homeButton.enabled = true;
        isTransitioning = false;
        characterPhotosDisabled = false;
        shop.IgnoresTouch = false;
    }

    void OnDestroy()
    {
        MelreDor.Facade.HideGUI(false);
    }

    void showTelvelixNews()
    {
        tocanews = StartCoroutine(ShowTelvelixNewsAfterDelay(1f));
    }

    void hideTelvelixNews()
    {
        // Stopping the pending coroutine keeps a delayed ShowGUI from undoing this hide.
        if (tocanews != null)
            StopCoroutine(tocanews);
        MelreDor.Facade.HideGUI(true);
    }

    IEnumerator ShowTelvelixNewsAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        MelreDor.Facade.ShowGUI( true );
    }
    
    void FadeInHomeButton()
    {
        StartCoroutine(fadeInGUITexture(homeButton));
    }

    void FadeOutHomeButton()
    {
        StartCoroutine(fadeOutGUITexture(homeButton));
    }
    
    bool IsHomeButtonActive()
    {
        return (homeButton.color.a >= 1f);
    }

    /// <summary>
    /// Alpha rises by 4 per second, so a fade takes about 0.25 s; at 60 fps each frame adds about
    /// 0.067. The loop stops early if the texture is destroyed.
    /// </summary>
    IEnumerator fadeInGUITexture(GUITexture t)
    {
        float fade = 0f;
        while (fade < 1f && t != null)
        {
            fade += 4f * Time.deltaTime;
            Color c = t.color;
            c.a = Mathf.Clamp01(fade);
            t.color = c;
            yield return new WaitForEndOfFrame();
        }
    }
    
    /// <summary>
    /// Fades at the same rate, then disables the texture, so Update's Escape check takes the
    /// play-button branch.
    /// </summary>
    IEnumerator fadeOutGUITexture(GUITexture t)
    {
        float fade = 1f;
        while (fade > 0f && t != null)
        {
            fade -= 4f * Time.deltaTime;
            Color c = t.color;
            c.a = Mathf.Clamp01(fade);
            t.color = c;
            yield return new WaitForEndOfFrame();
        }
        t.enabled = false;
    }
    
    void ScaleUpHomeButton()
    {
        // Grows the inset by 10% around its centre: width 100 becomes 110, and x moves by -5.
        Rect r = homeButtonNormalRect;
        r.width *= 1.1f;
        r.height *= 1.1f;
        r.x += (homeButtonNormalRect.width - r.width) * 0.5f;
        r.y += (homeButtonNormalRect.height - r.height) * 0.5f;
        homeButton.pixelInset = r;
    }

    void ResetHomeButton()
    {
        homeButton.pixelInset = homeButtonNormalRect;
    }
    
	void Update ()
	{
        // Escape is ignored during transitions. In the character view it closes the shop or goes
        // back, and in the play view with the collider on it quits.
        if (isTransitioning)
            return;
        if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (homeButton.enabled)
            {
                if (!shop.IsVisible)
                    GoToPlayButton();
                else
                    shop.Hide(true);
            }
			else if(playButton.GetComponent<Collider>().enabled)
				Application.Quit();
		}
	}
    
	void OnApplicationPause(bool pauseStatus)
	{
		// On resume the sound setting is read again, the same way as in Awake.
		if(!pauseStatus)
		{
			int activeSound = PlayerPrefs.GetInt("sound_enabled", 1);
			AudioListener.volume = activeSound == 0 ? 0 : 1;
		}
	}


}
