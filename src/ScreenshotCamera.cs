/*
 * Renders this camera once into a temporary render texture and copies the pixels into a new RGB24
 * Texture2D, which the caller receives. The camera object is active only during the call.
 */
using UnityEngine;

public class ScreenshotCamera : MonoBehaviour
{
	public Texture2D TakeScreenshot (int widnt, int height)
	{
		gameObject.SetActive(true);

		var camera = GetComponent<Camera>();
		var renderTexture = new RenderTexture (widnt, height, 24);
		camera.targetTexture = renderTexture;

		camera.Render ();

		// ReadPixels reads from RenderTexture.active, so the render texture has to be made active
		// before the copy.
		RenderTexture.active = renderTexture;
		Texture2D screenShot = new Texture2D(widnt, height, TextureFormat.RGB24, false);
		screenShot.ReadPixels (new Rect (0, 0, widnt, height), 0, 0);

		// The camera target and the active texture are cleared before the render texture is
		// destroyed.
		camera.targetTexture = null;
		RenderTexture.active = null;
		DestroyImmediate (renderTexture);

		gameObject.SetActive(false);

		return screenShot;
	}
}
