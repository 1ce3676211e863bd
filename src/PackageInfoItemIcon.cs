/*
 * Displays one package entry and, on click, shows its item in the window's item properties view
 * with the entry's count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageInfoItemIcon : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text countText;

    private ItemReference itemReference;
    private int count;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // Entries with no item reference or no item do nothing on click.
            if (itemReference != null && itemReference.Item != null)
            {
                var item = itemReference.Item;
                item.Count = count;
                GetComponentInParent<IAPSWindow>().GetComponentInChildren<ItemProperties>().Show(item);
            }
        });
    }

    public void Init(IAPHandler.IAPInfo info)
    {
        this.itemReference = info.item;
        this.count = info.count;
        image.sprite = info.icon;
        // Unlike IAPSItemPanel, counts of zero or less are also left blank.
        countText.text = info.count <= 1 ? string.Empty : info.count.ToString();
    }
}
