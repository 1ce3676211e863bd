// Stand-in for TacticalAI.SpawnerTemplate of the AI package: marks an object kept in the level as the
// template of spawned copies (Spawner removes it from each copy).
using UnityEngine;

namespace TacticalAI
{
    public class SpawnerTemplate : MonoBehaviour
    {
    }
}
