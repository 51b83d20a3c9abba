/*
 * A tools-table button that takes a photo of the scene. Pressing it records the camera position,
 * and selecting it only acts if the camera has moved less than 0.05 since, so a drag does not fire
 * it. Action rejects repeats, hides the character button, adds a flash, plays a sound, disables
 * several colliders and touch input, and starts TakeSnapshot. TakeSnapshot renders the CameraPhoto
 * camera once, optionally saves its texture and returns the character to idle. animatePhoto then
 * removes the flash and, after 1.5 seconds, adds a PhotoBoothPhoto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CameraButton : ToolsTableButton {
    private Vector3 positionWhenPressed;
    /// <summary>
    /// Starting at -1000 lets the first press pass the 60-frame check.
    /// </summary>
    private int lastFrame = -1000;

    public override void ButtonHighlighted() {
        positionWhenPressed = Camera.main.transform.position;
    }

    public override void ButtonNormal() {

    }

    public override void DidSelectButton() {
        float distance = Vector3.Distance(Camera.main.transform.position, positionWhenPressed);
        if(distance > 0.05f) {
            return;
        }

        Action();

    }

    void Start() {
        // this is the background camera for the screenshots
        GameObject cameraPhoto = GameObject.Find("CameraPhoto");
        cameraPhoto.GetComponent<Camera>().enabled = false;
    }


    void Action() {
        // dont allow user to Sspam screenshots.
        if (Time.frameCount < (lastFrame + 60)) {
            return;
        }
        lastFrame = Time.frameCount;

        // A Flash here or a PhotoBoothPhoto on the photo object means a capture is still running;
        // Action adds the first, and animatePhoto adds the second.
        Flash existingFlash = gameObject.GetComponent<Flash>();
        if(existingFlash != null) {
            return;
        }

        GameObject photobooth = GameObject.Find("photobooth_photo");
        PhotoBoothPhoto existingPhoto = photobooth.GetComponent<PhotoBoothPhoto>();

        if (existingPhoto != null) {
            return;
        }

        // hide the random character button while the snapshot is taken
        GameObject b = GameObject.Find("SelectCharacterButtonHolder");
        ShowHideRenderer srend = b.GetComponent<ShowHideRenderer>();
        srend.Hide();

        // create a flash
        Flash flash = gameObject.AddComponent<Flash>();
        flash.flash();

        // play sound.
        SoundManager.SharedInstance.PlaySoundClip("Sounds/camera_action");

        // interaction with wallpaper button is causing timing issues with the half camera animation
        GameObject wallpaper = GameObject.Find("Wallpaper");
        if (wallpaper != null) {
            wallpaper.GetComponent<Collider>().enabled = false;
        }

        GameObject photoroll = GameObject.Find("PhotoRoll");
        if (photoroll != null) {
            photoroll.GetComponent<Collider>().enabled = false;
        }

        GameObject webcam = GameObject.Find("Webcam");
        if (webcam != null) {
            webcam.GetComponent<Collider>().enabled = false;
        }

        // The coroutine first waits 0.05 seconds, so everything below in Action runs before the
        // render.
        StartCoroutine(TakeSnapshot());

        GameObject setupScene = GameObject.Find("SetupScene");
        CharacterHolder characterBundle = setupScene.GetComponent<CharacterHolder>();
        characterBundle.characterAnimation.PlayFaceAnimation();


        TouchHandler touchHandler = GameObject.Find("TouchHandler").GetComponent<TouchHandler>();
        touchHandler.disableTouch = true;

        GameObject toolsTable = GameObject.Find("ToolsTable");
        if (toolsTable != null) {
            ToolsTable tableScript = toolsTable.GetComponent<ToolsTable>();
            tableScript.ForceToCameraPage();
        }
	}

    IEnumerator TakeSnapshot() {

        // wait for the button animations (move east, ... ) so we dont cut those off
        yield return new WaitForSeconds(0.05f);

        string characterName = SharedGameState.Instance.currentCharacterName;
        string backgroundName = SharedGameState.Instance.currentBackgroundName;

        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("name", characterName);
        eventParameters.Add("background", backgroundName);
        MelreDor.Facade.TrackEvent("Character Screenshot Taken", eventParameters, true);

        GameObject cameraPhoto = GameObject.Find("CameraPhoto");
        // The camera is enabled only for this one manual Render and disabled again, so it never
        // draws on its own; Start disables it at launch.
        cameraPhoto.GetComponent<Camera>().enabled = true;

        cameraPhoto.GetComponent<Camera>().Render();
        cameraPhoto.GetComponent<Camera>().enabled = false;

        // The default of 1 keeps saving on unless the preference is set to 0 or less.
        int snapshotEnabled = PlayerPrefs.GetInt("save_snapshots_enabled", 1);
        if (snapshotEnabled > 0) 
        {
	        Screenshot.SaveScreenshot(cameraPhoto.GetComponent<Camera>().targetTexture);
	    }

        Resources.UnloadUnusedAssets();

        // stop the faces animation
        GameObject setupScene = GameObject.Find("SetupScene");
        CharacterHolder characterBundle = setupScene.GetComponent<CharacterHolder>();
        characterBundle.characterAnimation.PlayIdleAnimation();

        StartCoroutine(animatePhoto());
    }

    IEnumerator animatePhoto() {
        // Relies on the Flash component added by Action still being present.
        Flash camFlash = this.gameObject.GetComponent<Flash>();
        camFlash.removeFlash();

        yield return new WaitForSeconds(1.5f);
        GameObject photobooth_photo = GameObject.Find("photobooth_photo");
        PhotoBoothPhoto photo = photobooth_photo.AddComponent<PhotoBoothPhoto>();
        photo.AnimatePhoto();
    }
}
