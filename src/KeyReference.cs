/*
 * Serializable wrapper that gives read-only access to one IDKeyPair field.
 */
using System;
using UnityEngine;


[Serializable]
public class KeyReference
{
    [SerializeField]
    private IDKeyPair pair;

    public IDKeyPair Pair
    {
        get { return pair; }
    }
}
