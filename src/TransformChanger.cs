/*
 * Moves this object to one of several stored local poses, picked by index; an out-of-range index
 * throws from the list indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransformChanger : MonoBehaviour
{
    [SerializeField]
    private List<TransformState> states = new List<TransformState>();

    public void SetState(int index)
    {
        var state = states[index];
        transform.localPosition = state.position;
        transform.localEulerAngles = state.rotaion;
    }

    [Serializable]
    public class TransformState
    {
        public Vector3 position;
        public Vector3 rotaion;
    }
}
