// Stand-in for TacticalAI.GunBehaviour of the AI package: marks the weapon model that an AI character
// holds (WeaponStateHandler shows or hides its object).
using UnityEngine;

namespace TacticalAI
{
    public class GunBehaviour : MonoBehaviour
    {
    }
}
