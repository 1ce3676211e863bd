/*
 * Shows an attachment's icon and makes a click detach it. The click acts only when the owning item
 * belongs to the player: the item leaves the attachment state, its pickup prefab's detach sound
 * plays, and it returns to the open shop or the inventory. Then the parent properties panel and
 * the shop highlights refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttachmentItem : MonoBehaviour
{
	[SerializeField] Image image;

	public void Init (BaseItem owner, BaseItem item, AttachmentsState state)
	{
		string iconPath = item.IconPath;
		GameObject attachmentPrefab = ObjectManager.Instance.GetPrefab (iconPath);

		// The sprite is read from the first Image inside the prefab, not from a spawned copy.
		image.sprite = attachmentPrefab.GetComponentInChildren<Image> ().sprite;

		GetComponentInChildren<Button> ().onClick.AddListener (() => {
			if (!owner.IsOwnedByPlayer)
				return;
			state.Detach (item);

			AttachmentSounds attachSounds = ObjectManager.Instance.GetPrefab (item.PickUpPath).GetComponent<AttachmentSounds> ();
			if (attachSounds && attachSounds.Detach != null)
				AudioManager.Instance.PlaySound (attachSounds.Detach);

			if (UIManager.Instance.ShopActive)
				UIManager.Instance.CreateItem (item);
			else
				Inventory.Instance.CreateIcon (item, true);
			GetComponentInParent<ItemProperties> ().Refresh ();
			if (UIManager.Instance.CurrentShopNPC != null)
				EventManager.Instance.RefreshIconsHighlight (UIManager.Instance.CurrentShopNPC);
		});
	}
}
