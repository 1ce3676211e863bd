/*
 * Holds the audio clips an item prefab uses for equipping, unloading a weapon, using, removing,
 * picking up and dropping, and exposes them as read-only properties. The Header attributes group
 * the fields in the Inspector. A clip left unassigned reads as null.
 */
using UnityEngine;

public class ItemSoundProvider : MonoBehaviour
{
    [Header("Equip")]
    [SerializeField] private AudioClip wearSound;
    [Header("Weapon")]
    [SerializeField] private AudioClip unloadSound;
    [Header("Actions")]
    [SerializeField] private AudioClip useItem;
    [SerializeField] private AudioClip removeItem,
        pickupSound,
        dropSound;

    public AudioClip WearSound
    {
        get { return wearSound; }
    }

    public AudioClip UnloadSound
    {
        get { return unloadSound; }
    }

    public AudioClip UseItem
    {
        get { return useItem; }
    }

    public AudioClip RemoveItem
    {
        get { return removeItem; }
    }

    public AudioClip PickupSound
    {
        get { return pickupSound; }
    }

    public AudioClip DropSound
    {
        get { return dropSound; }
    }
}
