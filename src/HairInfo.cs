/*
 * Inspector-set hair colors, color variance and back-hair flag for one object.
 */
using UnityEngine;

public class HairInfo : MonoBehaviour {
	public Color32 	rootColor;
	public Color32 	centerColor1;
	public Color32 	centerColor2; 
	public Color32 	baseColor;
	public Color32 	tipColor;
	public int 		hairVariance;
	public bool 	isBackHair = false;
}
