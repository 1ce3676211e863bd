/*
 * Shows the pickup's rocket model only when the carried weapon item still has ammo, polling each
 * frame until the PickUpItem has been given its item.
 */
using UnityEngine;
using System.Collections;

public class RPGPickup : MonoBehaviour
{
    [SerializeField]
    Transform   rocket;

    void OnEnable()
    {
        PickUpItem item = GetComponent<PickUpItem>();
        StartCoroutine(Wait(item));
    }
    IEnumerator Wait(PickUpItem item)
    {
        while (item.Item == null)
        {
            yield return null;
        }

        WeaponItem weaponItem = item.Item as WeaponItem;

        rocket.gameObject.SetActive(weaponItem.Ammo.Count > 0);
    }
}
