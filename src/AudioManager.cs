/*
 * Scene singleton that plays the game's sounds through four inspector-assigned AudioSources, plus
 * throwaway sources for looping clips, and applies the saved mute setting. One-shot effects share
 * m_sfxSource. Thrust, capsule fall and perfect-hit sounds each keep their own source, so their
 * pitch and volume changes stay separate. Fades and the countdown beep run as coroutines on this
 * component and advance once per frame or once per wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : SingletonBehaviour<AudioManager> 
{
    [SerializeField]
    public AudioClipList Clips;

    public AudioSource m_thrustSource;
    public AudioSource m_sfxSource;
    public AudioSource m_capsuleFallSource;
    public AudioSource m_perfectSource;

    private Coroutine m_beepLoop;

	void Start () 
    {
        // This applies the stored setting to every source present at startup, and saving writes
        // back the value just read.
        SetAudioState (SaveData.AudioEnabled (), true);
    }

    public void PlayMarsMusic() 
    {   
        // Random.Range with int arguments excludes the upper bound, so every index in the array
        // can be picked.
        int clipIndex = UnityEngine.Random.Range(0, Clips.reachMars.Length);
        PlaySFX(Clips.reachMars[clipIndex], 1f, 1f, true);
    }
      
    /// <summary>
    /// Only the AudioSources found at call time are changed. Sources created later, such as the
    /// looping ones from PlaySFX, take the saved setting when they are created.
    /// </summary>
    public static void SetAudioState(bool enabled, bool save = true)
    {
        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();

        if(enabled) 
        {
            for(int i = 0; i < audioSources.Length; i++ ) 
            {
                audioSources[i].mute = false;
            }
        } else 
        {
            for(int i = 0; i < audioSources.Length; i++ ) 
            {
                audioSources[i].mute = true;
            }
        }

        if(save) 
        {
            SaveData.SetAudio(enabled);
        }
    }

    public void PlaySFX(AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false)
    {
        // Pitch is set on the shared source, so it also changes any one-shots from that source
        // that are still playing.
        m_sfxSource.pitch = pitch;
        if(!loop) 
        {
            m_sfxSource.PlayOneShot(clip, volume);
        } else  
        {
            // Each looping call builds a new GameObject with its own AudioSource, and nothing here
            // keeps a reference to it.
            GameObject aSource = new GameObject("aSource");
            AudioSource a = aSource.AddComponent<AudioSource>();
            a.clip = clip;
            a.volume = volume;
            a.pitch = pitch;
            a.loop = true;
            a.mute = !SaveData.AudioEnabled();
            a.Play();
        }
    }

    public void PlayPerfect( float pitch) 
    {
        m_perfectSource.pitch = pitch;
        m_perfectSource.PlayOneShot(Clips.perfectHit, 0.5f);
    }

    public void StartThrust()
    {
        m_thrustSource.Play();

        // Custom launch audio
        PlayCustomizationLaunchClip();
    }

    public void StopThrust()
    {
        m_thrustSource.Stop();
    }

    public void FadeOutThrust()
    {
        StartCoroutine( FadeOutThrustRoutine() );	
    }

    public void PlayCustomizationLaunchClip()
    {
        AudioClip clip = Rocket.Instance.CurrentItem.CustomLaunchAudio;
        // Unity's object-to-bool conversion skips items that have no custom clip assigned.
        if(clip)
        {
            PlaySFX(clip, 0.85f, 1f, false);
        }
    }

    public void StartBeepLoop()
    {
        m_beepLoop = StartCoroutine ( BeepLoop() );
    }

    public void StopBeepLoop()
    {
        if(m_beepLoop != null)
            StopCoroutine( m_beepLoop );
    }

    IEnumerator BeepLoop()
    {
        // Each beep waits delay seconds. The delay shrinks by 0.05 from 1 to a floor of 0.17,
        // reached on the 17th step, while pitch climbs by 0.1 to its cap of 3 after 20 beeps.
        float delay = 1f;
        float pitch = 1f;
        while(true)
        {
            PlaySFX(Clips.endWaitTime, 0.7f, pitch);

            yield return new WaitForSeconds( delay );

            delay -= 0.05f;
            delay = Mathf.Clamp(delay, 0.17f, 1f);

            pitch += 0.1f;
            pitch = Mathf.Clamp(pitch, 1f, 3f);
        }
    }

    public void StartCapsuleFallLoop()
    {
        StartCoroutine ( CapsuleFallLoop() );
    }

    public void StopCapsuleFallLoop()
    {
        m_capsuleFallSource.Stop();
    }

    IEnumerator CapsuleFallLoop()
    {
        // The volume starts at silence and lerps toward 0.15, with time advancing by deltaTime /
        // fadeTime, so the fade-in takes about three seconds.
        m_capsuleFallSource.volume = 0;
        m_capsuleFallSource.Play();

        float time = 0f;
        float fadeTime = 3f;
        
        // Fade in
        while(time < 1)
        {
            m_capsuleFallSource.volume = Mathf.Lerp(0f, 0.15f, time);
            time += Time.deltaTime / fadeTime;

            yield return null;
        }
    }

    IEnumerator FadeOutThrustRoutine()
    {
        float time = 0f;
        float fadeTime = 2f;
        // The fade starts from the source's current volume. The final assignment forces exactly
        // zero, because the loop exits before the lerp is evaluated at time 1.
        float startValue = m_thrustSource.volume;
        while( time < 1 )
        {
            m_thrustSource.volume = Mathf.Lerp(startValue, 0f, time);
            time += Time.deltaTime / fadeTime;

            yield return null;	
        }

        m_thrustSource.volume = 0;
    }
}
