/*
 * Sways an object about its local Z axis based on a followed point. follow, called each frame,
 * eases an angle offset toward a target while the finger is down, and shrinks it by returnFactor
 * after release.
 */
using UnityEngine;

public class RotationAnimation : MonoBehaviour
{
	private float animationOffset;

	public float responsiveness;

	public float offsetFactor;

	public float returnFactor;

	public float baseRotation;

	public AnimationGroup animationGroup;

	public bool isInverted;

	private float timeSinceStarted;

	private float startDelay = 1f;

	public void follow(Vector3 positionToFollow, bool fingerDown, float deltaTime)
	{
		if (fingerDown)
		{
			timeSinceStarted += deltaTime;
			float num = 5f;
			if (timeSinceStarted < startDelay)
			{
				// Ramps the gain quadratically over startDelay; at 0.5 s of a 1 s delay the gain
				// is 5 × 0.25 = 1.25.
				num *= timeSinceStarted / startDelay * (timeSinceStarted / startDelay);
			}
			if (isInverted)
			{
				num *= -1f;
			}
			Vector3 vector = base.gameObject.transform.InverseTransformPoint(positionToFollow);
			float num2 = vector.x * vector.y * num;
			// Scales the blend to frame time relative to 60 fps; responsiveness 0.1 at 1/60 s
			// moves 10% toward the target.
			float num3 = responsiveness * deltaTime / 0.016666668f;
			animationOffset = animationOffset * (1f - num3) + num2 * num3;
			base.gameObject.transform.rotation = base.gameObject.transform.rotation * Quaternion.AngleAxis(animationOffset, new Vector3(0f, 0f, 1f));
		}
		else
		{
			float num4 = returnFactor;
			animationOffset *= num4;
			base.gameObject.transform.rotation = base.gameObject.transform.rotation * Quaternion.AngleAxis(animationOffset, new Vector3(0f, 0f, 1f));
			timeSinceStarted = 0f;
		}
	}
}
