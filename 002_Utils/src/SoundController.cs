/*
 * Plays clips through a growing set of child AudioSources, reusing any that is not playing and
 * creating one only when all are busy. pause, resume, stop and playOneShot instead find the first
 * source whose current clip matches. Start publishes the component through the static instance and
 * marks it loaded, so it is reachable only after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    private static readonly object
    	m_syncRoot = new object();

    public AudioListener listener;
    public static SoundController instance;

    private List<AudioSource> m_audioSources;
    private bool m_isLoaded;

    void Start()
    {
        m_isLoaded = false;
        instance = this;
        m_audioSources = new List<AudioSource>();
        m_isLoaded = true;
    }

    public void play( AudioClip clip, float volume = 1 )
    {
        // play holds a static lock while choosing and starting a source; the other play methods
        // take no lock.
        lock ( m_syncRoot ) {
            AudioSource source = getFreeAudioSource();
            source.clip = clip;
            source.volume = volume;
            source.loop = false;

            playSource( source );
        }
    }

    public void playOneShot( AudioClip clip, float volume = 1 )
    {
        // Reusing the clip's own source lets PlayOneShot layer repeated plays on one source
        // instead of taking a new one each time.
        AudioSource source = getClipAudioSource( clip );
        if (source == null) {
            source = getFreeAudioSource();
        }
        source.clip = clip;
        source.volume = volume;
        source.loop = false;
        source.PlayOneShot( clip, volume );
    }

    public void playLoop( AudioClip clip, float volume = 1 )
    {
        AudioSource source = getFreeAudioSource();
        source.clip = clip;
        source.volume = volume;
        source.loop = true;
        source.Play();
    }

    public void playAtPoint( AudioClip clip, Vector3 position, float volume = 1 )
    {
        AudioSource source = getFreeAudioSource();
        // The position stays on the source, so a later reuse by another play method still sounds
        // from here.
        source.gameObject.transform.position = position;
        source.clip = clip;
        source.volume = volume;
        source.loop = false;
        playSource( source );
    }

    public void playDelayed( AudioClip clip, float delayed = 0, float volume = 1 )
    {
        AudioSource source = getFreeAudioSource();
        source.clip = clip;
        source.volume = volume;
        source.loop = false;
        playSource( source, delayed );
    }

    public void pause( AudioClip clip )
    {
        AudioSource source = getClipAudioSource( clip );
        if (source != null) source.Pause();
    }

    public void resume( AudioClip clip )
    {
        AudioSource source = getClipAudioSource( clip );
        if (source != null) source.Play();
    }

    public void stop( AudioClip clip )
    {
        AudioSource source = getClipAudioSource( clip );
        if (source != null) {
            source.Stop();
            // Every play call but playLoop clears loop as well, so a reused source never loops
            // a one-shot sound.
            if (source.loop) source.loop = false;
        }
    }

    public void setAudioListenerPosition( Vector3 position )
    {
        listener.transform.position = position;
    }

    /// <summary>
    /// Matches the first source whose clip equals the given one, playing or not. After several
    /// plays of one clip, only that first source is paused, resumed or stopped.
    /// </summary>
    private AudioSource getClipAudioSource( AudioClip clip )
    {
        AudioSource source = null;
        int count = 0;
        while ( source == null && count < m_audioSources.Count ) {
            if (m_audioSources[count].clip.Equals( clip )) {
                source = m_audioSources[count];
            } else {
                count++;
            }
        }
        return source;
    }

    private AudioSource getFreeAudioSource()
    {
        AudioSource source = null;
        int count = 0;
        while ( source == null && count < m_audioSources.Count ) {
            // A paused source is not playing, so it counts as free and can be handed a new clip.
            if (!isSourcePlaying( m_audioSources[count] )) {
                source = m_audioSources[count];
            } else {
                count++;
            }
        }
        if (source == null) {
            GameObject sourceObject = new GameObject();
            sourceObject.name = "audioSource";
            sourceObject.transform.parent = transform;
            source = sourceObject.AddComponent<AudioSource>();
            // playOnAwake is off so that adding the source does not start it.
            source.playOnAwake = false;
            m_audioSources.Add( source );
        }
        return source;
    }

    public bool isLoaded()
    {
        return m_isLoaded;
    }

    private bool isSourcePlaying( AudioSource source )
    {
        return source.isPlaying;
    }

    private void playSource( AudioSource source, float delayed = 0 )
    {
        // A zero delay plays at once; any other value schedules the start that many seconds later.
        if (delayed == 0) {
            source.Play();
        } else {
           source.PlayDelayed( delayed);
        }
    }
}
