using UnityEngine;

/* This class is responsible for showing the correct character within character setup scene. */

public class SetupScene : MonoBehaviour {

	GameObject character;
	public GameObject cameraHolder;
	public bool IgnoreHaircut;
	
	void Start () {
		
		// Passing false to forceHighFPS for this scene.
		SharedGameState.Instance.forceHighFPS(false);

		// --- Generate the character
		character = (GameObject) Instantiate(Resources.Load("Characters/"+SharedGameState.Instance.currentModel, typeof(GameObject)));
		// Parenting to cameraHolder makes the character follow that camera rig.
		character.transform.parent = cameraHolder.transform;

		// add character holder component
		CharacterHolder ch = gameObject.AddComponent<CharacterHolder>();
		ch.character = character;
		// SetupHair runs before any saved haircut is loaded into the holder.
		ch.SetupHair();

		if (!IgnoreHaircut) {

			// load last used haircut or default
			SaveHair.LoadHaircutIntoCharacterHolder(ch, SharedGameState.Instance.currentHaircut);

		}

		// add touch handler
		GameObject touchHandlerGO = new GameObject();
		touchHandlerGO.name = "TouchHandler";

		GameObject t = GameObject.Find("ToolsTable");
		ToolsTable tableScript = t.GetComponent("ToolsTable") as ToolsTable;

		TouchHandler th = touchHandlerGO.AddComponent<TouchHandler>();
		th.characterHolder = ch;
		th.toolsTable = tableScript;
		
		GameObject debugGO = GameObject.Find("Debug");
		// SaveHair is only added when the Debug object is active; Find returns null otherwise.
		if (debugGO != null) {
			debugGO.AddComponent<SaveHair>();
		}
	}
}
