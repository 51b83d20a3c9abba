/*
 * A ButtonListener whose three button callbacks do nothing; sceneToLoad is not read here.
 */
using UnityEngine;

public class ColliderButton : ButtonListener
{
	public string sceneToLoad;
	
	public override void ButtonNormal()
	{
	}
	
	public override void ButtonHighlighted()
	{
	}
	
	public override void DidSelectButton()
	{
	}
}
