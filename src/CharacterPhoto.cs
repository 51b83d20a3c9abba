using UnityEngine;
using System;

public class CharacterPhoto : MonoBehaviour {

	public GameObject photo;

	public string model;

	public string haircut;

	public string haircutLow;

	public string selectSoundName;

	[NonSerialized]
	public Vector3 startRotation;

	public float characterOffsetY;
	
	public FreemiumState freemiumState;

	// Use this for initialization
	void Start () {
		// Captured at start and not serialized, so it always reflects the scene's placed rotation.
		startRotation = transform.localRotation.eulerAngles;
	}

	/// <summary>
	/// Stops the emission of the photo's particle systems, inactive ones included.
	/// </summary>
	public void disableFur () {
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) {
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = false;
		}
	}

}
