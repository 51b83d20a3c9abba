/*
 * Hides or shows all direct children by toggling their active state; the object itself and deeper
 * descendants keep their own flags.
 */
using UnityEngine;

public class ShowHideRenderer : MonoBehaviour
{
	public void Hide()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject gameObject = base.transform.GetChild(i).gameObject;
			gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject gameObject = base.transform.GetChild(i).gameObject;
			gameObject.SetActive(true);
		}
	}
}
