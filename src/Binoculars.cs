/*
 * Binoculars window that zooms the disabled main camera by changing its field of view in fixed
 * steps, from buttons or from zoom events. The events are subscribed only between Open and Close.
 * Edit mode shows the window with the mask hidden and the zoom buttons locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Binoculars : BaseUIWindow
{
	[SerializeField] int minFOV = 5;
	[SerializeField] public int zoomStep = 5;

	private const int startZoom = 30;

	[SerializeField] Transform mask;
	[SerializeField] Button zoomIn, zoomOut;
	
	Camera m_camera;
	public Camera Camera
	{
        get
        {
			if (m_camera == null)
			{
				// Looked up on first access and cached afterwards.
				m_camera = CameraExtention.GetDisabledMainCamera();
			}
			return m_camera;
		}
	}

	protected void Start()
	{
		zoomIn.onClick.AddListener (ZoomIn);
		zoomOut.onClick.AddListener (ZoomOut);
	}

	void ZoomIn()
	{
		// With the default values, each press lowers the FOV from 30 to 25, 20 and so on down to
		// 5. At 5 the first check fails, and the second check keeps the FOV above 1 for any step
		// size.
		if (Camera.fieldOfView > minFOV && Camera.fieldOfView - zoomStep > 1) {
			Camera.fieldOfView -= zoomStep;
			AudioManager.Instance.PlaySound ("zoom");
		}
	}

	void ZoomOut()
	{
		if (Camera.fieldOfView < startZoom)
		{
			Camera.fieldOfView += zoomStep;
			AudioManager.Instance.PlaySound ("zoom");
		}
	}

	public void UpdateZoom (int direction)
	{
		// Positive directions zoom in; zero and negative zoom out.
		if (direction > 0) {
			ZoomIn ();
		} else {
			ZoomOut ();
		}
	}

	public void Open ()
	{
		EventManager.Instance.OnUpdateZoom += UpdateZoom;
		SetActive (true);
	}

	public void Close ()
	{
		EventManager.Instance.OnUpdateZoom -= UpdateZoom;
		SetActive (false);
	}

	public void StartEditButtons()
	{
		mask.gameObject.SetActive (false);
		SetActive (true);
		zoomIn.interactable = zoomOut.interactable = false;
	}

	public void StopEditButtons()
	{
		mask.gameObject.SetActive (true);
		SetActive(false);

		zoomIn.interactable = zoomOut.interactable = true;
	}
}
