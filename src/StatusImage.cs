/*
 * Exposes an image name with its background and highlight Images, all set in the Inspector, as
 * read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusImage : MonoBehaviour
{
	[SerializeField]
	private string imageName;

	[SerializeField]
	private Image back;
	[SerializeField]
	private Image highlight;

	public Image Back
	{
		get
		{
			return back;
		}
	}

	public Image Highlight
	{
		get
		{
			return highlight;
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
