/*
 * Plays a sound chosen for an animation name on its own AudioSource, with a per-name cooldown.
 * PlaySoundForAnimation picks a random matching entry, stops any current or pending sound, and
 * starts a coroutine that loads the clip after the entry's delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSounds : MonoBehaviour
{
	public List<CharacterSoundInfo> soundInformation = new List<CharacterSoundInfo>();
	/// <summary>
	/// Frame number of the last accepted request for each animation name.
	/// </summary>
	public Dictionary<string, int> timeForPlayback = new Dictionary<string, int>();
	
	private AudioSource soundSource;
	
	private void OnEnable()
	{
		if (soundSource == null) soundSource = gameObject.AddComponent<AudioSource>();
	}
	
	private void PlaySound(string clipName)
	{
		SoundManager.SharedInstance.PlaySoundClip(clipName);
	}
	
	public void PlaySoundForAnimation(string animationName)
	{
		if (timeForPlayback.ContainsKey(animationName))
		{
			int time = timeForPlayback[animationName];
			// Requests within 60 frames of the last accepted one are ignored; e.g. with 100
			// stored, frames up to 159 return here.
			if (Time.frameCount < time + 60)
			{
				return;
			}
		}
		
		// Stamped before the lookup, so a name with no matching sounds still starts a cooldown.
		timeForPlayback[animationName] = Time.frameCount;
		
		List<CharacterSoundInfo> potentialSounds = new List<CharacterSoundInfo>();
		
		foreach (CharacterSoundInfo info in soundInformation)
		{
			if (info.animationName == animationName)
			{
				potentialSounds.Add(info);
			}
		}
		
		CharacterSoundInfo playSound = null;
		
		if (potentialSounds.Count == 0)
		{
			return;
		}
		else if (potentialSounds.Count == 1)
		{
			playSound = potentialSounds[0];
		}
		else
		{
			int index = Random.Range(0, potentialSounds.Count);
			playSound = potentialSounds[index];
		}
		
		if (soundSource.isPlaying)
		{
			soundSource.Stop();
		}
		
		// Cancels a playSoundInfo still waiting on its delay, so only the newest sound plays.
		StopAllCoroutines();
		StartCoroutine(playSoundInfo(playSound));
	}
	
	private IEnumerator playSoundInfo(CharacterSoundInfo soundInfo)
	{
		yield return new WaitForSeconds(soundInfo.delay);
		
		soundSource.clip = (Resources.Load("Sounds/character_sounds/" + soundInfo.soundName) as AudioClip);
		soundSource.Play();
	}
}
