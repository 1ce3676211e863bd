using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yes/no question. Show waits for one of the two buttons and hands its answer to the callback;
/// the caller hides the window.
/// </summary>
public class BivariantWindow : BaseUIWindow
{
    [SerializeField]
    private Button yesButton;

    [SerializeField]
    private Button noButton;

    private Action<bool> onAnswer;

    protected override void Awake()
    {
        base.Awake();
        yesButton.onClick.AddListener(() => Answer(true));
        noButton.onClick.AddListener(() => Answer(false));
    }

    private void Answer(bool result)
    {
        Action<bool> callback = onAnswer;
        onAnswer = null;
        if (callback != null)
        {
            callback(result);
        }
    }

    public void Show(Action<bool> onAnswer)
    {
        this.onAnswer = onAnswer;
        SetActive(true);
    }

    public void Hide()
    {
        onAnswer = null;
        SetActive(false);
    }
}
