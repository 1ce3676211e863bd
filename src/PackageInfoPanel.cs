/*
 * Shows a product's details in a panel that is hidden and shown through its CanvasGroup. Start
 * takes the first PackageInfoItemIcon child as a hidden template. Init copies price and title from
 * the IAPButton, rebuilds one icon per entry beside that template, and makes the group visible and
 * clickable. Buy hides the panel and starts the purchase on the button remembered by Init, so Init
 * must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PackageInfoPanel : MonoBehaviour
{
    private GameObject prefab;
    private CanvasGroup group;
    private IAPButton button;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text text;
    [SerializeField]
    private Text priceText;


    void Start()
    {
        group = GetComponent<CanvasGroup>();
        prefab = GetComponentInChildren<PackageInfoItemIcon>().gameObject;
        prefab.gameObject.SetActive(false);
    }

    public void Init(IAPButton iapButton, string text, List<IAPHandler.IAPInfo> items)
    {
        priceText.text = iapButton.priceText.text;
        title.text = iapButton.titleText.text;
        this.button = iapButton;
        this.text.text = text;

        for (int i = 0; i < prefab.transform.parent.childCount; i++)
        {
            var child = prefab.transform.parent.transform.GetChild(i);
            if (child.gameObject == prefab.gameObject)
                continue;
            // Destroy takes effect after the current frame's update, so childCount stays the same
            // during the loop and every old child is visited.
            Destroy(child.gameObject);
        }

        foreach (var item in items)
        {
            var instance = Instantiate(prefab, prefab.transform.parent);
            instance.SetActive(true);
            instance.GetComponent<PackageInfoItemIcon>().Init(item);
        }

        group.alpha = 1;
        group.blocksRaycasts = true;
        group.interactable = true;
    }

    public void Buy()
    {
        Close();
        button.PurchaseItem();
    }

    public void Close()
    {
        group.alpha = 0;
        group.blocksRaycasts = false;
        group.interactable = false;
    }
}
