/*
 * Shifts an object toward a followed point while a finger is down and decays the shift once the
 * finger lifts, adding currentOffset to the transform on every call.
 */
using UnityEngine;

public class FollowAnimation : MonoBehaviour
{
	public float responsiveness;				// 0.0f. jerky to 1.0f, instant
	public float offsetFactor;
    public float returnFactor = 0.0f; // 0 from no return, 1 = normal return
	public Vector3 basePosition;
	public AnimationGroup animationGroup;
	public bool isInverted = false;
	private Vector3 currentOffset = Vector3.zero;
	private float timeSinceStarted = 0.0f;
	private float startDelay = 0.5f;
	
	public void follow(Vector3 positionToFollow, bool fingerDown, float deltaTime)
	{
		if (fingerDown)
		{
			timeSinceStarted += deltaTime;
			float cOffsetFactor = offsetFactor;
			if (timeSinceStarted < startDelay)
			{
				// Quadratic ramp over the first startDelay seconds; at 0.25 s the factor is
				// (0.25/0.5)^2 = 0.25 of offsetFactor.
				cOffsetFactor = offsetFactor * (timeSinceStarted / startDelay) * (timeSinceStarted / startDelay);
			}
			if (isInverted)
			{
				cOffsetFactor *= -1.0f;
			}
			
			// Takes the followed point in this object's local coordinates and drops depth, so only
			// x and y move.
			Vector3 targetOffset = gameObject.transform.InverseTransformPoint(positionToFollow);
			targetOffset.x = targetOffset.x * cOffsetFactor;
			targetOffset.y = targetOffset.y * cOffsetFactor;
			targetOffset.z = 0.0f;
			
			// Scaled to a 60 fps frame: at 60 fps factor equals responsiveness, and at 30 fps it
			// doubles.
			float factor = responsiveness * deltaTime / 0.016666668f;
			currentOffset = (currentOffset * (1.0f - factor)) + (targetOffset * factor);
			gameObject.transform.position = gameObject.transform.position + currentOffset;
		}
		else
		{
            float factor = returnFactor;
            
            if (factor < 0.0f)
            {
                factor = 0.0f;
            }
            else if (factor > 1.0f)
            {
                factor = 1.0f;
            }
            // Each call after release scales the offset by the clamped factor: 0 clears it at
            // once, and 1 keeps it unchanged.
            currentOffset *= factor;
			
			gameObject.transform.position = gameObject.transform.position + currentOffset;
			
			timeSinceStarted = 0.0f;
		}
	}
}
