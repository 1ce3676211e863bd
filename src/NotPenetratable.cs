using UnityEngine;

/// <summary>
/// Marks a surface that arrows bounce off instead of sticking in.
/// </summary>
public class NotPenetratable : MonoBehaviour
{
}
