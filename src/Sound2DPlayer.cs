/*
 * A scene-independent pool of 2D AudioSources, created automatically before the first scene loads.
 * PlaySound reuses any source that is not playing, or adds a new one, and returns a Handle to it.
 * PlayWhileEnabled can stop that sound once a given object is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Sound2DPlayer : MonoBehaviour
{
    public struct Handle
    {
        /// <summary>
        /// The handle holds the pooled source, not the clip. Once that source is reused for another
        /// sound, Stop acts on the new sound.
        /// </summary>
        private AudioSource source;

        internal Handle(AudioSource source)
        {
            this.source = source;
        }

        public void Stop()
        {
            if(source != null)
            {
                source.Stop();
            }
        }

        public bool IsPlaying
        {
            get {
                return source.isPlaying;
            }
        }
    }

    static Sound2DPlayer instance;


    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        var obj = new GameObject("2D sound player");
        instance = obj.AddComponent<Sound2DPlayer>();
        DontDestroyOnLoad(obj);
    }

    public static Sound2DPlayer Instance
    {
        get
        {
            return instance;
        }
    }

    List<AudioSource> sources = new List<AudioSource>();

    AudioSource GetFreeSource()
    {
        // The pool only grows: a source is added whenever every existing one is busy, and a
        // spatialBlend of 0 makes it fully 2D.
        var source = sources.Find(x => !x.isPlaying);
        if(source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.spatialBlend = 0;
            sources.Add(source);
        }
        return source;
    }

    public void PlayWhileEnabled(Handle handle, GameObject obj)
    {
        StartCoroutine(StopWhenDisalbed(handle, obj));
    }

    /// <summary>
    /// Polls every frame on this persistent object, so it keeps running after obj is disabled and
    /// stops the sound at that point.
    /// </summary>
    IEnumerator StopWhenDisalbed(Handle handle, GameObject obj)
    {
        while(obj.activeInHierarchy && handle.IsPlaying)
        {
            yield return null;
        }
        handle.Stop();
    }


    public Handle PlaySound(AudioClip clip, float volume, float pitch, AudioMixerGroup group)
    {
        var source = GetFreeSource();
        source.outputAudioMixerGroup = group;
        source.pitch = pitch;
        source.clip = clip;
        source.volume = volume;
        source.Play();
        return new Handle(source);
    }
}
