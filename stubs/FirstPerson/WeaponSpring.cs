// Stand-in for the first-person package's weapon spring (the weapon's sway): it keeps the target
// that auto-aim gives it.
using UnityEngine;

public class WeaponSpring : MonoBehaviour
{
    public TacticalAI.TargetScript Target { get; set; }
}
