using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of the properties window that lists what is attached to the shown item, one
/// AttachmentItem (a clone of the template) per attachment; hidden when there is none.
/// </summary>
public class AttachmentPanel : MonoBehaviour
{
    [SerializeField]
    private AttachmentItem template;

    private readonly List<AttachmentItem> items = new List<AttachmentItem>();

    public void Resetup(BaseItem item)
    {
        foreach (AttachmentItem old in items)
        {
            Destroy(old.gameObject);
        }
        items.Clear();
        template.gameObject.SetActive(false);

        List<BaseItem> attached = item.Attachments.AttachedItems;
        foreach (BaseItem attachment in attached)
        {
            AttachmentItem row = Instantiate(template, template.transform.parent);
            row.gameObject.SetActive(true);
            row.Init(item, attachment, item.Attachments);
            items.Add(row);
        }
        gameObject.SetActive(attached.Count > 0);
    }
}
