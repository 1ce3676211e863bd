/*
 * Prompt that GlobalMapEntryPoint shows before a transfer. Show fills in the description, makes
 * the panel visible and rewires Go and Cancel so that each one hides the panel and then runs the
 * caller's callback. The player's death also hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalMapTransferDialogue : MonoBehaviour
{
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Button goButton;
	[SerializeField]
	private Button cancelButton;

	private CanvasGroup canvasGroup;
	public CanvasGroup CanvasGroup
	{
		get
		{
			if (canvasGroup == null)
				canvasGroup = GetComponent<CanvasGroup>();
			return canvasGroup;
		}
	}

	private void OnEnable()
	{
        EventManager.Instance.OnPlayerDie += OnPlayerDie;
    }

	private void OnDisable()
	{
        EventManager.Instance.OnPlayerDie -= OnPlayerDie;
    }

    private void OnPlayerDie(Player player)
    {
		Hide();
    }

    /// <summary>
    /// Switches visibility through the CanvasGroup instead of SetActive, so the GameObject stays
    /// active, keeps its OnPlayerDie subscription and can still be found by FindObjectOfType.
    /// </summary>
    private void ChangeVisibilityState(bool state)
	{
		CanvasGroup.alpha = state ? 1f : 0f;
		CanvasGroup.interactable = state;
		CanvasGroup.blocksRaycasts = state;
	}

	public void Show(GlobalMapEntryPoint point, UnityEngine.Events.UnityAction onSuccess, UnityEngine.Events.UnityAction onCancel)
	{
		if (descriptionText)
			descriptionText.text = point.Description;

		ChangeVisibilityState(true);

		if (goButton)
		{
			// Clears the listeners from an earlier Show, so a click runs only the current
			// callbacks, with Hide before the callback.
			goButton.onClick.RemoveAllListeners();
			goButton.onClick.AddListener(Hide);
			goButton.onClick.AddListener(onSuccess);
		}

		if (cancelButton)
		{
			cancelButton.onClick.RemoveAllListeners();
			cancelButton.onClick.AddListener(Hide);
			cancelButton.onClick.AddListener(onCancel);
		}
	}

	private void Hide()
	{
		ChangeVisibilityState(false);
	}
}
