using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One button of the item action pop-up. SetupButton shows it with a description's label, icon
/// and place and makes it run one action; ResetButton hides it with no action.
/// </summary>
[RequireComponent(typeof(Button))]
public class ActionButton : MonoBehaviour
{
    [SerializeField]
    private Text label;

    [SerializeField]
    private Image icon;

    private Button button;

    private Button Button
    {
        get
        {
            if (button == null)
            {
                button = GetComponent<Button>();
            }
            return button;
        }
    }

    public void SetupButton(ActionPopUp.ButtonDescription description, UnityAction action)
    {
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(action);
        if (label)
        {
            label.text = description.name;
        }
        if (icon)
        {
            icon.sprite = description.icon;
        }
        if (description.rectData != null)
        {
            RectTransform rect = transform as RectTransform;
            if (rect)
            {
                description.rectData.SetupRectTransform(ref rect);
            }
        }
        gameObject.SetActive(true);
    }

    public void ResetButton()
    {
        Button.onClick.RemoveAllListeners();
        gameObject.SetActive(false);
    }
}
