// Stand-in for TacticalAI.SpawnObject of the AI package (edited by the project to carry a world
// variable): one object of a SpawnerSet and the variable that its death counts.
using System;
using UnityEngine;

namespace TacticalAI
{
    [Serializable]
    public class SpawnObject
    {
        public GameObject ObjectToSpawn;
        public DatabaseVaribleReference Variable;
    }
}
