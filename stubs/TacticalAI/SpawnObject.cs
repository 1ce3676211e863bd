// Stand-in for TacticalAI.SpawnObject of the AI package: one object of a SpawnerSet.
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
