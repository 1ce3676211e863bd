// Stand-in for TacticalAI.SpawnerSet of the AI package: a group of objects spawned together.
using System;
using System.Collections.Generic;

namespace TacticalAI
{
    [Serializable]
    public class SpawnerSet
    {
        public List<SpawnObject> ObjectsToSpawn = new List<SpawnObject>();
    }
}
