/*
 * Options panel that holds an input lock while shown: TryEnable locks input and then shows it,
 * Disable hides it and always unlocks input, and Start hides it if it begins visible.
 */
using UnityEngine;
using UnityEngine.Events;

public class OptionsWindow : BaseUIWindow
{
    [SerializeField] private UnityEvent onBecomeVisible;

    [SerializeField] private UnityEvent onBecomeInvisible;

    public UnityEvent OnBecomeVisible => onBecomeVisible;

    public UnityEvent OnBecomeInvisible => onBecomeInvisible;

    /// <summary>
    /// Does not call the base Awake; it only fetches the CanvasGroup.
    /// </summary>
    protected override void Awake()
    {
        view = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        if (isActive)
        {
            SetActive(false);
        }
    }

    public void TryEnable()
    {
        if (!isActive)
        {
            EventManager.Instance.LockInput(this);
            SetActive(true);
        }
    }

    public void Disable()
    {
        if (isActive)
        {
            SetActive(false);
        }
        EventManager.Instance.UnlockInput(this);
    }
}
