/*
 * Shows a rotating hint for recent damage types. OnDamage keeps one entry per described damage
 * type, along with the time of its last hit. The DisplayDamage coroutine moves to the next entry
 * every switchTime seconds, shows its text and sprite, and drops the entry once its last hit is
 * older than displayingTime. Player death and level reload clear the list and hide the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamageIndicationZone : MonoBehaviour
{
	[Serializable]
	public class DamageDescription
	{
		[SerializeField]
		private DamageInfo.DamageType damageType;
		[SerializeField]
		private Localization.LocalizedStringBundle description;
		[SerializeField]
		private Sprite image;


		public DamageInfo.DamageType DamageType
		{
			get
			{
				return damageType;
			}
		}

		public Localization.LocalizedStringBundle Description
		{
			get
			{
				return description;
			}
		}

		public Sprite Image
		{
			get
			{
				return image;
			}
		}
	}

	[SerializeField]
	private float switchTime = 1f;
	[SerializeField]
	private float displayingTime = 3f;

	[SerializeField]
	private List<DamageDescription> descriptions;

	private CanvasGroup group;

	[SerializeField]
	private Text text;

	[SerializeField]
	private Image image;

	private List<DisplayingDamage> damages = new List<DisplayingDamage>();

	private void Start()
	{
		group = GetComponent<CanvasGroup>();
		// Subscribes only to the damage handlers and players that exist when Start runs.
		var funcHandlers = FindObjectsOfType<FPPlayerDamageHandler>();
		foreach (var item in funcHandlers)
		{
			item.OnDamage.AddListener(OnDamage);
		}

		var players = FindObjectsOfType<Player>();
		foreach (var player in players)
		{
			player.FPPlayer.Dead.StartCallbacks += OnPlayerDied;
		}

		StartCoroutine(DisplayDamage());
		EventManager.Instance.OnLevelReloadEnd += OnReload;
	}

	private void OnDestroy()
	{
		var funcHandlers = FindObjectsOfType<FPPlayerDamageHandler>();
		foreach (var item in funcHandlers)
		{
			item.OnDamage.RemoveListener(OnDamage);
		}
		var players = FindObjectsOfType<Player>();
		foreach (var player in players)
		{
			if (!player)
			{
				continue;
			}
			var eventHandler = player.FPPlayer;
			if (eventHandler)
			{
				eventHandler.Dead.StartCallbacks -= OnPlayerDied;
			}
		}
		EventManager.Instance.OnLevelReloadEnd -= OnReload;
	}

	private void OnReload()
	{
		ResetDamages();
		Hide();
	}

	private void OnPlayerDied()
	{
		ResetDamages();
		Hide();
	}

	private void Hide()
	{
		group.alpha = 0;
	}

	private void ResetDamages()
	{
		damages.Clear();
	}

	private void OnDamage(DamageInfo inInfo)
	{
		var contains = false;
		// Damage types without a description are ignored entirely.
		for (int i = 0; i < descriptions.Count; i++)
		{
			if (descriptions[i].DamageType == inInfo.Type)
			{
				contains = true;
				break;
			}
		}

		if (!contains)
		{
			return;
		}

		DisplayingDamage damage = null;
		// Repeated hits of one type refresh a single entry instead of adding another.
		for (int i = 0; i < damages.Count; i++)
		{
			damage = damages[i].info.Type == inInfo.Type ? damages[i] : null;
			if (damage != null)
			{
				break;
			}
		}
		if (damage == null)
		{
			damage = new DisplayingDamage();
			damages.Add(damage);
		}
		damage.info = inInfo;
		damage.lastDamage = Time.time;
	}

	private class DisplayingDamage
	{
		public DamageInfo info;
		public float lastDamage;
	}

	/// <summary>
	/// The panel is visible exactly while entries exist. An entry expires only when its turn comes.
	/// With switchTime 1 and displayingTime 3, a lone entry hit at t=0 is shown each second; on the
	/// first turn after t=3 it is shown once more and then removed.
	/// </summary>
	private IEnumerator DisplayDamage()
	{
		var delay = new WaitForSeconds(switchTime);
		var index = 0;
		while (true)
		{
			group.alpha = damages.Count == 0 ? 0 : 1;
			if (damages.Count == 0)
			{
				yield return delay;
				continue;
			}

			// Wraps the index when the cycle ends or the list has shrunk.
			if (index >= damages.Count)
			{
				index = 0;
			}
			var damageToDisplay = damages[index++];
			var description = descriptions.Find(x => x.DamageType == damageToDisplay.info.Type);
			if (description != null)
			{
				text.text = (string)description.Description; image.sprite = description.Image;

				if (Time.time - damageToDisplay.lastDamage > displayingTime)
				{
					damages.Remove(damageToDisplay);
				}
			}



			yield return delay;
		}
	}
}
