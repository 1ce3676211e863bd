/*
 * Holds a height value, 30 by default, that other code can read or set.
 */
using UnityEngine;

public class DialogueStatementSizeProvider : MonoBehaviour
{
    [SerializeField] private float height = 30;
    public float Height { get => height; set => height = value; }
}
