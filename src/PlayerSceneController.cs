/*
 * Reports whether any active PlayerSceneController exists, searching on every call.
 */
using UnityEngine;

public class PlayerSceneController : MonoBehaviour
{
	public static bool IsPlayerScene
	{
		get { return FindObjectOfType<PlayerSceneController>() != null; }
	}
}
