using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's interface and item sounds by name (or a clip given directly) and the music,
/// and mutes them all together, e.g. while a level loads.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    [Serializable]
    private class NamedClip
    {
        public string name;
        public AudioClip clip;
    }

    [SerializeField]
    private List<NamedClip> sounds = new List<NamedClip>();

    [SerializeField]
    private AudioSource musicSource;

    private readonly List<AudioSource> soundSources = new List<AudioSource>();

    public Action<bool> onMuteStateChanged;

    public bool MuteOn { get; private set; }

    private AudioClip GetClip(string name)
    {
        var sound = sounds.Find(x => x.name == name);
        if (sound == null)
        {
            Debug.LogWarning("No sound named " + name);
            return null;
        }
        return sound.clip;
    }

    /// <summary>
    /// The name of the clip played for a sound name, or null when there is none.
    /// </summary>
    public string GetClipName(string name)
    {
        var clip = GetClip(name);
        return clip != null ? clip.name : null;
    }

    public bool isPlaying(AudioClip clip)
    {
        return clip != null && soundSources.Exists(x => x != null && x.isPlaying && x.clip == clip);
    }

    public bool isPlaying(string clipName)
    {
        return soundSources.Exists(x => x != null && x.isPlaying && x.clip != null && x.clip.name == clipName);
    }

    public void MuteSound(bool mute)
    {
        MuteOn = mute;
        foreach (var source in soundSources)
        {
            if (source != null)
                source.mute = mute;
        }
        if (musicSource != null)
            musicSource.mute = mute;
        onMuteStateChanged?.Invoke(mute);
    }

    public void PlayMusic(AudioClip clip)
    {
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.mute = MuteOn;
        }
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void PlaySound(string name)
    {
        PlaySound(GetClip(name));
    }

    public void PlaySound(Transform place, string name)
    {
        PlaySound(place, GetClip(name));
    }

    public void PlaySound(AudioClip clip)
    {
        PlaySound(transform, clip);
    }

    /// <summary>
    /// Plays the clip at the place's position on a free source of the manager.
    /// </summary>
    public void PlaySound(Transform place, AudioClip clip)
    {
        if (clip == null)
            return;

        var source = soundSources.Find(x => x != null && !x.isPlaying);
        if (source == null)
        {
            var go = new GameObject("Sound");
            go.transform.SetParent(transform);
            source = go.AddComponent<AudioSource>();
            soundSources.Add(source);
        }
        if (place != null)
            source.transform.position = place.position;
        source.mute = MuteOn;
        source.clip = clip;
        source.Play();
    }
}
