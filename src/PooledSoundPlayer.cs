/*
 * Plays one-shot clips on a growing pool of child AudioSources. A request waits out its delay in a
 * coroutine, then moves a source from the free list to the used list and plays it, and Update
 * returns stopped sources to the free list. Sources follow AudioManager's mute flag when created
 * and on every mute change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class PooledSoundPlayer : MonoBehaviour, ISoundPlayer
{
	[SerializeField] private int minSoundsCount = 5;
	[SerializeField] private AudioMixerGroup mixer;

	private List<AudioSource> freeAudioSources = new List<AudioSource>();
	private List<AudioSource> usedAudioSources = new List<AudioSource>();

	private int TotalPoolCount { get => freeAudioSources.Count + usedAudioSources.Count; }

	private void OnEnable()
	{
		// Syncs existing sources with the current mute state before subscribing, so a change made
		// while disabled is still applied.
		OnMuteStateChanged(Singleton<AudioManager>.Instance.MuteOn);
		Singleton<AudioManager>.Instance.onMuteStateChanged += OnMuteStateChanged;
	}

	private void OnDisable()
	{
		// Guards against the AudioManager instance being null by the time this component is
		// disabled.
		if(Singleton<AudioManager>.Instance != null)
		{
			Singleton<AudioManager>.Instance.onMuteStateChanged -= OnMuteStateChanged;
		}
	}

	private void OnMuteStateChanged(bool state)
	{
		SetMuteState(state, freeAudioSources);
		SetMuteState(state, usedAudioSources);
	}

	private void SetMuteState(bool state, List<AudioSource> sources)
	{
		for (int i = 0; i < sources.Count; i++)
		{
			sources[i].mute = state;
		}
	}

	private void ExtendPool()
	{
		if (freeAudioSources.Count != 0)
		{
			Debug.LogError("Not necessary to extend the pool");
			return;
		}

		// Doubles the pool each time it runs out: the first fill is minSoundsCount (5 by default),
		// then 5 in use adds 5 more, and 10 in use adds 10 more.
		var count = TotalPoolCount == 0 ? minSoundsCount : TotalPoolCount;
		for (int i = 0; i < count; i++)
		{
			var obj = new GameObject("Source");
			obj.transform.SetParent(transform);
			var audioSourc = obj.AddComponent<AudioSource>();
			audioSourc.outputAudioMixerGroup = mixer;
			audioSourc.playOnAwake = false;
			audioSourc.loop = false;
			audioSourc.mute = Singleton<AudioManager>.Instance.MuteOn;
			freeAudioSources.Add(audioSourc);
		}
	}

	private AudioSource TakeFreeSource()
	{
		if (freeAudioSources.Count == 0)
		{
			ExtendPool();
		}
		var audioSourc = freeAudioSources[freeAudioSources.Count - 1];
		freeAudioSources.RemoveAt(freeAudioSources.Count - 1);
		usedAudioSources.Add(audioSourc);
		return audioSourc;
	}

	public void OnSoundEvent(AnimationEvent inEvent)
	{
		// Animation event hook: the clip comes from the object parameter and the volume from the
		// float parameter, with no delay.
		PlaySound((AudioClip)inEvent.objectReferenceParameter, 0, inEvent.floatParameter);
	}

	public void PlaySound(AudioClip clip)
	{
		PlaySound(clip, 0, 1f);
	}

	public void PlaySound(AudioClip clip, float delay, float volume)
	{
		StartCoroutine(StartPlaying(clip, delay, volume));
	}

	protected IEnumerator StartPlaying(AudioClip clip, float delay, float volume)
	{
		float startTime = Time.time;
		// Polls Time.time each frame, so a source is taken only after the delay; a zero or
		// negative delay plays at once without yielding.
		while (Time.time - startTime < delay)
		{
			yield return null;
		}

		var source = TakeFreeSource();
		source.clip = clip;
		source.volume = volume;
		source.Play();
	}

	private void Update()
	{
		for (int i = 0; i < usedAudioSources.Count; i++)
		{
			var source = usedAudioSources[i];
			if (source.isPlaying)
			{
				continue;
			}

			usedAudioSources.Remove(source);
			freeAudioSources.Add(source);
		}
	}
}
