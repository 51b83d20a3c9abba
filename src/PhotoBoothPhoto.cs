/*
 * Runs the printed-photo sequence of the photo booth. AnimatePhoto plays the slide-in clip,
 * disables the global TouchHandler, and after 1.9 seconds marks the photo as blocking touch. Once
 * the slide clip is nearly finished, a held mouse button starts a lerp downward and restores the
 * camera flash overlay, the character button, and any wallpaper, photo roll and webcam colliders.
 * When the photo reaches its target it snaps back to its start, plays its idle clip, re-enables
 * touch and removes this component.
 */
using UnityEngine;
using System.Collections;

public class PhotoBoothPhoto : MonoBehaviour {
    /// <summary>
    /// Set 1.9 seconds after AnimatePhoto and cleared when the photo is dismissed.
    /// </summary>
    public bool isBlockingTouch = false;
    public bool isAnimating = false;
    /// <summary>
    /// Latches once; until the slide clip reaches 97% of its length, Update does nothing.
    /// </summary>
    bool didFinishAnimation = false;
    private Vector3 targetPosition;
    private Vector3 startPosition;
    private Vector3 startLocalposition;
    
    void Start() {
        // Local position captured at Start and restored after the photo slides away, so the photo
        // object can be reused for the next slide.
        startPosition = this.gameObject.transform.localPosition;
    }
    
    public void AnimatePhoto() {
        
        (this.gameObject.GetComponent("Animation") as Animation).Stop();
        (this.gameObject.GetComponent("Animation") as Animation).Play("photo_slide");
        
        TouchHandler touchHandler = GameObject.Find("TouchHandler").GetComponent("TouchHandler") as TouchHandler;
        touchHandler.disableTouch = true;
        targetPosition = this.gameObject.transform.localPosition;
        // Only the local y changes, to -0.4; x and z keep their current values.
        targetPosition.y = -0.4f;
        
        StartCoroutine(StartWaitingForTouch());
    }
    
    IEnumerator StartWaitingForTouch() {
        yield return new WaitForSeconds(1.9f); //time in seconds
        isBlockingTouch = true;
        isAnimating = false;
        
    }
    
	void Update () {
        
        // Requires an Animation component with a "photo_slide" clip, because the state is looked
        // up by that name every frame.
        if(!didFinishAnimation && this.gameObject.GetComponent<Animation>()["photo_slide"].normalizedTime >= 0.97f) {
            didFinishAnimation = true;
        }
        if(!didFinishAnimation) {
            return ;
        }
        
        if(isAnimating) {
            
            // Lerping by deltaTime * 3 covers a fixed fraction of the remaining distance each
            // frame (about 5% at 60 fps), so the motion eases out. The snap happens once the photo
            // is within 0.1 units.
            this.gameObject.transform.localPosition = Vector3.Lerp(this.gameObject.transform.localPosition, targetPosition, Time.deltaTime * 3);
            if(Vector3.Distance(this.gameObject.transform.localPosition, targetPosition) < 0.1f) {
                isAnimating = false;
                TouchHandler touchHandler = GameObject.Find("TouchHandler").GetComponent("TouchHandler") as TouchHandler;
                touchHandler.disableTouch = false;
                this.gameObject.transform.localPosition = startPosition;
                (this.gameObject.GetComponent("Animation") as Animation).Play  ("photo_idle");
                isBlockingTouch = false;
                // Destroys only this component, not the GameObject, so the dismissal runs once and
                // the photo stays in the scene.
                Destroy(this);
                return;
            }
            
        }
        
        // GetMouseButton is true while the button is held; isAnimating stops repeated presses from
        // restarting the slide.
        if(!isAnimating && Input.GetMouseButton(0)) {
            
            isAnimating = true;
            GameObject cameraObject = GameObject.Find("Camera");
            Flash flash = cameraObject.GetComponent("Flash") as Flash;
            flash.removeBlack();
            
            GameObject selectCharacterButton = GameObject.Find("SelectCharacterButtonHolder");
            ShowHideRenderer toggle = selectCharacterButton.GetComponent("ShowHideRenderer") as ShowHideRenderer;
            toggle.Show();
            
            GameObject wallpaperButton = GameObject.Find ("Wallpaper");
            // Each button is optional and is re-enabled only if it exists in the scene.
            if( wallpaperButton != null) {
                wallpaperButton.GetComponent<Collider>().enabled = true;
            }
            GameObject photoButton = GameObject.Find ("PhotoRoll");
            if( photoButton != null) {
                photoButton.GetComponent<Collider>().enabled = true;
            }
            GameObject webCamButton = GameObject.Find ("Webcam");
            if( webCamButton != null) {
                webCamButton.GetComponent<Collider>().enabled = true;
            }
        }
	}
}
