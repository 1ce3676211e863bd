/*
 * A single label-and-value row. Setup fills it from a LineDescription, optionally tints the value,
 * and activates the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPropertiesLine : BaseUIWindow
{
    [SerializeField] private Image skin;
    [SerializeField] private Text text;
    [SerializeField] private Text count;

    public void Setup(ItemProperties.LineDescription description, string count, LineColor color = LineColor.Basic)
    {
        if (!skin.gameObject.activeSelf)
        {
            skin.gameObject.SetActive(true);
        }

        // With no sprite, the Image is disabled rather than cleared, so the previous sprite stays
        // assigned.
        if (description.sprite != null)
        {
            if (!skin.enabled)
            {
                skin.enabled = true;
            }
            skin.sprite = description.sprite;
        }
        else
        {
            if (skin.enabled)
            {
                skin.enabled = false;
            }
        }      
        
        text.text = description.text;
        this.count.text = count;

        // Basic leaves the value colour unchanged, so a row that was green or red keeps that
        // colour when refilled as Basic.
        switch (color)
        {
            case LineColor.Green:
            {
                this.count.color = Color.green;
                break;
            }

            case LineColor.Red:
            {
                this.count.color = Color.red;
                break;
            }
        }

        SetActive(true);
    }

    public void Close()
    {
        SetActive(false);
    }

    public enum LineColor
    {
        Basic = 0,
        Green = 1,
        Red = 2
    }

}
