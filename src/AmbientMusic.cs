using UnityEngine;
using System.Collections;

/* This class is responsible for playing the introduction of the game and starting the background drum loop. */

public class AmbientMusic : MonoBehaviour {

	AudioSource jingle;
	AudioSource drumloop;
	GameObject logo;
	
	void Start () {

		jingle = gameObject.AddComponent<AudioSource>();
		jingle.clip = Resources.Load("Sounds/hs2_jingle") as AudioClip;

		logo = GameObject.Find("HS2_logo");
		// Playing at speed 0 holds the logo on its first frame until PlayAmbient releases it.
		logo.GetComponent<Animation>()["logo_enter"].speed = 0;
		logo.GetComponent<Animation>().Play("logo_enter");
	}

	public void PlayAmbient() {

		jingle.Play();
		logo.GetComponent<Animation>()["logo_enter"].speed = 1;
		StartCoroutine(initDrumLoop());
	}

	IEnumerator initDrumLoop() {


		// wait for jingle to end first
		while (jingle.isPlaying){yield return 0;}

		drumloop = gameObject.AddComponent<AudioSource>();
		drumloop.clip = Resources.Load("Sounds/hs2_drumloop") as AudioClip;
		
		drumloop.loop = true;

		drumloop.Play();
	}
}
