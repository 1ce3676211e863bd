/*
 * Base for windows shown and hidden through a CanvasGroup. Awake starts each window hidden, and
 * SetActive switches alpha, input, raycast blocking and the first child Canvas and
 * GraphicRaycaster together, so isActive follows interactability.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public abstract class BaseUIWindow : MonoBehaviour
{
	protected CanvasGroup view;
	public bool isActive => view != null && view.interactable;

	protected virtual void Awake()
	{
		view = GetComponent<CanvasGroup>();

		if (view == null)
		{
			view = gameObject.AddComponent<CanvasGroup>();
		}

		SetActive(false);
	}

	public virtual void SetActive(bool enable)
	{
		view.alpha = enable ? 1 : 0;
		view.interactable = enable;
		view.blocksRaycasts = enable;

		// The true argument includes inactive children in the search.
		Canvas canvas = GetComponentInChildren<Canvas>(true);
		if(canvas)
            {
			canvas.enabled = enable;
        }

		UnityEngine.UI.GraphicRaycaster raycaster = GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>(true);
		if (raycaster)
        {
			raycaster.enabled = enable;
        }
	}
}
