/*
 * Whenever a scene finishes loading, frees unused assets and then asynchronously loads the scene
 * given by SharedGameState.levelToLoad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
	private void OnLevelWasLoaded()
	{
		Resources.UnloadUnusedAssets();
		StartCoroutine(loadLevelAsync());
	}

	private IEnumerator loadLevelAsync()
	{
		yield return SceneManager.LoadSceneAsync(SharedGameState.Instance.levelToLoad);
	}
}
