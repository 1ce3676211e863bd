/*
 * Destroys this body once the player is at least distanceToRemove away and its Box holds no quest
 * items, checking once a second. A body whose AnimalHealth is not quest independent, or whose NPC
 * health forbids removal, is skipped on that tick and checked again on the next.
 */
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.AI;
using System;

/// <summary>
/// A component that removes body in conditions
/// </summary>
public class BodyRemover : MonoBehaviour
{
    [SerializeField] private AnimalHealth health;
    [SerializeField] private TacticalAI.HealthScript npcHealth;
    [SerializeField] private float distanceToRemove = 10;
    Box box;

    private IEnumerator Start()
    {
        box = GetComponentInChildren<Box>(true);
        // A random start delay of up to one second spreads the checks of many bodies across
        // different frames.
        yield return new WaitForSeconds(Random.value);
        StartCoroutine(UpdateDistance());
    }

    private IEnumerator UpdateDistance()
    {     
        WaitForSeconds delay = new WaitForSeconds(1);

        while (true)
        {
            yield return delay;
            if(health != null && health.IsQuestIndependent == false)
            {
                continue;
            }

            if (npcHealth != null && npcHealth.CanRemove == false)
            {
                continue;
            }

            // Compares squared lengths to avoid a square root; the default of 10 units becomes
            // 100.
            if ((transform.position - Player.Instance.transform.position).sqrMagnitude >= distanceToRemove * distanceToRemove
                && box.QuestItemsCount == 0)
            {
                break;
            }
        }

        Destroy(gameObject);       
    }
}
