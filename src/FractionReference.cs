/*
 * Serializable wrapper for a fraction index in which -1, the default, means unset; IsSet is false
 * for -1 and true for 0 and above.
 */
using UnityEngine;

[System.Serializable]
public class FractionReference
{
    [SerializeField] int reference = -1;

    public FractionReference(int fraction)
    {
        reference = fraction;
    }

    public int Reference
    {
        get => reference;
        set => reference = value;
    }

    public bool IsSet => reference >= 0;
}
