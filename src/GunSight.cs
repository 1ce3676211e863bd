using UnityEngine;

/// <summary>
/// The scope of a sniper weapon. Its presence makes the player's weapon a sniper (Player.IsSniper):
/// zoom then shows the sniper overlay and hides the weapon model.
/// </summary>
public class GunSight : MonoBehaviour
{
}
