using UnityEngine;

/// <summary>
/// A selection photo's two looks: the still shown while characters are disabled, and the live
/// character shown otherwise.
/// </summary>
public class RenderCharacter : MonoBehaviour {
	public GameObject disabledCharacter;
	public GameObject characterToRender;
}
