/*
 * Waits five seconds after start, then fades to another scene: with startMenu set it advances a
 * shared counter, sets the current model name from it and loads "Salon"; otherwise it loads
 * "StartScreen".
 */
using UnityEngine;
using System.Collections;

public class TestLoad : MonoBehaviour {

	public bool startMenu;

	void Start () {
		StartCoroutine(loadScene());
		Resources.UnloadUnusedAssets();
	}

	IEnumerator loadScene(){
		yield return new WaitForSeconds(5);
		loadTheScene();
	}

	void loadTheScene(){
		Resources.UnloadUnusedAssets();
		if (startMenu) {
			SharedGameState.Instance.testModel++;
			// Counter 3 becomes 4 and wraps to 0, so values 0 and 2 select "Havanna" and 1 and 3
			// select "Mac".
			if(SharedGameState.Instance.testModel > 3){
				SharedGameState.Instance.testModel = 0;
			}
			switch(SharedGameState.Instance.testModel){
				case 0:
					SharedGameState.Instance.currentModel = "Havanna";
					break;
				case 1:
					SharedGameState.Instance.currentModel = "Mac";
					break;
				case 2:
					SharedGameState.Instance.currentModel = "Havanna";
					break;
				case 3:
					SharedGameState.Instance.currentModel = "Mac";
					break;
			}

			AutoFade.LoadLevel("Salon");
		} else {
			AutoFade.LoadLevel("StartScreen");
		}
	}
}
