/*
 * Drives a character's face and body animation and its touch reactions in a Unity scene. Awake
 * loads the character's sound prefab, attaches follow, rotation and repeating helper components to
 * named scene objects, and counts the idle clips. A coroutine then waits for the "enter" clip to
 * nearly finish before setting canAnimate, starting idle and subscribing to finger-down events.
 * Each LateUpdate returns to idle when a repeating animation reports it has finished, and feeds
 * the mouse position to the follow and rotation helpers. Public Play methods queue reaction clips
 * and stop the repeating animations, and PlayIdleAnimation undoes the blow-dry inversion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterAnimation : MonoBehaviour
    {
        private Vector3 animationControlLeft;
        private Vector3 animationControlRight;
        /// <summary>
        /// Filled by AddFollowAnimation; LateUpdate moves each entry, and the hair dryer and idle
        /// methods toggle isInverted on the blow-dry group.
        /// </summary>
        private List<FollowAnimation> animations = new List<FollowAnimation>();
        private List<RotationAnimation> rotationAnimations = new List<RotationAnimation>();
        /// <summary>
        /// Holds only components whose initializationOk was true after Initialize.
        /// </summary>
        private List<RepeatingAnimation> repeatingAnimations = new List<RepeatingAnimation>();
        /// <summary>
        /// Count of consecutive clips idle1..idleN; PlayRandomIdleAnimation uses it as its upper
        /// bound.
        /// </summary>
        private int numberOfIdleAnimations;
        /// <summary>
        /// Set by the razor, face spray, shower and style methods so repeated calls do not queue
        /// their clips again; cleared only by the public PlayIdleAnimation.
        /// </summary>
        private bool isPlayingReactionAnimation;
        private CharacterSounds characterSounds;
        /// <summary>
        /// Stays false until enableAnimations finishes, so LateUpdate and every Play method do
        /// nothing during the entrance.
        /// </summary>
        private bool canAnimate;
        /// <summary>
        /// When false, the reaction methods skip their "_start" clip and sound, and
        /// PlayFaceAnimation does nothing.
        /// </summary>
        private bool canPlayAnimations;
        private int lastIdleIndex;
        /// <summary>
        /// A frame count. Starting at -200 means a pick at frame 0 is accepted, since 0 is not
        /// below -200 + 180 = -20.
        /// </summary>
        private int lastIdleTime = -200;

        private void Awake()
        {
        // The prefab must exist under Resources and carry a CharacterSounds component, because the
        // result is used without a null check.
        string soundsPath = "Characters/" + SharedGameState.Instance.currentCharacterName + "_Sounds";
        GameObject soundsObject = (GameObject) Instantiate(Resources.Load(soundsPath));
        this.characterSounds = soundsObject.GetComponent<CharacterSounds>();

        // GameObject.Find returns the first match in the scene, so these names should be unique; a
        // missing object only logs a warning. The eyeballs use the Always group, so the blow-dry
        // inversion never touches them.
        this.AddFollowAnimation("l_eyeball", 0.4f, 0.02f, 0.8f, AnimationGroup.kAnimationGroupAlways);
        this.AddFollowAnimation("r_eyeball", 0.4f, 0.02f, 0.8f, AnimationGroup.kAnimationGroupAlways);
    
        this.AddFollowAnimation("face", 0.2f, 0.02f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);
        this.AddFollowAnimation("head", 0.2f, 0.03f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);
        this.AddFollowAnimation("r_eyebrow", 0.2f, 0.01f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);
        this.AddFollowAnimation("l_eyebrow", 0.2f, 0.01f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);
        
        // The head gets both a positional follow and this rotation follow.
        this.AddRotationAnimation("head", 0.1f, 0.03f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);

        // Blink drives the eye-area objects on layer 5 at weight 0.5 and does not cross-fade to
        // idle. Reaction1 uses layer 0 and cross-fades back to idle.
        this.AddRepeatingAnimation(this.gameObject, new List<string> { "blink" }, new List<string> { "l_eyeball", "l_eyebrow", "l_over_eye", "l_under_eye", "r_eyeball", "r_eyebrow", "r_over_eye", "r_under_eye" }, 5, 0.5f, false, 1.5f, 0.6f);
        this.AddRepeatingAnimation(this.gameObject, new List<string> {"reaction1"}, new List<string> {}, 0, 0.5f, true, 10.0f, 0.8f);

        // Probes idle1, idle2 and so on, stopping at the first missing state. For example, if
        // idle1 to idle3 exist and idle4 does not, the count is 3.
        for (int i = 1; i < 999; ++i) {
            string idleName = "idle" + i;
            if (!this.GetComponent<Animation>()[idleName]) {
                this.numberOfIdleAnimations = i - 1;
                break;
            }
        }

        this.characterSounds.PlaySoundForAnimation("enter");

        SoundManager.SharedInstance.PlaySoundClip("Sounds/customer_enters");
        StartCoroutine(this.enableAnimations());
    }

    private void OnDestroy()
    {
        // Unsubscribes from the static event so a destroyed object receives no callbacks. Removing
        // a handler that was never added is harmless.
        FingerGestures.OnFingerDown -= OnFingerDown;
    }

    private IEnumerator enableAnimations() 
    {
        // Polls once per frame until the "enter" state reaches 95%. That state must exist, or the
        // indexer returns null.
        while (this.GetComponent<Animation>()["enter"].normalizedTime < 0.95f) {
            yield return new WaitForEndOfFrame();
        }
        
        // Cross-fades to idle1 at once; the second argument has no effect.
        this.PlayIdleAnimation(1, true);

        canAnimate = true;
        canPlayAnimations = true;
               
        // Subscribing only here means taps made during the entrance never re-roll
        // canPlayAnimations.
        FingerGestures.OnFingerDown += OnFingerDown;
    }

    private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Re-rolled on every touch, with about a 70% chance of being true.
        canPlayAnimations = Random.value > 0.3f;
    }

    private void AddRepeatingAnimation(GameObject target, List<string> animationNames, List<string> objectNames, int layer, float weight, bool crossFadeToIdle, float interval, float breakTime)
    {
        // The component stays attached even if initialization fails; it is just not tracked.
        RepeatingAnimation repeatingAnimation = target.AddComponent<RepeatingAnimation>();
        repeatingAnimation.animationNames = animationNames;
        repeatingAnimation.objectNames = objectNames;
        repeatingAnimation.layer = layer;
        repeatingAnimation.weight = weight;
        repeatingAnimation.shouldCrossFadeToIdle = crossFadeToIdle;
        repeatingAnimation.normalizedBreakTime = breakTime;
        repeatingAnimation.interval = interval;
        repeatingAnimation.Initialize();
        // Assigned after Initialize, so Initialize cannot see the sounds object.
        repeatingAnimation.characterSounds = characterSounds;
        if (!repeatingAnimation.initializationOk)
            return;
        this.repeatingAnimations.Add(repeatingAnimation);
    }
    private void AddFollowAnimation(string gameObjectName, float responsiveness, float offsetFactor, float returnFactor, AnimationGroup animationGroup)
    {
        GameObject objectForAnimation = GameObject.Find(gameObjectName);
        if (objectForAnimation == null)
        {
            Debug.LogWarning("could not find: " + gameObjectName);
            return;
        }
        FollowAnimation followAnimation = objectForAnimation.AddComponent<FollowAnimation>();
        followAnimation.responsiveness = responsiveness;
        followAnimation.offsetFactor = offsetFactor;
        followAnimation.returnFactor = returnFactor;
        // The local position at Awake time becomes the rest point the helper returns to.
        followAnimation.basePosition = objectForAnimation.transform.localPosition;
        followAnimation.animationGroup = animationGroup;
        this.animations.Add(followAnimation);
    }

    private void AddRotationAnimation(string gameObjectName, float responsiveness, float offsetFactor, float returnFactor, AnimationGroup animationGroup)
    {
        GameObject objectForAnimation = GameObject.Find(gameObjectName);
        if (objectForAnimation == null)
        {
            Debug.LogWarning("could not find: " + gameObjectName);
            return;
        }
        RotationAnimation rotationAnimation = objectForAnimation.AddComponent<RotationAnimation>();
        rotationAnimation.responsiveness = responsiveness;
        rotationAnimation.offsetFactor = offsetFactor;
        rotationAnimation.returnFactor = returnFactor;
        // Stores the z component of the world-space quaternion, not an angle in degrees.
        rotationAnimation.baseRotation = objectForAnimation.transform.rotation.z;
        rotationAnimation.animationGroup = animationGroup;
        this.rotationAnimations.Add(rotationAnimation);
    }

    //called after the animations finished playing
    void LateUpdate()
    {
        if (!this.canAnimate)
            return;

        var mouseIsDown = false;
        Vector3 mousePositionInLocalSpace = Vector3.zero;

        float deltaTime = Time.smoothDeltaTime;

        if (Input.GetMouseButton(0)) {
            mouseIsDown = true;
            mousePositionInLocalSpace = GetMousePosition();
        }

        // Runs before the lag filter below, so a finished repeating animation still returns the
        // character to idle during slow frames.
        foreach (RepeatingAnimation ra in this.repeatingAnimations) {
            if (ra.checkAnimationDidFinish(deltaTime)) {
                this.PlayIdleAnimation();
            }
        }

        //ignore major lag spikes
        if (deltaTime > 0.1f)
            return;

        if (deltaTime < 0.001f)
            return;

        // When the button is up the position stays at zero, and the helpers get mouseIsDown =
        // false to tell the cases apart.
        foreach (FollowAnimation a in this.animations) {
            a.follow(mousePositionInLocalSpace, mouseIsDown, deltaTime);
        }
        foreach (RotationAnimation a in this.rotationAnimations) {
            a.follow(mousePositionInLocalSpace, mouseIsDown, deltaTime);
        }
    }
    /// <summary>
    /// Inverts every blow-dry helper and plays "blowdry" at double speed, but leaves
    /// isPlayingReactionAnimation unchanged.
    /// </summary>
    public void PlayHairDryerAnimation()
    {
        if (!this.canAnimate)
            return;

        foreach (RepeatingAnimation ra in this.repeatingAnimations) {
            ra.stopAnimation();
        }

        foreach (FollowAnimation a in this.animations) {
            if (a.animationGroup == AnimationGroup.kAnimationGroupBlowDry) {
                a.isInverted = true;
            }
        }
        foreach (RotationAnimation a in this.rotationAnimations) {
            if (a.animationGroup == AnimationGroup.kAnimationGroupBlowDry) {
                a.isInverted = true;
            }
        }

        if (this.GetComponent<Animation>()["blowdry"] == null)
            return;

        this.GetComponent<Animation>()["blowdry"].speed = 2f;
        this.GetComponent<Animation>().CrossFade("blowdry", 0.5f);
    }

    public void PlayRazorAnimation()
    {
        if (!this.canAnimate)
            return;

        // The start clip, if played, interrupts the current clip, and "razor" is queued behind it.
        // Without the start clip, "razor" waits behind whatever is playing.
        if (!this.isPlayingReactionAnimation) {
            if (this.canPlayAnimations) {
                this.characterSounds.PlaySoundForAnimation("razor_start");
                this.GetComponent<Animation>().CrossFadeQueued("razor_start", 0.3f, QueueMode.PlayNow);
            }
            this.GetComponent<Animation>().CrossFadeQueued("razor", 0.2f);
            this.isPlayingReactionAnimation = true;
        }

        foreach (RepeatingAnimation ra in this.repeatingAnimations) {
            ra.stopAnimation();
        }
    }

    public void PlayFaceSprayAnimation()
    {
        if (!this.canAnimate)
            return;

        if (!this.isPlayingReactionAnimation) {
            if (this.canPlayAnimations) {
                this.GetComponent<Animation>().CrossFadeQueued("face_spray_start", 0.3f, QueueMode.PlayNow);
                this.GetComponent<Animation>().CrossFadeQueued("face_spray", 0.2f);
                this.characterSounds.PlaySoundForAnimation("face_spray_start");
            } else {
                // Unlike the razor, shower and style paths, this branch plays the main clip
                // immediately instead of queueing it.
                this.GetComponent<Animation>().CrossFadeQueued("face_spray", 0.2f, QueueMode.PlayNow);
            }
            this.isPlayingReactionAnimation = true;
        }

        foreach (RepeatingAnimation ra in this.repeatingAnimations) {
            ra.stopAnimation();
        }
    }

    public void PlayShowerAnimation()
    {
        if (!this.canAnimate)
            return;

        if (!this.isPlayingReactionAnimation) {
            if (this.canPlayAnimations) {
                this.GetComponent<Animation>().CrossFadeQueued("shower_start", 0.3f, QueueMode.PlayNow);
                this.characterSounds.PlaySoundForAnimation("shower_start");
            }
            this.GetComponent<Animation>().CrossFadeQueued("shower", 0.2f);
            this.isPlayingReactionAnimation = true;
        }

        foreach (RepeatingAnimation ra in this.repeatingAnimations) {
            ra.stopAnimation();
        }
    }

    public void PlayFaceAnimation()
    {
        if (!this.canAnimate || !this.canPlayAnimations)
            return;

        // Jumps to a random point in the clip and freezes it with speed 0, giving a still random
        // face.
        if (this.GetComponent<Animation>()["photo_faces"] != null) {
            this.GetComponent<Animation>().Play("photo_faces");
            this.GetComponent<Animation>()["photo_faces"].normalizedTime = Random.value;
            this.GetComponent<Animation>()["photo_faces"].speed = 0f;
        }
    }

    public void PlayStyleAnimation()
    {
        if (!this.canAnimate)
            return;

        if (!this.isPlayingReactionAnimation) {
            if (this.canPlayAnimations) {
                this.GetComponent<Animation>().CrossFadeQueued("style_start", 0.3f, QueueMode.PlayNow);
                this.characterSounds.PlaySoundForAnimation("style_start");
            }
            this.GetComponent<Animation>().CrossFadeQueued("style", 0.2f);

            this.isPlayingReactionAnimation = true;
        }

        foreach (RepeatingAnimation ra in this.repeatingAnimations) {
            ra.stopAnimation();
        }
    }

    /// <summary>
    /// Called from LateUpdate when a repeating animation finishes, and public so other code can end
    /// a reaction.
    /// </summary>
    public void PlayIdleAnimation()
    {
        if (!this.canAnimate)
            return;

        foreach (RepeatingAnimation ra in this.repeatingAnimations) {
            ra.stopAnimation();
        }

        foreach (FollowAnimation a in this.animations) {
            if (a.animationGroup == AnimationGroup.kAnimationGroupBlowDry) {
                a.isInverted = false;
            }
        }
        foreach (RotationAnimation a in this.rotationAnimations) {
            if (a.animationGroup == AnimationGroup.kAnimationGroupBlowDry) {
                a.isInverted = false;
            }
        }

        this.PlayRandomIdleAnimation();

        this.isPlayingReactionAnimation = false;
    }

    void PlayIdleAnimation(int idleIndex, bool queueAnimation)
    {
        string idleName = "idle" + idleIndex;
        // Uses PlayNow, so it interrupts and clears any queued reaction clips.
        this.GetComponent<Animation>().CrossFadeQueued(idleName, 0.8f, QueueMode.PlayNow);
    }

    void PlayRandomIdleAnimation()
    {
        // The integer Range excludes its maximum, so the result lies in 1..numberOfIdleAnimations.
        int idleIndex = Random.Range(1, this.numberOfIdleAnimations + 1);
        // Within 180 frames (3 s at 60 fps) of the last accepted pick, a different index is
        // replaced by the previous one. For example, a pick at frame 100 holds until frame 280.
        if (idleIndex != lastIdleIndex && Time.frameCount < lastIdleTime + 60 * 3) {
            idleIndex = lastIdleIndex;
        } else {
            this.lastIdleTime = Time.frameCount;
        }

        this.lastIdleIndex = idleIndex;

        this.PlayIdleAnimation(idleIndex, false);
    }

    Vector3 GetMousePosition()
    {
        // Uses the camera's z position as the depth, and the result is in world space.
        Vector3 mousePositionInLocalSpace = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z));
        return mousePositionInLocalSpace;
    }
}
