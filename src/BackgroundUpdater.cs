/*
 * Fades an Image's alpha toward a target every frame. Start records the designed alpha and hides
 * the image, Show jumps straight to that alpha, and Hide only moves the target so LateUpdate eases
 * it out.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundUpdater : MonoBehaviour
{
	[SerializeField] float changeSpeed = 5f;
	Image image;
	float initialAlpha, targetAlpha;

	void Start()
	{
		image = GetComponent<Image>();
		initialAlpha = image.color.a;
		targetAlpha = 0f;

		Color color = image.color;
		image.color = new Color(color.r, color.g, color.b, 0f);
	 }
	
	public void Show()
	{
		targetAlpha = initialAlpha;

		Color color = image.color;
		image.color = new Color(color.r, color.g, color.b, targetAlpha);
	 }

	public void Hide()
	{
		targetAlpha = 0f;
	}
	
	void LateUpdate()
	{
		if (image == null)
			return;
			
		Color color = image.color;
		// Exponential easing: at speed 5 and 60 fps, each frame closes about 8% of the remaining
		// gap.
		float newAlpha = Mathf.Lerp(color.a, targetAlpha, Time.deltaTime * changeSpeed);
		image.color = new Color(color.r, color.g, color.b, newAlpha);
	}
}
