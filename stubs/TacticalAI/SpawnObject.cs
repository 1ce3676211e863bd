// Stand-in for TacticalAI.SpawnObject of the AI package (edited by the project to carry a database
// variable): one object of a SpawnerSet and the variable its death sets.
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
