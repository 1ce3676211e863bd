using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player can use: the interaction objects whose view field the player has entered, of
/// which the look item is the one under the camera's aim within the look distance, not hidden
/// behind a blocking object, that can be used now.
/// </summary>
public class PlayerEyes
{
    readonly Player player;
    readonly float distance;
    readonly LayerMask blockingMask;
    readonly LayerMask itemMask;
    readonly List<InteractionObject> objects = new List<InteractionObject>();
    InteractionObject lookItem;

    public PlayerEyes(Player player, float distance, LayerMask blockingMask, LayerMask itemMask)
    {
        this.player = player;
        this.distance = distance;
        this.blockingMask = blockingMask;
        this.itemMask = itemMask;
    }

    /// <summary>
    /// The player entered the view field trigger of an interaction object.
    /// </summary>
    public void AddInteractionObject(Collider playerCollider, Collider trigger)
    {
        InteractionObject item = trigger.GetComponentInParent<InteractionObject>();
        if (item != null && !objects.Contains(item))
        {
            objects.Add(item);
        }
    }

    public void RemoveInteractionObject(Collider playerCollider, Collider trigger)
    {
        InteractionObject item = trigger.GetComponentInParent<InteractionObject>();
        if (item != null)
        {
            UpdateLookItem(item);
        }
    }

    /// <summary>
    /// The object is gone (picked up or destroyed): it is forgotten.
    /// </summary>
    public void UpdateLookItem(InteractionObject item)
    {
        objects.Remove(item);
        if (lookItem == item)
        {
            lookItem = null;
        }
    }

    public InteractionObject GetLookItem()
    {
        objects.RemoveAll(x => (x as Object) == null);
        Transform eye = player.FPCamera != null ? player.FPCamera.transform : player.transform;
        InteractionObject found = null;
        RaycastHit hit;
        if (objects.Count > 0 && Physics.Raycast(new Ray(eye.position, eye.forward), out hit, distance, blockingMask | itemMask))
        {
            InteractionObject item = hit.collider.GetComponentInParent<InteractionObject>();
            if (item != null && objects.Contains(item) && item.CanInteract(player))
            {
                found = item;
            }
        }

        if (found != null && found != lookItem)
        {
            found.OnSeenByPlayer();
        }
        lookItem = found;
        return found;
    }

    public void Deinit()
    {
        objects.Clear();
        lookItem = null;
    }
}
