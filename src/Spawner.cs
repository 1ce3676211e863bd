/*
 * Spawns NPC groups at this transform. Use starts Create, which waits a frame, rolls spawnChance,
 * checks conditions and instantiates every object of one random set, tracking the copies in
 * instances. Enable later activates the tracked copies, starts their AI and stops tracking them,
 * while Clear destroys them. Both empty the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TacticalAI;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    private readonly List<GameObject> instances = new List<GameObject>();
    [SerializeField] private int priority = 0;
    [SerializeField] private bool manual = false;
    [SerializeField] private int maxCount = 5;
    [Range(0, 1)] [SerializeField] private float spawnChance = 1f;
    [SerializeField] private List<SpawnerSet> sets;

    public void Enable()
    {
        // Manual spawners and unmet conditions leave the tracked copies untouched and still
        // tracked.
        if (manual || !IsSatisfied)
        {
            return;
        }

        foreach (GameObject instance in instances)
        {
            if (instance != null)
            {
                instance.SetActive(true);
                instance.GetComponent<NPCSaver>().StartAI();
            }
        }

        // Released copies no longer count toward maxCount and are out of reach of Clear.
        instances.Clear();
    }

    public void Clear()
    {
        foreach (GameObject instance in instances)
        {
            if (instance != null)
            {
                Destroy(instance);
            }
        }

        instances.Clear();
    }

    public void Use(bool isUnderPopulationControl)
    {
        StartCoroutine(Create(isUnderPopulationControl));
    }

    public bool IsSatisfied => ConditionChecker.IsSatisfied(gameObject, null);
    public int Priority => priority;
    public bool Manual => manual;

    private IEnumerator Create(bool isUnderPopulationControl)
    {
        instances.RemoveAll(x => x == null);
        // maxCount is checked only before spawning, so one set with several objects can take the
        // count past it.
        if (instances.Count >= maxCount)
        {
            yield break;
        }

        yield return null;
        // Live instances stay tracked so Clear can still destroy them and the count keeps growing.
        instances.RemoveAll(x => x == null);

        // With spawnChance 0.7, about 30% of calls spawn nothing, and at 1 no call is skipped.
        if (UnityEngine.Random.Range(0, 1f) > spawnChance)
        {
            yield break;
        }

        if (sets.Count == 0)
        {
            yield break;
        }

        if (!IsSatisfied)
        {
            yield break;
        }

        // The integer Range excludes its upper bound, so every set index from 0 to Count-1 can be
        // picked.
        SpawnerSet rootSpawnSet = sets[UnityEngine.Random.Range(0, sets.Count)];

        for (int i = 0; i < rootSpawnSet.ObjectsToSpawn.Count; i++)
        {
            SpawnObject objectToSpawn = rootSpawnSet.ObjectsToSpawn[i];
            if (objectToSpawn == null || objectToSpawn.ObjectToSpawn == null)
            {
                continue;
            }

            GameObject instance = Instantiate(objectToSpawn.ObjectToSpawn, transform.position, transform.rotation);
            instance.gameObject.SetActive(true);
            // The template component is removed from the copy only.
            Destroy(instance.GetComponent<SpawnerTemplate>());
            var health = instance.GetComponent<HealthScript>();
            // The variable goes to HealthScript when present, otherwise to AnimalHealth.
            if (health)
                health.variableToSet = objectToSpawn.Variable;
            else
                instance.GetComponent<AnimalHealth>().VariableToBeSet = objectToSpawn.Variable;
            instance.GetComponent<NPCSaver>().StartAI();
            if (isUnderPopulationControl)
            {
                var handler = instance.GetComponent<PopulationNPCHandler>();
                if (handler != null)
                {
                    handler.MarkAsUnderPopulationControl();
                }
                else
                {
                    Debug.LogError("There are population NPC handler on gameobject", objectToSpawn.ObjectToSpawn);
                }
            }

            instances.Add(instance);
        }
    }
}
