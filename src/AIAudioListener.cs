/*
 * Lets this object's TargetScript hear enemy noise. Trigger enter and exit keep a duplicate-free
 * list of overlapping sound providers. Each frame the providers are checked in list order, and the
 * first one louder than threshold at this position whose TargetScript is an enemy has its position
 * passed to HearSound, which ends the scan.
 */
using System;
using System.Collections.Generic;
using Sensors;
using TacticalAI;
using UnityEngine;

public class AIAudioListener : MonoBehaviour
{
	[SerializeField]
	float threshold = 5;
	[SerializeField]
	float updatePerioud = .5f;

	List<AIAudioSensorDataProvider> providers = new List<AIAudioSensorDataProvider>();

	TargetScript target;

	private void Awake()
	{
		target = GetComponent<TargetScript>();
	}

	private void OnTriggerEnter(Collider other)
	{
		AIAudioSensorDataProvider provider = other.GetComponent<AIAudioSensorDataProvider>();
		if (provider == null)
			return;
		if (!providers.Contains(provider))
			providers.Add(provider);
	}

	private void OnTriggerExit(Collider other)
	{
		AIAudioSensorDataProvider provider = other.GetComponent<AIAudioSensorDataProvider>();
		if (provider == null)
			return;
		providers.Remove(provider);
	}

	private void Update()
	{
		bool needCleanUp = false;
		for (int i = 0; i < providers.Count; i++)
		{
			var provider = providers[i];
			if (provider == null)
			{
				needCleanUp = true;
				continue;
			}
			if (provider.GetVolume(transform.position) > threshold)
			{
				var providerTarget = provider.GetComponent<TargetScript>();
				if (providerTarget == null)
					continue;
				if (TargetScript.IsEnemies(target, providerTarget))
				{
					target.HearSound(provider.transform.position);
					break;
				}
			}
		}
		if (needCleanUp)
		{
			// Removal waits until after the loop so the indices being walked don't shift
			// mid-iteration.
			providers.RemoveAll(x => x == null);
		}
	}
}
