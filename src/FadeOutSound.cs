/*
 * Fades an AudioSource out or in over ten equal volume steps. Each fade adds a copy of this
 * component to the source's object, and that copy destroys itself when done. Fading in first
 * cancels and removes one existing fader, so the two do not change the volume against each other.
 */
using UnityEngine;
using System.Collections;

public class FadeOutSound : MonoBehaviour
{	
	public AudioSource audioSource;
	
	public static void FadeOutAudioSource(AudioSource source)
	{
		if (!source.isPlaying)
		{
			return;
		}
		
		FadeOutSound f = source.gameObject.AddComponent<FadeOutSound>();
		
		f.audioSource = source;
		f.Fade(0.1f);
	}
	
	public static void FadeInAudioSource(AudioSource source)
	{
		FadeOutSound existingFader = source.gameObject.GetComponent<FadeOutSound>();
		if (existingFader != null)
		{
			existingFader.Cancel();
			Destroy(existingFader);
		}
		
		source.volume = 0.0f;
		source.Play();
		
		FadeOutSound fiFader = source.gameObject.AddComponent<FadeOutSound>();
		
		fiFader.audioSource = source;
		fiFader.FadeIn(0.1f);
	}
	
	public void Fade(float time)
	{
		StartCoroutine(tickFade(time));
	}
	
	public void FadeIn(float time)
	{
		StartCoroutine(tickFadeIn(time));
	}
	
	public void Cancel()
	{
		StopAllCoroutines();
	}
	
	IEnumerator tickFade(float totalTime)
	{
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForSeconds(totalTime / 10.0f);
			audioSource.volume -= 0.1f;
		}
		
		// Forces exact silence before stopping, then restores full volume so the next Play is
		// audible.
		audioSource.volume = 0.0f;
		audioSource.Stop();
		audioSource.volume = 1.0f;
		
		Destroy(this);
	}
	
	IEnumerator tickFadeIn(float totalTime)
	{
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForSeconds(totalTime / 10.0f);
			audioSource.volume += 0.1f;
		}
		
		// Pins the end value, so ten 0.1 steps that add up to slightly more or less than 1 are
		// corrected.
		audioSource.volume = 1.0f;
		
		Destroy(this);
	}
}
