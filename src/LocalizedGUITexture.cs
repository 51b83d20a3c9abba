/*
 * On Awake, picks the texture whose language entry matches the system language and sizes the
 * GUITexture's pixel inset to it, or uses the default texture when nothing matches.
 */
using UnityEngine;

public class LocalizedGUITexture : MonoBehaviour {
	public string[] languages;
	public Texture2D[] textures;
	public Texture2D defaultTexture;

	void Awake () {

		if (!correctParameters())
			return;

		string systemLanguage = Application.systemLanguage.ToString ();
		int languageIndex = -1;
		
		// There is no break, so if a language is listed twice, the last match wins.
		for (int i = 0; i < languages.Length; i++) {
			if (languages[i] == systemLanguage) languageIndex = i;
		}
		
		if (languageIndex > -1) {
			Texture2D tex = textures[languageIndex];
			gameObject.GetComponent<GUITexture>().texture = tex;
			
			Rect rect = gameObject.GetComponent<GUITexture>().pixelInset;
			rect.width = tex.width;
			rect.height = tex.height;
			
			gameObject.GetComponent<GUITexture>().pixelInset = rect;
		} else {
			gameObject.GetComponent<GUITexture>().texture = defaultTexture;
		}

	}

	bool correctParameters () {
		// The arrays must be non-empty and parallel; otherwise Awake changes nothing.
		return (languages.Length > 0 && languages.Length == textures.Length);
	}
}
