/*
 * Makes this object's collider a trigger on a fixed layer and reports player-layer colliders
 * entering and leaving it. The shared EventManager hooks receive every such enter and exit. The
 * local events fire only when a collider starts or stops being tracked in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ViewField : MonoBehaviour
{
    private const int ViewFieldLayer = 15;
    private const int PlayerLayer = 30;

    public event Action<Player> onPlayerEnter = (Player player) => { };
    public event Action<Player> onPlayerExit = (Player player) => { };

    private Collider trigger;

    public Collider Trigger => trigger;

    /// <summary>
    /// Colliders currently inside the trigger, used so the local events fire at most once per
    /// collider entry.
    /// </summary>
    List<Collider> player = new List<Collider>();

    void Awake()
    {
        gameObject.layer = ViewFieldLayer;

        trigger = GetComponent<Collider>();

        if (!trigger.isTrigger)
        {
            trigger.isTrigger = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == PlayerLayer)
        {
            if (EventManager.Instance.OnViewFieldEnter != null)
            {
                EventManager.Instance.OnViewFieldEnter(other, trigger);
            }

            // A repeat enter has already reached the shared hook above; it is skipped only for the
            // local event.
            if (player.Contains(other))
            {
                return;
            }

            player.Add(other);
            onPlayerEnter(other.GetComponentInParent<Player>());
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == PlayerLayer)
        {
            if (EventManager.Instance.OnViewFieldExit != null)
            {
                EventManager.Instance.OnViewFieldExit(other, trigger);
            }

            // Remove returns false for colliders that were never tracked, so no local exit fires
            // for them.
            if (player.Remove(other))
            {
                onPlayerExit(other.GetComponentInParent<Player>());
            }
        }
    
    }

    void OnDestroy()
    {
        if (player.Count > 0)
        {
            // Only the shared hook hears these exits; onPlayerExit subscribers are not told.
            foreach (Collider p in player)
            {
                if (EventManager.Instance.OnViewFieldExit != null)
                {
                    EventManager.Instance.OnViewFieldExit(p, trigger);
                }
            }           
        }
    }

}
