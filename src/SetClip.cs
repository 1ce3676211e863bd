/*
 * On entering the state, plays the audio clip for the current localization language through the
 * image displayer. If that language has no clip, the clip for the default language is used. If
 * neither has one, nothing plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalteVel;

[MenuLocation("Displayer/Set clip")]
public class SetClip : GalteVel.Action, IOnEnterHandler
{
    /// <summary>
    /// Pairs one language with one clip in the serialized list. If a language appears more than
    /// once, Find returns the first entry for it.
    /// </summary>
    [Serializable]
    private class LocalizedClip
    {
        [SerializeField]
        private SystemLanguage language;

        [SerializeField]
        private AudioClip clip;

        public LocalizedClip(SystemLanguage language, AudioClip clip)
        {
            this.language = language;
            this.clip = clip;
        }

        public SystemLanguage Language { get { return language; } }
        public AudioClip Clip { get { return clip; } }
    }

    [SerializeField]
    private List<LocalizedClip> clips = new List<LocalizedClip>();

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        var clip = clips.Find(x => x.Language == Localization.LocalizationManager.CurrentLanguage);
        if (clip == null)
            clip = clips.Find(x => x.Language == Localization.LocalizationManager.DefaultLanguage);
        if (clip != null)
        {
            ImagesDisplayer.Displayer.StartPlaying(clip.Clip);
        }
    }
}
