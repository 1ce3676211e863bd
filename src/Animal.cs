using UnityEngine;

/// <summary>
/// An animal character; its IAnimalBehaviour components are given it when they start.
/// </summary>
public class Animal : MonoBehaviour
{
}
