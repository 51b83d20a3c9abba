/*
 * Fades the screen and audio out, loads a level through a loader scene, then fades back in. The
 * static LoadLevel calls reach one persistent instance, created on first use, which stores the
 * level name and runs the Fade coroutine. Fade draws a full-screen colour quad each frame through
 * FullscreenQuad and hands the name to SharedGameState before loading "LoaderScene".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class AutoFade : MonoBehaviour {

    private static AutoFade m_Instance = null;

    /* The level to load */
    private string m_LevelName = string.Empty;

    // singleton pattern
    private static AutoFade Instance {
        get {
            if(m_Instance == null) {
                GameObject _container = new GameObject("AutoFade");
                m_Instance = _container.AddComponent<AutoFade>();
            }
            return m_Instance;
        }
    }

    private void Awake() {
        // Keeps the object, and so the running coroutine, alive across the scene load in the
        // middle of Fade.
        DontDestroyOnLoad(this);
        m_Instance = this;
    }

    private IEnumerator Fade(float aFadeOutTime, float aFadeInTime, Color aColor) {
		bool isSoundOff = PlayerPrefs.GetInt("sound_enabled", 1) == 0;
		float originalVolume = !isSoundOff ? 1.0f : 0.0f;
        // fade out (screen is covered with the fade color)
        float f = 0.0f;
        while (f < 1.0f) {
            // Waiting for the end of the frame lets the quad draw over the rendered frame.
            yield return new WaitForEndOfFrame();
            f = Mathf.Clamp01(f + Time.deltaTime / aFadeOutTime);
            FullscreenQuad.DrawFullScreenQuad(aColor, f);
            AudioListener.volume = originalVolume - f;
        }
        // load new level
        if(m_LevelName != string.Empty) {
            SharedGameState.Instance.levelToLoad = m_LevelName;
            SceneManager.LoadScene("LoaderScene");
        }
        // fade in (screen goes "see through")
        while (f > 0.0f) {
            yield return new WaitForEndOfFrame();
            f = Mathf.Clamp01(f - Time.deltaTime / aFadeInTime);
            FullscreenQuad.DrawFullScreenQuad(aColor, f);
            AudioListener.volume = originalVolume - f;
        }
		AudioListener.volume = originalVolume;
    }

    private void StartFade(float aFadeOutTime, float aFadeInTime, Color aColor) {
        StartCoroutine(Fade(aFadeOutTime, aFadeInTime, aColor));
    }

    /* PUBLIC */

    public static void LoadLevel(string aLevelName, float aFadeOutTime, float aFadeInTime , Color aColor) {
        Instance.m_LevelName = aLevelName;
        Instance.StartFade(aFadeOutTime, aFadeInTime, aColor);
    }

    public static void LoadLevel(string alevelname) {
        LoadLevel(alevelname, 0.2f, 1.2f, Color.white);
    }
}
