/*
 * Simulates and draws one hair strand as a cubic curve through the four control points in p,
 * sampled into the points of a CustomLineRenderer. InstallInTarget must run first, because it adds
 * that renderer and sets length and colors. InitialCalculations then straightens the strand,
 * clamps its segments, samples it and picks a curl frame. Each UpdateHair call grows the strand,
 * bounces its tip or pulls it down under gravity, then resamples it. The public wet, shave, curl
 * and frizz factors are read whenever colors, curl frames and particles are refreshed.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Hair : MonoBehaviour
{
	public CustomLineRenderer customLineRenderer;
	private GameObject particleObject;
	private GameObject dropParticleObject;
	/// <summary>
	/// Holds ShampooParticle objects; PlayShampooParticle places bubbles at the first one, and
	/// RemoveShampoo kills and empties them all.
	/// </summary>
	public ArrayList shampooParticles = new ArrayList();
	/// <summary>
	/// Holds Accessory objects whose pointIndex ties each one to a point on the strand.
	/// </summary>
	public ArrayList accessories = new ArrayList();

	/// <summary>
	/// Counts down the ten-frame bounce started by BounceHair; 0 means no bounce is running.
	/// </summary>
	private int bounceFrame = 0;
	/// <summary>
	/// For each remaining frame, UpdateHair adds 0.005 to length and does nothing else.
	/// </summary>
	public int growFrame = 0;
	public bool isBeard = false;
	public bool isMustache = false;

	public int lengthOfLineRenderer;
	public float length;
	public float curlFactor; // idealy between 0 and 1
	public float frizzFactor;
	private float zpos = 0f;

	public float wetFactor; // 0 is not wet, 1 is soaking wet
	public float shampooFactor;
	public float shaveFactor;

	public float baseWidth;

	public bool isShaved;
	
	/// <summary>
	/// Frames of gravity left; UpdateHair decrements it and pulls the points down harder as it
	/// nears zero.
	/// </summary>
	public int goDownFramesLeft;
	public bool wasGrabbedLastFrame;

	public bool isBackHair;

	public Color32 baseColor;
	public Color32 centerColor1;
	public Color32 centerColor2;
	public Color32 tipColor;
	public Color32 rootColor;
	public Color32 naturalBaseColor;
	public Color32 naturalTipColor;
	public Color32 naturalCenterColor1;
	public Color32 naturalCenterColor2;

	public float colorOffsetTip;
	public float colorOffsetBase;

	public float maxLength;

	/// <summary>
	/// Control points in the renderer's local space, root first; ResetHair puts p[0] at the origin
	/// and nothing here moves it.
	/// </summary>
	public Vector2[] p = new Vector2[4];
	public float[] distances = new float[4];

	public virtual void InstallInTarget(GameObject target, float _length, float width,
	                                    Color32 hairBaseColor, Color32 hairTipColor,
	                                    Color32 center1, Color32 center2, Color32 hairRootColor,
	                                    int hairVariance, bool beard, bool mustache)
	{
		isBeard = beard;
		isMustache = mustache;

		// The point count comes from SharedGameState, so strands installed here share one
		// resolution.
		lengthOfLineRenderer = SharedGameState.Instance.numberOfPointsPerHair;

		customLineRenderer = target.AddComponent<CustomLineRenderer> ();
		customLineRenderer.SetVertexCount (lengthOfLineRenderer);
		customLineRenderer.width = width;

		length = _length;
		// maxLength records the installed length; growth in UpdateHair changes length but not
		// maxLength.
		maxLength = length;
		rootColor = hairRootColor;

		// Each color gets its own random darkening, so strands given the same inputs still differ.
		baseColor = randomColorWithBase(hairBaseColor, hairVariance);
		tipColor = randomColorWithBase(hairTipColor, hairVariance);
		centerColor1 = randomColorWithBase (center1, hairVariance);
		centerColor2 = randomColorWithBase (center2, hairVariance);

		// Copies of the randomized colors, kept apart from the working colors used for drawing.
		naturalTipColor = tipColor;
		naturalBaseColor = baseColor;
		naturalCenterColor1 = centerColor1;
		naturalCenterColor2 = centerColor2;

		// Random.value lies in 0..1, so colorOffsetTip falls in 0..0.1 and colorOffsetBase in
		// 0..0.05.
		colorOffsetTip = -UnityEngine.Random.value*0.1f + 0.1f;
		colorOffsetBase = -UnityEngine.Random.value*0.05f + 0.05f;

		baseWidth = width;
	}

	/// <summary>
	/// Needs customLineRenderer from InstallInTarget. Points are reset and clamped before sampling,
	/// and the curl frame is chosen last. With length 1, ResetHair puts points at y 0, 0.33, 0.66
	/// and 1, and limitLength pulls them to 0, 0.25, 0.5 and 0.75.
	/// </summary>
	public virtual void InitialCalculations ()
	{
		customLineRenderer.SetColor (baseColor, centerColor1, centerColor2, tipColor);
		ResetHair ();
		limitLength ();
		UpdatePositions ();
		updateCurlFactor ();
	}

	/// <summary>
	/// Darkens all three channels by the same random amount between 0 and variance, clamps to
	/// 0..255 and forces full alpha. Example: (200, 100, 10) with variance 20 and Random.value 0.6
	/// gives a shift of -12 and (188, 88, 0), with blue clamped at 0.
	/// </summary>
	public Color32 randomColorWithBase(Color32 color, int variance)
	{
		Color32 returnValue = new Color32 ();

		int varianceShift = -(int) (UnityEngine.Random.value*variance);

		int red = color.r + varianceShift;
		int green = color.g + varianceShift;
		int blue = color.b + varianceShift;
		returnValue.a = 255;

		if (red > 255)
			red = 255;
		if (green > 255)
			green = 255;
		if (blue > 255)
			blue = 255;

		if (red < 0)
			red = 0;
		if (green < 0)
			green = 0;
		if (blue < 0)
			blue = 0;

		returnValue.r = (byte)red;
		returnValue.g = (byte)green;
		returnValue.b = (byte)blue;

		return returnValue;
	}
	
	/// <summary>
	/// Samples the curve at lengthOfLineRenderer parameter values starting at 0 in steps of 1/n, so
	/// the last sample stops one step short of p[3], then rebuilds the mesh.
	/// </summary>
	public virtual void UpdatePositions ()
	{
		float	t = 0;
		float	step = (float)(1.0/(lengthOfLineRenderer));
		
		// The direction of the first segment sets the root color: straight up gives factor 0 (pure
		// rootColor), and straight down gives 1 (baseColor).
		Vector2 normalized = p [1].normalized;
		float   normalizedY = -normalized.y + 1;
		normalizedY *= 0.5f;
		updateRootColor (normalizedY);

		// Shifts every sample 0.04 back along the root direction; beards use half of that and
		// mustaches none.
		Vector2 curlModification = normalized * 0.04f;

		if (isBeard) {
			curlModification *= 0.5f;
		} else if (isMustache) {
			curlModification *= 0f;
		}

		// z rises along the strand by this much per point, times length, and stays flat when
		// shaved.
		float widthIncrease = 0.0011f;
		if (isShaved) {
			widthIncrease = 0f ;		
			if(isMustache)
			{
				// A shaved mustache samples only the first half of the curve, with t below about
				// 0.5.
				step *= 0.5f;
			}
		}

		for (int i = 0; i < lengthOfLineRenderer; i++) {

			if (!isShaved) {
				// accommodate for curl
				if (i < 2) {
					// The first two samples use a fixed spacing of 0.04/length instead of step,
					// and later samples continue from there. With n 20 and length 1, t runs 0,
					// 0.04, 0.09, 0.14 and so on.
					t = (float)i*0.04f/length;
				}
			}
			
			Vector2 smoothedPos = LagrangeStep (t);	
			smoothedPos -= curlModification;

			Vector3 position = new Vector3 (smoothedPos.x, smoothedPos.y, zpos);

			position.z = i * widthIncrease * length;		
	
			customLineRenderer.SetPosition (i, position);
			t += step;
		}
		customLineRenderer.UpdateMesh ();	
	}
	
	/// <summary>
	/// Cubic Lagrange interpolation over knots 0, 0.33, 0.66 and 1: the curve passes through p[i]
	/// at t = knots[i], so t = 0 returns p[0] exactly.
	/// </summary>
	private Vector2 LagrangeStep (float t)
	{
		float[] knots = new float[4] {0, 0.33f, 0.66f, 1};
		float[] factors = new float[4];
		int i;
		
		for (i = 0; i < 4; i++) {
			float product = (float)1.0;
			
			for (int j = 0; j < 4; j++) {
				if (i != j)
					product *= (t - knots [j]) / (knots [i] - knots [j]);
			}
			factors [i] = product;
		}
		
		Vector2 newPosition = new Vector2 (0, 0);
		for (i = 0; i<4; i++) {
			newPosition += p [i] * factors [i];
		}
		return newPosition;
	}

	/// <summary>
	/// Shaved: indices from 0 up to below shaveFactor*2 get rootColor, so shaveFactor 1.2 colors 0,
	/// 1 and 2. Otherwise only vertex 0 changes: rootColor is blended toward baseColor by factor,
	/// then toward black by wetFactor.
	/// </summary>
	public void updateRootColor(float factor)
	{
		if (isShaved) {
			for (int i = 0; i < shaveFactor * 2f; i++) {
				customLineRenderer.SetColor (i, rootColor);
			}
		} else {
			var color = Color32.Lerp (rootColor, baseColor, factor);
			var highlightRoot = new Color32 ();
			highlightRoot.r = highlightRoot.g = highlightRoot.b = 0;
			highlightRoot.a = 255;
			
			color = Color32.Lerp (color, highlightRoot, wetFactor);
			
			customLineRenderer.SetColor (0, color);
		}
	}

	/// <summary>
	/// Shaved strands use frame shaveFactor*8. Otherwise the larger of frizz and curl wins; frizz
	/// maps 0..1 to frames 64..127 and curl to 0..63. Example: frizz 0.5 gives 95 and curl 0.5
	/// gives 31. On a tie, curl wins.
	/// </summary>
	public virtual void updateCurlFactor()
	{
		if (isShaved) {
			customLineRenderer.SetShavedFrame((int) (shaveFactor*8));
		} else if (frizzFactor > curlFactor) {
			customLineRenderer.setCurlFrame((int) (frizzFactor*63 + 64));
		} else {
			customLineRenderer.setCurlFrame((int) (curlFactor*63));
		}
	}
	
	public virtual void UpdateColors ()
	{
		// Clamps the field itself, so wetFactor stays in 0..0.4 afterward and colors darken at
		// most 40% toward black.
		if (wetFactor > 0.4f) {
			wetFactor = 0.4f;
		} else if (wetFactor < 0.0f) {
			wetFactor = 0.0f;
		}
		
		Color32 highlight = new Color32 ();
		highlight.r = highlight.g = highlight.b = 0;
		highlight.a = 255;
		
		Color32 tColor = Color32.Lerp (tipColor, highlight, wetFactor);
		Color32 bColor = Color32.Lerp (baseColor, highlight, wetFactor);
		Color32 cColor1 = Color32.Lerp (centerColor1, highlight, wetFactor); 
		Color32 cColor2 = Color32.Lerp (centerColor2, highlight, wetFactor);
		
		customLineRenderer.SetColor (bColor, cColor1, cColor2, tColor);
	}

	/// <summary>
	/// Averages each channel of color1 with color2 plus colorOffset and caps the result at 1;
	/// values below 0 are not clamped. Example: red 0.2 and 0.6 with offset 0.1 gives 0.45. The
	/// Color converts implicitly to Color32.
	/// </summary>
	public Color32 CombineColors (Color color1, Color color2, float colorOffset, float dt)
	{
		float weight = 0.5f;

		color1.r = color1.r * (1 - weight) + (color2.r + colorOffset) * weight;
		color1.g = color1.g * (1 - weight) + (color2.g + colorOffset) * weight;
		color1.b = color1.b * (1 - weight) + (color2.b + colorOffset) * weight;

		if (color1.r > 1.0f)
			color1.r = 1.0f;

		if (color1.g > 1.0f)
			color1.g = 1.0f;

		if (color1.b > 1.0f)
			color1.b = 1.0f;

		return color1;
	}

	/// <summary>
	/// Brightens each channel by colorOffset and caps it at 1 before the implicit conversion to
	/// Color32.
	/// </summary>
	public Color32 offsetColor (Color color, float colorOffset)
	{
		color.r = color.r + colorOffset;
		color.g = color.g + colorOffset;
		color.b = color.b + colorOffset;
		
		if (color.r > 1.0f)
			color.r = 1.0f;
		
		if (color.g > 1.0f)
			color.g = 1.0f;
		
		if (color.b > 1.0f)
			color.b = 1.0f;
		
		return color;
	}

	/// <summary>
	/// index counts points, and the mesh has two vertices per point, so it is doubled before
	/// HairCutoff copies vertices from there to the tip.
	/// </summary>
	public void PlayHairCutoffFromIndex (int index)
	{
		GameObject go = new GameObject ();
		HairCutoff hc = go.AddComponent<HairCutoff> ();
		hc.lineRenderer = customLineRenderer;
		hc.startIndex = index*2;

		hc.StartAnimating ();
	}

	/// <summary>
	/// Walks the segments from the root and pulls each point back so its segment is at most a
	/// quarter of length. Each moved point starts the next check, and points beyond it are not
	/// shifted along with it.
	/// </summary>
	public void limitLength()
	{
		for (int j = 0; j < 3; ++j) {
			float distance = Vector2.Distance (p [j], p [j+1]);
			if (distance > 0.25f*length) {
				p[j+1] = p[j] + (p[j+1] - p[j]) * 0.25f*length / distance;
			}
		}
	}

	/// <summary>
	/// Only one shave particle exists at a time; calls made while one is live return early.
	/// </summary>
	public void playParticleSystemAtPosition(Vector3 position)
	{
		if (particleObject != null) {
			return;
		}

		particleObject = (GameObject)Instantiate(Resources.Load("Particles/ShaveParticle", typeof(GameObject)));
		ParticleSystem particleSystem = (ParticleSystem)particleObject.transform.GetComponent("ParticleSystem");

		particleSystem.transform.position = position;
		
		particleSystem.Play();
		particleSystem.startColor = this.baseColor;
		// After 0.8 seconds the coroutine destroys the object and clears particleObject, which
		// lets the next call spawn again.
		StartCoroutine (removeParticleSystem());
	}
	
	IEnumerator removeParticleSystem()
	{
		yield return new WaitForSeconds(.8f);
		if (particleObject != null && particleObject.activeInHierarchy) {
			particleObject.SetActive(false);
			GameObject.Destroy(particleObject);
			particleObject = null;
		}
	}
	
	IEnumerator removeDropParticleSystem()
	{
		yield return new WaitForSeconds(.8f);
		if (dropParticleObject != null) {
			dropParticleObject.SetActive(false);
			GameObject.Destroy(dropParticleObject);
			dropParticleObject = null;
		}
	}

	/// <summary>
	/// The mirror of limitLength: stretches each segment shorter than a quarter of length out to
	/// exactly that, along its own direction.
	/// </summary>
	public void ensureMinimumLength ()
	{
		for (int j = 0; j < 3; ++j) {
			float distance = Vector2.Distance (p [j], p [j + 1]);
			if (distance < 0.25f*length) {
				p [j + 1] = p [j] + (p [j + 1] - p [j]) * 0.25f * length / distance;
			}
		}
	}

	/// <summary>
	/// Accessories above index are gathered in a second list first, because removing from an
	/// ArrayList inside its own foreach throws.
	/// </summary>
	public void tryRemoveAccessoriesAboveIndex (int index)
	{
		if (accessories.Count > 0) {
			ArrayList removed = new ArrayList ();
			foreach (Accessory accessory in accessories) {
				if (accessory.pointIndex > index) {
					accessory.StopFollowingHair (false);
					accessory.DestroyAccessory ();
					removed.Add (accessory);
				}
			}
			foreach (Accessory accessory in removed) {
				accessories.Remove (accessory);
			}
		}

	}

	public void RemoveShampoo ()
	{
		// Acts only once shampooFactor has gone negative.
		if (shampooFactor < 0f && shampooParticles.Count > 0) {
			foreach (ShampooParticle sp in shampooParticles) {
				sp.Kill ();
			}
			shampooParticles.RemoveRange (0, shampooParticles.Count);
		}
	}

	public virtual void PlayShampooParticle ()
	{
		// Back hair and strands without shampoo make no bubble; the bubble appears at the first
		// shampoo particle.
		if (shampooParticles.Count == 0 || isBackHair)
			return;
		
		ParticleSystem bubble = (ParticleSystem)Instantiate (Resources.Load ("Particles/ShampooBubbleParticle", typeof(ParticleSystem)));
		
		ShampooParticle sp = (ShampooParticle)shampooParticles [0];
		bubble.transform.position = sp.shampooParticleSystem.transform.position;
									
		bubble.Play ();
		StartCoroutine (removeBubble (bubble, 2f));			
	}

	IEnumerator removeBubble (ParticleSystem bubbleSystem, float time)
	{
		yield return new WaitForSeconds (time);
					
		// Random.Range with ints excludes the upper bound, so one of five clips, numbered 1 to 5,
		// plays.
		int num = UnityEngine.Random.Range (1, 6);
		SoundManager.SharedInstance.PlaySoundClip ("Sounds/shampoo_bubble_0" + num);
					
		GameObject.Destroy (bubbleSystem.gameObject);
	}

	public virtual void UpdateWetParticle ()
	{
		// At most one drip exists per strand. It spawns at the last rendered point in world space
		// and is destroyed after 0.8 seconds. Because UpdateColors caps wetness at 0.4, it
		// triggers only between 0.35 and 0.4.
		if (wetFactor > 0.35f && dropParticleObject == null && !isBackHair) {
			dropParticleObject = (GameObject)Instantiate (Resources.Load ("Particles/DripDropFromHair", typeof(GameObject)));
			ParticleSystem dropParticleSystem = (ParticleSystem)dropParticleObject.transform.GetComponent ("ParticleSystem");
			
			dropParticleSystem.transform.position = customLineRenderer.transform.TransformPoint (customLineRenderer.m_Points [lengthOfLineRenderer - 1].position);
			GameObject particleHolder = GameObject.Find ("BubbleParticlesHolder");
			dropParticleObject.transform.parent = particleHolder.transform;

			StartCoroutine (removeDropParticleSystem ());
			dropParticleSystem.Play ();
		}
	}

	/// <summary>
	/// A straight vertical strand with control points at the knot fractions of length.
	/// </summary>
	public void ResetHair ()
	{
		p [0] = new Vector2 (0, 0);
		p [1] = new Vector2 (0, 0.33f*length);
		p [2] = new Vector2 (0, 0.66f*length);
		p [3] = new Vector2 (0, 1f*length);
	}

	/// <summary>
	/// Starts a ten-frame bounce only if none is running, then advances one frame at once.
	/// </summary>
	public void BounceHair ()
	{
		if (bounceFrame <= 0) {
			bounceFrame = 10;
		}
		UpdateHair ();
	}

	/// <summary>
	/// One simulation frame with fixed priority: growth first, then bounce, then gravity. With none
	/// active, it returns without resampling.
	/// </summary>
	public virtual void UpdateHair ()
	{
		if (growFrame > 0) {
			length += 0.005f;
			growFrame--;
			// Stretches segments out to the new quarter-length, so the strand actually grows.
			ensureMinimumLength ();
			UpdatePositions ();			
			return;
		}
		
		if (bounceFrame > 0) {
			Vector2 relativePoint = p [3] - p [2];
			
			// Frames 10 to 6 stretch the tip segment by 3% each, and frames 5 to 1 shrink it by
			// the same ratio, so it ends at its starting length.
			if (bounceFrame > 5) {
				relativePoint *= 1.03f;
			} else {
				relativePoint /= 1.03f;
			}
			
			p [3] = p [2] + relativePoint;
			bounceFrame--;
		} else {
			if (goDownFramesLeft > 0) {
				goDownFramesLeft--;
				// Starting from 10 frames, gravity is 0.0001 on the first frame and 0.001 on the
				// last. It is applied in world space and scaled by i squared, so the tip drops
				// nine times as far as p[1].
				float gravity = 0.0001f * (10 - goDownFramesLeft);
				for (int i = 1; i < 4; i++) {
					Vector2 worldPos = customLineRenderer.transform.TransformPoint (p [i]);
					worldPos.y -= gravity * (i * i);
					p [i] = customLineRenderer.transform.InverseTransformPoint (worldPos);
				}
				// Clamps the segments so the falling points cannot stretch the strand.
				limitLength ();
			} else {
				return;
			}
		}

		UpdatePositions ();
	}
}
