/*
 * Each call rotates the four colors one slot; the old hair color becomes the tip.
 */
using UnityEngine;

public class RainbowPaintBucket : PaintBucket {

	public override void WillSelectColor()
	{
		Color c = hairColor;
		hairColor = centerColor1;
		centerColor1 = centerColor2;
		centerColor2 = tipColor;
		tipColor = c;
	}
}
