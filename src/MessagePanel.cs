using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's message box: a title and a body text.
/// </summary>
public class MessagePanel : MonoBehaviour {
	public Text Title;
	public Text Body;
}
