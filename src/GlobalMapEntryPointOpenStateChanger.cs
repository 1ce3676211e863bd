/*
 * Queues a one-time save of an entry point's open state when something enters this trigger, under
 * the scene path plus tag key that GlobalMapEntryPoint.Start reads. The value is written on the
 * next OnSaveGame, and a level reload start cancels it.
 */
using UnityEngine;
using System;

public class GlobalMapEntryPointOpenStateChanger : MonoBehaviour
{
	[Serializable]
	public class Saver
	{
		[SerializeField]
		private SceneReference scene;
		[SerializeField]
		private string tag;
		[SerializeField]
		private bool newState = true;

		public void Unsubscribe()
		{
			EventManager.Instance.OnSaveGame -= Save;
		}

		public void Save()
		{
			PlayerSaveManager.AddSave(scene.ScenePath + tag, newState);
			EventManager.Instance.OnSaveGame -= Save;
		}
	}

	[SerializeField]
	private Saver info;

	private void OnTriggerEnter(Collider other)
	{
		// Removing before adding keeps repeated trigger entries from stacking handlers, so the
		// value is saved once.
		EventManager.Instance.OnSaveGame -= info.Save;
		EventManager.Instance.OnSaveGame += info.Save;
		EventManager.Instance.OnLevelReloadStart -= info.Unsubscribe;
		EventManager.Instance.OnLevelReloadStart += info.Unsubscribe;
	}
}
