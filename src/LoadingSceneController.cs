/*
 * Gives cached access to the scene's LoadingSceneController: the cached one is returned when the
 * active scene's name equals lastSceneChecked, and otherwise FindObjectOfType runs again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneController : MonoBehaviour
{
	static string lastSceneChecked = string.Empty;
	private static LoadingSceneController controller;
	public static LoadingSceneController Controller
	{
		get
		{
			if (SceneManager.GetActiveScene().name == lastSceneChecked)
				return controller;

			controller = FindObjectOfType<LoadingSceneController>();
			return controller;
		}
	}
}
