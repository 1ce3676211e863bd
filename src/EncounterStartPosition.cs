using UnityEngine;

/// <summary>
/// One of the places of an encounter level where the player may start; one is picked at random.
/// </summary>
public class EncounterStartPosition : MonoBehaviour
{
}
