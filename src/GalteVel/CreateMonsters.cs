/*
 * Spawns a list of monster prefabs around an object found by tag and prepares each one for play.
 * Every prefab is placed on a nearby navmesh point and pinned there. Its AnimalHealth is linked to
 * the optional database variable and quest, any child Box gets the key pair, and then its AI is
 * started.
 */
using System.Collections.Generic;
using UnityEngine;
using QuestSystem;
using UnityEngine.AI;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Create monsters")]
    public class CreateMonsters : Action, IOnEnterHandler
    {
        [SerializeField]
        [ReferenceType(typeof(BoolDatabaseVariable), typeof(IntegerDatabaseVariable))]
        DatabaseVaribleReference variableToSetToHealth;

        [SerializeField]
        List<GameObject> monsters;

        [SerializeField]
        KeyReference key;

        [SerializeField]
        QuestStateMachine dependentQuest;

        [SerializeField]
        string tag;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            var positionObject = Tag.GetObjectByTag(tag);
            if(positionObject == null)
            {
                Debug.LogError("No position to create found");
                return;
            }
            
            // A null entry or a failed navmesh sample skips only that prefab; the rest still
            // spawn.
            for (int i = 0; i < monsters.Count; i++)
            {
                GameObject monster = monsters[i];
                if (monster == null) continue;

                NavMeshHit hit;
                NavMeshAgent monsterNavMesh = monster.GetComponent<NavMeshAgent>();
                // The unit-circle sample lies on the horizontal plane: (0.3, -0.5) offsets the tag
                // position by (0.3, 0, -0.5). SamplePosition then searches within 1 unit of that
                // point, using the prefab agent's area mask.
                Vector2 randomPos = Random.insideUnitCircle;
                if (!NavMesh.SamplePosition(positionObject.transform.position + new Vector3(randomPos.x, 0, randomPos.y), out hit, 1, monsterNavMesh.areaMask))
                {
                    Debug.LogError("Unable to sample position to create monster");
                    continue;
                }
                GameObject spawned = Object.Instantiate(monster, hit.position, positionObject.transform.rotation);

                var navMesh = spawned.GetComponent<NavMeshAgent>();
                // Warping puts the agent onto the sampled point, and making that point its
                // destination leaves it nowhere to walk.
                navMesh.Warp(hit.position);
                navMesh.destination = hit.position;
               
                var healthController = spawned.GetComponent<AnimalHealth>();

                if(variableToSetToHealth.IsSet)
                {
                    // Each spawn receives the result of its own Clone call.
                    healthController.VariableToBeSet = variableToSetToHealth.Clone();
                }

                if (dependentQuest != null)
                {
                    healthController.SetDependentQuestID(dependentQuest);
                }
                var box = spawned.GetComponentInChildren<Box>(true);
                if (box != null)
                {
                    box.SetID(key.Pair);
                }
                
                // StartAI comes last, after the health, quest and box setup.
                spawned.GetComponent<NPCSaver>().StartAI();
            }
        }
    }
}
