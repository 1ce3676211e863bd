/*
 * Polls the game services local user once a second, forever, and mirrors it in the panel as an
 * avatar, a name and a logged-in or not-logged-in event. Each property read is guarded separately,
 * so a read that throws is logged without stopping the other reads or the loop.
 */
using System;
using System.Collections;
using EasyMobile;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class CloudUserPanel : MonoBehaviour
{
	[SerializeField]
	private RawImage image;
	[SerializeField]
	private Text nameText;

	[SerializeField]
	private UnityEvent onLoggedIn;
	[SerializeField]
	private UnityEvent onNotLoggedIn;

	private ILocalUser localUser;

	private IEnumerator Start()
	{
		var delay = new WaitForSeconds(1);
		while (true)
		{
			yield return delay;
			localUser = GameServices.LocalUser;
			// The avatar is hidden whenever there is no user.
			image.enabled = localUser != null;
			if (localUser != null)
			{
				try
				{
					image.texture = localUser.image;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				try
				{
					nameText.text = localUser.userName;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				try
				{
					if (localUser.authenticated)
					{
						onLoggedIn.Invoke();
					}
					else
					{
						onNotLoggedIn.Invoke();
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			else
			{
				nameText.text = string.Empty;
				onNotLoggedIn.Invoke();
			}
		}
	}
}
