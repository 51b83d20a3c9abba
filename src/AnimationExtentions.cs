/*
 * Extension methods that any MonoBehaviour can call for UI fades, a full-screen colour fade out
 * and back in, one-shot particle effects and delayed actions. The timed effects run as coroutines
 * on the calling behaviour, so they stop if that behaviour is disabled or destroyed. Only one
 * particle system is tracked at a time, in a static field shared by every caller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public static class AnimationExtentions
{
    #region Fields

    /// <summary>
    /// The single live particle system from StartParticles, or null; RemoveParticles destroys its
    /// GameObject and clears it.
    /// </summary>
    static ParticleSystem particles;

    #endregion

    #region MonoBehaviour Extentions

    /// <summary>
    /// Every Graphic under the object drops to 0.1 alpha at once, then fades to full alpha over
    /// duration seconds of scaled time.
    /// </summary>
    public static void CanvasFadeIn<T>(this T gameObject, float duration) where T : MonoBehaviour
    {
        Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();

        foreach (var graphic in graphics)
        {
            CanvasRenderer canvasRenderer = graphic.GetComponent<CanvasRenderer>();

            if (canvasRenderer != null)
            {
                canvasRenderer.SetAlpha(0.1f);
            }

            graphic.CrossFadeAlpha(1.0f, duration, false);
        }
    }

    /// <summary>
    /// Mirror of CanvasFadeIn: graphics jump to full alpha, then fade to 0.1, so they stay faintly
    /// visible rather than vanishing.
    /// </summary>
    public static void CanvasFadeOut<T>(this T gameObject, float duration) where T : MonoBehaviour
    {
        Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();

        foreach (var graphic in graphics)
        {
            CanvasRenderer canvasRenderer = graphic.GetComponent<CanvasRenderer>();

            if (canvasRenderer != null)
            {
                canvasRenderer.SetAlpha(1.0f);
            }
            
            graphic.CrossFadeAlpha(0.1f, duration, false);
        }
    }

    public static void FullscreenFadeOutIn<T>(this T gameObject, float aFadeOutTime, float aFadeInTime, Color aColor) where T : MonoBehaviour
    {
        gameObject.StartCoroutine(FullscreenFadeOutInCoroutine(aFadeOutTime, aFadeInTime, aColor));
    }

    static IEnumerator FullscreenFadeOutInCoroutine(float aFadeOutTime, float aFadeInTime, Color aColor)
    {
        // t is the overlay amount passed to the quad: it climbs to 1, then falls back to 0. With
        // aFadeOutTime 0.5 at 60 fps, each frame adds about 0.033, so the climb takes about 30
        // frames. A time of zero makes the step infinite, and the clamp jumps t straight to the
        // end.
        float t = 0.0f;

        while (t < 1)
        {
            yield return new WaitForEndOfFrame();
            t = Mathf.Clamp01(t + Time.deltaTime / aFadeOutTime);
            FullscreenQuad.DrawFullScreenQuad(aColor, t);
        }

        while (t > 0)
        {
            yield return new WaitForEndOfFrame();
            t = Mathf.Clamp01(t - Time.deltaTime / aFadeInTime);
            FullscreenQuad.DrawFullScreenQuad(aColor, t);
        }
    }

    public static void StartParticles<T>(this T gameObject, string name) where T : MonoBehaviour
    {
        // Any earlier effect is destroyed first, so a new call replaces it.
        RemoveParticles();

        GameObject prefab = Resources.Load<GameObject>(name);
        GameObject particlesGameObject = prefab != null ? MonoBehaviour.Instantiate(prefab) : null;
        float cameraDistance = 1.0f;
        Transform trans = particlesGameObject != null ? particlesGameObject.GetComponent<Transform>() : null;

        Camera cam = Camera.main;

        if (particlesGameObject == null || trans == null || cam == null)
        {
            Debug.LogError("StartParticles error. Check prefab name or that main camera is present.");
            return;
        }

        // Places the effect one unit in front of the main camera and turns it to face the camera.
        trans.position = cam.transform.position + cam.transform.forward * cameraDistance;
        trans.LookAt(cam.transform);

        particles = particlesGameObject.GetComponent<ParticleSystem>();
        particles.Play();

        gameObject.StartCoroutine(RemoveParticlesAfterDeath());
    }

    public static void WaitForSecondsAndRun<T>(this T gameObject, float seconds, System.Action action) where T : MonoBehaviour
    {
        gameObject.StartCoroutine(WaitForSecondsAndRunCoroutine(seconds, action));
    }

    static IEnumerator WaitForSecondsAndRunCoroutine(float seconds, System.Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    static IEnumerator RemoveParticlesAfterDeath()
    {
        // A null field skips the loop below, and the call to RemoveParticles then does nothing.
        if (particles == null)
        {
            yield return 0;
        }

        // Polls every half second until the system has no live particles, then destroys it.
        while (particles != null && particles.IsAlive())
        {
            yield return new WaitForSeconds(0.5f);
        }

        RemoveParticles();
    }

    private static void RemoveParticles()
    {
        if (particles != null)
        {
            GameObject.Destroy(particles.gameObject);
            particles = null;
        }
    }

    #endregion
}
