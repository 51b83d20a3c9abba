/*
 * Simulates a shower handle hanging on a springy hose and draws the hose as a curve through three
 * points. While the handle is not active, Update steps a damped spring toward springFixedPosition
 * until five seconds pass without a MoveTo. MoveTo drags the handle and restarts that window.
 * LateUpdate samples a quadratic Lagrange curve through the handle, middle and fixed top points
 * into the 20-vertex line. Shower and StopShower drive the five particle systems by restoring or
 * zeroing the emission rates saved in Start.
 */
using UnityEngine;

public class ShowerHandle : MonoBehaviour {

	private LineRenderer lineRenderer;
	
	public ParticleSystem particleSystem1;
	public ParticleSystem particleSystem2;
	public ParticleSystem particleSystem3;
	public ParticleSystem particleSystem4;
	public ParticleSystem particleSystem5;
	public GameObject lineRendererHolder;
	public GameObject showerHandle;

	public Vector3 springFixedPosition = new Vector3(0, 5.00f, 0);

	private bool isActive;
	private bool isSnapped = false;
	public bool isResting;

	private float emit1, emit2, emit3, emit4, emit5;

	/// <summary>
	/// Index 0 sits just above the handle, 1 is a trailing middle point, and 2 stays at the fixed
	/// top; the drawn curve passes through all three.
	/// </summary>
	private Vector2[] points = new Vector2[3];

	// this just holds the velocity of the wire
	private Vector3 velocity;
	// the mass of the wire
	public float mass = 0.32f;
	// spring constant, how snappy the spring is, the bigger the harder it is to pull and the faster 
	// it bounces back 2.26f
	public float k = 2.26f;
	// the damper, how much the spring oscillates, the larger the lower the amplitude 0.03f;
	public float b = 0.03f;
	// this is basically the rest length of the spring
	public float R = 1.13f;

	private float updateTimeLeft;

	private bool shouldUpdate;

	// Use this for initialization
	void Start () {
		lineRenderer = (LineRenderer) lineRendererHolder.transform.GetComponent("LineRenderer");
		// Twenty vertices match the 20 samples written in LateUpdate.
		lineRenderer.SetVertexCount(20);

		// At start the top point is moved to the fixed height and the middle point sits 1.5 above
		// the handle.
		points[0] = points[1] = points[2] = (Vector2)gameObject.transform.position;
		points[2].y = springFixedPosition.y;
		points[1].y = points[1].y + 1.5f;
		velocity = Vector3.zero;

		springFixedPosition.x = gameObject.transform.position.x;

		// The original rates are kept so that Shower can restore them after StopShower sets them
		// to zero.
		emit1 = particleSystem1.emissionRate;
		emit2 = particleSystem2.emissionRate;
		emit3 = particleSystem3.emissionRate;
		emit4 = particleSystem4.emissionRate;
		emit5 = particleSystem5.emissionRate;

		updateTimeLeft = 5.0f;
		shouldUpdate = true;
	}

	public void SetInactive() {
		Tool t = (Tool) gameObject.GetComponent("Tool");
		t.playInactiveAnimation();
		isActive = false;
		// The sound plays only when the handle is not resting.
		if (!isResting)
			SoundManager.SharedInstance.PlaySoundClip("Sounds/shower_action3_2");
	}
	
	public void SetActive() {
		Tool t = (Tool)gameObject.GetComponent("Tool");
		t.playActiveAnimation();
		isActive = true;

	}

	public void Shower() {
		if(!isActive) {
			SetActive();
		}

		particleSystem1.emissionRate = emit1;
		particleSystem2.emissionRate = emit2;
		particleSystem3.emissionRate = emit3;
		particleSystem4.emissionRate = emit4;
		particleSystem5.emissionRate = emit5;

		if (!particleSystem1.isPlaying)
			particleSystem1.Play();
		if (!particleSystem2.isPlaying)
			particleSystem2.Play();
		if (!particleSystem3.isPlaying)
			particleSystem3.Play();
		if (!particleSystem4.isPlaying)
			particleSystem4.Play();
		if (!particleSystem5.isPlaying)
			particleSystem5.Play();		
	}

	/// <summary>
	/// Zeroing emission instead of stopping lets particles already emitted finish; only systems
	/// that are playing are touched.
	/// </summary>
	public void StopShower() {
		isActive = false;
		isSnapped = false;
		if(particleSystem1.isPlaying) {
			particleSystem1.emissionRate = 0f;
		}
		if(particleSystem2.isPlaying) {
			particleSystem2.emissionRate = 0f;
		}
		if(particleSystem3.isPlaying) {
			particleSystem3.emissionRate = 0f;
		}
		if(particleSystem4.isPlaying) {
			particleSystem4.emissionRate = 0f;
		}
		if(particleSystem5.isPlaying) {
			particleSystem5.emissionRate = 0f;
		}
	}

	public void UpdateWire() {

			points[2].y = springFixedPosition.y;
			points[2].x = points[2].x * 0.9f + springFixedPosition.x * 0.1f;
			points[1].x = points[1].x * 0.96f + springFixedPosition.x * 0.04f;

			Vector3 springAcceleration = new Vector3();
			springAcceleration.z = 0;

			float distance = Vector3.Distance(springFixedPosition, gameObject.transform.position);
			// Example: distance 2.13 with R 1.13 gives stretch 1 and an x acceleration of about
			// -7.06*directionX before damping.
			float stretch = distance - R;

			float directionX = (gameObject.transform.position.x - springFixedPosition.x)/distance;
			float directionY = (gameObject.transform.position.y - springFixedPosition.y)/distance;


			springAcceleration.x = (-k / mass) * stretch * directionX - (b / mass) * velocity.x;
			// Gravity acts only on y, so the spring settles below the fixed point.
			springAcceleration.y = -9.82f - (k /mass) * stretch * directionY  - (b / mass) * velocity.y;

			// No deltaTime is applied; velocity moves the position by a fixed 1/60 per call, so
			// the motion speed follows the frame rate.
			velocity = velocity + springAcceleration;

			// resting code
			if(springAcceleration.magnitude < 0.1f) {
				// we are resting
					isResting = true;
			} else {
				isResting = false;
			}

		Vector3 p = gameObject.transform.position;
		
		p = p + (velocity * 0.0166666666f);
		gameObject.transform.position = p;
		points[0].x = gameObject.transform.position.x;
		points[0].y = gameObject.transform.position.y + 0.16f;
		// The middle point drifts toward the fixed x and trails the handle by half a step of
		// velocity.
		points[1].x = points[1].x * 0.95f + springFixedPosition.x * 0.05f + velocity.x * 0.0083333333f;

		if(isResting) {
			points[2].x = points[2].x * 0.98f + springFixedPosition.x * 0.02f;
		} else {
			points[2].x = points[2].x * 0.98f + springFixedPosition.x * 0.02f;
		}
		UpdateAngle();
	}

	public void MoveTo(Vector3 position) {
		if(isSnapped) {
			gameObject.transform.position = position;
		} else {
			// Moves 20% of the remaining gap per call, for example 1, then 0.8, then 0.64, and
			// jumps exactly once within 0.03.
			gameObject.transform.position = (gameObject.transform.position * 0.8f) + (position * 0.2f);
			if(Vector3.Distance(position, gameObject.transform.position) < 0.03f) {
				isSnapped = true;
			}
		}

		points[0].x = gameObject.transform.position.x;
		points[0].y = gameObject.transform.position.y + 0.16f;
		float gXPosition = gameObject.transform.position.x;
		points[1].x = points[1].x * 0.9f + gXPosition * 0.1f;
		points[2].x = points[2].x * 0.93f + gXPosition * 0.07f;

		// The spring timer restarts, so the simulation runs for five seconds after the last drag.
		isResting = false;

		UpdateAngle();
		shouldUpdate = true;
		updateTimeLeft = 5.0f;
	}

	private void UpdateAngle() {
		// 57.2958 converts radians to degrees, and subtracting 90 makes a hose straight above the
		// handle give 0 degrees; each call turns at most 40.1 degrees.
		float targetAngle = Mathf.Atan2(points[1].y - points[0].y, points[1].x - points[0].x) * 57.2958f - 90;
		gameObject.transform.rotation = Quaternion.RotateTowards(gameObject.transform.rotation, Quaternion.AngleAxis(targetAngle, Vector3.forward), 40.1f);
		// The handle model shifts sideways 0.002 units per degree of tilt.
		showerHandle.transform.localPosition = new Vector3(targetAngle * 0.002f, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
		// No spring steps run while the handle is active; the hose is still drawn while
		// shouldUpdate holds.
		if(isActive)  {
			return;
		}

		if(!shouldUpdate) {
			return;
		}

		updateTimeLeft -= Time.deltaTime;
		UpdateWire();
		if(updateTimeLeft <= 0.0f) {
			shouldUpdate = false;
		}
	}

	void LateUpdate() {
		if(!shouldUpdate) {
			return;
		}
	  	// t runs from 0 to 0.95 in steps of 0.05, and each vertex sits 0.01 deeper, starting 0.01
	  	// in front of the handle.
	  	float t = 0;
	  	float step = 0.05f;

	  	float zPosition = gameObject.transform.position.z - 0.01f;
	  	
		for (int i = 0; i < 20; i++) {
			Vector2 position = LagrangeStep(t);
			Vector3 newPosition = new Vector3(position.x, position.y, zPosition);

			lineRenderer.SetPosition(i, newPosition);
			zPosition += 0.01f;
			t += step;
		}	
	}

	/// <summary>
	/// The loops use nodes 0, 0.5 and 1. Example: t = 0.25 gives weights 0.375, 0.75 and -0.125,
	/// which sum to 1, and t = 0.5 gives exactly points[1].
	/// </summary>
	private Vector2 LagrangeStep(float t) {
		float[] tList = new float[4];
		tList[0] = 0.0f;
		tList[1] = 0.5f;
		tList[2] = 1.0f;
		tList[3] = 1.0f;

		float[] ls = new float[4];

		for(int i = 0; i < 3; i++) {
			float val = 1.0f;
			for(int j = 0; j < 3 ; j++) {
				if( i != j) {
					val = val * (t - tList[j])/(tList[i] - tList[j]);
				}
			}
			ls[i] = val;
		}

		Vector2 ret = new Vector2(0,0);

		for(int i = 0; i < 3; i++) {
			ret = ret + (points[i] * ls[i]);
		}
		
		return ret;
	}
}
