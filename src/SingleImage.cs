/*
 * Exposes an image name and a background Image, both set in the Inspector, as read-only
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleImage : MonoBehaviour
{
	[SerializeField]
	private string imageName;

	[SerializeField]
	private Image back;

	public Image Back
	{
		get
		{
			return back;
		}
	}

	public string ImageName
	{
		get
		{
			return imageName;
		}
	}
}
