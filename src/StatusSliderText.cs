/*
 * Exposes an image name with its background Image and Text label, all set in the Inspector, as
 * read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusSliderText : MonoBehaviour
{
	[SerializeField]
	private string imageName;

	[SerializeField]
	private Image back;
	[SerializeField]
	private Text text;

	public Image Back
	{
		get
		{
			return back;
		}
	}

	public Text Text
	{
		get
		{
			return text;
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
