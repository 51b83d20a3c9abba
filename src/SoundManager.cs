/*
 * A lazily created singleton plays Resources audio clips through a pool of five AudioSources on a
 * GameObject it creates, named SoundManager. The pool is rebuilt whenever that object reads as
 * null, such as after it is destroyed. PlaySoundClip takes the first idle source and silently
 * drops the sound if all five are busy. The Unique variants first refuse to play when a matching
 * clip name is already playing.
 */
using System.Collections;
using UnityEngine;

public class SoundManager
{
	private static SoundManager sharedInstance;

	private GameObject _soundManagerHolder;

	private ArrayList reusableAudioSources = new ArrayList();

	public SoundManager()
	{
		// A later constructor call leaves the first instance in place; SharedInstance relies on
		// the constructor storing itself.
		if (sharedInstance != null)
		{
			return;
		}
		sharedInstance = this;
	}

	public static SoundManager SharedInstance
	{
		get
		{
			if (sharedInstance == null)
			{
				new SoundManager();
				sharedInstance.InitSoundManager();
			}
			return sharedInstance;
		}
	}

	private GameObject soundManagerHolder
	{
		get
		{
			if (_soundManagerHolder == null)
			{
				_soundManagerHolder = new GameObject();
				_soundManagerHolder.name = "SoundManager";
				reusableAudioSources.RemoveRange(0, reusableAudioSources.Count);
				for (int i = 0; i < 5; i++)
				{
					// This reads the property recursively, but _soundManagerHolder is already set,
					// so it returns the new object.
					AudioSource audioSource = soundManagerHolder.AddComponent<AudioSource>();
					reusableAudioSources.Add(audioSource);
				}
			}
			return _soundManagerHolder;
		}
	}

	private void InitSoundManager()
	{
	}

	public void PlaySoundClip(string clipName)
	{
		soundManagerHolder.SetActive(true);
		AudioSource audioSource = null;
		foreach (AudioSource reusableAudioSource in reusableAudioSources)
		{
			if (!reusableAudioSource.isPlaying)
			{
				audioSource = reusableAudioSource;
				break;
			}
		}
		if (!(audioSource == null))
		{
			AudioClip audioClip = (audioSource.clip = Resources.Load(clipName) as AudioClip);
			audioSource.Play();
		}
	}

	public void PlayUniqueSoundClip(string clipNameWithPath)
	{
		soundManagerHolder.SetActive(true);
		string[] array = clipNameWithPath.Split('/');
		// Compares only the last path segment, since a loaded clip's name has no Resources folder
		// path.
		string a = array[array.Length - 1];
		foreach (AudioSource reusableAudioSource in reusableAudioSources)
		{
			if (reusableAudioSource.isPlaying && a == reusableAudioSource.clip.name)
			{
				Debug.LogWarning("already playing " + reusableAudioSource.clip.name);
				return;
			}
		}
		PlaySoundClip(clipNameWithPath);
	}

	public void PlayUniqueSoundClipInGroup(ArrayList soundNames, string pathPrefix)
	{
		soundManagerHolder.SetActive(true);
		foreach (AudioSource reusableAudioSource in reusableAudioSources)
		{
			if (!reusableAudioSource.isPlaying)
			{
				continue;
			}
			foreach (string soundName in soundNames)
			{
				if (soundName == reusableAudioSource.clip.name)
				{
					return;
				}
			}
		}
		int count = Random.Range(0, soundNames.Count);
		string clipName = (string)soundNames[count];
		PlaySoundClip(pathPrefix + clipName);
	}
}
