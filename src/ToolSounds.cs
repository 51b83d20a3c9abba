/*
 * Plays the audio for the hair tools. Each continuous tool sound has its own AudioSource field and
 * starts only if it is not already playing, some through a fade-in. Short one-shot effects, such
 * as tool selection and the camera, share a pool of five sources created in Start. PlayUniqueSound
 * keeps one lazily created source per clip name. StopAllSounds stops or fades every continuous
 * tool sound at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToolSounds : MonoBehaviour {
    /// <summary>
    /// These sources are assigned in the inspector, except shaveMachineHitsHair, which Start
    /// replaces with a new looping source.
    /// </summary>
    public AudioSource razor;
    public AudioSource blowDry;
    public AudioSource shower;
    public AudioSource grow;
    public AudioSource spray;
    public AudioSource curl;
    public AudioSource straighten;
    public AudioSource frizz;
    public AudioSource shampoo;
    public AudioSource showerHitsHead;
    public AudioSource shaveMachineHitsHair;
    /// <summary>
    /// The pool of one-shot sources filled in Start; PlaySound takes the first idle one.
    /// </summary>
    ArrayList reusableAudioSources = new ArrayList();
    /// <summary>
    /// Keyed by clip name, with one source per name; entries are never removed.
    /// </summary>
    Dictionary<string, AudioSource> permanentAudioSources = new Dictionary<string, AudioSource>();
    
	// Use this for initialization
	void Start () {
        // Five sources allow five one-shots to overlap; a sixth request made while all five are
        // busy is dropped.
        for(int i=0;i<5;i++) {
            var tempAudio = this.gameObject.AddComponent<AudioSource>();
            reusableAudioSources.Add(tempAudio);
        }
        
        shaveMachineHitsHair = this.gameObject.AddComponent<AudioSource>();
        // Loaded from Resources/Sounds and set to loop. This component only creates and stops the
        // source.
        shaveMachineHitsHair.clip = Resources.Load("Sounds/shave_action2") as AudioClip;
        shaveMachineHitsHair.loop = true;
        shaveMachineHitsHair.Stop();
	}
    
    /// <summary>
    /// The isPlaying guards let callers invoke these every frame while a tool is in use without
    /// restarting the clip from the beginning.
    /// </summary>
    public void PlayRazor() { if(!razor.isPlaying) { razor.Play(); } }
    
    public void PlayBlowDry() { if(!blowDry.isPlaying) { blowDry.Play(); }}
    
    /// <summary>
    /// Curl, frizz and straighten start through FadeOutSound's fade-in instead of a plain Play.
    /// </summary>
    public void PlayCurl() { if(!curl.isPlaying) { FadeOutSound.FadeInAudioSource(curl); }}
    
    public void PlayFrizz() { if(!frizz.isPlaying) { FadeOutSound.FadeInAudioSource(frizz); }}
    
    public void PlayStraighten() { if(!straighten.isPlaying) { FadeOutSound.FadeInAudioSource(straighten); }}
    
    public void PlayShower() { if(!shower.isPlaying) { shower.Play(); }}
    
    public void PlayGrow() { if(!grow.isPlaying) { grow.Play(); }}
    
    public void PlayShampoo() { if(!shampoo.isPlaying) { shampoo.Play(); }}
    
    public void PlaySpray() { if(!spray.isPlaying) { spray.Play(); }}
    
    /// <summary>
    /// Uses the pool, so rapid shots can overlap up to the pool size.
    /// </summary>
    public void PlayCamera() { PlaySound("camera_action"); }
    
    public void PlayWaterHitsHeadSound() { if(!showerHitsHead.isPlaying) { showerHitsHead.Play(); }}
    
    public void StopWaterHitsHeadSound() { if(showerHitsHead.isPlaying) { showerHitsHead.Stop(); }}
    
    public void DidSelectTool() {
        
        // Maps the active tool to its select clip under Resources/Sounds; a tool value without a
        // case plays nothing.
        switch(SharedGameState.Instance.activeTool) {
                
            case ActiveTool.kBlowDry:
            PlaySound("hairdry_select"); break;
                
            case ActiveTool.kColor:
            PlaySound("spray_select"); break;
                
            case ActiveTool.kComb:
            PlaySound("comb_select"); break;
                
            case ActiveTool.kCut:
            PlaySound("scissors_select"); break;
                
            case ActiveTool.kGrow:
            PlaySound("grow_select"); break;
                
            case ActiveTool.kShave:
            PlaySound("shave_select"); break;
                
            case ActiveTool.kRazor:
            PlaySound("razor_select"); break;
                
            case ActiveTool.kShower:
            PlaySound("shower_select"); break;
                
            case ActiveTool.kStraighten:
            PlaySound("straightener_select"); break;
                
            case ActiveTool.kCurl:
            PlaySound("curl_select"); break;
                
            case ActiveTool.kFrizz:
            PlaySound("frizz_select"); break;
                
            case ActiveTool.kTowel:
            PlaySound("towel_select"); break;
                
            case ActiveTool.kShampoo:
            PlaySound("shampoo_select"); break;
                
        }
        
    }
    
    public void PlayUniqueSound(string clipName) {
        AudioSource audioSource = null;
        // The first request for a name creates and caches a source; later requests reuse it, so
        // the same clip never overlaps itself and replays only after it finishes.
        if(!permanentAudioSources.TryGetValue(clipName, out audioSource)) {
            audioSource = this.gameObject.AddComponent<AudioSource>();
            audioSource.clip = Resources.Load("Sounds/" + clipName) as AudioClip;
            permanentAudioSources.Add(clipName, audioSource);
        }
        if(!audioSource.isPlaying)
            audioSource.Play();
    }
    
    private void PlaySound(string clipName) {
        AudioSource audioSource = null;
        // The first idle source wins, and its clip is reloaded from Resources on every call.
        foreach(AudioSource child in reusableAudioSources) {
            if(!child.isPlaying) {
                audioSource = child;
                break;
            }
        }
        
        // When every pooled source is busy, the request is silently dropped rather than queued.
        if(audioSource == null) {
            return;
        }
        
        audioSource.clip = Resources.Load("Sounds/" + clipName) as AudioClip;
        audioSource.Play();
    }
    
    public void StopAllSounds() {
        
        // Razor, shower, grow and the water-on-head sound stop instantly, while the rest fade out.
        // shaveMachineHitsHair and the PlayUniqueSound sources are not touched.
        razor.Stop();
        shower.Stop();
        grow.Stop();
        FadeOutSound.FadeOutAudioSource(blowDry);
        FadeOutSound.FadeOutAudioSource(spray);
        FadeOutSound.FadeOutAudioSource(curl);
        FadeOutSound.FadeOutAudioSource(frizz);
        FadeOutSound.FadeOutAudioSource(straighten);
        FadeOutSound.FadeOutAudioSource(shampoo);
        showerHitsHead.Stop();
        
    }
    
    
}
