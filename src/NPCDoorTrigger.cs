/*
 * When a collider belonging to an AI character enters, opens the parent Door, unless no door is
 * found, the door is locked or its State is already true.
 */
using UnityEngine;

public class NPCDoorTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<TacticalAI.BaseScript>() == null)
        {
            return;
        }

        Door door = GetComponentInParent<Door>();

        if (door == null)
        {
            return;
        }

        if (door.IsLocked)
        {
            return;
        }

        if (door.State)
        {
            return;
        }

        door.Open();
    }
}
