/// <summary>
/// Two animation groups: kAnimationGroupAlways is value 0, and kAnimationGroupBlowDry is value 1.
/// </summary>
public enum AnimationGroup
{
	kAnimationGroupAlways,
	kAnimationGroupBlowDry
}
