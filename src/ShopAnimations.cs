/*
 * Animates the shop panel in and out with iTween. Appearing grows it from a tenth of unit scale
 * and moves it from the bottom centre of the screen to its recorded layout spot, with a canvas
 * fade-in; disappearing does the reverse. An Idle/Animating state lets only one transition start
 * at a time. The caller's completion action is stored and run from the scale tween's oncomplete
 * message after the state returns to Idle. The purchase animation wraps the disappear animation
 * with a white full-screen flash and glitter particles.
 */
using System;
using UnityEngine;

public class ShopAnimations : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Durations are in seconds. The easing values are iTween ease names: appearing eases out and
    /// disappearing eases in.
    /// </summary>
    public struct Animation {
        public static string   Name               = "Transition";
        public static float    Duration           = 0.25f;
        public static float    ParticlesDuration  = 3f;

        public static string   EasingIn           = "easeInQuart";
        public static string   EasingOut          = "easeOutQuart";

        public struct Scale {
            public static string   Name           = Animation.Name + "Scale";
            /// <summary>
            /// An absolute local scale of (0.1, 0.1, 0.1), not a fraction of the panel's own scale.
            /// </summary>
            public static Vector3  Value          = Vector3.one * 0.1f;
        }

        public struct FadeAlpha {
            public static string   Name           = Animation.Name + "Alpha";
            public static float    Value          = 0.1f;    
        }

        public struct Move {
            public static string   Name           = Animation.Name + "Move";
            public static Vector3  Value          = Vector3.zero;
        }
    }
    #endregion

    [System.Flags]
    enum     AnimationState {
        Idle      = 0,
        Animating = 1
    }

    Vector3        originalPosition;
    Vector3        originalScale;
    AnimationState state            = AnimationState.Idle;
    /// <summary>
    /// Set by each start call and overwritten by the next one, so only the latest caller's action
    /// runs.
    /// </summary>
    Action         completion       = null;
    ParticleSystem particles        = null;

    void Awake() 
    {
        // These layout values are what RestorePositionAndScale returns to before every animation.
        originalPosition = gameObject.transform.localPosition;
        originalScale    = gameObject.transform.localScale;
    }

    /// <summary>
    /// A NaN duration means Animation.Duration is used, so 0 remains a valid explicit duration.
    /// </summary>
    public void   StartAppearAnimation(float duration = float.NaN, Action completionAction = null) {
        var animating = State.AssertAndChangeState(ref state, AnimationState.Idle, AnimationState.Animating);
        if (!animating) {
            return;
        }

        completion    = completionAction;
        duration      = !float.IsNaN(duration) ? duration : Animation.Duration;

        var originPosition = GetAnimationOriginPosition();

        // Restoring first undoes the shrunken, moved transform left by an earlier disappear, so
        // ScaleFrom and MoveFrom end at the real layout.
        RestorePositionAndScale();
        // Only this scale tween sends OnAnimationCompletion, so the stored action runs once per
        // animation even though two tweens play.
        iTween.ScaleFrom(gameObject, iTween.Hash(
            "scale"         , Animation.Scale.Value, 
            "islocal"       , true, 
            "time"          , duration,
            "name"          , Animation.Scale.Name,
            "easetype"      , Animation.EasingOut,
            "oncomplete"    , "OnAnimationCompletion",
            "oncompletetarget", gameObject
        ));
        iTween.MoveFrom(gameObject, iTween.Hash(
            "position"      , originPosition, 
            "islocal"       , true,
            "time"          , duration,
            "name"          , Animation.Move.Name,
            "easetype"      , Animation.EasingOut
        ));
        this.CanvasFadeIn(duration);
    }

    public void StartDisappearAnimation(float duration = float.NaN, Action completionAction = null) {
        var animating = State.AssertAndChangeState(ref state, AnimationState.Idle, AnimationState.Animating);
        if (!animating) {
            return;
        }

        completion    = completionAction;
        duration      = !float.IsNaN(duration) ? duration : Animation.Duration;

        var originPosition = GetAnimationOriginPosition();

        RestorePositionAndScale();
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale"         , Animation.Scale.Value, 
            "islocal"       , true, 
            "time"          , duration,
            "name"          , Animation.Scale.Name,
            "easetype"      , Animation.EasingIn,
            "oncomplete"    , "OnAnimationCompletion",
            "oncompletetarget", gameObject
        ));
        iTween.MoveTo(gameObject, iTween.Hash(
            "position"      , originPosition,
            "islocal"       , true,
            "time"          , duration,
            "name"          , Animation.Move.Name,
            "easetype"      , Animation.EasingIn
        ));
        this.CanvasFadeOut(duration);
    }

    public void StartPurchaseAnimation(float duration = float.NaN, Action completion = null) 
    {
        // With the 0.25 s the shop passes, the flash fades out over 0.025 s and back in over 2.5
        // s, and particleStart is max(0.025, 0.25 - 3) = 0.025 s. The completion is handed to
        // StartDisappearAnimation, so it runs once the panel has shrunk away.
        duration       = !float.IsNaN(duration) ? duration : Animation.Duration;
        var timeScale  = 10f;
        var flashFadeOut = 0.1f * duration;
        var flashFadeIn  = timeScale * duration;
        var particleStart= Mathf.Max(flashFadeOut, duration - Animation.ParticlesDuration);

        StartDisappearAnimation(duration, completion);
        this.WaitForSecondsAndRun(particleStart, () => {
            this.StartParticles("Shop/PurchaseGlitter");
        });
        this.FullscreenFadeOutIn(flashFadeOut, flashFadeIn, Color.white);
    }

    void OnAnimationCompletion() 
    {
        // Idle is set before the completion runs, so the completion may start the next animation.
        state = AnimationState.Idle;
        if (completion != null) {
            completion();
        }
    }

    void RestorePositionAndScale() 
    {
        gameObject.transform.localScale    = originalScale;
        gameObject.transform.localPosition = originalPosition;
    }

    Vector3 GetAnimationOriginPosition() 
    {
        var cam = Camera.main;
        if (cam != null) {
            // Bottom centre of the screen in pixels, for example (540, 0, 0) on a 1080-wide
            // screen, in the parent's space as the tweens are local. Without a main camera the
            // result is (0, 0, 0).
            Vector3 bottomCentre = cam.ViewportToScreenPoint(new Vector3(0.5f, 0f, 0f));
            return transform.parent != null ? transform.parent.InverseTransformPoint(bottomCentre) : bottomCentre;
        }
        return Animation.Move.Value;
    }
}
