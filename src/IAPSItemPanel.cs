/*
 * Shows one purchase entry's icon and count, leaving the count blank when it is exactly one.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPSItemPanel : MonoBehaviour
{
    [SerializeField]
    private Text countText;
    [SerializeField]
    private Image image;

    public void Init(IAPHandler.IAPInfo info)
    {
        countText.text = info.count == 1 ? string.Empty : info.count.ToString();
        image.sprite = info.icon;
    }
}
