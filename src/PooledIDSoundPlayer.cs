/*
 * Extends the pooled player so sounds can be requested by string id: inspector id/clip pairs
 * become a lookup on first use, and each request waits the caller's delay plus the pair's own
 * delay before playing on a pooled source.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SoundIDPair
{
	[SerializeField] private string id;
	[SerializeField] private float delayChange;
	[SerializeField] private AudioClip clip;

	public string Id { get => id; }
	public float DelayChange { get => delayChange; }
	public AudioClip Clip { get => clip; }
}

public class PooledIDSoundPlayer : PooledSoundPlayer, IIDSoundPlayer
{
	[SerializeField] private List<SoundIDPair> sounds;

	private class ClipInfo
	{
		public AudioClip clip;
		public float additionalDelay;
	}

	private Dictionary<string, ClipInfo> clips;

	private Dictionary<string, ClipInfo> Clips
	{
		get
		{
			// Built once, so later changes to sounds are not picked up; a duplicate id keeps the
			// first entry and a null clip is skipped, each with an error.
			if (clips == null)
			{
				clips = new Dictionary<string, ClipInfo>();
				for (int i = 0; i < sounds.Count; ++i)
				{
					if (clips.ContainsKey(sounds[i].Id))
					{
						Debug.LogError("The same key already exists");
						continue;
					}

					if (sounds[i].Clip == null)
					{
						Debug.LogError("Clip should not be null");
						continue;
					}

					clips.Add(sounds[i].Id, new ClipInfo()
					{
						clip = sounds[i].Clip,
						additionalDelay = sounds[i].DelayChange
					});
				}
			}
			return clips;
		}
	}


	public void PlaySound(string id, float delay, float volume)
	{
		if (!Clips.TryGetValue(id, out var info))
		{
			return;
		}

		StartCoroutine(StartPlaying(info.clip, delay + info.additionalDelay, volume));
	}
}
